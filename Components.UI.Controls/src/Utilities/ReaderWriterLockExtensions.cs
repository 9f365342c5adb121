using System;
using System.Threading;

namespace Components.UI.Controls.Utilities
{
    /// <summary>Takes a lock for the span of a using block.</summary>
    public static class ReaderWriterLockExtensions
    {
        public static IDisposable Write(this ReaderWriterLockSlim rwLock)
        {
            rwLock.EnterWriteLock();
            return new Releaser(rwLock.ExitWriteLock);
        }

        private sealed class Releaser : IDisposable
        {
            private Action _release;

            public Releaser(Action release)
            {
                _release = release;
            }

            public void Dispose()
            {
                _release?.Invoke();
                _release = null;
            }
        }
    }
}
