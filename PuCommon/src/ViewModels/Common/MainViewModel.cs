using System;
using System.Linq.Expressions;
using GalaSoft.MvvmLight;

namespace PuCommon.ViewModels.Common
{
    /// <summary>
    /// Base of the view models: MvvmLight's change notification, and the Close action that the view
    /// hands over so that the view model can close it.
    /// </summary>
    public abstract class MainViewModel : ViewModelBase
    {
        public Action Close { get; set; }

        /// <summary>
        /// Sets the field and raises PropertyChanged when the value changed; returns whether it did.
        /// </summary>
        protected bool SetProperty<T>(Expression<Func<T>> propertyExpression, ref T field, T newValue)
        {
            return Set(propertyExpression, ref field, newValue);
        }

        protected void RaisePropertyChangedMvvmLight(string propertyName)
        {
            RaisePropertyChanged(propertyName);
        }
    }
}
