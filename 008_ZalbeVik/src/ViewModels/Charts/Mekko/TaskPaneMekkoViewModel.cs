/*
 * Backs the task pane for a Mekko chart drawn as a group of Excel shapes, held in the shared
 * _shape field. Initialize takes the first selected shape, loads its chart settings through the
 * MekkoManagerExcel singleton and copies them into the pane's bindable properties. RefreshDatas
 * asks for a new data range, rebuilds the chart from the old settings, deletes the old group and
 * then runs Initialize again on the new selection. Update and UpdateShapes walk the group's items,
 * choose the work by each item's Name and read its AlternativeText as serialized series metadata
 * to decide what to restyle or relabel.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using PowerUser.Model;
using PowerUser.Model.Charts;
using PowerUser.Model.Charts.Mekko;
using PowerUser.ViewModels.Charts;
using PowerUser.ViewModels.Interfaces;
using ZalbeVik.Model;
using ZalbeVik.Model.Charts;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Mekko;
using PuCommon.Model;
using PuCommon.Model.Helpers;
using PuCommon.Views.Helpers;

namespace ZalbeVik.ViewModels.Charts.Mekko
{
  /// <summary>
  /// Fills in the Mekko-specific hooks of TaskPaneChartsBase and gives the pane a help button
  /// through ISupportHelpButton.
  /// </summary>
  public class TaskPaneMekkoViewModel : TaskPaneChartsBase,
    ISupportHelpButton
  {
    /// <summary>
    /// Created on the first read of HelpCommand and reused after that.
    /// </summary>
    private CustomRelayCommand _helpCommand;

    /// <summary>
    /// Taken from the manager singleton so the base class looks for the same total shape name that
    /// the manager uses.
    /// </summary>
    protected override string TotalChartShapeName
    {
      get { return MekkoManagerExcel.Instance.TotalChartShapeName; }
    }

    /// <summary>
    /// Defers to the manager, so which group items count as borders is decided there.
    /// </summary>
    protected override bool IsBorderShape(string shapeName)
    {
      return MekkoManagerExcel.Instance.IsBorderShape(shapeName);
    }

    /// <summary>
    /// Lets the user pick a new data range, rebuilds the chart and reloads the pane from it, always
    /// returning to the starting sheet at the end.
    /// </summary>
    protected override void RefreshDatas()
    {
      // get to know sheet is To show to user after refresh
      var sheetBackup = ConstantsExcel.Instance.ActiveSheet.Name;

      try
      {
        string sheetName;
        // Gets the range the chart was last built from, along with the name of the sheet that
        // holds it.
        PuRange range = ChartManagerExcel.GetHistoricalRange<ChartShapeGroup>(_shape, out sheetName);

        // Single quotes inside the sheet name are doubled so the reference stays valid; a sheet
        // called Q1's gives 'Q1''s'! followed by the address.
        var formatedHistoricalRange = "'" + sheetName.Replace("'", "''") + "'!" + range.Address;
        PuRange newRange = MekkoManagerExcel.Instance.SelectRange(ChartManager.SelectDataSourcePrompt,
          MekkoManagerExcel.Instance.RangeSelectionTitle, formatedHistoricalRange);
        // A null range is taken as a cancelled selection; the finally block still runs, so it
        // reactivates the sheet and sets ScreenUpdating to true.
        if (newRange == null)
        {
          return;
        }

        // Screen updating stays off while shapes are rebuilt, and the finally block turns it back
        // on.
        ConstantsExcel.Instance.Application.ScreenUpdating = false;

        // Settings are read from the old group before it is deleted, so the new chart keeps its
        // formatting.
        MekkoChartSettings chartSettings = MekkoManagerExcel.Instance.GetChartSettings<MekkoChartSettings>(_shape);

        // Is null when the group's parent is not a Worksheet.
        string sheetNameForNew = (_shape.Parent as Microsoft.Office.Interop.Excel.Worksheet)?.Name;
        bool succesCreateChart =MekkoManagerExcel.Instance.CreateChart<MekkoChartSettings>(chartSettings, sheetName, sheetNameForNew,newRange);
        // The new chart is expected to be the current selection; only then is the old group
        // deleted and replaced.
        if (succesCreateChart)
        {
          // all good, we can delete shape
          var newShape = WorksheetManager.Instance.GetFirstSelectedExcelShape();
          _shape.Delete();
          _shape = newShape;

          Initialize();
        }
      }
      catch(Exception e)
      {
        // Errors are logged and swallowed, and the old chart is left in place if the failure came
        // before the delete.
        LogHelper.Error(e);
      }
      finally
      {
        // we need to come back on sheet we are (because of all add shapes etc...
        ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets[sheetBackup].Activate();

        ConstantsExcel.Instance.Application.ScreenUpdating = true;
      }
    }

    /// <summary>
    /// Does nothing in design mode; otherwise it reloads every pane property from the selected
    /// chart.
    /// </summary>
    internal void Initialize()
    {
      if (IsInDesignMode)
      {
        return;
      }

      // get selected shape
      _shape = WorksheetManager.Instance.GetFirstSelectedExcelShape();

      MekkoChartSettings chartSettings = MekkoManagerExcel.Instance.Initialize<MekkoChartSettings>(_shape);

      // and init datas from it
      RangeAddress = chartSettings.RangeAddress;
      // _shape is replaced by the shape that the settings report, so later calls work on that one.
      _shape = chartSettings.Shape;

      _excelChartTitle = chartSettings.ExcelChartTitle;
      _currentSeriesIndex = chartSettings.CurrentSeriesIndex;

      NewHexaColor = chartSettings.NewHexaColor;
      NewHexaColor2 = chartSettings.NewHexaColor2;

      // The series are copied into a new collection, which lets the bound list refresh.
      Series = new System.Collections.ObjectModel.ObservableCollection<PuSerieViewModel>(chartSettings.Series);

      // Runs before the border and number format flags are set, and loads its own copy of the
      // settings from _shape.
      OnSeriesSelectionChange(chartSettings.CurrentSeriesIndex);

      ExcelChartIsBlackBordersChecked = chartSettings.ExcelChartIsBlackBordersChecked;
      ExcelChartIsWhiteBordersChecked = chartSettings.ExcelChartIsWhiteBordersChecked;
      ExcelChartIsNoneBordersChecked = chartSettings.ExcelChartIsNoneBordersChecked;

      ExcelChartsNumberFormatsDecimalsValues = chartSettings.ExcelChartsNumberFormatsDecimalsValues;
      ExcelChartsNumberFormatsDecimalsPercentage = chartSettings.ExcelChartsNumberFormatsDecimalsPercentage;
      ExcelChartsNumberFormatsThousandsSeparatorIsChecked =
        chartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked;

      ExcelChartsTotalsSeriesValuesNumberIsChecked = chartSettings.ExcelChartsTotalsSeriesValuesNumberIsChecked;
      ExcelChartsTotalsSeriesPercentageIsChecked = chartSettings.ExcelChartsTotalsSeriesPercentageIsChecked;

      ExcelChartsTotalsCategoryValuesNumberIsChecked = chartSettings.ExcelChartsTotalsCategoryValuesNumberIsChecked;
      ExcelChartsTotalsCategoryPercentageIsChecked = chartSettings.ExcelChartsTotalsCategoryPercentageIsChecked;

      ExcelChartsTotalsChartValuesNumberIsChecked = chartSettings.ExcelChartsTotalsChartValuesNumberIsChecked;

      ExcelChartsTotalsLabelsValuesNumberIsChecked = chartSettings.ExcelChartsTotalsLabelsValuesNumberIsChecked;
      ExcelChartsTotalsLabelsPercentageIsChecked = chartSettings.ExcelChartsTotalsLabelsPercentageIsChecked;
    }

    /// <summary>
    /// Opens the Mekko help article with Process.Start, which goes through the system's default
    /// handler.
    /// </summary>
    public ICommand HelpCommand
    {
      get
      {
        return _helpCommand ?? (_helpCommand = new CustomRelayCommand(() =>
        {
          Process.Start("https://support.example/support/solutions/articles/80001021624-mekko-charts");
        }));
      }
    }

    /// <summary>
    /// Reloads the whole chart settings from _shape on each call, reads the series info at
    /// selectedIndex and hands it to the base overload.
    /// </summary>
    public override void OnSeriesSelectionChange(int selectedIndex)
    {
      MekkoChartSettings chartSettings = MekkoManagerExcel.Instance.Initialize<MekkoChartSettings>(_shape);

      PuSerieSettings serieSettings = MekkoManagerExcel.Instance.GetSerieInfos(chartSettings, selectedIndex);

      //call datas to base
      OnSeriesSelectionChange(selectedIndex, serieSettings);
    }

    /// <summary>
    /// Both colors are parsed once and then applied to each group item whose metadata points at the
    /// current series.
    /// </summary>
    protected override void Update(string fillHexaColor, string labelHexaColor, bool isBold, bool isItalic, float labelSize)
    {
      var newFillColor =  new PuColor(fillHexaColor);
      var newLabelColor = new PuColor(labelHexaColor);

      // changes in current serie shape
      foreach (OfficeShape shp in _shape.GroupItems)
      {
        var shpMetadatas = shp.AlternativeText;
        switch (shp.Name)
        {
          case "POWER_USER_MEKKO_CHART_DATA_LABELS_SHAPE":
            {
              // Label and data items hold a PuSeries and are matched on Serie1, while colour items
              // hold a single PuSerie.
              var serieVmDataLabelShape = new PuSerieViewModel()
              {
                Serie = shpMetadatas.Deserialize<PuSeries>().Serie1
              };
              UpdateDatas(serieVmDataLabelShape, shp, newFillColor, newLabelColor, isBold, isItalic, labelSize);
            }
            break;
          case "POWER_USER_MEKKO_CHART_DATA_SHAPE":
            {
              var serieVmDataShape = new PuSerieViewModel()
              {
                Serie = shpMetadatas.Deserialize<PuSeries>().Serie1
              };
              UpdateDatas(serieVmDataShape, shp, newFillColor, newLabelColor, isBold, isItalic, labelSize);
            }
            break;
          case "POWER_USER_MEKKO_CHART_SERIE_COLOR_SHAPE":
            {
              var serieVmColorShape = new PuSerieViewModel()
              {
                Serie = shpMetadatas.Deserialize<PuSerie>()
              };
              // Colour swatches only take the fill colour, never the label styling.
              if (serieVmColorShape.Serie.Id == CurrentSerieVm.Serie.Id)
              {
                shp.FillForeColor = newFillColor;
              }
            }
            break;
        }
      }
      // Lets the bindings read the style values again once the shapes have changed.
      RaisePropertyChangedMvvmLight("IsBold");
      RaisePropertyChangedMvvmLight("IsItalic");
      RaisePropertyChangedMvvmLight("LabelSize");
    }

    /// <summary>
    /// Changes the shape only when its series Id matches the current series; a label size below 1,
    /// such as 0, leaves the font size as it is.
    /// </summary>
    private void UpdateDatas(PuSerieViewModel serieVmDataLabelShape, OfficeShape shape, PuColor newFillColor,
      PuColor newLabelColor, bool isBold, bool isItalic, float labelSize)
    {
      if (serieVmDataLabelShape.Serie.Id == CurrentSerieVm.Serie.Id)
      {
        shape.FillForeColor = newFillColor;
        shape.FontFillForeColor = newLabelColor;
        shape.FontItalic = isItalic ? Microsoft.Office.Core.MsoTriState.msoTrue : Microsoft.Office.Core.MsoTriState.msoFalse;
        shape.FontBold = isBold ? Microsoft.Office.Core.MsoTriState.msoTrue : Microsoft.Office.Core.MsoTriState.msoFalse;
        if (labelSize >= 1)
        {
          shape.FontSize = labelSize;
        }
      }
    }

    /// <summary>
    /// Each flag turns on one kind of text refresh; the totals step runs for every item before the
    /// Name switch.
    /// </summary>
    protected override void UpdateShapes(bool updateSeries, bool updateMarkets, bool updateTotals, bool updateLabels)
    {
      foreach (OfficeShape shape in _shape.GroupItems)
      {
        //find totals if exists
        TryUpdateShapes(shape, updateTotals);

        switch (shape.Name) 
        {
          case "POWER_USER_MEKKO_CHART_DATA_LABELS_SHAPE":
            {
              if (updateLabels)
              {
                var data = shape.AlternativeText.Deserialize<PuSeries>().DataSerie;
                // Labels that have no DataSerie keep their current text.
                if (data != null)
                {
                  var value = data.Value;
                  var percentage = data.Percentage;
                  if (_excelChartsTotalsLabelsValuesNumberIsChecked)
                  {
                    shape.Text = ChartManager.GetWeightValue(value, _excelChartsNumberFormatsThousandsSeparatorIsChecked, _excelChartsNumberFormatsDecimalsValues);
                  }

                  // Builds the label text from the value and percentage, based on the label flags
                  // and decimal settings.
                  shape.Text = ChartManager.GetDataShapeText(value, _excelChartsTotalsLabelsValuesNumberIsChecked,
                    _excelChartsNumberFormatsThousandsSeparatorIsChecked, _excelChartsNumberFormatsDecimalsValues, percentage,
                    _excelChartsTotalsLabelsPercentageIsChecked, _excelChartsNumberFormatsDecimalsPercentage);
                } 
              }
            }
            break;

          case "POWER_USER_MEKKO_CHART_SERIE_SHAPE":
            {
              if (updateSeries)
              {
                var serie = shape.AlternativeText.Deserialize<PuSerie>();

                // The series name is read back from the shape first, so the new text uses the name
                // that is shown now.
                serie.Name = ChartManager.GetSerieName(shape);
                shape.Text = ChartManager.GetSerieShapeText(serie,
                  _excelChartsTotalsSeriesValuesNumberIsChecked,
                  _excelChartsNumberFormatsDecimalsValues,
                  _excelChartsTotalsSeriesPercentageIsChecked,
                  _excelChartsNumberFormatsDecimalsPercentage,
                  _excelChartsNumberFormatsThousandsSeparatorIsChecked);
              }
            }
            break;
          case "POWER_USER_MEKKO_CHART_MARKET_SHAPE":
            {
              if (updateMarkets)
              {
                var data = shape.AlternativeText.Deserialize<PuSerie>();

                // Market names are read back from the shape in the same way before the text is
                // built.
                data.Name = ChartManager.GetMarketName(shape);
                shape.Text = ChartManager.GetMarketShapeText(data, true,
                  _excelChartsTotalsCategoryValuesNumberIsChecked,
                  _excelChartsNumberFormatsDecimalsValues,
                  _excelChartsTotalsCategoryPercentageIsChecked,
                  _excelChartsNumberFormatsDecimalsPercentage,
                  _excelChartsNumberFormatsThousandsSeparatorIsChecked);
              }
            }
            break;
        }
      }
    }
  }
}
