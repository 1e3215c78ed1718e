/*
 * Draws a Sankey chart on an Excel worksheet from a rectangular data range, treating its rows as
 * one set of series and its columns as categories, and reads chart options back from the drawn
 * shapes. Chart creation checks the range and builds row and column series. It then lays out a
 * left column of series boxes and a right column of category boxes, zero-width anchor rectangles
 * on both sides for each numeric cell, curved connectors between matching anchors, a total title
 * and a white background. Each shape joins the Excel selection as it is made, and the selection is
 * then grouped into one named shape whose alternative text records the source range; RefreshCharts
 * redraws each such group from that range. InitializeSeries, InitializeNumberFormats,
 * InitializeTotals and the Get methods scan a group's items by name and by the Id stored in each
 * item's alternative text to recover colors, font styles, decimals and visible totals.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.Charts;
using PowerUser.Model.Charts.Sankey;
using PowerUser.Model.Office;
using PowerUser.Model.TaskPane;
using PowerUser.ViewModels;
using PowerUser.ViewModels.Charts;
using ZalbeVik.Model.Charts;
using ZalbeVik.Model.Helpers;
using PuCommon.Model;
using PuCommon.Model.Enums;
using PuCommon.Model.FeatureUsages;
using PuCommon.Model.Helpers;
using PuCommon.Model.Notifications;
using PuCommon.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalbeVik.Model.Sankey
{
	internal class SankeyManagerExcel : ChartManagerExcel
	{
		// Singleton
		private static readonly object Lock = new object();
		/// <summary>
		/// Instance reads this field outside the lock; volatile makes a write by one thread visible
		/// to another thread's unlocked check, so that thread does not build a second instance.
		/// </summary>
		private static volatile SankeyManagerExcel _instance;

		// Task pane
		public static string TaskPaneTitle = Translations.SANKEY_CHART;

		// Important
		private const float DEFAULT_SERIE_AND_CATEGORY_COLUMN_HEIGHT = 300f;
		private const float SPACE_BETWEEN_MAIN_SHAPES = 10f; // px
		private const float CONNECTORS_WIDTH = 400f;
		private const float SUB_SERIES_AND_CATEGORIES_SHAPE_WIDTH = 200f;
		private const float SERIE_AND_CATEGORY_SHAPE_WIDTH = 100f;
		private const float CATEGORY_LINE_SHAPE_WIDTH = 5f;
		/// <summary>
		/// Upper limit for the decimal counts that InitializeNumberFormats copies from label text
		/// into the settings; a label with 12 decimals sets the setting to 9.
		/// </summary>
		private const int MAX_DECIMALS = 9;

		private SankeyManagerExcel()
		{
		}

		/// <summary>
		/// Creates the instance on first access. The outer null check skips the lock once the
		/// instance exists, and the inner check stops two threads that both passed the outer check
		/// from each building one.
		/// </summary>
		public static SankeyManagerExcel Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (Lock)
					{
						if (_instance == null)
						{
							_instance = new SankeyManagerExcel();
						}
					}
				}

				return _instance;
			}
		}

		public override ChartType ChartType => ChartType.Sankey;

		protected override TaskPaneEnum ChartTaskPaneEnum => TaskPaneEnum.Sankey;

		public override string ChartShapeName => "POWER_USER_SANKEY_CHART";

		public override string TotalChartShapeName => "POWER_USER_SANKEY_CHART_TOTAL_SHAPE";

		/// <summary>
		/// These name checks classify group items for the base class: series boxes count as both
		/// border and series shapes, connectors as data shapes, both label kinds as data labels and
		/// category boxes as categories. No item counts as a legend.
		/// </summary>
		public override bool IsBorderShape(string shapeName)
		{
			switch (shapeName)
			{
				case "POWER_USER_SANKEY_CHART_SERIE_SHAPE":
					return true;
				default:
					return false;
			}
		}

		protected override bool IsDataShape(string shapeName)
		{
			switch (shapeName)
			{
				case "POWER_USER_SANKEY_CHART_CONNECTOR_SHAPE":
					return true;
				default:
					return false;
			}
		}

		protected override bool IsDataLabelShape(string shapeName)
		{
			switch (shapeName)
			{
				case "POWER_USER_SANKEY_CHART_SUB_SERIE_SHAPE":
				case "POWER_USER_SANKEY_CHART_SUB_CATEGORY_SHAPE":
					return true;
				default:
					return false;
			}
		}

		protected override bool IsSerieShape(string shapeName)
		{
			switch (shapeName)
			{
				case "POWER_USER_SANKEY_CHART_SERIE_SHAPE":
					return true;
				default:
					return false;
			}
		}

		protected override bool IsCategoryShape(string shapeName)
		{
			switch (shapeName)
			{
				case "POWER_USER_SANKEY_CHART_CATEGORY_SHAPE":
					return true;
				default:
					return false;
			}
		}

		protected override bool IsLegendShape(string shapeName)
		{
			return false;
		}

		#region Overridden methods

		/// <summary>
		/// Asks the user for a source range and returns quietly when the prompt yields null. The
		/// chart is placed 40 units right of the range and 20 below its top, and the active sheet
		/// serves as both the data sheet and the chart sheet. Creating is true here, so the "chart
		/// created" notice is shown.
		/// </summary>
		public override void CreateChart()
		{
			var puRange = SelectRange(
				ChartManager.SelectDataSourcePrompt,
				RangeSelectionTitle);

			if (puRange == null)
			{
				return;
			}

			SankeyChartSettings chartSettings = new SankeyChartSettings
			{
				Creating = true,
				ShouldRefreshPane = true,
				Left = puRange.Left + puRange.Width + 40f,
				Top = puRange.Top + 20
			};

			string currentSheetName = ConstantsExcel.Instance.ActiveSheet.Name;
			CreateChart(chartSettings, currentSheetName, currentSheetName, puRange);
		}

		/// <summary>
		/// Builds the whole chart and returns true. It returns false when the settings are not
		/// SankeyChartSettings, the chart sheet is missing, the total weight has no value or the
		/// data area is invalid. ScreenUpdating is switched off before drawing and restored in
		/// finally, so every early return or exception turns it back on.
		/// </summary>
		protected override bool CreateChart<T>(PuAddress puAddressDatas, string dataSheetName, string chartSheetName, T excelChartSettings)
		{
			try
			{
				var chartSettings = excelChartSettings as SankeyChartSettings;
				if (chartSettings == null)
				{
					LogHelper.Warning("An error occurred while creating the " + ChartName + " chart");
					return false;
				}

				// The group is later built from whatever is selected, so a shape left selected
				// from before would otherwise be pulled into the chart.
				WorksheetManager.Instance.UnSelectShapes();

				var chartWorksheet = ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets[chartSheetName] as Worksheet;
				if (chartWorksheet == null)
				{
					return false;
				}

				ConstantsExcel.Instance.Application.ScreenUpdating = false;
				// Recalculating before the cells are read lets formulas in the range supply
				// current numbers to the weights.
				ConstantsExcel.Instance.Application.Calculate();

				var totalWeight = puAddressDatas.GetTotalWeight();
				if (!totalWeight.HasValue())
				{
					NotificationManager.AddNotification(
						new LeftPositionNotification(
							"Sankey sheet can't have null or negative values.",
							"Data not valid",
							NotificationType.Warning));
					return false;
				}

				if (!IsDataAreaValid(puAddressDatas))
				{
					NotificationManager.AddNotification(
						new LeftPositionNotification(
							"The data area is not valid.",
							"Data not valid",
							NotificationType.Warning));
					return false;
				}

				// Rows become companySeries and columns become marketSeries. The layout code
				// indexes these lists by the offset from StartRow or StartColumn, so each list
				// must hold one entry per row or column, in order.
				List<PuSerie> companySeries = new List<PuSerie>();
				FillSeries(dataSheetName, puAddressDatas, companySeries);

				List<PuSerie> marketSeries = new List<PuSerie>();
				FillCategories(dataSheetName, puAddressDatas, marketSeries);

				var companiesCount = GetSerieCountWhereHasValue(companySeries);
				var marketsCount = GetSerieCountWhereHasValue(marketSeries);

				// Column height grows by one gap for each extra box in the longer column. With 4
				// valued series and 3 valued categories it is 300 + 3*10 = 330. Series boxes then
				// share 330 - 3*10 = 300 units and category boxes share 330 - 2*10 = 310, so both
				// columns reach 330 in total when their percentages add up to 1.
				float newHeight = DEFAULT_SERIE_AND_CATEGORY_COLUMN_HEIGHT + (Math.Max(companiesCount, marketsCount) - 1) * SPACE_BETWEEN_MAIN_SHAPES;

				// The order of the steps below matters. Connectors look up the anchor rectangles
				// named by both earlier steps, the total shape measures the last category box, and
				// the background is sent to the back after everything else exists.
				List<OfficeShape> shapes = new List<OfficeShape>();

				// COMPANY SHAPES
				CreateSeriesShapes(chartSettings, chartWorksheet, shapes, puAddressDatas, companySeries, newHeight);

				// MARKET SHAPES
				CreateMarketShapes(chartSettings, chartWorksheet, shapes, puAddressDatas, companySeries, marketSeries, newHeight);

				// SHAPES LIGATION SHAPES
				CreateConnectors(chartWorksheet, dataSheetName, shapes, puAddressDatas);

				// TOTAL SHAPE
				CreateTotalShape(chartSettings, chartWorksheet, shapes, puAddressDatas);

				// BACKGROUND SHAPE
				CreateBackgroundShape(chartWorksheet);

				chartWorksheet.Activate();

				// The selection at this point holds the shapes made above, because each one was
				// added with Select(false) after the first series box replaced the previous
				// selection.
				var unitedShape = WorksheetManager.Instance.GroupShapes(WorksheetManager.Instance.GetSelectedShapes());
				unitedShape.Name = ChartShapeName;

				// Stores the source range name on the group; RefreshCharts reads it back through
				// GetHistoricalRange to redraw the chart from the same data.
				ChartShapeGroup chartAddress = new ChartShapeGroup(puAddressDatas.RangeName);
				unitedShape.AlternativeText = chartAddress.Serialize();

				// Traz elementos para frente
				SetBringToFrontProperties(unitedShape);

				unitedShape.Select();

				if (chartSettings.Creating)
				{
					NotificationManager.AddNotification(
						new LeftPositionNotification(
							"A Sankey chart was created. Right click it and select 'Edit Sankey chart' to customize it.",
							"Sankey chart created",
							NotificationType.Information));
				}

				// RefreshCharts also comes through this method, so each successful create or
				// refresh counts one use.
				FeatureUsageManager.Update("EXCEL.SANKEY_CHART.CREATE_UPDATE", 1);
				return true;
			}
			finally
			{
				ConstantsExcel.Instance.Application.ScreenUpdating = true;
			}
		}

		/// <summary>
		/// GroupItems is read with the zero-based index it - 1 while the counter runs from 1 to
		/// Count, so each item is visited once. Only the two label kinds are raised.
		/// </summary>
		private static void SetBringToFrontProperties(OfficeShape shapeRange)
		{
			// Lógica para trazer textos para a frente
			// Itera os subshapes, os textos ficam atrás dos conectores, então os traz para a frente
			for (int it = 1; it <= shapeRange.GroupItems.Count; it++)
			{
				var shape = shapeRange.GroupItems[it - 1];
				if (shape.Name == "POWER_USER_SANKEY_CHART_SUB_CATEGORY_SHAPE"
				    || shape.Name == "POWER_USER_SANKEY_CHART_SUB_SERIE_SHAPE")
				{
					shape.ZOrder(MsoZOrderCmd.msoBringToFront);
				}
			}
		}

		/// <summary>
		/// This count, not the list length, sets how many gaps the layout subtracts, so entries
		/// without a value add no spacing.
		/// </summary>
		private static int GetSerieCountWhereHasValue(List<PuSerie> series)
		{
			return series.Count(c => c.Value.HasValue());
		}

		/// <summary>
		/// For each row from StartRow to LastRow, draws a series box, stacking the boxes top-down
		/// from Top + 15 and leaving the 15 units above for the total text box. Inside each box it
		/// stacks one zero-width anchor and one transparent label per numeric cell in that row,
		/// with heights that split the box in proportion to the cell values. firstRun makes the
		/// first box replace the current selection, so the later Select(false) calls extend it.
		/// </summary>
		private void CreateSeriesShapes(
			SankeyChartSettings sankeyChartSettings,
			Worksheet chartWorksheet,
			List<OfficeShape> shapes,
			PuAddress puAddress,
			List<PuSerie> companySeries,
			float columnHeight)
		{
			bool firstRun = true;

			// Valores para criar as subshapes dos conectores que vão partir até o shape da série
			var left = sankeyChartSettings.Left;
			var top = sankeyChartSettings.Top + 15;
			var nextTop = top;

			for (int rowIndex = puAddress.StartRow; rowIndex <= puAddress.LastRow; rowIndex++)
			{
				var totalWeight = puAddress.GetTotalWeight();
				// Box height is the column height minus the gaps, times the series Percentage.
				// With column height 330, 4 valued series and a Percentage of 0.25, the box is
				// (330 - 30) * 0.25 = 75 units tall.
				var serieModel = companySeries[rowIndex - puAddress.StartRow];

				// Shape representando a série e seu peso
				OfficeShape seriesShape = WorksheetManager.Instance.CreateOfficeShape(
					chartWorksheet,
					MsoAutoShapeType.msoShapeRectangle,
					left,
					nextTop,
					SERIE_AND_CATEGORY_SHAPE_WIDTH,
					(float)((columnHeight - (GetSerieCountWhereHasValue(companySeries) - 1) * SPACE_BETWEEN_MAIN_SHAPES) * serieModel.Percentage));

				ShapeManager.SetDefaultValues(seriesShape);
				SetShapeBorder(sankeyChartSettings, seriesShape);
				seriesShape.ParagraphFormatAlignment = MsoParagraphAlignment.msoAlignCenter;
				seriesShape.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
				seriesShape.RemoveMargins();
				seriesShape.FillVisible = MsoTriState.msoTrue;
				// Per-series settings are keyed by series name. Without an entry, the fill comes
				// from GetDefaultColor for this row and the text is white.
				if (sankeyChartSettings.SeriesSettings.TryGetValue(serieModel.Name, out var serieSettings))
				{
					seriesShape.FillForeColor = serieSettings.FillColor;
					seriesShape.FontFillForeColor = serieSettings.LabelColor;
				}
				else
				{
					seriesShape.FillForeColor = GetDefaultColor(puAddress, rowIndex);
					seriesShape.FontFillForeColor = ColorHelper.WHITE_COLOR;
				}
				seriesShape.WordWrap = MsoTriState.msoTrue;
				seriesShape.Text = ChartManager.GetMarketShapeText(
					serieModel,
					true,
					sankeyChartSettings.ExcelChartsTotalsSeriesValuesNumberIsChecked,
					sankeyChartSettings.ExcelChartsNumberFormatsDecimalsValues,
					sankeyChartSettings.ExcelChartsTotalsSeriesPercentageIsChecked,
					sankeyChartSettings.ExcelChartsNumberFormatsDecimalsPercentage,
					sankeyChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked);
				seriesShape.Name = "POWER_USER_SANKEY_CHART_SERIE_SHAPE";
				seriesShape.AlternativeText = serieModel.Serialize();
				shapes.Add(seriesShape);

				seriesShape.Select(firstRun);
				if (firstRun)
				{
					firstRun = false;
				}

				var nextSubShapeTop = seriesShape.Top;
				for (int colIndex = puAddress.StartColumn; colIndex <= puAddress.LastColumn; colIndex++)
				{
					// Each sub-entry carries the company's Id rather than one of its own, so
					// GetSerieInfos and GetSerieLabelColor can match labels to their series. Its
					// Percentage is the cell value over the total weight of the whole range.
					var cell = puAddress.GetCell(colIndex, rowIndex);
					// Cells without a double value are skipped here, in CreateMarketShapes and in
					// CreateConnectors, so each connector finds both of the anchors it expects.
					if (!cell.HasDoubleValue)
					{
						continue;
					}

					// Divide o tamanho da caixa por tamanho da marketWeight pelo weight da empresa
					PuSerie marketSerie = new PuSerie(string.Empty, cell.Value, cell.Value / totalWeight) { Id = serieModel.Id };

					// Shape representando os pesos que cada empresa aplicou em determinado mercado, foca apenas na largura e no top

					OfficeShape connectedSerieShape = WorksheetManager.Instance.CreateOfficeShape(
						chartWorksheet,
						MsoAutoShapeType.msoShapeRectangle,
						left + SERIE_AND_CATEGORY_SHAPE_WIDTH - 2,
						nextSubShapeTop,
						0,
						(float)(seriesShape.Height * marketSerie.Value / serieModel.Value)); // nova altura pelo peso da empresa em determinado mercado

					// The anchor just created has zero width, sits two units inside the box's
					// right edge, and is as tall as the box height times the cell value over the
					// series value. A 75-unit box for a series of 50 with a cell of 20 gives a
					// 30-unit anchor. CreateConnectors finds it by the row and column suffix in
					// its name.
					ShapeManager.SetDefaultValues(connectedSerieShape);
					connectedSerieShape.LineVisible = MsoTriState.msoFalse;
					connectedSerieShape.FillTransparency = .6f;
					connectedSerieShape.LineVisible = MsoTriState.msoFalse;
					connectedSerieShape.FontFillForeColor = ColorHelper.BLACK_COLOR;
					connectedSerieShape.ParagraphFormatAlignment = MsoParagraphAlignment.msoAlignCenter;
					connectedSerieShape.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
					connectedSerieShape.FillVisible = MsoTriState.msoTrue;
					connectedSerieShape.Name = $"POWER_USER_SANKEY_CHART_CONNECTED_SUB_SERIE_SHAPE_{rowIndex}_{colIndex}";
					connectedSerieShape.AlternativeText = serieModel.Serialize();
					shapes.Add(connectedSerieShape);
					connectedSerieShape.Select(false);

					// The visible label sits to the right of the box, 200 wide, with the same top
					// and height as the anchor. Its fill is hidden so only the text shows.
					OfficeShape subSerieShape = WorksheetManager.Instance.CreateOfficeShape(
						chartWorksheet,
						MsoAutoShapeType.msoShapeRectangle,
						left + SERIE_AND_CATEGORY_SHAPE_WIDTH,
						nextSubShapeTop,
						SUB_SERIES_AND_CATEGORIES_SHAPE_WIDTH,
						(float)(seriesShape.Height * marketSerie.Value / serieModel.Value)); // nova altura pelo peso da empresa em determinado mercado

					ShapeManager.SetDefaultValues(subSerieShape);
					subSerieShape.FillTransparency = .6f;
					subSerieShape.LineVisible = MsoTriState.msoFalse;
					subSerieShape.FillVisible = MsoTriState.msoFalse;
					subSerieShape.ParagraphFormatAlignment = MsoParagraphAlignment.msoAlignLeft;
					subSerieShape.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorNone;
					subSerieShape.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
					subSerieShape.Text = ChartManager.GetDataShapeText(
						marketSerie.Value,
						sankeyChartSettings.ExcelChartsTotalsLabelsValuesNumberIsChecked,
						sankeyChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked,
						sankeyChartSettings.ExcelChartsNumberFormatsDecimalsValues,
						marketSerie.Percentage,
						sankeyChartSettings.ExcelChartsTotalsLabelsPercentageIsChecked, 
						sankeyChartSettings.ExcelChartsNumberFormatsDecimalsPercentage);

					subSerieShape.Name = "POWER_USER_SANKEY_CHART_SUB_SERIE_SHAPE";
					subSerieShape.AlternativeText = marketSerie.Serialize();
					// The anchor fill set here becomes the connector's line color in
					// CreateConnectors. Without settings, the anchor copies the box fill so the
					// band matches its series.
					if (sankeyChartSettings.SeriesSettings.TryGetValue(serieModel.Name, out var serieSettings2))
					{
						LogHelper.Debug($"[SM] Serie settings for {serieModel.Name} | Label size: {serieSettings2.LabelSize} | Is bold: {serieSettings2.IsBold} | is italic: {serieSettings2.IsItalic}");
						connectedSerieShape.FillForeColor = serieSettings2.FillColor;
						subSerieShape.FontFillForeColor = serieSettings2.LabelColor;
						subSerieShape.FontSize = serieSettings2.LabelSize;
						subSerieShape.FontBold = serieSettings2.IsBold ? MsoTriState.msoTrue : MsoTriState.msoFalse;
						subSerieShape.FontItalic = serieSettings2.IsItalic ? MsoTriState.msoTrue : MsoTriState.msoFalse;
					}
					else
					{
						connectedSerieShape.FillForeColor = seriesShape.FillForeColor;
						subSerieShape.FontFillForeColor = ColorHelper.BLACK_COLOR;
					}
					shapes.Add(subSerieShape);

					subSerieShape.Select(false);

					// The next pair starts at the bottom of this label, so the pairs tile the box
					// from its top down.
					nextSubShapeTop = subSerieShape.Top + subSerieShape.Height;
				}

				// Atualiza nextTop
				nextTop = seriesShape.Top + seriesShape.Height + SPACE_BETWEEN_MAIN_SHAPES;
			}
		}

		private static void CreateMarketShapes(
			SankeyChartSettings sankeyChartSettings,
			Worksheet chartWorksheet,
			List<OfficeShape> shapes,
			PuAddress puAddress,
			List<PuSerie> companySeries,
			List<PuSerie> marketSeries,
			float columnHeight)
		{
			// Valores para criar as subshapes dos conectores que vão partir até o shape da série
			var left = sankeyChartSettings.Left;
			var top = sankeyChartSettings.Top + 15;
			var nextTop = top;

			for (int columnIndex = puAddress.StartColumn; columnIndex <= puAddress.LastColumn; columnIndex++)
			{
				var totalWeight = puAddress.GetTotalWeight();
				var marketSerie = marketSeries[columnIndex - puAddress.StartColumn];

				// Uses the same sizing rule as the series boxes, but with the category count. With
				// column height 330, 3 valued categories and a Percentage of 0.5, the height is
				// (330 - 20) * 0.5 = 155.
				var relativeHeight = (float)((columnHeight - (GetSerieCountWhereHasValue(marketSeries) - 1) * SPACE_BETWEEN_MAIN_SHAPES) * marketSerie.Percentage);

				var lineShape = WorksheetManager.Instance.CreateOfficeShape(
					chartWorksheet,
					MsoAutoShapeType.msoShapeRectangle,
					left + SERIE_AND_CATEGORY_SHAPE_WIDTH + CONNECTORS_WIDTH,
					nextTop,
					CATEGORY_LINE_SHAPE_WIDTH,
					relativeHeight);

				ShapeManager.SetDefaultValues(lineShape);
				lineShape.FillVisible = MsoTriState.msoTrue;
				lineShape.FillForeColor = ColorHelper.BLACK_COLOR;
				lineShape.LineVisible = MsoTriState.msoFalse;
				lineShape.Name = "POWER_USER_SANKEY_CHART_CATEGORY_LINE_SHAPE";
				lineShape.AlternativeText = marketSerie.Serialize();

				shapes.Add(lineShape);

				lineShape.Select(false);

				// Shape do mercado
				OfficeShape categoryShape = WorksheetManager.Instance.CreateOfficeShape(
					chartWorksheet,
					MsoAutoShapeType.msoShapeRectangle,
					left + SERIE_AND_CATEGORY_SHAPE_WIDTH + CONNECTORS_WIDTH + CATEGORY_LINE_SHAPE_WIDTH,
					nextTop,
					SERIE_AND_CATEGORY_SHAPE_WIDTH,
					relativeHeight);

				ShapeManager.SetDefaultValues(categoryShape);
				categoryShape.LineVisible = MsoTriState.msoFalse;
				categoryShape.FillVisible = MsoTriState.msoTrue;
				categoryShape.FillForeColor = ColorHelper.WHITE_COLOR;
				categoryShape.RemoveMargins();
				categoryShape.WordWrap = MsoTriState.msoTrue;
				categoryShape.FontFillForeColor = ColorHelper.BLACK_COLOR;
				categoryShape.ParagraphFormatAlignment = MsoParagraphAlignment.msoAlignCenter;
				categoryShape.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
				categoryShape.Text = ChartManager.GetMarketShapeText(
					marketSerie,
					true,
					sankeyChartSettings.ExcelChartsTotalsCategoryValuesNumberIsChecked,
					sankeyChartSettings.ExcelChartsNumberFormatsDecimalsValues,
					sankeyChartSettings.ExcelChartsTotalsCategoryPercentageIsChecked,
					sankeyChartSettings.ExcelChartsNumberFormatsDecimalsPercentage,
					sankeyChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked);
				categoryShape.Name = "POWER_USER_SANKEY_CHART_CATEGORY_SHAPE";
				categoryShape.AlternativeText = marketSerie.Serialize();
				shapes.Add(categoryShape);

				categoryShape.Select(false);

				var nextSubShapeTop = categoryShape.Top;
				for (int rowIndex = puAddress.StartRow; rowIndex <= puAddress.LastRow; rowIndex++)
				{
					var cell = puAddress.GetCell(columnIndex, rowIndex);
					if (!cell.HasDoubleValue)
					{
						continue;
					}

					// Divide o tamanho da caixa por tamanho da marketWeight pelo weight da empresa
					var companySerie = companySeries[rowIndex - puAddress.StartRow];
					// This label takes the company's name and Id, so the same per-series settings
					// and Id lookups apply to the labels on both sides of a flow.
					PuSerie mySerie = new PuSerie(companySerie.Name, cell.Value, cell.Value / totalWeight) { Id = companySerie.Id };

					OfficeShape subConnectorShape = WorksheetManager.Instance.CreateOfficeShape(
						chartWorksheet,
						MsoAutoShapeType.msoShapeRectangle,
						left + SERIE_AND_CATEGORY_SHAPE_WIDTH + CONNECTORS_WIDTH + 2,
						nextSubShapeTop,
						0,
						(float)(categoryShape.Height * cell.Value / marketSerie.Value)); // nova altura pelo peso da empresa em determinado mercado
					// The anchor is as tall as the category box height times the cell value over
					// the category value. A 155-unit box for a category of 40 with a cell of 20
					// gives 77.5. Its name suffix matches the series-side anchor for the same
					// cell.
					ShapeManager.SetDefaultValues(subConnectorShape);
					subConnectorShape.LineVisible = MsoTriState.msoFalse;
					subConnectorShape.Name = $"POWER_USER_SANKEY_CHART_CONNECTED_SUB_CATEGORY_SHAPE_{rowIndex}_{columnIndex}";
					subConnectorShape.AlternativeText = marketSerie.Serialize();
					shapes.Add(subConnectorShape);
					subConnectorShape.Select(false);

					// The label starts 200 left of the category line and is right-aligned, so its
					// text ends against the line at left + 500.
					OfficeShape subCategoryShape = WorksheetManager.Instance.CreateOfficeShape(
						chartWorksheet,
						MsoAutoShapeType.msoShapeRectangle,
						left + SERIE_AND_CATEGORY_SHAPE_WIDTH + CONNECTORS_WIDTH - SUB_SERIES_AND_CATEGORIES_SHAPE_WIDTH,
						nextSubShapeTop,
						SUB_SERIES_AND_CATEGORIES_SHAPE_WIDTH,
						(float)(categoryShape.Height * cell.Value / marketSerie.Value)); // nova altura pelo peso da empresa em determinado mercado

					ShapeManager.SetDefaultValues(subCategoryShape);
					subCategoryShape.LineVisible = MsoTriState.msoFalse;
					subCategoryShape.FillVisible = MsoTriState.msoFalse;
					subCategoryShape.FontFillForeColor = ColorHelper.BLACK_COLOR;
					subCategoryShape.ParagraphFormatAlignment = MsoParagraphAlignment.msoAlignRight;
					subCategoryShape.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorNone;
					subCategoryShape.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
					subCategoryShape.Text = ChartManager.GetDataShapeText(
						mySerie.Value,
						sankeyChartSettings.ExcelChartsTotalsLabelsValuesNumberIsChecked,
						sankeyChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked,
						sankeyChartSettings.ExcelChartsNumberFormatsDecimalsValues,
						mySerie.Percentage,
						sankeyChartSettings.ExcelChartsTotalsLabelsPercentageIsChecked,
						sankeyChartSettings.ExcelChartsNumberFormatsDecimalsPercentage);
					subCategoryShape.Name = "POWER_USER_SANKEY_CHART_SUB_CATEGORY_SHAPE";
					subCategoryShape.AlternativeText = mySerie.Serialize();
					if (sankeyChartSettings.SeriesSettings.TryGetValue(mySerie.Name, out var serieSettings))
					{
						subCategoryShape.FontFillForeColor = serieSettings.LabelColor;
						subCategoryShape.FontSize = serieSettings.LabelSize;
						subCategoryShape.FontBold = serieSettings.IsBold ? MsoTriState.msoTrue : MsoTriState.msoFalse;
						subCategoryShape.FontItalic = serieSettings.IsItalic ? MsoTriState.msoTrue : MsoTriState.msoFalse;
					}
					else
					{
						subCategoryShape.FontFillForeColor = ColorHelper.BLACK_COLOR;
					}
					shapes.Add(subCategoryShape);

					subCategoryShape.Select(false);

					nextSubShapeTop = subCategoryShape.Top + subCategoryShape.Height;
				}

				// Atualiza nextTop
				nextTop = categoryShape.Top + categoryShape.Height + SPACE_BETWEEN_MAIN_SHAPES;
			}
		}

		/// <summary>
		/// For each numeric cell, joins its series-side anchor to its category-side anchor. The
		/// curved connector is created at the origin and then attached at both ends. First throws
		/// if either anchor is missing, so all three layout loops must skip the same cells.
		/// </summary>
		private static void CreateConnectors(
			Worksheet chartWorksheet,
			string sheetName,
			List<OfficeShape> shapes,
			PuAddress puAddress)
		{
			for (int rowIndex = puAddress.StartRow; rowIndex <= puAddress.LastRow; rowIndex++)
			{
				for (int colIndex = puAddress.StartColumn; colIndex <= puAddress.LastColumn; colIndex++)
				{
					var cell = puAddress.GetCell(colIndex, rowIndex);
					if (!cell.HasDoubleValue)
					{
						continue;
					}

					OfficeShape shape = WorksheetManager.Instance.CreateConnector(
						chartWorksheet,
						MsoConnectorType.msoConnectorCurve,
						0,
						0,
						0,
						0);

					var serieShape = shapes.First(s => s.Name == $"POWER_USER_SANKEY_CHART_CONNECTED_SUB_SERIE_SHAPE_{rowIndex}_{colIndex}");
					var categoryShape = shapes.First(s => s.Name == $"POWER_USER_SANKEY_CHART_CONNECTED_SUB_CATEGORY_SHAPE_{rowIndex}_{colIndex}");

					// The line weight is then set to the series-side anchor's height, so the band
					// is as thick as that cell's share of the series box. The color is that
					// anchor's fill, and the connector takes the anchor's serialized series as its
					// alternative text.
					shape.ConnectorFormatBeginConnect(serieShape, 4); // direita do shape | 4-direita
					shape.ConnectorFormatEndConnect(categoryShape, 2); // centro esquerda do shape da market | 2-esquerda

					// Settings
					shape.LineWeight = serieShape.Height;
					shape.LineForeColor = serieShape.FillForeColor;
					shape.LineTransparency = .6f;
					shape.Name = "POWER_USER_SANKEY_CHART_CONNECTOR_SHAPE";
					shape.AlternativeText = serieShape.AlternativeText;
					shapes.Add(shape);

					shape.Select(false);
				}
			}
		}

		/// <summary>
		/// Adds a bold title text box, 15 tall, at the chart's top-left corner, spanning to the
		/// right edge of the last category box. With category boxes at left + 505 and 100 wide, the
		/// width is 605. Last throws when no category box exists. The box is selected, so it joins
		/// the group, but it is not added to the shapes list.
		/// </summary>
		private void CreateTotalShape(
			SankeyChartSettings sankeyChartSettings,
			Worksheet chartWorksheet,
			List<OfficeShape> shapes,
			PuAddress puAddress)
		{
			var lastOfficeShapeCategory = shapes.Last(s => s.Name == "POWER_USER_SANKEY_CHART_CATEGORY_SHAPE");
			var width = lastOfficeShapeCategory.Left + lastOfficeShapeCategory.Width - sankeyChartSettings.Left;

			// The Percentage is 0 because the title shows only the total; the series name is the
			// chart title from the settings.
			PuSerie serie = new PuSerie(sankeyChartSettings.ExcelChartTitle, puAddress.GetTotalWeight(), 0);
			var totalShape = WorksheetManager.Instance.CreateTextBox(
				chartWorksheet,
				MsoTextOrientation.msoTextOrientationHorizontal,
				sankeyChartSettings.Left,
				sankeyChartSettings.Top,
				width,
				15);

			ShapeManager.SetDefaultValues(totalShape);
			totalShape.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorNone;
			totalShape.SetHorizontalAlignment(HorizontalAlignment.Left);
			totalShape.Text = ChartManager.GetTotalShapeText(
				serie,
				sankeyChartSettings.ExcelChartsTotalsChartValuesNumberIsChecked,
				sankeyChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked,
				sankeyChartSettings.ExcelChartsNumberFormatsDecimalsValues);
			totalShape.FontBold = MsoTriState.msoTrue;
			totalShape.LineVisible = MsoTriState.msoFalse;
			totalShape.FillVisible = MsoTriState.msoFalse;
			totalShape.Name = TotalChartShapeName;
			totalShape.AlternativeText = serie.Serialize();
			totalShape.Select(false);
		}

		/// <summary>
		/// The size comes from GetBackgroundShapeDimension. Sending the white rectangle to the back
		/// keeps it behind every other chart item.
		/// </summary>
		private void CreateBackgroundShape(Worksheet chartWorksheet)
		{
			var dimension = GetBackgroundShapeDimension();
			var backgroundShape = WorksheetManager.Instance.CreateOfficeShape(
				chartWorksheet,
				MsoAutoShapeType.msoShapeRectangle,
				dimension.Left,
				dimension.Top,
				dimension.Width,
				dimension.Height);

			ShapeManager.SetDefaultValues(backgroundShape);
			backgroundShape.FillForeColor = ColorHelper.WHITE_COLOR;
			backgroundShape.LineVisible = MsoTriState.msoFalse;
			backgroundShape.ZOrder(MsoZOrderCmd.msoSendToBack);
			backgroundShape.Select(false);
		}

		/// <summary>
		/// Redraws each chart group returned by GetShapesWithAlternativeText from its stored range,
		/// walking from the end of the list. Only the chart that was selected at the start keeps
		/// ShouldRefreshPane. The active sheet and ScreenUpdating are restored in finally, because
		/// CreateChart activates each chart's sheet and turns ScreenUpdating back on when it
		/// returns.
		/// </summary>
		public override void RefreshCharts()
		{
			string currentSheetName = ConstantsExcel.Instance.ActiveSheet.Name;
			try
			{
				var selectedShape = WorksheetManager.Instance.GetFirstSelectedExcelShape();
				// The id stays 0 when nothing is selected.
				var selectedShapeId = 0;
				if (selectedShape != null)
				{
					selectedShapeId = selectedShape.Id;
				}

				ConstantsExcel.Instance.Application.ScreenUpdating = false;
				var shapes = WorkbookManager.Instance.GetShapesWithAlternativeText(ChartShapeName);
				for (int i = shapes.Count - 1; i >= 0; i--)
				{
					var shape = shapes[i];
					WorksheetManager.Instance.UnSelectShapes();
					// Charts whose source range cannot be resolved are left untouched.
					var puRange = GetHistoricalRange<ChartShapeGroup>(shape, out string sheetNameOnRange);
					if (puRange == null)
					{
						continue;
					}

					var chartSettings = GetChartSettings<SankeyChartSettings>(shape);
					chartSettings.ShouldRefreshPane = shape.Id == selectedShapeId;
					var currentSheet = shape.Parent as Worksheet;
					var currentSheetNameUsed = currentSheet?.Name;
					// The new chart goes on the old chart's sheet, while its data comes from the
					// sheet recorded with the range. The old group is deleted only after a
					// successful rebuild, so a failed rebuild leaves the old chart in place.
					var wasRefreshed = CreateChart(
						chartSettings,
						sheetNameOnRange,
						currentSheetNameUsed,
						puRange);

					if (wasRefreshed)
					{
						shape.Delete();
					}
				}
			}
			finally
			{
				ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets[currentSheetName].Activate();
				ConstantsExcel.Instance.Application.ScreenUpdating = true;
			}
		}

		/// <summary>
		/// Builds one PuSerieViewModel per series box in the group, restoring the series from the
		/// box's alternative text and its name through GetMarketName. Each series' colors come from
		/// two more scans of the group, matched by Id. When any series exists, the first becomes
		/// current and its fill and label hex colors seed NewHexaColor and NewHexaColor2. Series is
		/// replaced even when the list is empty.
		/// </summary>
		private void InitializeSeries(
			SankeyChartSettings sankeyChartSettings,
			OfficeShape shape)
		{
			List<PuSerieViewModel> seriesToAdd = new List<PuSerieViewModel>();
			foreach (var offiShape in shape.GroupItems)
			{
				// Anchors and category lines are skipped here, as in the other scans of this
				// class.
				if (IsImmutableShape(offiShape))
				{
					continue;
				}

				switch (offiShape.Name)
				{
					case "POWER_USER_SANKEY_CHART_SERIE_SHAPE":
						var alternativeText = offiShape.AlternativeText;
						var serieVm = new PuSerieViewModel
						{
							Serie = alternativeText.Deserialize<PuSerie>()
						};
						serieVm.Serie.Name = ChartManager.GetMarketName(offiShape);
						serieVm.FillColor = GetSerieFillColor(shape, serieVm);
						serieVm.LabelColor = GetSerieLabelColor(shape, serieVm);
						seriesToAdd.Add(serieVm);
						break;
				}
			}

			if (seriesToAdd.Count > 0)
			{
				sankeyChartSettings.CurrentSeriesIndex = 0;
				sankeyChartSettings.NewHexaColor = seriesToAdd[0].FillColor.PuColor.HexaColor;
				sankeyChartSettings.NewHexaColor2 = seriesToAdd[0].LabelColor.PuColor.HexaColor;
			}
			sankeyChartSettings.Series = seriesToAdd;
		}

		/// <summary>
		/// Returns null for an index outside Series. Otherwise, colors come from the view model and
		/// font style from the labels that carry the selected series' Id. Bold or italic is true if
		/// any matching label has it, while the size is that of the last matching label, or 12 when
		/// none matches.
		/// </summary>
		public override PuSerieSettings GetSerieInfos(
			ChartSettings chartSettings,
			int selectedIndex)
		{
			if (chartSettings.Series.Count <= selectedIndex
			    || selectedIndex < 0)
			{
				return null;
			}

			var selectedSerieViewModel = chartSettings.Series[selectedIndex];
			var fillHexaColor = selectedSerieViewModel.FillColor.PuColor;
			var labelHexaColor = selectedSerieViewModel.LabelColor.PuColor;
			var isBold = false;
			var isItalic = false;
			var labelSize = 12f;
			foreach (var offiShape in chartSettings.Shape.GroupItems)
			{
				if (IsImmutableShape(offiShape))
				{
					continue;
				}

				switch (offiShape.Name)
				{
					case "POWER_USER_SANKEY_CHART_SUB_SERIE_SHAPE":
					case "POWER_USER_SANKEY_CHART_SUB_CATEGORY_SHAPE":
						var alternativeText = offiShape.AlternativeText;
						var serieVm = new PuSerieViewModel
						{
							Serie = alternativeText.Deserialize<PuSerie>()
						};
						if (serieVm.Serie.Id == selectedSerieViewModel.Serie.Id)
						{
							if (offiShape.FontBold == MsoTriState.msoTrue)
							{
								isBold = true;
							}

							if (offiShape.FontItalic == MsoTriState.msoTrue)
							{
								isItalic = true;
							}

							labelSize = offiShape.FontSize;
						}

						break;
				}
			}

			var resultSerieSettings = new PuSerieSettings
			{
				Name = selectedSerieViewModel.Serie.Name,
				IsBold = isBold,
				IsItalic = isItalic,
				LabelSize = labelSize,
				FillColor = fillHexaColor,
				LabelColor = labelHexaColor
			};

			return resultSerieSettings;
		}

		/// <summary>
		/// Returns the fill of the first series box whose stored Id matches, or white when none
		/// does.
		/// </summary>
		private static PuColorViewModel GetSerieFillColor(OfficeShape shape, PuSerieViewModel serieVm)
		{
			foreach (var offiShape in shape.GroupItems)
			{
				if (IsImmutableShape(offiShape))
				{
					continue;
				}

				switch (offiShape.Name)
				{
					case "POWER_USER_SANKEY_CHART_SERIE_SHAPE":
						var alternativeText = offiShape.AlternativeText;
						var serie = new PuSerieViewModel { Serie = alternativeText.Deserialize<PuSerie>() };
						if (serieVm.Serie.Id == serie.Serie.Id)
						{
							return new PuColorViewModel(offiShape.FillForeColor);
						}
						break;
				}
			}
			return new PuColorViewModel(ColorHelper.WHITE_COLOR);
		}

		/// <summary>
		/// Returns the font color of the first label in either column whose stored Id matches, or
		/// black when none does. Labels carry their company's Id, so a match can come from either
		/// side of the chart.
		/// </summary>
		private static PuColorViewModel GetSerieLabelColor(OfficeShape shape, PuSerieViewModel serieVm)
		{
			foreach (var offiShape in shape.GroupItems)
			{
				if (IsImmutableShape(offiShape))
				{
					continue;
				}

				switch (offiShape.Name)
				{
					case "POWER_USER_SANKEY_CHART_SUB_SERIE_SHAPE":
					case "POWER_USER_SANKEY_CHART_SUB_CATEGORY_SHAPE":
						var alternativeText = offiShape.AlternativeText;
						var serie = new PuSerieViewModel { Serie = alternativeText.Deserialize<PuSerie>() };
						if (serieVm.Serie.Id == serie.Serie.Id)
						{
							return new PuColorViewModel(offiShape.FontFillForeColor);
						}
						break;
				}
			}

			return new PuColorViewModel(ColorHelper.BLACK_COLOR);
		}
		
		/// <summary>
		/// InitializeNumberFormats runs before InitializeTotals because the totals check rebuilds
		/// value and percentage strings with the decimal counts set there.
		/// </summary>
		private void InitializeChart(
			SankeyChartSettings sankeyChartSettings,
			OfficeShape shape)
		{
			InitializeTitle(sankeyChartSettings, shape);
			InitializeBorders(sankeyChartSettings, shape);
			InitializeNumberFormats(sankeyChartSettings, shape);
			InitializeTotals(sankeyChartSettings, shape);
		}

		/// <summary>
		/// Raises the value and percentage decimal settings to the largest count found in any
		/// label's text, capped at MAX_DECIMALS. A label value with 4 decimals against a setting of
		/// 2 raises it to 4; one with 12 decimals sets it to 9.
		/// </summary>
		private void InitializeNumberFormats(
			SankeyChartSettings sankeyChartSettings,
			OfficeShape shape)
		{
			foreach (var offiShape in shape.GroupItems)
			{
				if (IsImmutableShape(offiShape))
				{
					continue;
				}

				// The thousands separator is checked on every non-immutable item, not only on
				// labels.
				TryInitializeThousandsSeparator(sankeyChartSettings, offiShape);

				switch (offiShape.Name)
				{
					// Decimals
					case "POWER_USER_SANKEY_CHART_SUB_SERIE_SHAPE":
					case "POWER_USER_SANKEY_CHART_SUB_CATEGORY_SHAPE":
						var dataLabelString = offiShape.Text;
						var dataLabelValue = ChartManager.GetDataLabelValue(dataLabelString);
						var dataLabelPercentage = ChartManager.GetDataLabelPercentage(dataLabelString);
						var dataLabelDecimalsValue = dataLabelValue.GetDecimalsCount();
						var dataLabelDecimalsPercentage = dataLabelPercentage.GetDecimalsCount();
						if (dataLabelDecimalsValue > sankeyChartSettings.ExcelChartsNumberFormatsDecimalsValues)
						{
							if (dataLabelDecimalsValue <= MAX_DECIMALS)
							{
								sankeyChartSettings.ExcelChartsNumberFormatsDecimalsValues = dataLabelDecimalsValue;
							}
							else
							{
								sankeyChartSettings.ExcelChartsNumberFormatsDecimalsValues = MAX_DECIMALS;
							}
						}

						if (dataLabelDecimalsPercentage > sankeyChartSettings.ExcelChartsNumberFormatsDecimalsPercentage)
						{
							if (dataLabelDecimalsPercentage <= MAX_DECIMALS)
							{
								sankeyChartSettings.ExcelChartsNumberFormatsDecimalsPercentage = dataLabelDecimalsPercentage;
							}
							else
							{
								sankeyChartSettings.ExcelChartsNumberFormatsDecimalsPercentage = MAX_DECIMALS;
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Decides which totals toggles are on by checking whether each box's text contains the
		/// value and percentage strings rebuilt from its stored series with the current formats.
		/// Each matching shape overwrites the flags, so the last series box, the last category box
		/// and the last label visited decide them.
		/// </summary>
		private void InitializeTotals(
			SankeyChartSettings sankeyChartSettings,
			OfficeShape shape)
		{
			foreach (var offiShape in shape.GroupItems)
			{
				if (IsImmutableShape(offiShape))
				{
					continue;
				}

				var alternativeText = offiShape.AlternativeText;
				var shapeText = string.Empty;
				if (offiShape.HasText())
				{
					shapeText = offiShape.Text;
				}

				TryInitializeChartValuesNumber(sankeyChartSettings, offiShape);

				switch (offiShape.Name)
				{
					// Serie shape
					case "POWER_USER_SANKEY_CHART_SERIE_SHAPE":
						// Box text without a line break is read as having no value or percentage
						// line, so both toggles for that kind are turned off and continue moves on
						// to the next group item.
						if (!shapeText.Contains("\n"))
						{
							sankeyChartSettings.ExcelChartsTotalsSeriesValuesNumberIsChecked = false;
							sankeyChartSettings.ExcelChartsTotalsSeriesPercentageIsChecked = false;
							continue;
						}

						var companySerie = alternativeText.Deserialize<PuSerie>();
						var weightValue = ChartManager.GetWeightValue(
							companySerie,
							sankeyChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked,
							sankeyChartSettings.ExcelChartsNumberFormatsDecimalsValues);

						// This match only works if the rebuilt weight string, with the current
						// thousands separator and decimal count, is formatted the same way as the
						// box text.
						sankeyChartSettings.ExcelChartsTotalsSeriesValuesNumberIsChecked = shapeText.Contains(weightValue);

						var percentageValue = ChartManager.GetPercentageValue(
							companySerie,
							sankeyChartSettings.ExcelChartsNumberFormatsDecimalsPercentage);

						sankeyChartSettings.ExcelChartsTotalsSeriesPercentageIsChecked = shapeText.Contains(percentageValue);

						break;

					// Market shape
					case "POWER_USER_SANKEY_CHART_CATEGORY_SHAPE":
						if (!shapeText.Contains("\n"))
						{
							sankeyChartSettings.ExcelChartsTotalsCategoryValuesNumberIsChecked = false;
							sankeyChartSettings.ExcelChartsTotalsCategoryPercentageIsChecked = false;
							continue;
						}

						var marketSerie = alternativeText.Deserialize<PuSerie>();
						var weightValue2 = ChartManager.GetWeightValue(
							marketSerie,
							sankeyChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked,
							sankeyChartSettings.ExcelChartsNumberFormatsDecimalsValues);

						sankeyChartSettings.ExcelChartsTotalsCategoryValuesNumberIsChecked = shapeText.Contains(weightValue2);

						var percentageValue2 = ChartManager.GetPercentageValue(
							marketSerie,
							sankeyChartSettings.ExcelChartsNumberFormatsDecimalsPercentage);

						sankeyChartSettings.ExcelChartsTotalsCategoryPercentageIsChecked = shapeText.Contains(percentageValue2);

						break;
					
					// Data labels
					case "POWER_USER_SANKEY_CHART_SUB_SERIE_SHAPE":
					case "POWER_USER_SANKEY_CHART_SUB_CATEGORY_SHAPE":
						// Labels are tested directly on their text through the ChartManager
						// helpers.
						sankeyChartSettings.ExcelChartsTotalsLabelsValuesNumberIsChecked = ChartManager.HasDataLabelValue(shapeText);
						sankeyChartSettings.ExcelChartsTotalsLabelsPercentageIsChecked = ChartManager.HasDataLabelPercentage(shapeText);
						break;

				}
			}
		}
		
		/// <summary>
		/// Marks anchors and category lines, which hold no settings of their own. Prefix matching
		/// covers the row and column suffixes in the anchor names. Every group scan in this class
		/// skips these items.
		/// </summary>
		internal static bool IsImmutableShape(OfficeShape shape)
		{
			var shapeName = shape.Name;

			if (shapeName.StartsWith("POWER_USER_SANKEY_CHART_CONNECTED_SUB_SERIE_SHAPE"))
			{
				return true;
			}

			if (shapeName.StartsWith("POWER_USER_SANKEY_CHART_CONNECTED_SUB_CATEGORY_SHAPE"))
			{
				return true;
			}

			if (shapeName.StartsWith("POWER_USER_SANKEY_CHART_CATEGORY_LINE_SHAPE"))
			{
				return true;
			}

			return false;
		}
		#endregion
	}
}
