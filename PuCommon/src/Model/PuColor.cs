using System.Drawing;
using PuCommon.Model.Helpers;

namespace PuCommon.Model
{
    /// <summary>
    /// A colour, kept both as a System.Drawing colour and as its "#RRGGBB" text.
    /// </summary>
    public class PuColor
    {
        public Color Color { get; set; }

        public string HexaColor
        {
            get => Color.GetHexadecimal();
            set => Color = ColorTranslator.FromHtml(value);
        }

        public PuColor()
        {
        }

        public PuColor(string hexaColor)
        {
            HexaColor = hexaColor;
        }

        public PuColor(Color color)
        {
            Color = color;
        }
    }
}
