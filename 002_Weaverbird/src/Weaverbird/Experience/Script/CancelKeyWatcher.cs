using System;
using System.Media;
using System.Windows.Forms;

namespace Weaverbird.Experience.Script
{
    /// <summary>
    /// Raises Event_0 each time Escape is pressed while the host's message queue is pumped,
    /// as the commands' police objects pump it during a bake, until method_0 or Dispose.
    /// </summary>
    public sealed class CancelKeyWatcher : IMessageFilter, IDisposable
    {
        private const int WM_KEYDOWN = 0x0100;

        private bool watching;

        public delegate void CancelKeyHandler(CancelKeyEventArgs e);

        public sealed class CancelKeyEventArgs : EventArgs
        {
        }

        public event CancelKeyHandler Event_0;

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
            CancelKeyHandler handler = Event_0;
            if (m.Msg == WM_KEYDOWN && (Keys)(int)(long)m.WParam == Keys.Escape && handler != null)
            {
                handler(new CancelKeyEventArgs());
            }
            return false;
        }

        /// <summary>
        /// Stops watching and forgets every handler.
        /// </summary>
        public void method_0()
        {
            if (watching)
            {
                Application.RemoveMessageFilter(this);
                watching = false;
            }
            Event_0 = null;
        }

        public void Dispose()
        {
            method_0();
        }

        public static class Class267_0
        {
            /// <summary>
            /// Tells the user that a press was heard while the cancellation already runs.
            /// </summary>
            public static void method_0()
            {
                SystemSounds.Beep.Play();
            }
        }
    }
}
