/*
 * A text-literal argument whose Value wraps Param in double quotes, making it a string constant in
 * the formula.
 */
namespace ZalbeVik.Model.Formula
{
    public class FormulaParamStr : FormulaParamStrBase
    {
        public override string Value
        {
            get
            {
                var returnVal = "\"" + Param + "\"";

                return returnVal;
            }
        }

        internal static FormulaParamStr Create(string text)
        {
            return new FormulaParamStr
            {
                Param = text
            };
        }
        /// <summary>
        /// The parts are joined before quoting, giving one literal: "ab" and "cd" render as "abcd".
        /// </summary>
        internal static FormulaParamStr Create(string text1, string text2)
        {
            return new FormulaParamStr
            {
                Param = text1 + text2
            };
        }
    }
}
