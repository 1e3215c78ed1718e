using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace PuCommon.Model.Helpers
{
    public static partial class Helper
    {
        private const double EPSILON = 1e-9;
        private static readonly Random Random = new Random();
        private static readonly string[] ExcelExtensions = { ".xlsx", ".xlsm", ".xlsb", ".xls", ".xltx", ".xltm", ".xlt" };

        public static bool AreEquals(this double value1, double value2)
        {
            return Math.Abs(value1 - value2) < EPSILON;
        }

        public static bool AreEquals(this float value1, float value2)
        {
            return Math.Abs(value1 - value2) < EPSILON;
        }

        /// <summary>
        /// True when the value is not zero.
        /// </summary>
        public static bool HasValue(this double value)
        {
            return !value.AreEquals(0);
        }

        /// <summary>
        /// 1 gives "A", 26 gives "Z", 27 gives "AA".
        /// </summary>
        public static string IndexToLetter(int index)
        {
            var letters = string.Empty;
            while (index > 0)
            {
                var modulo = (index - 1) % 26;
                letters = (char)('A' + modulo) + letters;
                index = (index - modulo) / 26;
            }
            return letters;
        }

        public static bool IsDouble(string value)
        {
            return double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out _);
        }

        /// <summary>
        /// True once in <paramref name="count"/> calls on average.
        /// </summary>
        public static bool IsRandomOneOf(int count)
        {
            lock (Random)
            {
                return Random.Next(count) == 0;
            }
        }

        public static int GetDoubleBlanksCount(string value)
        {
            return string.IsNullOrEmpty(value) ? 0 : Regex.Matches(value, "  ").Count;
        }

        public static bool HasExcelExtension(string filePath)
        {
            return ExcelExtensions.Contains(Path.GetExtension(filePath)?.ToLowerInvariant());
        }

        public static Image LoadImageFromPath(string path)
        {
            // The file is read into memory so that it is not kept locked while the image lives.
            using (var stream = new MemoryStream(File.ReadAllBytes(path)))
            {
                return new Bitmap(Image.FromStream(stream));
            }
        }

        /// <summary>
        /// Number of digits after the decimal point, as the value is written with the invariant culture.
        /// </summary>
        public static int GetDecimalsCount(this double value)
        {
            var text = value.ToString("R", CultureInfo.InvariantCulture);
            var index = text.IndexOf('.');
            return index < 0 ? 0 : text.Length - index - 1;
        }

        public static string GetHexadecimal(this Color color)
        {
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }

        public static string Serialize(this object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// The object written by Serialize; the default of T for a text that holds none, such as the
        /// alternative text of a shape made by an older version.
        /// </summary>
        public static T Deserialize<T>(this string value)
        {
            if (string.IsNullOrEmpty(value)) return default;
            try
            {
                return JsonConvert.DeserializeObject<T>(value);
            }
            catch (JsonException)
            {
                return default;
            }
        }
    }
}
