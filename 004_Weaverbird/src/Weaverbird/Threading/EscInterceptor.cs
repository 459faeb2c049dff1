using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Weaverbird.Threading
{
    /// <summary>
    /// Continuation check that also stops work while the Escape key is held down.
    /// </summary>
    public class EscInterceptor : ThreadPolice
    {
        public EscInterceptor(bool processEvents)
            : base(processEvents)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether the current thread may continue its execution.
        /// </summary>
        /// <value><c>true</c> if it is allowed to continue; otherwise, <c>false</c>.</value>
        public override bool AllowContinue
        {
            get
            {
                // GetKeyState sets the high bit while the key is down, so a zero masked result
                // means Escape is up. It reads the thread's message-queue key state, which is
                // refreshed only as messages are processed.
                bool flag = (Unsafe.GetKeyState(Keys.Escape) & Unsafe.KeyDownMask) == 0;
                // An explicit stop through the base flag always wins; Escape can only add a stop,
                // never undo one.
                if (base.AllowContinue)
                {
                    return flag;
                }
                return false;
            }
            // Setting only changes the base flag; holding Escape cannot be cleared through this
            // setter.
            set { base.AllowContinue = value; }
        }

        private static class Unsafe
        {
            /// <summary>
            /// The high bit of the returned short.
            /// </summary>
            internal const int KeyDownMask = 0x8000;

            [DllImport("user32.dll", EntryPoint = "GetKeyState")]
            public static extern short GetKeyState(Keys nVirtKey);
        }
    }
}
