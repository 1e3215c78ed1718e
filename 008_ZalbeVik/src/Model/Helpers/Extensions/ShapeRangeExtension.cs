/*
 * Mirrors the Shape extensions for ShapeRange. Aspect-ratio lock counts msoTrue or msoCTrue as
 * locked.
 */
using System;
using Microsoft.Office.Interop.Excel;
using PuCommon.Model.Helpers;

namespace ZalbeVik.Model.Helpers.Extensions
{
    internal static class ShapeRangeExtension
    {
        internal static bool IsLocked(this ShapeRange shape)
        {
            return shape.LockAspectRatio == Microsoft.Office.Core.MsoTriState.msoTrue ||
                   shape.LockAspectRatio == Microsoft.Office.Core.MsoTriState.msoCTrue;
        }

        internal static bool HasFill(this ShapeRange shapeRange)
        {
            try
            {
                // Only msoTrue counts as filled. Any exception is logged and gives false.
                return shapeRange.Fill.Visible == Microsoft.Office.Core.MsoTriState.msoTrue;
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception);
                return false;
            }
        }
    }
}
