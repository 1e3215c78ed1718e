using System.Drawing;
using System.Windows.Forms;

namespace PuCommon.Model.Helpers
{
    /// <summary>
    /// Colours of the Office application; each application adds how it applies them.
    /// </summary>
    public abstract class ColorHelper
    {
        public static readonly PuColor BLACK_COLOR = new PuColor("#000000");
        public static readonly PuColor WHITE_COLOR = new PuColor("#FFFFFF");

        /// <summary>
        /// Lets the user pick a colour; null when the picker is cancelled.
        /// </summary>
        public PuColor GetCurrentColor(bool fullOpen)
        {
            using (var dialog = new ColorDialog { FullOpen = fullOpen })
            {
                return dialog.ShowDialog() == DialogResult.OK ? new PuColor(GetHexadecimal(dialog.Color)) : null;
            }
        }

        public static string GetHexadecimal(Color color) => $"#{color.R:X2}{color.G:X2}{color.B:X2}";
    }
}
