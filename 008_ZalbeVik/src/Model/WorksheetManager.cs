using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PuCommon.Model.Helpers;
using PuCommon.Model.Notifications;
using PuCommon.Properties;
using ZalbeVik.Model.Enums;
using ZalbeVik.Model.Helpers;

namespace ZalbeVik.Model
{
    /// <summary>
    /// The worksheet features of the ribbon, and the shape and range helpers that the charts, the
    /// icons and the dialogs work through. Features act on the active sheet's selection.
    /// </summary>
    partial class WorksheetManager
    {
        public static WorksheetManager Instance { get; } = new WorksheetManager();

        private WorksheetManager()
        {
        }

        private Application Application => ConstantsExcel.Instance.Application;

        private Range SelectedRange => Application.Selection as Range;

        #region Shapes

        public OfficeShape CreateOfficeShape(Worksheet worksheet, MsoAutoShapeType msoAutoShapeType, float left, float top, float width, float height)
        {
            return new ExcelShape(worksheet.Shapes.AddShape(msoAutoShapeType, left, top, width, height));
        }

        public OfficeShape CreateOfficeShape(MsoAutoShapeType msoAutoShapeType, float left, float top, float width, float height)
        {
            return CreateOfficeShape(ConstantsExcel.Instance.ActiveSheet, msoAutoShapeType, left, top, width, height);
        }

        public OfficeShape CreateTextBox(Worksheet worksheet, MsoTextOrientation orientation, float left, float top, float width, float height)
        {
            return new ExcelShape(worksheet.Shapes.AddTextbox(orientation, left, top, width, height));
        }

        public OfficeShape CreateConnector(Worksheet worksheet, MsoConnectorType connectorType, float beginX, float beginY, float endX, float endY)
        {
            return new ExcelShape(worksheet.Shapes.AddConnector(connectorType, beginX, beginY, endX, endY));
        }

        public OfficeShape GroupShapes(List<OfficeShape> shapes)
        {
            // By position, not by name: a chart's shapes share names.
            var sheet = (Worksheet)((ExcelShape)shapes[0]).Shape.Parent;
            return new ExcelShape(sheet.Shapes.Range[shapes.Select(s => (object)((ExcelShape)s).Shape.ZOrderPosition).ToArray()].Group());
        }

        public OfficeShape GroupShapes(params OfficeShape[] shapes)
        {
            return GroupShapes(shapes.ToList());
        }

        public List<OfficeShape> UnGroupShape(OfficeShape shape)
        {
            return ((ExcelShape)shape).Shape.Ungroup().Cast<Shape>().Select(s => (OfficeShape)new ExcelShape(s)).ToList();
        }

        /// <summary>
        /// The shape of the active sheet with this id, or null.
        /// </summary>
        public OfficeShape GetShape(int shapeId)
        {
            var shape = ConstantsExcel.Instance.ActiveSheet.Shapes.Cast<Shape>().FirstOrDefault(s => s.ID == shapeId);
            return shape == null ? null : new ExcelShape(shape);
        }

        /// <summary>
        /// The selected shapes; empty when the selection is cells.
        /// </summary>
        public List<OfficeShape> GetSelectedShapes()
        {
            var selection = Application.Selection;
            if (selection == null || selection is Range)
                return new List<OfficeShape>();
            ShapeRange shapeRange = selection.ShapeRange;
            return shapeRange.Cast<Shape>().Select(s => (OfficeShape)new ExcelShape(s)).ToList();
        }

        public OfficeShape GetFirstSelectedExcelShape()
        {
            return GetSelectedShapes().FirstOrDefault();
        }

        /// <summary>
        /// Selecting the active cell drops the shape selection.
        /// </summary>
        public void UnSelectShapes()
        {
            Application.ActiveCell?.Select();
        }

        public ChartObject AddChart(Worksheet worksheet, double left, double top, double width, double height)
        {
            return ((ChartObjects)worksheet.ChartObjects()).Add(left, top, width, height);
        }

        #endregion

        #region Ranges

        /// <summary>
        /// Asks for a range (Excel's InputBox of type 8), proposing the default address or else the
        /// selection. Null when the user cancels.
        /// </summary>
        public PuRange SelectRange(string prompt, string title, string defaultAddress = "")
        {
            var defaultValue = string.IsNullOrEmpty(defaultAddress) ? SelectedRange?.get_Address() : defaultAddress;
            var answer = Application.InputBox(prompt, title, defaultValue, Type: 8);
            return answer is Range range ? new PuRange(range) : null;
        }

        public PuRange GetSelectedRange()
        {
            var range = SelectedRange;
            return range == null ? null : new PuRange(range);
        }

