/*
 * An integer argument stored as decimal text. Value renders it unquoted, and IntValue parses it
 * back.
 */
using System;

namespace ZalbeVik.Model.Formula
{
    public class FormulaParamInt : FormulaParam
    {
        public override string Value => Param;
        public int IntValue => Convert.ToInt32(Param);

        internal static FormulaParamInt Create(int num)
        {
            return new FormulaParamInt
            {
                Param = num.ToString()
            };
        }
        /// <summary>
        /// The sum is computed before storing: Create(2,3) stores "5", not an addition inside the
        /// formula.
        /// </summary>
        internal static FormulaParamInt Create(int num1, int num2)
        {
            return new FormulaParamInt
            {
                 Param = (num1 + num2).ToString()
            };
        }
    }
}
