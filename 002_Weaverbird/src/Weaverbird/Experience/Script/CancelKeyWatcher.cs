using System;
using System.Media;
using System.Windows.Forms;

namespace Weaverbird.Experience.Script
{
    /// <summary>
    /// Raises KeyIntercepted each time Escape is pressed while the host's message queue is pumped,
    /// as the commands' police objects pump it during a bake, until Stop or Dispose.
    /// </summary>
    public sealed class CancelKeyWatcher : IMessageFilter, IDisposable
    {
        private const int WM_KEYDOWN = 0x0100;

        private bool watching;

        public delegate void CancelKeyHandler(CancelKeyEventArgs e);

        public sealed class CancelKeyEventArgs : EventArgs
        {
        }

        public event CancelKeyHandler KeyIntercepted;

        public CancelKeyWatcher()
        {
            Application.AddMessageFilter(this);
            watching = true;
        }

        /// <summary>
        /// Never keeps the message: the key still reaches the host.
        /// </summary>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            CancelKeyHandler handler = KeyIntercepted;
            if (m.Msg == WM_KEYDOWN && (Keys)(int)(long)m.WParam == Keys.Escape && handler != null)
            {
                handler(new CancelKeyEventArgs());
            }
            return false;
        }

        /// <summary>
        /// Stops watching and forgets every handler.
        /// </summary>
        public void Stop()
        {
            if (watching)
            {
                Application.RemoveMessageFilter(this);
                watching = false;
            }
            KeyIntercepted = null;
        }

        public void Dispose()
        {
            Stop();
        }

        public static class Feedback
        {
            /// <summary>
            /// Tells the user that a press was heard while the cancellation already runs.
            /// </summary>
            public static void Beep()
            {
                SystemSounds.Beep.Play();
            }
        }
    }
}