        /// <summary>
        /// The address of the first empty block, as large as the range, met going right from the
        /// start cell.
        /// </summary>
        public string GetEmptyRange(PuRange puRange, int startRow, int startColumn)
        {
            var sheet = ConstantsExcel.Instance.ActiveSheet;
            var column = startColumn;
            while (true)
            {
                Range block = sheet.Range[sheet.Cells[startRow, column], sheet.Cells[startRow + puRange.Rows - 1, column + puRange.Columns - 1]];
                if (block.Cast<Range>().All(c => c.Value == null && !(bool)c.HasFormula))
                    return block.get_Address();
                column++;
            }
        }

        /// <summary>
        /// Moves rowCounter down the column, from the row, to the first empty cell.
        /// </summary>
        public void GetEmptyCell(int row, int column, ref int rowCounter)
        {
            var sheet = ConstantsExcel.Instance.ActiveSheet;
            rowCounter = row;
            while (((Range)sheet.Cells[rowCounter, column]).Value != null)
                rowCounter++;
        }

        public void CopyRange(Range source, Range destination)
        {
            source.Copy(destination);
        }

        /// <summary>
        /// Exchanges the contents (formulas or constants) of two ranges of the same size.
        /// </summary>
        public void DoSwapRanges(Range range1, Range range2)
        {
            var formulas1 = range1.Cast<Range>().Select(c => c.Formula).ToList();
            var formulas2 = range2.Cast<Range>().Select(c => c.Formula).ToList();
            SetFormulas(range1, formulas2);
            SetFormulas(range2, formulas1);
        }

        private static void SetFormulas(Range range, List<dynamic> formulas)
        {
            var cells = range.Cast<Range>().ToList();
            for (var i = 0; i < cells.Count; i++)
                cells[i].Formula = formulas[i];
        }

        /// <summary>
        /// Runs the action with screen updating and events off, and turns them back on whatever
        /// happens.
        /// </summary>
        public void ManipulateSheetContent(Action action)
        {
            Application.ScreenUpdating = false;
            Application.EnableEvents = false;
            try
            {
                action();
            }
            finally
            {
                Application.EnableEvents = true;
                Application.ScreenUpdating = true;
            }
        }

        #endregion

        #region Ribbon features

        public void CalculateSelection()
        {
            SelectedRange?.Calculate();
        }

        public void CenterAcrossSelection()
        {
            var range = SelectedRange;
            if (range == null) return;
            range.HorizontalAlignment = XlHAlign.xlHAlignCenterAcrossSelection;
        }

        /// <summary>
        /// Copies only the visible cells of the selection to a destination that the user picks.
        /// </summary>
        public void CopyPasteVisibleCells()
        {
            var range = SelectedRange;
            if (range == null) return;
            var visibleCells = range.SpecialCells(XlCellType.xlCellTypeVisible);
            var destination = SelectRange(Translations.SELECT_RANGE_TEXT_SELECT_THE_DESTINATION_RANGE, Translations.SELECT_RANGE_TITLE_SELECT_THE_DESTINATION_RANGE);
            if (destination == null) return;
            // Each area goes at its offset from the selection's first cell, counted in visible rows
            // and columns: below the areas above it, beside those to its left.
            var areas = visibleCells.Areas.Cast<Range>().ToList();
            foreach (var area in areas)
            {
                var rowOffset = areas.Where(a => a.Row < area.Row).GroupBy(a => a.Row).Sum(g => g.First().Rows.Count);
                var columnOffset = areas.Where(a => a.Column < area.Column).GroupBy(a => a.Column).Sum(g => g.First().Columns.Count);
                area.Copy(destination.Range.Worksheet.Cells[destination.Range.Row + rowOffset, destination.Range.Column + columnOffset]);
            }
        }

        /// <summary>
        /// Pastes a picture of the selection that follows its cells.
        /// </summary>
        public void CreateLinkedPicture()
        {
            var range = SelectedRange;
            if (range == null) return;
            range.Copy();
            ConstantsExcel.Instance.ActiveSheet.Pictures().Paste(Link: true);
        }

        /// <summary>
        /// Reverses the order of the selection's rows.
        /// </summary>
        public void FlipVertically()
        {
            var range = SelectedRange;
            if (range == null) return;
            var rows = range.Rows.Cast<Range>().ToList();
            var formulas = rows.Select(r => r.Cast<Range>().Select(c => c.Formula).ToList()).ToList();
            for (var i = 0; i < rows.Count; i++)
                SetFormulas(rows[i], formulas[rows.Count - 1 - i]);
        }

