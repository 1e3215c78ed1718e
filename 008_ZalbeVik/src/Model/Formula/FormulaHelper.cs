/*
 * Builds Excel formula text from typed parameter objects. It also rewrites a range's formula to
 * drop or add its own sheet prefix. One lazily created instance is shared, and it holds no state
 * besides constants. The text builders join "=NAME(" with each parameter's Value, separated by
 * commas; string parameters arrive already quoted and addresses arrive raw. ForceFormula first
 * calls CleanFormula, which strips the sheet prefix from the range's FormulaLocal and writes the
 * result back to the cell. It then reads Formula and inserts the prefix after the leading "=", so
 * calling it changes the range as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Excel;

namespace ZalbeVik.Model.Formula
{
    public class FormulaHelper
    {
        #region Singleton stuff
        /// <summary>
        /// Volatile, so a thread that sees the field as non-null on the unlocked first check also
        /// sees a fully constructed object.
        /// </summary>
        private static volatile FormulaHelper _instance;
        private static readonly object Lock = new object();

        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain the helper.
        /// </summary>
        private FormulaHelper()
        {
        }

        public static FormulaHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (Lock)
                    {
                        // Checked again inside the lock, because another thread may have created
                        // the instance between the first check and taking the lock.
                        if (_instance == null)
                        {
                            _instance = new FormulaHelper();
                        }
                    }
                }

                return _instance;
            }
        }
        #endregion

        #region TextFunctions

        /// <summary>
        /// Arguments are always separated by a literal comma, whatever the workbook's locale.
        /// </summary>
        private const string PARAMETER_SEPARATOR = ",";

        public string TextJoin(FormulaParamStrBase delimiter, bool ignoreEmpty,
            FormulaParamStrBase text1)
        {
            // For example, delimiter FormulaParamStr "-", ignoreEmpty true and text1
            // FormulaParamAddress "A1:A3" give =TEXTJOIN("-",TRUE,A1:A3).
            return "=TEXTJOIN(" + delimiter.Value + PARAMETER_SEPARATOR + ToBoolStr(ignoreEmpty) +
                   PARAMETER_SEPARATOR + text1.Value + ")";
        }

        private string ToBoolStr(bool b)
        {
            return b ? "TRUE" : "FALSE";
        }

        public string Transpose(FormulaParamStrBase array)
        {
            return "=TRANSPOSE(" + array.Value + ")";
        }

        /// <summary>
        /// The prefix is stripped before it is inserted, so an existing prefix is not doubled. On
        /// sheet Data, "=Data!A1+B1" becomes "=A1+B1", and the result is "=Data!A1+B1". Only the
        /// first reference, directly after "=", gets the prefix.
        /// </summary>
        public string ForceFormula(Range range)
        {
            string sheetNameFormula = GetSheetNameFormula(range.Worksheet.Name);

            CleanFormula(range, sheetNameFormula);

            return ForceFormula(range, sheetNameFormula);
        }

        private string ForceFormula(Range range, string sheetNameFormula)
        {
            // Constants and non-string formula values skip the insert. The fallback returns null
            // when Formula is not a string.
            if (range.Formula is string formula && formula.StartsWith("="))
            {
                return formula.Insert(1, sheetNameFormula);
            }

            return range.Formula as string;
        }

        public string GetSheetNameFormula(string name)
        {
            // Plain names get a bare suffix: "Data" gives "Data!".
            var returnVal = name + "!";

            // Names with characters other than letters, digits or underscores, or starting with a
            // digit, are quoted with apostrophes doubled; for "My Sheet" this gives 'My Sheet'!.
            if (name.Any(c => !char.IsLetterOrDigit(c) && c != '_') || (name.Length > 0 && char.IsDigit(name[0])))
            {
                returnVal = "'" + name.Replace("'", "''") + "'!";
            }

            return returnVal;
        }

        public bool CleanFormula(Range range, string sheetNameFormula)
        {
            // Returns true only when a changed formula was written back to the range. Values that
            // are not formulas are left alone.
            if (range.FormulaLocal is string formula && formula.StartsWith("="))
            {
                // Every occurrence of the prefix that is not the tail of a longer sheet name is
                // removed, including ones inside string literals.
                var replaced = Regex.Replace(formula, @"(?<![\w.'])" + Regex.Escape(sheetNameFormula), string.Empty);

                // The range is assigned only when the text actually changed, so unchanged cells
                // are not rewritten.
                if (replaced != range.FormulaLocal)
                {
                    range.FormulaLocal = replaced;
                    return true;
                }
            }

            return false;
        }

        #region TextCase

        /// <summary>
        /// Excel function names for the three case conversions.
        /// </summary>
        internal const string UPPER = "UPPER";
        internal const string LOWER = "LOWER";
        internal const string PROPER = "PROPER";

        internal string Upper(FormulaParamStrBase text)
        {
            return "=UPPER(" + text.Value + ")";
        }

        internal string Lower(FormulaParamStrBase text)
        {
            return "=LOWER(" + text.Value + ")";
        }

        internal string Proper(FormulaParamStrBase text)
        {
            return "=PROPER(" + text.Value + ")";
        }
        #endregion

        public string Substitute(FormulaParamStrBase text, FormulaParamStrBase oldText,
            FormulaParamStrBase newText, [Optional] FormulaParamInt instanceNum)
        {
            // A missing or zero instance number drops the fourth argument, so SUBSTITUTE replaces
            // every occurrence.
            if (instanceNum == null || instanceNum.IntValue == 0)
            {
                return "=SUBSTITUTE(" + text.Value + PARAMETER_SEPARATOR + oldText.Value +
                       PARAMETER_SEPARATOR + newText.Value + ")";
            }
            return "=SUBSTITUTE(" + text.Value + PARAMETER_SEPARATOR + oldText.Value +
                   PARAMETER_SEPARATOR + newText.Value + PARAMETER_SEPARATOR + instanceNum.Value + ")";
        }

        public string Left(FormulaParamStrBase text, [Optional] FormulaParamInt numChars)
        {
            // A count of 1 is Excel's default, so it is omitted. A null count gives the same
            // one-argument form.
            if (numChars == null || numChars.IntValue == 1)
            {
                return "=LEFT(" + text.Value + ")";
            }
            return "=LEFT(" + text.Value + PARAMETER_SEPARATOR + numChars.Value + ")";
        }

        public string Right(FormulaParamStrBase text, [Optional] FormulaParamInt numChars)
        {
            if (numChars == null || numChars.IntValue == 1)
            {
                return "=RIGHT(" + text.Value + ")";
            }
            return "=RIGHT(" + text.Value + PARAMETER_SEPARATOR + numChars.Value + ")";
        }

        /// <summary>
        /// This overload takes the character count as formula text, for example a LEN expression,
        /// rather than a fixed integer.
        /// </summary>
        public string Right(FormulaParamStrBase text, FormulaParamStrBase numCharsAsFormula)
        {
            return "=RIGHT(" + text.Value + PARAMETER_SEPARATOR + numCharsAsFormula.Value + ")";
        }

        public string Len(FormulaParamStrBase text)
        {
            return "=LEN(" + text.Value + ")";
        }




        #endregion

        #region range functions
        /// <summary>
        /// Strips one leading "=" from each part and joins the parts with &amp; under a single "=".
        /// For example, "=A1" and "\"x\"" give =A1&amp;"x".
        /// </summary>
        public string CombineAddresses(params string[] formulas)
        {
            var withoutEqual = new List<string>();

            foreach (var formula in formulas)
            {
                string withoutPrefix = formula;
                if (formula.StartsWith("="))
                {
                    withoutPrefix = formula.Substring(1);
                }
                withoutEqual.Add(withoutPrefix);
            }

            return "=" + string.Join("&", withoutEqual);
        }
        #endregion

        /// <summary>
        /// The address parameter is inserted unquoted, so CLEAN receives a reference rather than
        /// literal text.
        /// </summary>
        public string Clean(FormulaParamAddress text)
        {
            return "=CLEAN(" + text.Value + ")";
        }
    }
}
