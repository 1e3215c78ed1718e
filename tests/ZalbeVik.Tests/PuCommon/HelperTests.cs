/*
 * Checks that FeatureUsageManager.Update adds to a per-key counter kept in the settings file and
 * that GetUsages reads the totals back. The path points at a unique temp file, which is deleted in
 * finally. The "PuCommon files" collection keeps this test from running alongside others that set
 * static paths.
 */
using System;
using System.IO;
using PuCommon.Model.FeatureUsages;
using Xunit;

namespace ZalbeVik.Tests.PuCommon
{
    [Collection("PuCommon files")]
    public class HelperTests
    {
        [Fact]
        public void FeatureUsageIsCountedPerKeyInTheUserSettings()
        {
            FeatureUsageManager.SettingsFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            try
            {
                FeatureUsageManager.Update("EXCEL.CHARACTERS.REMOVE");
                FeatureUsageManager.Update("EXCEL.CHARACTERS.REMOVE");
                // The second argument adds that amount in one call: 3 here, against 1 + 1 = 2 for
                // the other key.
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