        /// <summary>
        /// Reverses the order of the selection's columns.
        /// </summary>
        public void FlipHorizontally()
        {
            var range = SelectedRange;
            if (range == null) return;
            var columns = range.Columns.Cast<Range>().ToList();
            var formulas = columns.Select(r => r.Cast<Range>().Select(c => c.Formula).ToList()).ToList();
            for (var i = 0; i < columns.Count; i++)
                SetFormulas(columns[i], formulas[columns.Count - 1 - i]);
        }

        public void LowerCase()
        {
            ChangeCase(text => text.ToLower());
        }

        public void UpperCase()
        {
            ChangeCase(text => text.ToUpper());
        }

        public void ProperCase()
        {
            ChangeCase(text => CultureInfo.CurrentCulture.TextInfo.ToTitleCase(text.ToLower()));
        }

        public void SentenceCase()
        {
            ChangeCase(text => text.Length == 0 ? text : text.Substring(0, 1).ToUpper() + text.Substring(1).ToLower());
        }

        public void ToggleCase()
        {
            ChangeCase(text => new string(text.Select(c => char.IsUpper(c) ? char.ToLower(c) : char.ToUpper(c)).ToArray()));
        }

        /// <summary>
        /// Rewrites the text constants of the selection; formulas and numbers stay as they are.
        /// </summary>
        private void ChangeCase(Func<string, string> change)
        {
            var range = SelectedRange;
            if (range == null) return;
            foreach (Range cell in range)
            {
                if (!(bool)cell.HasFormula && cell.Value is string text)
                    cell.Value = change(text);
            }
        }

        public void VerticalBorders()
        {
            SetBorders(XlBordersIndex.xlEdgeLeft, XlBordersIndex.xlEdgeRight, XlBordersIndex.xlInsideVertical);
        }

        public void HorizontalBorders()
        {
            SetBorders(XlBordersIndex.xlEdgeTop, XlBordersIndex.xlEdgeBottom, XlBordersIndex.xlInsideHorizontal);
        }

        public void AllBorders()
        {
            SetBorders(XlBordersIndex.xlEdgeLeft, XlBordersIndex.xlEdgeRight, XlBordersIndex.xlInsideVertical, XlBordersIndex.xlEdgeTop, XlBordersIndex.xlEdgeBottom, XlBordersIndex.xlInsideHorizontal);
        }

        private void SetBorders(params XlBordersIndex[] borders)
        {
            var range = SelectedRange;
            if (range == null) return;
            foreach (var border in borders)
            {
                // Excel refuses inside lines on a single row or column.
                if ((border == XlBordersIndex.xlInsideVertical && range.Columns.Count == 1) || (border == XlBordersIndex.xlInsideHorizontal && range.Rows.Count == 1))
                    continue;
                range.Borders[border].LineStyle = XlLineStyle.xlContinuous;
            }
        }

        /// <summary>
        /// Formats the selection as dates, in the pattern the ribbon built with the culture's
        /// separator.
        /// </summary>
        public void FormatDate(string format)
        {
            var range = SelectedRange;
            if (range == null) return;
            range.NumberFormat = format;
        }

        /// <summary>
        /// Writes the selection's formulas, unchanged, to a destination that the user picks, so the
        /// references are not shifted as a paste would.
        /// </summary>
        public void PasteExactFormula()
        {
            var range = SelectedRange;
            if (range == null) return;
            var destination = SelectRange(Translations.SELECT_RANGE_TEXT_SELECT_THE_DESTINATION_RANGE, Translations.SELECT_RANGE_TITLE_SELECT_THE_DESTINATION_RANGE);
            if (destination == null) return;
            foreach (Range cell in range)
                ((Range)destination.Range.Cells[cell.Row - range.Row + 1, cell.Column - range.Column + 1]).Formula = cell.Formula;
        }

        /// <summary>
        /// Selects the cells of the used range that share the active cell's format (or, for
        /// Visible, the visible cells of the selection).
        /// </summary>
        public void Select(SelectType selectType)
        {
            var activeCell = Application.ActiveCell;
            var sheet = ConstantsExcel.Instance.ActiveSheet;
            if (selectType == SelectType.Visible)
            {
                SelectedRange?.SpecialCells(XlCellType.xlCellTypeVisible).Select();
                return;
            }

            Func<Range, bool> matches;
            switch (selectType)
            {
                case SelectType.FillColor:
                    matches = c => (double)c.Interior.Color == (double)activeCell.Interior.Color;
                    break;
                case SelectType.TextColor:
                    matches = c => (double)c.Font.Color == (double)activeCell.Font.Color;
                    break;
                case SelectType.Bold:
                    matches = c => (bool)c.Font.Bold;
                    break;
                case SelectType.Italic:
                    matches = c => (bool)c.Font.Italic;
                    break;
                case SelectType.Underline:
                    matches = c => (int)c.Font.Underline != (int)XlUnderlineStyle.xlUnderlineStyleNone;
                    break;
                default:
                    matches = c => (bool)c.MergeCells;
                    break;
            }

            Range found = null;
            foreach (Range cell in sheet.UsedRange)
            {
                if (matches(cell))
                    found = found == null ? cell : Application.Union(found, cell);
            }
            found?.Select();
        }

