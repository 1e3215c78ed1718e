using System.Windows.Controls;
using System.Windows.Input;
using PuCommon.ViewModels.Common;
using PuCommon.Views.Helpers;

namespace PowerUser.ViewModels
{
    /// <summary>
    /// The password view's model: OK hands the typed password to the application, then closes.
    /// </summary>
    public abstract class PasswordViewModel : MainViewModel
    {
        public ICommand OkCommand => new CustomRelayCommand<object>(passwordBox => SetPassword(((PasswordBox)passwordBox).Password));

        public void SetPassword(string password)
        {
            DoSetPassword(password);
            Close?.Invoke();
        }

        protected abstract void DoSetPassword(string password);
    }
}
