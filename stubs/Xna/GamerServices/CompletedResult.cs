// Helper for the GamerServices stand-ins (not an XNA type): an IAsyncResult already complete, carrying its answer.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    internal class CompletedResult : IAsyncResult
    {
        internal object Value;

        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }

        internal static IAsyncResult Run(AsyncCallback callback, object state, object value)
        {
            CompletedResult result = new CompletedResult { AsyncState = state, Value = value };
            if (callback != null)
                callback(result);
            return result;
        }

        internal static object End(IAsyncResult result)
        {
            return ((CompletedResult)result).Value;
        }
    }
}
