/*
 * Base for formula arguments: raw Param text, rendered Value inserted.
 */
namespace ZalbeVik.Model.Formula
{
    public abstract class FormulaParam
    {
        public string Param { get; set; }
        public abstract string Value { get; }
    }
}
