/*
 * An argument rendered without quotes, so its text enters the formula as a reference or
 * expression.
 */
namespace ZalbeVik.Model.Formula
{
    public class FormulaParamAddress : FormulaParamStrBase
    {
        public override string Value => Param;

        internal static FormulaParamAddress Create(string text)
        {
            return new FormulaParamAddress
            {
                Param = text
            };
        }
        /// <summary>
        /// The two parts are joined with Excel's &amp; operator, so Create("A1","B1") gives
        /// A1&amp;B1.
        /// </summary>
        internal static FormulaParamAddress Create(string text1, string text2)
        {
            return new FormulaParamAddress
            {
                Param = text1 + "&" + text2
            };
        }
        /// <summary>
        /// A FormulaParamStr part contributes its quoted Value: "x" with "A1" gives "x"&amp;A1.
        /// </summary>
        internal static FormulaParamAddress Create(FormulaParamStr text1, string text2)
        {
            return new FormulaParamAddress
            {
                Param = text1.Value + "&" + text2
            };
        }
        internal static FormulaParamAddress Create(string text1, FormulaParamStr text2)
        {
            return new FormulaParamAddress
            {
                Param = text1 + "&" + text2.Value
            };
        }
    }
}
