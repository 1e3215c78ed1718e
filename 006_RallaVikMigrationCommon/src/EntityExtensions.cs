/*
 * Writes a sequence of objects to an .xlsx workbook with a single worksheet, one row per item and
 * one cell per selected public property. WriteToXslxFile picks the properties by reflection,
 * builds the package parts in order (stylesheet, worksheet part, workbook listing the sheet), then
 * streams rows into the worksheet with OpenXmlWriter. CreateCell turns each property value into a
 * typed cell, and its StyleIndex values point into the cell formats that CreateStylesheet appends,
 * so the two must change together.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Xml = System.Xml.Serialization;

namespace RallaVik.Migration.Common {
    public static class EntityExtensions {
        public static void WriteToXslxFile<T>(this IEnumerable<T> items, string path, bool includeHeader, params string[] columns) {
            // A property is dropped if it carries XmlIgnore, SoapIgnore or any Browsable
            // attribute; Browsable(true) excludes it just as Browsable(false) does.
            var properties = typeof(T).GetProperties().Where(p => !p.GetCustomAttributes(false).Any(a => a is Xml.XmlIgnoreAttribute ||
                                                                                                         a is Xml.SoapIgnoreAttribute ||
                                                                                                         a is BrowsableAttribute)).ToList();
            // Filtering keeps the declaration order of the properties, not the order of the
            // columns argument, and names with no matching property are dropped without error.
            // Example: properties A, B, C with columns "C", "A" give columns A then C; an empty
            // columns array keeps them all.
            properties = columns.Any() ? properties.Where(p => columns.Contains(p.Name)).ToList() : properties.ToList();

            using (SpreadsheetDocument xls = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook)) {
                xls.AddWorkbookPart();

                // The styles part is added first because the DateTime and number cells written
                // later refer to its cell formats by index.
                WorkbookStylesPart stylesPart = xls.WorkbookPart.AddNewPart<WorkbookStylesPart>();
                stylesPart.Stylesheet = CreateStylesheet();
                stylesPart.Stylesheet.Save();

                // The worksheet part must exist before the workbook is written, since the sheet
                // entry needs its relationship id from GetIdOfPart.
                WorksheetPart wsp = xls.WorkbookPart.AddNewPart<WorksheetPart>();

                using (OpenXmlWriter writer = OpenXmlWriter.Create(xls.WorkbookPart)) {
                    writer.WriteStartElement(new Workbook());
                    writer.WriteStartElement(new Sheets());

                    writer.WriteElement(new Sheet() { Name = "Sheet1", SheetId = 1, Id = xls.WorkbookPart.GetIdOfPart(wsp) });

                    // End elements close Sheets and then Workbook, mirroring the two start
                    // elements above; unbalanced calls produce malformed XML.
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }

                using (OpenXmlWriter writer = OpenXmlWriter.Create(wsp)) {
                    writer.WriteStartElement(new Worksheet());
                    writer.WriteStartElement(new SheetData());

                    // The header row writes property names as string cells, in the same order as
                    // the data cells below, so columns stay aligned.
                    if (includeHeader) {
                        writer.WriteStartElement(new Row());
                        foreach (string cell in properties.Select(p => p.Name)) {
                            writer.WriteStartElement(new Cell() { DataType = CellValues.String });
                            writer.WriteElement(new CellValue(cell));
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }

                    foreach (T item in items) {
                        writer.WriteStartElement(new Row());
                        foreach (var property in properties) {
                            // A cell is written for every property even when its value is null
                            // (CreateCell gives an empty string), which keeps each value under its
                            // header.
                            Cell cell = CreateCell(property.GetValue(item, null));
                            writer.WriteElement(cell);
                        }
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Picks the cell type from the runtime type of the value. Numbers are formatted with the
        /// invariant culture so the stored text always uses a dot, e.g. 1.5 becomes "1.5" on any
        /// machine, and get StyleIndex 0, the first cell format (built-in number format 3, grouped
        /// integer display).
        /// </summary>
        static Cell CreateCell(object value) {
            switch (value) {
                case string valueStr: return new Cell() { CellValue = new CellValue(valueStr), DataType = CellValues.String, };
                case int valueInt: return new Cell() { CellValue = new CellValue(valueInt.ToString(CultureInfo.InvariantCulture)), DataType = CellValues.Number, StyleIndex = 0 };
                case long valueLong: return new Cell() { CellValue = new CellValue(valueLong.ToString(CultureInfo.InvariantCulture)), DataType = CellValues.Number, StyleIndex = 0 };
                case double valueDouble: return new Cell() { CellValue = new CellValue(valueDouble.ToString(CultureInfo.InvariantCulture)), DataType = CellValues.Number, StyleIndex = 0 };
                case decimal valueDecimal: return new Cell() { CellValue = new CellValue(valueDecimal.ToString(CultureInfo.InvariantCulture)), DataType = CellValues.Number, StyleIndex = 0 };
                case float valueFloat: return new Cell() { CellValue = new CellValue(valueFloat.ToString(CultureInfo.InvariantCulture)), DataType = CellValues.Number, StyleIndex = 0 };
                // A DateTime is stored as its OLE Automation serial number with no DataType, so it
                // is read as a number; a time of noon adds .5. StyleIndex 2 selects the date-time
                // cell format.
                case DateTime valueDateTime: return new Cell() { CellValue = new CellValue(valueDateTime.ToOADate().ToString(CultureInfo.InvariantCulture)), StyleIndex = 2 };
                // Null becomes an empty string cell; any other type (bool, enum, Guid and so on)
                // is written as the text of its own ToString.
                default: return new Cell() { CellValue = new CellValue(value?.ToString() ?? string.Empty), DataType = CellValues.String, };
            }
        }

        /// <summary>
        /// Builds a minimal stylesheet: one font, fill, border, cell style format and cell style,
        /// plus three cell formats that CreateCell addresses by position. The parts are appended in
        /// the order the spreadsheet schema expects: fonts, fills, borders, cell style formats,
        /// cell formats, cell styles.
        /// </summary>
        static Stylesheet CreateStylesheet() {
            Stylesheet stylesheet = new Stylesheet();

            // add fonts
            Fonts fonts = new Fonts();
            fonts.Append(new Font() {
                FontName = new FontName() { Val = "Calibri" },
                FontSize = new FontSize() { Val = 11 }
            });

            // Each collection's Count attribute is set from its actual number of children so that
            // the two agree.
            fonts.Count = (uint)fonts.ChildElements.Count;

            // add fills
            Fills fills = new Fills();
            fills.Append(new Fill() { PatternFill = new PatternFill() { PatternType = PatternValues.None } });

            fills.Count = (uint)fills.ChildElements.Count;

            // add borders
            Borders borders = new Borders();
            borders.Append(new Border() {
                LeftBorder = new LeftBorder(),
                RightBorder = new RightBorder(),
                TopBorder = new TopBorder(),
                BottomBorder = new BottomBorder(),
                DiagonalBorder = new DiagonalBorder()
            });

            borders.Count = (uint)borders.ChildElements.Count;

            // cell style formats
            CellStyleFormats cellStyleFormats = new CellStyleFormats();
            // This single entry is index 0, which the FormatId of every cell format below refers
            // to.
            cellStyleFormats.Append(new CellFormat() {
                NumberFormatId = 0,
                FontId = 0,
                FillId = 0,
                BorderId = 0
            });

            cellStyleFormats.Count = (uint)cellStyleFormats.ChildElements.Count;

            // cell formats
            CellFormats cellFormats = new CellFormats();
            // a default style
            cellFormats.Append(new CellFormat() {
                BorderId = 0,
                FillId = 0,
                FontId = 0,
                NumberFormatId = 3,
                FormatId = 0,
                ApplyNumberFormat = true,
            });
            // date
            cellFormats.Append(new CellFormat() {
                BorderId = 0,
                FillId = 0,
                FontId = 0,
                NumberFormatId = 14,
                FormatId = 0,
                ApplyNumberFormat = true,
            });
            // date time
            cellFormats.Append(new CellFormat() {
                BorderId = 0,
                FillId = 0,
                FontId = 0,
                NumberFormatId = 22,
                FormatId = 0,
                ApplyNumberFormat = true,
            });

            // The order of these formats fixes the StyleIndex values: 0 is number format 3, 1 is
            // date format 14, and 2 is date-time format 22, the one used for DateTime cells.
            cellFormats.Count = (uint)cellFormats.ChildElements.Count;

            // cell styles
            CellStyles cellStyles = new CellStyles();
            // The Normal style points to cell style format 0 and uses built-in style id 0.
            cellStyles.Append(new CellStyle() {
                Name = "Normal",
                FormatId = 0,
                BuiltinId = 0
            });

            cellStyles.Count = (uint)cellStyles.ChildElements.Count;

            // insert into stylesheet in correct order
            stylesheet.Append(fonts);
            stylesheet.Append(fills);
            stylesheet.Append(borders);
            stylesheet.Append(cellStyleFormats);
            stylesheet.Append(cellFormats);
            stylesheet.Append(cellStyles);

            return stylesheet;
        }
    }
}
