/*
 * Builds a report dialog in code: a message label on top, a multi-line note box filling the
 * middle, and a bottom bar with a status label, Send and Close. Send adds the user's note to the
 * document's notes and hands the document to DocumentUploader. On success the dialog closes with
 * OK; otherwise it stays open and shows the upload error. Close, or Escape through CancelButton,
 * ends it with Cancel without sending.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Weaverbird.Storage;

namespace Weaverbird.Experience.Report
{
    /// <summary>
    /// Shows a failure and offers to send the report document, with a note from the user, to the
    /// report server; the document holds the failing mesh or the host's details.
    /// </summary>
    public class WbReportForm : Form
    {
        private readonly Document document;
        private readonly TextBox note;
        private readonly Label status;

        public WbReportForm(Document document, string message)
        {
            this.document = document;
            Text = "Weaverbird error report";
            ClientSize = new Size(460, 260);
            StartPosition = FormStartPosition.CenterScreen;

            Label intro = new Label();
            intro.Dock = DockStyle.Top;
            intro.Height = 70;
            intro.Text = message + "\nThis looks like a fault of Weaverbird. You can send a report to help fixing it; add what you were doing, if you like:";

            note = new TextBox();
            note.Multiline = true;
            note.ScrollBars = ScrollBars.Vertical;
            note.Dock = DockStyle.Fill;

            status = new Label();
            status.Dock = DockStyle.Fill;

            Button send = new Button();
            send.Text = "Send";
            send.Dock = DockStyle.Right;
            send.Click += new EventHandler(Send);

            Button close = new Button();
            close.Text = "Close";
            close.Dock = DockStyle.Right;
            // When the form is shown as a modal dialog, a button with a DialogResult closes it
            // without a click handler.
            close.DialogResult = DialogResult.Cancel;
            CancelButton = close;

            Panel bottom = new Panel();
            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 30;
            // Docked controls are laid out from the last added to the first, so Close takes the
            // far right, Send sits to its left, and the status label fills what is left.
            bottom.Controls.Add(status);
            bottom.Controls.Add(send);
            bottom.Controls.Add(close);

            // The same rule places intro at the top and the bottom bar at the bottom before the
            // note, added first, fills the space between them.
            Controls.Add(note);
            Controls.Add(bottom);
            Controls.Add(intro);
        }

        /// <summary>
        /// The form stays open when sending fails, saying why.
        /// </summary>
        private void Send(object sender, EventArgs e)
        {
            if (note.Text.Length > 0)
            {
                // The note goes on a new line after any notes the document already holds, marked
                // as the user's.
                document.Notes = document.Notes + "\r\nUser note: " + note.Text;
            }
            string error;
            if (DocumentUploader.TryUploadReport(document, out error))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                status.Text = "Not sent: " + error;
            }
        }
    }
}
