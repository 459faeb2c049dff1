/*
 * Cooperative cancellation for long operations: a worker calls CheckPoint, which throws
 * WbEscapeException once AllowContinue is false. ProcessEventsIfRequired pumps Windows Forms
 * messages only when processEvents was set. The flag is an int read and written with volatile
 * operations so another thread can clear it, and subclasses can add stop conditions by overriding
 * AllowContinue.
 */
using System.Threading;
using System.Windows.Forms;
using Weaverbird.Experience.Exceptions;

namespace Weaverbird.Threading
{
    public class ThreadPolice
    {
        private bool pumpEvents;
        private volatile int continueFlag = 1;

        public ThreadPolice()
            : this(false)
        {
        }

        public ThreadPolice(bool processEvents)
        {
            pumpEvents = processEvents;
        }

        public static ThreadPolice HappyOne
        {
            // Each get returns a new instance that does not pump events.
            get { return new EscInterceptor(false); }
        }

        public virtual bool AllowContinue
        {
            get
            {
                var sideCheck = Thread.VolatileRead(ref continueFlag);

                return (sideCheck == 1);
            }
            set { Thread.VolatileWrite(ref continueFlag, ((value) ? 1 : 0)); }
        }

        public void CheckPoint()
        {
            if (!AllowContinue)
            {
                throw new WbEscapeException("A request for termination has been received");
            }
        }

        public void ProcessEventsIfRequired()
        {
            if (pumpEvents)
            {
                Application.DoEvents();
            }
        }
    }
}
