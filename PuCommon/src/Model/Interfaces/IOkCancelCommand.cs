using System.Windows.Input;

namespace PuCommon.Model.Interfaces
{
    /// <summary>
    /// A dialog's view model whose OK button runs OkCommand when CanExecute is true.
    /// </summary>
    public interface IOkCancelCommand
    {
        ICommand OkCommand { get; }

        bool CanExecute { get; }
    }
}
