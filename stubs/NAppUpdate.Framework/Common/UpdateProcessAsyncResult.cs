// Stand-in for NAppUpdate.Framework, written for SteamEdit: only the members its Program.cs calls.
using System;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace NAppUpdate.Framework.Common
{
    /// <summary>
    /// Runs the work on a background thread, then calls the callback on that thread.
    /// </summary>
    public class UpdateProcessAsyncResult : IAsyncResult
    {
        private readonly ManualResetEvent _done = new ManualResetEvent(false);
        private Exception _error;

        internal UpdateProcessAsyncResult(Action work, AsyncCallback callback, object state)
        {
            AsyncState = state;
            new Thread(() =>
            {
                try { work(); }
                catch (Exception ex) { _error = ex; }
                _done.Set();
                callback(this);
            }) { IsBackground = true }.Start();
        }

        public object AsyncState { get; }
        public WaitHandle AsyncWaitHandle => _done;
        public bool CompletedSynchronously => false;
        public bool IsCompleted => _done.WaitOne(0);

        /// <summary>
        /// Waits for the work and rethrows what failed in it.
        /// </summary>
        public void EndInvoke()
        {
            _done.WaitOne();
            if (_error != null)
                ExceptionDispatchInfo.Capture(_error).Throw();
        }
    }
}