        /// <summary>
        /// Unhides every row and column of the active sheet.
        /// </summary>
        public void ShowAllCells()
        {
            var sheet = ConstantsExcel.Instance.ActiveSheet;
            sheet.Cells.EntireRow.Hidden = false;
            sheet.Cells.EntireColumn.Hidden = false;
        }

        /// <summary>
        /// Exchanges the places of two selected shapes or charts, or else the contents of the two
        /// areas of the selection, which must be the same size.
        /// </summary>
        public void SwapPositions()
        {
            var shapes = GetSelectedShapes();
            if (shapes.Count == 2)
            {
                var left = shapes[0].Left;
                var top = shapes[0].Top;
                shapes[0].Left = shapes[1].Left;
                shapes[0].Top = shapes[1].Top;
                shapes[1].Left = left;
                shapes[1].Top = top;
                return;
            }
            if (!TryGetSwapAreas(out var area1, out var area2)) return;
            DoSwapRanges(area1, area2);
        }

        /// <summary>
        /// Exchanges the formats of the two areas of the selection, cell by cell.
        /// </summary>
        public void SwapFormat()
        {
            if (!TryGetSwapAreas(out var area1, out var area2)) return;
            var cells1 = area1.Cast<Range>().ToList();
            var cells2 = area2.Cast<Range>().ToList();
            for (var i = 0; i < cells1.Count; i++)
            {
                var format = CellFormat.Read(cells1[i]);
                CellFormat.Read(cells2[i]).Write(cells1[i]);
                format.Write(cells2[i]);
            }
        }

        private bool TryGetSwapAreas(out Range area1, out Range area2)
        {
            area1 = area2 = null;
            var range = SelectedRange;
            if (range == null || range.Areas.Count != 2 || range.Areas[1].Count != range.Areas[2].Count)
            {
                NotificationManager.AddNotification(new Notification(Translations.SWAP_THE_POSITIONS_OF_TWO_SELECTED_RANGES_SHAPES_OR_CHARTS, Translations.SWAP));
                return false;
            }
            area1 = range.Areas[1];
            area2 = range.Areas[2];
            return true;
        }

        /// <summary>
        /// Turns the selected cross table (column headers in its first row, row labels in its
        /// first column) into a list of label, header and value, on a new sheet.
        /// </summary>
        public void UnPivotTable()
        {
            var range = SelectedRange;
            if (range == null || range.Rows.Count < 2 || range.Columns.Count < 2) return;
            var source = range.Worksheet;
            Worksheet sheet = Application.ActiveWorkbook.Worksheets.Add(After: source);
            var row = 1;
            for (var r = 2; r <= range.Rows.Count; r++)
            {
                for (var c = 2; c <= range.Columns.Count; c++)
                {
                    ((Range)sheet.Cells[row, 1]).Value = ((Range)range.Cells[r, 1]).Value;
                    ((Range)sheet.Cells[row, 2]).Value = ((Range)range.Cells[1, c]).Value;
                    ((Range)sheet.Cells[row, 3]).Value = ((Range)range.Cells[r, c]).Value;
                    row++;
                }
            }
        }

        #endregion

        /// <summary>
        /// The format of one cell that SwapFormat carries over.
        /// </summary>
        private class CellFormat
        {
            private object _numberFormat, _interiorColorIndex, _fontColor, _bold, _italic, _underline, _horizontalAlignment;

            public static CellFormat Read(Range cell)
            {
                return new CellFormat
                {
                    _numberFormat = cell.NumberFormat,
                    _interiorColorIndex = cell.Interior.ColorIndex,
                    _fontColor = cell.Font.Color,
                    _bold = cell.Font.Bold,
                    _italic = cell.Font.Italic,
                    _underline = cell.Font.Underline,
                    _horizontalAlignment = cell.HorizontalAlignment
                };
            }

            public void Write(Range cell)
            {
                cell.NumberFormat = _numberFormat;
                cell.Interior.ColorIndex = _interiorColorIndex;
                cell.Font.Color = _fontColor;
                cell.Font.Bold = _bold;
                cell.Font.Italic = _italic;
                cell.Font.Underline = _underline;
                cell.HorizontalAlignment = _horizontalAlignment;
            }
        }
    }
}
