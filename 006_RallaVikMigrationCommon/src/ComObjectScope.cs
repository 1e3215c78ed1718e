using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.InteropServices;
using log4net;

namespace RallaVik.Migration.Common
{
    /// <summary>
    /// Tracks COM objects created in a scope and releases them in LIFO order.
    /// </summary>
    public class ComObjectScope : IDisposable
    {
        private static readonly ILog s_log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ConcurrentStack<object> _comObjects = new ConcurrentStack<object>();
        private bool _disposed;

        /// <summary>
        /// Track a COM object for release when this scope is disposed.
        /// Returns the same object for fluent use.
        /// </summary>
        public T Track<T>(T comObject)
        {
            // Null is tested first because Marshal.IsComObject throws on null; null and non-COM
            // values pass through untracked. Tracking an object twice releases it twice.
            if (comObject != null && Marshal.IsComObject(comObject))
            {
                _comObjects.Push(comObject);
            }
            return comObject;
        }

        /// <summary>
        /// Release all tracked COM objects in LIFO order and clear the stack.
        /// </summary>
        public void ReleaseAll()
        {
            // Last tracked is released first; an object is popped before release, so a failed one
            // is never retried.
            while (_comObjects.TryPop(out var comObject))
            {
                try
                {
                    Marshal.ReleaseComObject(comObject);
                }
                catch (Exception ex)
                {
                    // Swallowed so the remaining objects still get released.
                    s_log.Error("Failed to release COM object.", ex);
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                    ReleaseAll();
                }
                _comObjects.Clear();
                _disposed = true;
            }
        }

        /// <summary>
        /// Release tracked COM objects and clear the stack.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
