using System.Globalization;

namespace PuCommon.Model.Helpers
{
    public static partial class FormatHelper
    {
        /// <summary>
        /// A number written with the current culture becomes a percentage text ("0.0678" gives
        /// "6.78%"); any other text is returned as it is.
        /// </summary>
        public static object AsPercentageValue(string value)
        {
            if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out var number))
            {
                return (number * 100).ToString(CultureInfo.CurrentCulture) + CultureInfo.CurrentCulture.NumberFormat.PercentSymbol;
            }
            return value;
        }
    }
}
