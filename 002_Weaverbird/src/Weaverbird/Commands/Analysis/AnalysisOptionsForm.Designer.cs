using System.ComponentModel;
using System.Windows.Forms;
using System;
namespace Weaverbird.Commands.Analysis {
    public class AnalysisOptionsForm : System.Windows.Forms.Form {
		private IContainer components;
		public PropertyGrid ColorPropertyGrid;
		private Button doneButton;
		private ComboBox preselection;
		public AnalysisOptionsForm() {
			this.InitializeComponent();
		}
		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.ColorPropertyGrid = new System.Windows.Forms.PropertyGrid();
			this.doneButton = new System.Windows.Forms.Button();
			this.preselection = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			this.ColorPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ColorPropertyGrid.Location = new System.Drawing.Point(0, 0);
			this.ColorPropertyGrid.Name = "ColorPropertyGrid";
			this.ColorPropertyGrid.Size = new System.Drawing.Size(388, 226);
			this.ColorPropertyGrid.TabIndex = 0;
			this.ColorPropertyGrid.ToolbarVisible = false;
			this.doneButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.doneButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.doneButton.Location = new System.Drawing.Point(301, 236);
			this.doneButton.Name = "doneButton";
			this.doneButton.Size = new System.Drawing.Size(75, 23);
			this.doneButton.TabIndex = 1;
			this.doneButton.Text = "Dismiss";
			this.doneButton.UseVisualStyleBackColor = true;
			this.doneButton.Click += new System.EventHandler(this.doneButton_Click);
			this.preselection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.preselection.FormattingEnabled = true;
			this.preselection.Location = new System.Drawing.Point(12, 236);
			this.preselection.Name = "preselection";
			this.preselection.Size = new System.Drawing.Size(121, 21);
			this.preselection.TabIndex = 2;
			this.preselection.SelectedIndexChanged += new System.EventHandler(this.preselection_SelectedIndexChanged);
			this.AcceptButton = this.doneButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(388, 267);
			this.Controls.Add(this.preselection);
			this.Controls.Add(this.doneButton);
			this.Controls.Add(this.ColorPropertyGrid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AnalysisOptionsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "wbAnalysis Options";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.AnalysisOptionsForm_Load);
			this.ResumeLayout(false);
		}
		private void doneButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

        private void AnalysisOptionsForm_Load(object sender, EventArgs e)
        {

        }

        private void preselection_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
    }
}
