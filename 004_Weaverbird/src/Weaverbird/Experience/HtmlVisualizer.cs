/*
 * A fixed-size, topmost form titled "Weaverbird Log", filled by a WebBrowser that shows HTML text.
 * Setting DocumentText acquires a one-slot semaphore, and completed releases it once the browser
 * finishes loading. A second assignment therefore waits until the previous document has loaded.
 */
namespace Weaverbird.Experience
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
    using System.Security.Permissions;

	public class HtmlVisualizer : Form
	{
		private IContainer components;
		private WebBrowser webBrowser1;
        /// <summary>
        /// Starts with its one slot free, so the first DocumentText assignment proceeds
        /// immediately.
        /// </summary>
        System.Threading.Semaphore documentLock = new System.Threading.Semaphore(1, 1);

		public HtmlVisualizer()
		{
			InitializeComponent();
		}

		/// <summary>
		/// <see cref="M:System.Windows.Forms.Form.Dispose(System.Boolean)" />
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HtmlVisualizer));
			webBrowser1 = new WebBrowser();
			this.SuspendLayout();
			this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowser1.Location = new System.Drawing.Point(0, 0);
			this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.Size = new System.Drawing.Size(319, 399);
			this.webBrowser1.TabIndex = 0;
			this.webBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(webBrowser1_DocumentCompleted);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(319, 399);
			this.Controls.Add(this.webBrowser1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HtmlVisualizer";
			this.ShowInTaskbar = false;
			this.Text = "Weaverbird Log";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.HtmlVisualizer_Load);
			this.ResumeLayout(false);
		}

		public string DocumentText
		{
			get
			{
				return webBrowser1.DocumentText;
			}
			set
			{
                // The handler is attached before the text is assigned, so the completion event for
                // this load cannot be missed.
                documentLock.WaitOne();
                webBrowser1.DocumentCompleted += completed;
                webBrowser1.DocumentText = value;
			}
		}
		public System.Windows.Forms.WebBrowser WebBrowser
		{
			get
			{
				return webBrowser1;
			}
		}
		public void completed(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
            // The handler detaches itself after releasing, so each DocumentText assignment
            // releases the semaphore once.
            documentLock.Release();

			// All done. Don't cause more trouble.
			webBrowser1.DocumentCompleted -= completed;
		}
        private void HtmlVisualizer_Load(object sender, EventArgs e)
		{

		}

		private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{

		}
	}
}
