using System;
using System.Threading;
using System.Windows.Threading;
using PuCommon.Views;

namespace PuCommon.Model
{
    /// <summary>
    /// A small progress window with a title, a message and an optional percentage. It runs on a thread
    /// of its own so that it keeps drawing while the caller's thread is busy with Office.
    /// </summary>
    public static partial class ProgressManager
    {
        private static readonly object Lock = new object();
        private static ProgressView _view;
        private static Dispatcher _dispatcher;

        /// <summary>
        /// Shows the window, runs the action and hides the window again, even when the action throws.
        /// </summary>
        public static void Start(string title, Action action)
        {
            Start(title, action, title);
        }

        public static void Start(string title, Action action, string message)
        {
            Show(message, -1, title);
            try
            {
                action();
            }
            finally
            {
                Hide();
            }
        }

        public static void Start(string title, Action action, int percentage)
        {
            Show(title, percentage, title);
            try
            {
                action();
            }
            finally
            {
                Hide();
            }
        }

        public static void Show(string message)
        {
            Show(message, -1, null);
        }

        public static void Show(string message, int percentage)
        {
            Show(message, percentage, null);
        }

        /// <summary>
        /// Changes the message of the window if it is shown.
        /// </summary>
        public static void Update(string message)
        {
            Invoke(() => _view?.SetProgress(null, message, null));
        }

        public static void Hide()
        {
            lock (Lock)
            {
                if (_dispatcher == null) return;
                var dispatcher = _dispatcher;
                dispatcher.Invoke(() => _view.Close());
                dispatcher.InvokeShutdown();
                _view = null;
                _dispatcher = null;
            }
        }

        private static void Show(string message, int percentage, string title)
        {
            lock (Lock)
            {
                if (_dispatcher == null)
                {
                    var ready = new ManualResetEventSlim();
                    var thread = new Thread(() =>
                    {
                        _view = new ProgressView();
                        _dispatcher = Dispatcher.CurrentDispatcher;
                        _view.Show();
                        ready.Set();
                        Dispatcher.Run();
                    });
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.IsBackground = true;
                    thread.Start();
                    ready.Wait();
                }
            }
            Invoke(() => _view.SetProgress(title, message, percentage < 0 ? (int?)null : percentage));
        }

        private static void Invoke(Action action)
        {
            _dispatcher?.Invoke(action);
        }
    }
}
