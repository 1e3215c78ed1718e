/*
 * Lets text builders accept either quoted literals or raw addresses.
 */
namespace ZalbeVik.Model.Formula
{
    public abstract class FormulaParamStrBase : FormulaParam
    {
    }
}
