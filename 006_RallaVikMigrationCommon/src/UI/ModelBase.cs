/*
 * Base for view models: OnPropertyChanged fills in the calling member's name through
 * CallerMemberName, and InvokeWithErrorHandler runs an action so any exception is logged and shown
 * in a message box instead of propagating.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Reflection;
using log4net;

namespace RallaVik.Migration.Common.UI
{
    public class ModelBase : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Static, so all derived classes share one logger; GetCurrentMethod here is ModelBase's
        /// type initializer, so the logger is named after ModelBase.
        /// </summary>
        protected static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Methods

        protected void InvokeWithErrorHandler(Action action)
        {
            try
            {
                action();
            }
            catch (Exception excep)
            {
                log.Error(excep.Message, excep);
                System.Windows.MessageBox.Show(excep.Message, "RallaVik Migrator", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }

        #endregion
    }
}
