/*
 * Fills the merged cells manager with sample data for the designer. There are fifteen range
 * addresses: on each of rows 1 to 5 there are three blocks, each three columns wide (A:C, E:G and
 * I:K). Each range is given null as its second argument, so no workbook object stands behind the
 * sample entries.
 */
using ZalbeVik.Model;
using ZalbeVik.Model.Helpers.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZalbeVik.ViewModels.DesignTime
{
    internal class DesignTimeMergedCellsManagerViewModel : MergedCellsManagerViewModel
    {
        public DesignTimeMergedCellsManagerViewModel()
        {
            var test = new List<PuRange>
            {
               new PuRange("$A$1:$C$1", null),
               new PuRange("$E$1:$G$1", null),
               new PuRange("$I$1:$K$1", null),
               new PuRange("$A$2:$C$2", null),
               new PuRange("$E$2:$G$2", null),
               new PuRange("$I$2:$K$2", null),
               new PuRange("$A$3:$C$3", null),
               new PuRange("$E$3:$G$3", null),
               new PuRange("$I$3:$K$3", null),
               new PuRange("$A$4:$C$4", null),
               new PuRange("$E$4:$G$4", null),
               new PuRange("$I$4:$K$4", null),
               new PuRange("$A$5:$C$5", null),
               new PuRange("$E$5:$G$5", null),
               new PuRange("$I$5:$K$5", null),
            };
            // The list is wrapped in an ObservableCollection so that bound views can show it.
            MergedRanges = new ObservableCollection<PuRange>(test);
        }
    }
}
