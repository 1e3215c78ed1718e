/*
 * Checks what happens when a shape's alternative text is plain text: the historical range is null,
 * the sheet name is empty and one notification tells the user to re-create the chart. The
 * notification handler is subscribed only for this test and removed in finally, so the static
 * event does not keep it.
 */
using System.Collections.Generic;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PuCommon.Model.Notifications;
using PuCommon.Properties;
using Xunit;
using ZalbeVik.Model.Charts;

namespace ZalbeVik.Tests.PuCommon
{
    [Collection("PuCommon files")]
    public class SerializationTests
    {
        [Fact]
        public void TextOfAnOlderChartGivesNoRangeAndTellsTheUser()
        {
            var shape = ((Worksheet)new Application().Workbooks.Add().ActiveSheet).Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, 0, 0, 100, 50);
            shape.AlternativeText = "Mekko chart";
            var received = new List<Notification>();
            void OnAdded(object sender, Notification notification) => received.Add(notification);
            NotificationManager.NotificationAdded += OnAdded;
            try
            {
                // The shape's alternative text is read as a ChartShapeGroup. When that fails, the
                // out sheet name comes back as string.Empty rather than null.
                var range = ChartManagerExcel.GetHistoricalRange<ChartShapeGroup>(new ExcelShape(shape), out var sheetName);

                Assert.Null(range);
                Assert.Equal(string.Empty, sheetName);
                var notification = Assert.Single(received);
                // The title is compared with the translation resource, so the check holds in any
                // UI language.
                Assert.Equal(Translations.NOTIFICATION_TITLE_THIS_CHART_WAS_CREATED_WITH_AN_OLDER_VERSION_OF_POWER_USER_AND_CANNOT_BE_DYNAMICALLY_REFRESHED_RE_CREATE_IT_WITH_YOUR_CURRENT_VERSION_TO_ENABLE_THE_REFRESH, notification.Title);
            }
            finally
            {
                NotificationManager.NotificationAdded -= OnAdded;
            }
        }
    }
}
