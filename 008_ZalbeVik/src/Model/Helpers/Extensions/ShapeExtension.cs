/*
 * Extension methods on Excel shapes. They strip visual effects, clear text margins, read
 * aspect-ratio lock and fill or line visibility, and store a key/value pair in the shape's
 * alternative text. The query methods other than IsLocked catch any exception, log it through
 * LogHelper and return false or an empty string, so callers can probe shapes without text, fill or
 * line. The alternative-text methods share one format: SetAlternativeTextKeyValue writes a
 * serialized PuKeyValue, and HasAlternativeTextKey and GetAlternativeTextValue deserialize it
 * again.
 */
using System;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PuCommon.Model.Helpers;

namespace ZalbeVik.Model.Helpers.Extensions
{
    internal static class ShapeExtension
    {
        /// <summary>
        /// Returns true only for non-empty text, so a shape with an empty text frame counts as
        /// having none. Any exception while reading the text gives false.
        /// </summary>
        internal static bool HasTextFrame(this Shape shape)
        {
            try
            {
                return !string.IsNullOrEmpty(shape.TextFrame2.TextRange.Text);
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception);
                return false;
            }
        }

        // http://msdn.microsoft.com/en-us/library/office/ff860374(v=office.15).aspx

        internal static void RemoveShapeEffects(this Shape shape)
        {
            // Bevel removal runs first under its own catch, so a failure there does not stop the
            // remaining effects from being cleared. The lines after it are not guarded.
            shape.TryRemoveBevel();

            shape.Glow.Radius = 0;
            shape.Reflection.Type = Microsoft.Office.Core.MsoReflectionType.msoReflectionTypeNone;
            shape.SoftEdge.Type = Microsoft.Office.Core.MsoSoftEdgeType.msoSoftEdgeTypeNone;
            shape.Shadow.Visible = Microsoft.Office.Core.MsoTriState.msoFalse;

            shape.ThreeD.Visible = Microsoft.Office.Core.MsoTriState.msoFalse;
            // Text-level effects are reset only when the shape has non-empty text, which avoids
            // touching TextFrame2 otherwise.
            if (shape.HasTextFrame())
            {
                shape.TextFrame2.ThreeD.Z = 0;
                shape.TextFrame2.ThreeD.RotationX = 0;
                shape.TextFrame2.ThreeD.RotationY = 0;
                shape.TextFrame2.ThreeD.RotationZ = 0;
                shape.TextFrame2.WarpFormat = Microsoft.Office.Core.MsoWarpFormat.msoWarpFormat1;
                shape.TextFrame2.TextRange.Font.Reflection.Type = Microsoft.Office.Core.MsoReflectionType.msoReflectionTypeNone;
                shape.TextFrame2.TextRange.Font.Glow.Radius = 0;
                shape.TextFrame2.TextRange.Font.Glow.Transparency = 0;
                shape.TextFrame2.TextRange.Font.Shadow.Visible = Microsoft.Office.Core.MsoTriState.msoFalse;
            }
        }

        private static void TryRemoveBevel(this Shape shape)
        {
            try
            {
                // Each bevel property is written only when it is not already none.
                if (shape.ThreeD.BevelBottomType != Microsoft.Office.Core.MsoBevelType.msoBevelNone)
                {
                    shape.ThreeD.BevelBottomType = Microsoft.Office.Core.MsoBevelType.msoBevelNone;
                }

                if (shape.ThreeD.BevelTopType != Microsoft.Office.Core.MsoBevelType.msoBevelNone)
                {
                    shape.ThreeD.BevelTopType = Microsoft.Office.Core.MsoBevelType.msoBevelNone;
                }

                if (shape.HasTextFrame())
                {
                    if (shape.TextFrame2.ThreeD.BevelTopType != Microsoft.Office.Core.MsoBevelType.msoBevelNone)
                    {
                        shape.TextFrame2.ThreeD.BevelTopType = Microsoft.Office.Core.MsoBevelType.msoBevelNone;
                    }

                    if (shape.TextFrame2.ThreeD.BevelBottomType != Microsoft.Office.Core.MsoBevelType.msoBevelNone)
                    {
                        shape.TextFrame2.ThreeD.BevelBottomType = Microsoft.Office.Core.MsoBevelType.msoBevelNone;
                    }
                }
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception);
            }
        }

        /// <summary>
        /// Works through the older TextFrame rather than TextFrame2 and has no exception handling,
        /// so a failure reaches the caller.
        /// </summary>
        public static void RemoveMargins(this Shape shape)
        {
            shape.TextFrame.MarginBottom = 0;
            shape.TextFrame.MarginLeft = 0;
            shape.TextFrame.MarginRight = 0;
            shape.TextFrame.MarginTop = 0;
        }

        internal static bool IsLocked(this Shape shape)
        {
            // Both msoTrue and msoCTrue count as locked. Every other tri-state value counts as
            // unlocked.
            return shape.LockAspectRatio == Microsoft.Office.Core.MsoTriState.msoTrue ||
                   shape.LockAspectRatio == Microsoft.Office.Core.MsoTriState.msoCTrue;
        }

        /// <summary>
        /// Returns false for empty alternative text, for text whose deserialized key differs, and
        /// for any exception, including text that does not deserialize.
        /// </summary>
        internal static bool HasAlternativeTextKey(this Shape shape, string key)
        {
            try
            {
                if (string.IsNullOrEmpty(shape.AlternativeText))
                {
                    return false;
                }

                var keyValue = shape.AlternativeText.Deserialize<PuKeyValue>();
                return keyValue != null && keyValue.Key == key;
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception);
                return false;
            }
        }

        internal static void SetAlternativeTextKeyValue(this Shape shape, string key, string value)
        {
            try
            {
                // Replaces the whole alternative text with the serialized pair, so any previous
                // key or plain text is lost.
                shape.AlternativeText = new PuKeyValue(key, value).Serialize();
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception);
            }
        }

        internal static string GetAlternativeTextValue(this Shape shape, string key)
        {
            try
            {
                // A missing key and a stored empty value both give an empty string.
                if (!shape.HasAlternativeTextKey(key))
                {
                    return string.Empty;
                }

                var keyValue = shape.AlternativeText.Deserialize<PuKeyValue>();
                return keyValue.Value;
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception);
                return string.Empty;
            }
        }

        internal static bool HasFill(this Shape shape)
        {
            try
            {
                // Only msoTrue counts as filled, and any other state reads as no fill. The same
                // rule applies to HasLine below.
                return shape.Fill.Visible == Microsoft.Office.Core.MsoTriState.msoTrue;
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception);
                return false;
            }
        }

        internal static bool HasLine(this Shape shape)
        {
            try
            {
                return shape.Line.Visible == Microsoft.Office.Core.MsoTriState.msoTrue;
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception);
                return false;
            }
        }
    }
}
