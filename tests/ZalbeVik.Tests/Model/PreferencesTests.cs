/*
 * Checks that the ActionsExcel toggles act on the sheet and on the user settings. The pointer
 * toggle draws, then removes, two band shapes around the selection. Autofit widens a column only
 * after activation, while EventsExcel is hooked to the application. The calendar toggle is saved
 * in the settings object passed to ExcelFixture, which writes to a file of its own that the
 * finally block deletes.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using Xunit;
using ZalbeVik.Model.Helpers;

namespace ZalbeVik.Tests.Model
{
    [Collection("Excel008")]
    public class PreferencesTests
    {
        /// <summary>
        /// The Excel settings in a file of the test's own, removed afterwards.
        /// </summary>
        private class TestSettings : UserSettingsManagerExcel
        {
            /// <summary>
            /// A new GUID per instance keeps each run's settings file apart from others.
            /// </summary>
            private readonly string _name = "settings-test-" + Guid.NewGuid().ToString("N");
            protected override string SettingsName => _name;
        }

        [Fact]
        public void PointerAndAutoFitFollowTheirToggles()
        {
            var settings = new TestSettings();
            var excel = new ExcelFixture { UserSettingsManager = settings }.With("B2:C3", new object[] { 1.0 });
            try
            {
                ActionsExcel.TogglePointerVisibility(true);
                var bands = excel.ActiveSheet.Shapes.Cast<Shape>().Where(s => s.Name == PointerHelper.POINTER_SHAPE_NAME).ToList();
                Assert.Equal(2, bands.Count);
                // The first band spans the sheet from its left edge, level with B2 and as tall as
                // B2:C3. The second runs down from the top edge at B2's left and is as wide as
                // B2:C3.
                Assert.Equal((0f, (float)excel["B2"].Top, (float)excel["B2:C3"].Height), (bands[0].Left, bands[0].Top, bands[0].Height));
                Assert.Equal(((float)excel["B2"].Left, 0f, (float)excel["B2:C3"].Width), (bands[1].Left, bands[1].Top, bands[1].Width));
                ActionsExcel.TogglePointerVisibility(false);
                Assert.Empty(excel.ActiveSheet.Shapes.Cast<Shape>());

                EventsExcel.Instance.Hook(excel.Application);
                // Before activation, a long heading leaves the column width as it was.
                var width = (double)excel["D1"].ColumnWidth;
                excel["D1"].Value = "A rather long heading";
                Assert.Equal(width, (double)excel["D1"].ColumnWidth);
                ActionsExcel.ToggleAutoFitActivation(true);
                width = (double)excel["D1"].ColumnWidth;
                excel["D1"].Value = "A rather long heading, once more";
                Assert.True((double)excel["D1"].ColumnWidth > width);
                // Unhooked here, so the application's events do not reach later tests.
                EventsExcel.Instance.Unhook(excel.Application);

                ActionsExcel.ToggleCalendarActivation(true);
                Assert.True(settings.IsCalendarActive);
            }
            finally
            {
                File.Delete(settings.FilePath);
            }
        }
    }
}
