/*
 * Tests three helpers: value lookups in CSV files under a Mappings folder of the application base,
 * export of a typed list to an .xlsx sheet, and field mappings read from a package's JSON. The CSV
 * test writes its file before calling Init, then deletes it and calls Init again, so the loaded
 * mappings do not outlive the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.Model;
using Xunit;

namespace RallaVik.Tests.Migration
{
    public class MappingTests
    {
        [Fact]
        public void MapValueReadsCsvUnderMappings()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Mappings");
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, "Departments.csv");
            // Rows cover a plain pair, a quoted key holding a comma, a padded value with an extra
            // third column, and an empty key.
            File.WriteAllText(file, "HR,Human Resources\n\"Sales, North\",Sales\nIT, Information Technology ,extra\n,Blank\n");
            try
            {
                MigrationMappings.Init();

                // Both the file name and the key match regardless of case.
                Assert.Equal("Human Resources", MigrationMappings.MapValue("departments.CSV", "hr"));
                Assert.Equal("Sales", MigrationMappings.MapValue("Departments.csv", "Sales, North"));
                // The padding around the second column is trimmed and the third column ignored.
                Assert.Equal("Information Technology", MigrationMappings.MapValue("Departments.csv", "IT"));
                // A key with no row gives back the key itself, or the default when one is given.
                Assert.Equal("Legal", MigrationMappings.MapValue("Departments.csv", "Legal"));
                Assert.Equal("none", MigrationMappings.MapValue("Departments.csv", "Legal", "none"));
                // A blank key gives the default even though a row has an empty key.
                Assert.Equal("none", MigrationMappings.MapValue("Departments.csv", " ", "none"));
                Assert.Equal("none", MigrationMappings.MapValue("Other.csv", "HR", "none"));
                // The fourth argument filters rows by their columns. Here sales matches
                // case-insensitively and the row's ColumnB is Sales.
                Assert.Equal("Sales", MigrationMappings.MapValue("Departments.csv", "sales", null, r => r.ColumnB == "Sales"));
            }
            finally
            {
                File.Delete(file);
                // Init runs again after the delete so later lookups do not see this file.
                MigrationMappings.Init();
            }
        }

        /// <summary>
        /// Hidden carries XmlIgnore, and the export leaves it out: the full write below gives three
        /// cells, not four.
        /// </summary>
        public class Entry
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public DateTime When { get; set; }
            [System.Xml.Serialization.XmlIgnore]
            public string Hidden { get; set; }
        }

        [Fact]
        public void WriteToXslxFileWritesRowsThatReadBack()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            var rows = new List<Entry> { new Entry { Name = "a", Count = 3, When = new DateTime(2000, 1, 1, 12, 0, 0), Hidden = "x" }, new Entry { Name = null, Count = -1 } };
            // The names after the header flag pick the columns. Unknown matches no property and
            // gives no column.
            rows.WriteToXslxFile(path, true, "When", "Name", "Unknown");

            using (var xls = SpreadsheetDocument.Open(path, false))
            {
                Assert.Equal("Sheet1", xls.WorkbookPart.Workbook.Descendants<Sheet>().Single().Name.Value);
                var cells = xls.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Row>()
                    .Select(r => r.Elements<Cell>().Select(c => c.CellValue.Text).ToArray()).ToList();
                // Columns keep the type's order, not the order asked for.
                Assert.Equal(new[] { "Name", "When" }, cells[0]);
                // The DateTime is written as its OADate: day 36526, plus .5 for the noon time.
                Assert.Equal(new[] { "a", "36526.5" }, cells[1]);
                // A null Name becomes an empty cell, and an unset When becomes DateTime.MinValue's
                // OADate in invariant format.
                Assert.Equal(new[] { "", DateTime.MinValue.ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture) }, cells[2]);
            }

            // Written again with false and no column list: there is no header row, every exported
            // property is present, and Count is stored as a number cell.
            rows.WriteToXslxFile(path, false);
            using (var xls = SpreadsheetDocument.Open(path, false))
            {
                var first = xls.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Row>().First().Elements<Cell>().ToList();
                Assert.Equal(new[] { "a", "3", "36526.5" }, first.Select(c => c.CellValue.Text));
                Assert.Equal(CellValues.Number, first[1].DataType.Value);
            }
            File.Delete(path);
        }

        [Fact]
        public void FieldMappingFromPackageReadsItsJson()
        {
            var package = new Package { FieldMappingJson = "[{\"PropertyName\":\"Subject\",\"FieldName\":\"Title\"},{\"PropertyName\":\"To\",\"FieldName\":\"Recipients\"}]" };
            var mapping = FieldMapping.FromPackage(package);

            Assert.Equal(new[] { "Subject>Title", "To>Recipients" }, mapping.Select(m => m.PropertyName + ">" + m.FieldName));
            // MigrationSettings.FromPackage carries the same mapping, in the same order.
            Assert.Equal("Recipients", MigrationSettings.FromPackage(package).FieldMapping[1].FieldName);
            // Blank or unparsable JSON gives null rather than an empty list or an exception.
            Assert.Null(FieldMapping.FromPackage(new Package { FieldMappingJson = " " }));
            Assert.Null(FieldMapping.FromPackage(new Package { FieldMappingJson = "{not json" }));
        }
    }
}
