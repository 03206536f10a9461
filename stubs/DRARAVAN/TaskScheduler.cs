// Replacement for the DRARAVAN engine's DRARAVAN.TaskScheduler: only what the game calls.
using System.Threading;

namespace DRARAVAN
{
    public class TaskScheduler
    {
        public static void QueueUserWorkItem(ParameterizedThreadStart callback, object state)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(callback), state);
        }
    }
}
