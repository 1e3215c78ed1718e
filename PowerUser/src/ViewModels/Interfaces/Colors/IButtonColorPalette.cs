using System.Windows.Input;

namespace PowerUser.ViewModels.Interfaces.Colors
{
    /// <summary>
    /// A view model with a colour button: the colour chosen, and the command that picks it.
    /// </summary>
    public interface IButtonColorPalette
    {
        string NewHexaColor { get; set; }
        ICommand NewColorCommand { get; }
    }

    public interface IButtonColorPalette2
    {
        string NewHexaColor2 { get; set; }
        ICommand NewColorCommand2 { get; }
    }
}
