/*
 * Wraps actions on the running Excel application behind one lazily created shared instance. These
 * actions apply number formats to the selection, copy one chart's area and plot-area sizes onto
 * another chart, remove references to the active sheet's own name from formulas, and toggle
 * in-cell editing. They also find named shapes with alternative text, create sheets while screen
 * updating is suspended, and rename or first save the active workbook. Excel is reached through
 * ConstantsExcel.Instance.Application, and copy and paste share state only through
 * CopyChartDimensionsInformations.Instance, so pasting works only after a successful copy. A wrong
 * selection or missing chart is reported as a warning notification.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Microsoft.Office.Interop.Excel;

using ZalbeVik.Model.Helpers;
using PowerUser.Model;
using ZalbeVik.Views.Files;
using PuCommon.Model.Notifications;
using PuCommon.Model.FeatureUsages;
using PuCommon.Model.Enums;
using ZalbeVik.Model.Formula;
using PuCommon.Properties;
using PuCommon.Model.Interfaces;
using PuCommon.Views;

namespace ZalbeVik.Model
{
	class WorkbookManager
	{
		#region LOCK

		/// <summary>
		/// Guards only the creation of _instance inside the Instance getter.
		/// </summary>
		private static readonly object Lock = new object();

		#endregion

		/// <summary>
		/// Marked volatile so a thread that reads _instance outside the lock sees a fully built
		/// object once another thread has assigned it.
		/// </summary>
		private static volatile WorkbookManager _instance;

		private WorkbookManager()
		{

		}

		public static WorkbookManager Instance
		{
			get
			{
				// The outer check skips the lock on every call after the instance exists.
				if (_instance == null)
				{
					lock (Lock)
					{
						// The inner check stops two threads that both passed the outer check from
						// each building an instance.
						if (_instance == null)
						{
							_instance = new WorkbookManager();
						}
					}
				}

				return _instance;
			}
		}

		internal string NumberGroupSeparator
		{
			get
			{
				// Excel can override the system separators. When UseSystemSeparators is false,
				// Excel's own ThousandsSeparator wins over the culture's, so a culture giving ","
				// with Excel set to "." yields ".".
				string numberGroupSeparator = NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
				if (!ConstantsExcel.Instance.Application.UseSystemSeparators)
					numberGroupSeparator = ConstantsExcel.Instance.Application.ThousandsSeparator;

				return numberGroupSeparator;
			}
		}

		internal void FormatAsNumbers(bool isCurrency)
		{
            // A selection that is not a cell range (a shape, for example) fails the cast and gives
            // null, so the warning is shown and no format is touched.
            Range range = ConstantsExcel.Instance.Application.Selection as Range;
            if (range == null)
			{
				NotificationManager.AddNotification(new Notification(Translations.NOTIFICATION_TEXT_THE_SELECTION_NEEDS_TO_BE_A_RANGE_FOR_THIS_FEATURE, Translations.NOTIFICATION_TITLE_THE_SELECTION_NEEDS_TO_BE_A_RANGE_FOR_THIS_FEATURE, NotificationType.Warning));
				return;
			}

			// With separator "," and currency symbol "€", isCurrency true gives "#,##0" followed
			// by a non-breaking space and "€". The symbol therefore cannot wrap onto its own line.
			ConstantsExcel.Instance.Application.Selection.NumberFormat = "#" + NumberGroupSeparator + "##0" + (isCurrency ? "\u00A0" + NumberFormatInfo.CurrentInfo.CurrencySymbol : string.Empty);
			FeatureUsageManager.Update("EXCEL.FORMAT_SELECTION.FORMAT", 1);
		}

		internal void FormatAsThousands(bool isCurrency)
		{
            Range range = ConstantsExcel.Instance.Application.Selection as Range;
            if (range == null)
			{
				NotificationManager.AddNotification(new Notification(Translations.NOTIFICATION_TEXT_THE_SELECTION_NEEDS_TO_BE_A_RANGE_FOR_THIS_FEATURE, Translations.NOTIFICATION_TITLE_THE_SELECTION_NEEDS_TO_BE_A_RANGE_FOR_THIS_FEATURE, NotificationType.Warning));
				return;
			}

			// A group separator placed after the last digit placeholder scales the shown value by
			// 1000. With "," the value 1234567 shows as "1,235 K". The currency symbol, when asked
			// for, follows the "K" directly.
			ConstantsExcel.Instance.Application.Selection.NumberFormat = "#" + NumberGroupSeparator + "##0" + NumberGroupSeparator + "\u00A0\"K\"" + (isCurrency ? NumberFormatInfo.CurrentInfo.CurrencySymbol : string.Empty);
			FeatureUsageManager.Update("EXCEL.FORMAT_SELECTION.FORMAT", 1);
		}

		internal void FormatAsMillions(bool isCurrency)
		{
            Range range = ConstantsExcel.Instance.Application.Selection as Range;
            if (range == null)
			{
				NotificationManager.AddNotification(new Notification(Translations.NOTIFICATION_TEXT_THE_SELECTION_NEEDS_TO_BE_A_RANGE_FOR_THIS_FEATURE, Translations.NOTIFICATION_TITLE_THE_SELECTION_NEEDS_TO_BE_A_RANGE_FOR_THIS_FEATURE, NotificationType.Warning));
				return;
			}

			// Two trailing separators divide by 1,000,000, so 12345678 shows as "12 M".
			ConstantsExcel.Instance.Application.Selection.NumberFormat = "#" + NumberGroupSeparator + "##0" + NumberGroupSeparator + NumberGroupSeparator + "\u00A0\"M\"" + (isCurrency ? NumberFormatInfo.CurrentInfo.CurrencySymbol : string.Empty);
			FeatureUsageManager.Update("EXCEL.FORMAT_SELECTION.FORMAT", 1);
		}

		internal void FormatAsBillions(bool isCurrency)
		{
            Range range = ConstantsExcel.Instance.Application.Selection as Range;
            if (range == null)
			{
				NotificationManager.AddNotification(new Notification(Translations.NOTIFICATION_TEXT_THE_SELECTION_NEEDS_TO_BE_A_RANGE_FOR_THIS_FEATURE, Translations.NOTIFICATION_TITLE_THE_SELECTION_NEEDS_TO_BE_A_RANGE_FOR_THIS_FEATURE, NotificationType.Warning));
				return;
			}

			// Three trailing separators divide by 1,000,000,000, so 4200000000 shows as "4 Bn".
			ConstantsExcel.Instance.Application.Selection.NumberFormat = "#" + NumberGroupSeparator + "##0" + NumberGroupSeparator + NumberGroupSeparator + NumberGroupSeparator + "\u00A0\"Bn\"" + (isCurrency ? NumberFormatInfo.CurrentInfo.CurrencySymbol : string.Empty);
			FeatureUsageManager.Update("EXCEL.FORMAT_SELECTION.FORMAT", 1);
		}

		internal void FormatAsPercentagePoints()
		{
            Range range = ConstantsExcel.Instance.Application.Selection as Range;
            if (range == null)
			{
				NotificationManager.AddNotification(new Notification(Translations.NOTIFICATION_TEXT_THE_SELECTION_NEEDS_TO_BE_A_RANGE_FOR_THIS_FEATURE, Translations.NOTIFICATION_TITLE_THE_SELECTION_NEEDS_TO_BE_A_RANGE_FOR_THIS_FEATURE, NotificationType.Warning));
				return;
			}

			// The "%" sits on a second line after Environment.NewLine, and a percent sign anywhere
			// in a format makes Excel multiply the value by 100.
			ConstantsExcel.Instance.Application.Selection.NumberFormat = "#" + NumberGroupSeparator + "##0,0\" pp\"" + Environment.NewLine + "%";
			// Turning on WrapText lets the line break inside the format actually show.
			ConstantsExcel.Instance.Application.Selection.WrapText = true;
			FeatureUsageManager.Update("EXCEL.FORMAT_SELECTION.FORMAT", 1);
		}

		internal void FormatAsPercentageBasePoints()
		{
            Range range = ConstantsExcel.Instance.Application.Selection as Range;
            if (range == null)
			{
				NotificationManager.AddNotification(new Notification(Translations.NOTIFICATION_TEXT_THE_SELECTION_NEEDS_TO_BE_A_RANGE_FOR_THIS_FEATURE, Translations.NOTIFICATION_TITLE_THE_SELECTION_NEEDS_TO_BE_A_RANGE_FOR_THIS_FEATURE, NotificationType.Warning));
				return;
			}

			// Two percent signs multiply by 100 twice, so 0.0125 shows as 125 followed by " bp",
			// with the "%%" line below.
			ConstantsExcel.Instance.Application.Selection.NumberFormat = "#" + NumberGroupSeparator + "##0\" bp\"" + Environment.NewLine + "%%";
			ConstantsExcel.Instance.Application.Selection.WrapText = true;
			FeatureUsageManager.Update("EXCEL.FORMAT_SELECTION.FORMAT", 1);
		}

		internal void CopyChartDimensions()
		{
			// The shared holder is replaced before the chart check. CanPaste is set only at the
			// end, after every value has been read, and PasteChartDimensions tests that flag
			// first.
			CopyChartDimensionsInformations.SetNewInstance();
			if (HasChart())
			{
				// Reads the outer chart size, then the plot area's outer box, then its inner box,
				// which excludes axis labels.
				CopyChartDimensionsInformations.Instance.GraphHeight = ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.ChartArea.Height;
				CopyChartDimensionsInformations.Instance.GraphWidth = ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.ChartArea.Width;

				CopyChartDimensionsInformations.Instance.PlotAreaTop = ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.Top;
				CopyChartDimensionsInformations.Instance.PlotAreaLeft = ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.Left;
				CopyChartDimensionsInformations.Instance.PlotAreaHeight = ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.Height;
				CopyChartDimensionsInformations.Instance.PlotAreaWidth = ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.Width;
				CopyChartDimensionsInformations.Instance.PlotAreaInsideHeight = ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.InsideHeight;
				CopyChartDimensionsInformations.Instance.PlotAreaInsideWidth = ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.InsideWidth;
				CopyChartDimensionsInformations.Instance.PlotAreaInsideTop = ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.InsideTop;
				CopyChartDimensionsInformations.Instance.PlotAreaInsideLeft = ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.InsideLeft;

				CopyChartDimensionsInformations.Instance.CanPaste = true;
			}
			else
			{
				NotificationManager.AddNotification(new Notification(Translations.NOTIFICATION_TEXT_YOU_MUST_SELECT_A_CHART_TO_COPY, Translations.NOTIFICATION_TITLE_YOU_MUST_SELECT_A_CHART_TO_COPY, NotificationType.Warning));
			}
		}

		internal void PasteChartDimensions()
		{
			if (CopyChartDimensionsInformations.Instance.CanPaste)
			{
				if (HasChart())
				{
					// Values are written back in the order they were read: chart area first, then
					// the plot area's outer box, then its inner box.
					ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.ChartArea.Height = CopyChartDimensionsInformations.Instance.GraphHeight;
					ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.ChartArea.Width = CopyChartDimensionsInformations.Instance.GraphWidth;

					ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.Top = CopyChartDimensionsInformations.Instance.PlotAreaTop;
					ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.Left = CopyChartDimensionsInformations.Instance.PlotAreaLeft;
					ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.Height = CopyChartDimensionsInformations.Instance.PlotAreaHeight;
					ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.Width = CopyChartDimensionsInformations.Instance.PlotAreaWidth;
					ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.InsideHeight = CopyChartDimensionsInformations.Instance.PlotAreaInsideHeight;
					ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.InsideWidth = CopyChartDimensionsInformations.Instance.PlotAreaInsideWidth;
					ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.InsideTop = CopyChartDimensionsInformations.Instance.PlotAreaInsideTop;
					ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart.PlotArea.InsideLeft = CopyChartDimensionsInformations.Instance.PlotAreaInsideLeft;

					// Usage is counted only when a paste really happened; copying counts nothing.
					FeatureUsageManager.Update("EXCEL.PASTE_CHART_DIMENSION.PASTE", 1);
				}
				else
				{
					NotificationManager.AddNotification(new Notification(Translations.NOTIFICATION_TEXT_YOU_CAN_ONLY_SELECT_A_CHART, Translations.NOTIFICATION_TITLE_YOU_CAN_ONLY_SELECT_A_CHART, NotificationType.Warning));
				}
			}
			else
			{
				NotificationManager.AddNotification(new Notification(Translations.NOTIFICATION_TEXT_YOU_MUST_COPY_BEFORE, Translations.NOTIFICATION_TITLE_YOU_MUST_COPY_BEFORE, NotificationType.Warning));
			}
		}

		internal void CleanFormulas()
		{
			// The search text is built from the active sheet's name, and CleanFormula reports per
			// cell whether it removed that text.
			string sheetNameFormula = FormulaHelper.Instance.GetSheetNameFormula(ConstantsExcel.Instance.Application.ActiveSheet.Name);

			// Counts only the cells CleanFormula reported as changed; this count, possibly zero,
			// is sent as the usage amount.
			int cleanedReferences = 0;
            // Each search starts after the cell just handled. A cell that keeps the text, such as
            // a reference to another sheet whose name ends with this one's, is found again once
            // the search has come round, and the loop ends there or when Find returns null.
            Range range = null;
            string firstKeptAddress = null;
            // Passing the previous hit as After makes Find resume after it; on the first pass null
            // becomes Type.Missing, so the search starts at Excel's default position. Arguments
            // left as Type.Missing keep Excel's current Find settings in force.
            while ((range = ConstantsExcel.Instance.Application.Cells.Find(sheetNameFormula, (object)range ?? Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSearchDirection.xlNext, Type.Missing, Type.Missing, Type.Missing)) != null && range.get_Address() != firstKeptAddress)
             {
                if (FormulaHelper.Instance.CleanFormula(range, sheetNameFormula))
				{
					cleanedReferences++;
				}
				else if (firstKeptAddress == null)
				{
					// Only the first kept cell is recorded. For example, with A1 kept and B2
					// cleaned, Find visits A1 (recorded), then B2 (cleaned), then wraps back to A1
					// and the loop stops.
					firstKeptAddress = range.get_Address();
				}
			}

			FeatureUsageManager.Update("EXCEL.CLEAN_FORMULAS.CLEAN", cleanedReferences);
		}

		private static bool HasChart()
		{
			// Reading ActiveChart can throw, for instance when no workbook is active, so any
			// exception is treated as no chart.
			try
			{
				return ConstantsExcel.Instance.Application.ActiveWorkbook.ActiveChart != null;
			}
			catch (Exception)
			{
				return false;
			}
		}

		internal void EditDirectlyInCells()
		{
			// Flips Excel's own option, which IsEditingDirectlyInCells reads back, so repeated
			// calls alternate between on and off.
			ConstantsExcel.Instance.Application.EditDirectlyInCell = !ConstantsExcel.Instance.Application.EditDirectlyInCell;
		}

		public bool IsEditingDirectlyInCells()
		{
			return ConstantsExcel.Instance.Application.EditDirectlyInCell;
		}

		internal bool HasShapesWithAlternativeText(string shapeName)
		{
			// Builds the full list only to test whether it holds at least one shape.
			List<OfficeShape> result = GetShapesWithAlternativeText(shapeName);
			return result.Count > 0;
		}

		internal List<OfficeShape> GetShapesWithAlternativeText(string shapeName)
		{
            List<OfficeShape> result = new List<OfficeShape>();

			// Sheets and Shapes are 1-based collections. Chart sheets fail the Worksheet cast and
			// are skipped.
			for (int i = 1; i <= ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets.Count; i++)
			{
				Worksheet worksheet = ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets[i] as Worksheet;
				if (worksheet == null)
					continue;

				for (int j = 1; j <= worksheet.Shapes.Count; j++)
				{
					Shape shape = worksheet.Shapes.Item(j);
					// Names are compared exactly and case-sensitively. The same name can occur on
					// several sheets, so more than one shape can be returned.
					if (shape.Name == shapeName)
					{
						// Shapes whose alternative text is empty or only whitespace are left out.
						if (!string.IsNullOrWhiteSpace(shape.AlternativeText))
						{
							result.Add(new ExcelShape(shape));
						}
					}
				}
			}

			return result;
		}

		internal static void DisableShortcuts()
		{
			if (ConstantsExcel.Instance.UserSettingsManager.DisableF1Shortcut)
			{
				// An empty procedure string makes Excel do nothing for F1. This runs only when the
				// user setting asks for it, and nothing here restores the key.
				ConstantsExcel.Instance.Application.OnKey("{F1}", @"");
			}
		}

		internal void SendAsAttachment()
		{
			// Runs Excel's built-in ribbon command by its control id.
			ConstantsExcel.Instance.Application.CommandBars.ExecuteMso("FileSendAsAttachment");
		}

		internal Worksheet CreateMapWorksheet(string description)
		{
            // The earlier ScreenUpdating value is restored in finally, even if CreateSheet throws.
            // A caller that had already turned updating off keeps it off.
            bool screenUpdating = ConstantsExcel.Instance.Application.ScreenUpdating;
			try
			{
				ConstantsExcel.Instance.Application.ScreenUpdating = false;
				Worksheet mapWorksheet = PowerUser.Model.PuWorkbookManager.Instance.CreateSheet(ConstantsExcel.Instance.Application, description);

				// Gridlines are hidden in whatever window is active after the sheet is created;
				// CreateChartWorksheet leaves them as they are.
				ConstantsExcel.Instance.Application.ActiveWindow.DisplayGridlines = false;

				return mapWorksheet;
			}
			finally
			{
				ConstantsExcel.Instance.Application.ScreenUpdating = screenUpdating;
			}
		}

		internal Worksheet CreateChartWorksheet(string description)
		{
            bool screenUpdating = ConstantsExcel.Instance.Application.ScreenUpdating;
			try
			{
				ConstantsExcel.Instance.Application.ScreenUpdating = false;
                Worksheet mapWorksheet = PowerUser.Model.PuWorkbookManager.Instance.CreateSheet(ConstantsExcel.Instance.Application, description);
				return mapWorksheet;
			}
			finally
			{
				ConstantsExcel.Instance.Application.ScreenUpdating = screenUpdating;
			}
		}

		internal void RenameWorkbook()
		{
			Workbook workbook = ConstantsExcel.Instance.Application.ActiveWorkbook;
			// A workbook not yet saved to disk is sent to TrySaveWorkbook with a prompt naming it,
			// instead of the rename dialog.
			if (OfficeFileManager.Instance.IsSaved(workbook.Path))
			{
				if (OfficeFileManager.Instance.IsWeb(workbook.Path))
				{
					// A workbook stored at a web location is not renamed; only a warning is shown.
					NotificationManager.AddNotification(new Notification(Translations.NOTIFICATION_TEXT_THE_FILE_COULDN_T_BE_RENAMED_BECAUSE_IT_IS_SAVED_ON_A_CLOUD_LOCATION, Translations.NOTIFICATION_TITLE_THE_FILE_COULDN_T_BE_RENAMED_BECAUSE_IT_IS_SAVED_ON_A_CLOUD_LOCATION, NotificationType.Warning));
				}
				else
				{
					WorkbookRenamerView workbookRenamerView = new WorkbookRenamerView();
					DialogHelper.Instance.ShowAsOfficeDialog(workbookRenamerView);
				}
			}
			else
			{
				OfficeFileManager.Instance.TrySaveWorkbook(workbook, String.Format(Translations.MESSAGE_BOX_TEXT_PLEASE_SPECIFY_THE_SAVING_LOCATION_FOR_X, workbook.Name), String.Format(Translations.MESSAGE_BOX_TITLE_WORKBOOK_PLEASE_SPECIFY_THE_SAVING_LOCATION_FOR_X, workbook.Name));
			}
		}
	} //END CLASS
} 
