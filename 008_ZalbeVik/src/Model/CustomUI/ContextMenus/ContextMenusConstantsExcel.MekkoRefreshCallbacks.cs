/*
 * Callbacks backing the Excel Mekko refresh and edit menu items: a visibility check, an image
 * name, a refresh action and a label. The visibility check reads the current Excel selection, and
 * the refresh action calls the Mekko manager only under a valid license. Both log and swallow
 * exceptions.
 */
using Microsoft.Office.Tools.Ribbon;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using ZalbeVik.Model.Helpers;
using PuCommon.Model.Helpers;
using System;
using PowerUser.Model.Helpers;
using ZalbeVik.Model.Mekko;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
   /// <summary>
   /// Represent the constants used by Buttons excells menu,
   /// shared between Right click menu (as XML) and VSTO buttons
   /// </summary>
   partial class ContextMenusConstantsExcel : ContextMenusConstants
   {
      /// <summary>
      /// Returns true only for a single selected shape whose name matches the manager's chart shape
      /// name, whose alternative text is non-empty, and only when the manager reports charts; any
      /// exception yields false.
      /// </summary>
      public bool RefreshMekkosGetVisible()
      {
         try
         {
            var selection = ConstantsExcel.Instance.Application.Selection;
            if (selection == null || selection.ShapeRange == null)
            {
               return false;
            }
            if (selection.ShapeRange.Count != 1 || selection.ShapeRange.Name != MekkoManagerExcel.Instance.ChartShapeName)
            {
               // Not a Mekko table, no need to refresh this button
               return false;
            }
            if (selection.ShapeRange.AlternativeText == "")
            {
               return false;
            }

            return MekkoManagerExcel.Instance.HasCharts();

         }
         catch (Exception e)
         {
            LogHelper.Error(e);
            return false;
         }
      }

      public string RefreshGetImage()
      {
         return "Refresh.png";
      }

      public void RefreshMekkos()
      {
         try
         {
            // Without a valid license only a warning is logged and no chart is refreshed.
            if (LicenseManager.Instance.IsValidLicense)
            {
               MekkoManagerExcel.Instance.RefreshCharts();
            }
            else
            {
               LogHelper.Warning("This feature is only available in Premium version");
            }
         }
         catch (Exception e)
         {
            // The error is logged and not rethrown, so a failing refresh does not propagate to the
            // caller.
            LogHelper.Error(e);
         }
      }

      public string EditMekkoChartGetLabel()
      {
         return PuCommon.Properties.Translations.EDIT_MEKKO_CHART;
      }
   }
}
