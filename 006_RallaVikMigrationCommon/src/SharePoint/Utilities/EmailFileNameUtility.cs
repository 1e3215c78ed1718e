/*
 * Builds an e-mail's file name from a template and its property dictionary. Open-ended tokens that
 * carry their own text are expanded through ReplaceOpen, then each fixed token is swapped for its
 * value by plain string replacement, and fixed text is expanded last. An absent or wrongly typed
 * property leaves its tokens empty, and the result goes through the file-name and URL character
 * strippers.
 */
namespace RallaVik.Migration.Common.SharePoint.Utilities
{
    using PnP.Framework.Utilities;
    using RallaVik.Migration.Common.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using C = EmailFileNameConstants;

    /// <summary>
    /// Builds an e-mail's file name from a template of EmailFileNameConstants tokens. A token whose
    /// property is missing becomes empty; the result is stripped of characters invalid in file or
    /// URL names, and has no extension.
    /// </summary>
    public static class EmailFileNameUtility
    {
        /// <summary>
        /// Dots instead of colons keep the time usable in a file name, so a time of 14:05:09 is
        /// written as 14.05.09.
        /// </summary>
        private const string DateTimeFormat = "yyyy-MM-dd HH.mm.ss";

        public static string GetFormattedFileNameFromEmailProperties(string format,
            IDictionary<string, object> properties)
        {
            // A missing date, or one not stored as a DateTime, gives null here, and every token
            // built from it becomes empty.
            var sentOn = GetDate(properties, EmailPropertyName.ClientSubmitTime);
            var created = GetDate(properties, EmailPropertyName.CreationTime);
            var subject = GetText(properties, EmailPropertyName.Subject);

            // Open-ended forms first, so their custom text is not mistaken for other tokens.
            var fileName = ReplaceOpen(format, C.GenericSentOnAsGMT, C.GenericSentOnTerminator,
                f => sentOn?.ToUniversalTime().ToString(f));
            // The text between prefix and terminator is used as a date format string; with no sent
            // date the lambda returns null, which ReplaceOpen writes as empty.
            fileName = ReplaceOpen(fileName, C.GenericSentOn, C.GenericSentOnTerminator, f => sentOn?.ToString(f));
            // The text before the bracket is read as a length: with the 10-character subject
            // "Invoice 42", a length of 7 gives "Invoice", while 10 or more, or text that is not a
            // number, gives the whole subject.
            fileName = ReplaceOpen(fileName, C.SubjectFirst, "]",
                n => int.TryParse(n, out var length) && length < subject.Length ? subject.Substring(0, length) : subject);

            // The hex form of a text is its UTF-8 bytes as uppercase hex pairs, so "Hi" becomes
            // 4869.
            var tokens = new Dictionary<string, string>
            {
                [C.SentOn] = Format(sentOn, DateTimeFormat),
                [C.SentOnToMillisecond] = Format(sentOn, DateTimeFormat + ".fff"),
                [C.SentOnAsDbl] = AsDbl(sentOn),
                [C.SentOnAsHex] = AsHex(sentOn),
                [C.SentOnAsGMT] = Format(sentOn?.ToUniversalTime(), DateTimeFormat),
                [C.SentOnAsGMTHex] = AsHex(sentOn?.ToUniversalTime()),
                [C.SentOnAsGMTDbl] = AsDbl(sentOn?.ToUniversalTime()),
                [C.CreationTime] = Format(created, DateTimeFormat),
                [C.CreationTimeAsDbl] = AsDbl(created),
                [C.CreationTimeAsHex] = AsHex(created),
                [C.CreationTimeToMillisecond] = Format(created, DateTimeFormat + ".fff"),
                [C.CreatedddmmmyyyNoTime] = Format(created, "ddMMMyy"),
                [C.CreatedyyyymmddNoTime] = Format(created, "yyyyMMdd"),
                [C.SenderName] = GetText(properties, EmailPropertyName.SenderName),
                [C.SenderNameAsHex] = AsHex(GetText(properties, EmailPropertyName.SenderName)),
                [C.SentOnBehalfOfName] = GetText(properties, nameof(C.SentOnBehalfOfName)),
                [C.SentOnBehalfOfNameAsHex] = AsHex(GetText(properties, nameof(C.SentOnBehalfOfName))),
                [C.Subject] = subject,
                [C.SubjectAsHex] = AsHex(subject),
                [C.To] = GetText(properties, EmailPropertyName.To),
                [C.ToAsHex] = AsHex(GetText(properties, EmailPropertyName.To)),
                [C.Importance] = GetText(properties, EmailPropertyName.Importance),
                [C.Size] = GetText(properties, EmailPropertyName.Size)
            };

            // The dated forms "[SentOn(AsGMT)_YY(YY)-MM-DD_NoTime]" and their Space/WithTime twins.
            foreach (var gmt in new[] { false, true })
            foreach (var year in new[] { "YY", "YYYY" })
            foreach (var separator in new[] { "-", " " })
            foreach (var time in new[] { "NoTime", "WithTime" })
            {
                // The four loops make sixteen tokens; for example local time, YYYY, "-" and NoTime
                // give "[SentOn_YYYY-MM-DD_NoTime]", formatted as yyyy-MM-dd.
                var token = $"{(gmt ? "[SentOnAsGMT" : "[SentOn")}_{year}{separator}MM{separator}DD_{time}]";
                // Lowercasing the year and writing dd match .NET's year and day specifiers;
                // WithTime adds the same dotted time as DateTimeFormat.
                var dateFormat = $"{year.ToLowerInvariant()}{separator}MM{separator}dd" + (time == "WithTime" ? " HH.mm.ss" : "");
                tokens[token] = Format(gmt ? sentOn?.ToUniversalTime() : sentOn, dateFormat);
            }

            // Each token is replaced throughout the whole name in the dictionary's enumeration
            // order, and later tokens also see text that earlier replacements put in.
            fileName = tokens.Aggregate(fileName, (name, token) => name.Replace(token.Key, token.Value));

            // Fixed text last, so that it is kept as written.
            fileName = ReplaceOpen(fileName, C.FixedText, "]", text => text);

            return PathUtility.StripInvalidFileNameChars(fileName).StripInvalidUrlChars();
        }

        /// <summary>
        /// Replaces each "prefix…terminator" by the value made from the text between them.
        /// </summary>
        private static string ReplaceOpen(string format, string prefix, string terminator, Func<string, string> value)
        {
            var start = format.IndexOf(prefix, StringComparison.Ordinal);
            while (start >= 0)
            {
                // The terminator is searched ordinally after the prefix; a prefix with no
                // terminator after it ends the loop and stays in the text as written.
                var end = format.IndexOf(terminator, start + prefix.Length, StringComparison.Ordinal);
                if (end < 0)
                    break;

                var replacement = value(format.Substring(start + prefix.Length, end - start - prefix.Length)) ?? string.Empty;
                format = format.Substring(0, start) + replacement + format.Substring(end + terminator.Length);
                // Searching resumes after the inserted value, so a value that itself contains the
                // prefix is not expanded again.
                start = format.IndexOf(prefix, start + replacement.Length, StringComparison.Ordinal);
            }

            return format;
        }

        private static DateTime? GetDate(IDictionary<string, object> properties, string name) =>
            properties.TryGetValue(name, out var value) && value is DateTime date ? date : (DateTime?)null;

        private static string GetText(IDictionary<string, object> properties, string name) =>
            properties.TryGetValue(name, out var value) ? Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty : string.Empty;

        /// <summary>
        /// ToString uses the current culture, so month names such as those from ddMMMyy follow the
        /// machine's language.
        /// </summary>
        private static string Format(DateTime? date, string format) => date?.ToString(format) ?? string.Empty;

        private static string AsDbl(DateTime? date) => date?.ToOADate().ToString(CultureInfo.InvariantCulture) ?? string.Empty;

        /// <summary>
        /// A date as the hexadecimal form of its OLE Automation value.
        /// </summary>
        private static string AsHex(DateTime? date) =>
            date == null ? string.Empty : BitConverter.DoubleToInt64Bits(date.Value.ToOADate()).ToString("X16");

        /// <summary>
        /// Text as the hexadecimal form of its UTF-8 bytes.
        /// </summary>
        private static string AsHex(string text) =>
            string.Concat(Encoding.UTF8.GetBytes(text).Select(b => b.ToString("X2")));
    }
}
