using System.Windows.Input;

namespace PowerUser.ViewModels.Interfaces
{
    /// <summary>
    /// A view model whose view shows a help button.
    /// </summary>
    public interface ISupportHelpButton
    {
        ICommand HelpCommand { get; }
    }
}
