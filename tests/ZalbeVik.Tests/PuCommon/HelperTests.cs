using System;
using System.Globalization;
using System.IO;
using System.Threading;
using PuCommon.Model.FeatureUsages;
using PuCommon.Model.Helpers;
using Xunit;

namespace ZalbeVik.Tests.PuCommon
{
    [Collection("PuCommon files")]
    public class HelperTests
    {
        [Theory]
        [InlineData(1, "A")]
        [InlineData(26, "Z")]
        [InlineData(27, "AA")]
        [InlineData(702, "ZZ")]
        [InlineData(703, "AAA")]
        public void ColumnIndexBecomesItsLetters(int index, string letters)
        {
            Assert.Equal(letters, Helper.IndexToLetter(index));
        }

        [Fact]
        public void NumberTextBecomesAPercentageAndOtherTextStays()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // CAGR(130, 100, 4) rounded to 4 places, as 005 passes it on.
                Assert.Equal("6.78%", FormatHelper.AsPercentageValue("0.0678"));
                Assert.Equal("#N/A", FormatHelper.AsPercentageValue("#N/A"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void FeatureUsageIsCountedPerKeyInTheUserSettings()
        {
            FeatureUsageManager.SettingsFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            try
            {
                FeatureUsageManager.Update("EXCEL.CHARACTERS.REMOVE");
                FeatureUsageManager.Update("EXCEL.CHARACTERS.REMOVE");
                FeatureUsageManager.Update("EXCEL.MERGE_CELLS.UNMERGE", 3);

                var usages = FeatureUsageManager.GetUsages();
                Assert.Equal(2, usages["EXCEL.CHARACTERS.REMOVE"]);
                Assert.Equal(3, usages["EXCEL.MERGE_CELLS.UNMERGE"]);
            }
            finally
            {
                File.Delete(FeatureUsageManager.SettingsFilePath);
            }
        }
    }
}
