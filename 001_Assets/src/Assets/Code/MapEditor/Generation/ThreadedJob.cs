using System.Collections;
using System.Threading;

namespace Assets.Code.MapEditor.Generation
{
    /// <summary>
    /// Runs ThreadFunction on a worker thread; Update, polled from the main thread, calls
    /// OnFinished once the thread is done. Abort clears isRunning, which the job's loops check, and
    /// an aborted job never reports done.
    /// </summary>
    public abstract class ThreadedJob
    {
        private readonly object _handle = new object();
        private volatile bool _isRunning;
        private bool _isDone;
        private bool _finished;

        /// <summary>
        /// True from Start until Abort; the job's loops end when it turns false.
        /// </summary>
        protected bool isRunning
        {
            get { return _isRunning; }
        }

        public bool IsDone
        {
            get
            {
                lock (_handle)
                {
                    return _isDone;
                }
            }
            private set
            {
                lock (_handle)
                {
                    _isDone = value;
                }
            }
        }

        public void Start()
        {
            _isRunning = true;
            var thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Thread.Abort does not run on .NET 10, so the job is stopped by the flag its loops check.
        /// </summary>
        public void Abort()
        {
            _isRunning = false;
        }

        public void Dispose()
        {
            Abort();
        }

        protected abstract void ThreadFunction();

        /// <summary>
        /// Runs on the main thread, from Update, after ThreadFunction has returned.
        /// </summary>
        protected virtual void OnFinished()
        {
        }

        /// <summary>
        /// Returns true once the job is done, calling OnFinished the first time.
        /// </summary>
        public virtual bool Update()
        {
            if (!IsDone)
                return false;
            if (!_finished)
            {
                _finished = true;
                OnFinished();
            }
            return true;
        }

        /// <summary>
        /// Coroutine that polls Update every frame until the job is done or aborted.
        /// </summary>
        public IEnumerator WaitFor()
        {
            while (!Update())
            {
                if (!_isRunning)
                    yield break;
                yield return null;
            }
        }

        private void Run()
        {
            try
            {
                ThreadFunction();
            }
            catch (System.Exception) when (!_isRunning)
            {
                // An aborted job can fail on its partial state; Thread.Abort would have ended it
                // with an exception here too.
            }
            // A job stopped by Abort leaves a partial result, so it is not reported as done.
            if (_isRunning)
                IsDone = true;
        }
    }
}
