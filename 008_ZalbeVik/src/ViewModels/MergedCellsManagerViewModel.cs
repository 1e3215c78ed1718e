/*
 * Lists the merged areas of the active sheet and lets the user unmerge them one at a time or all
 * at once. It can also write a range's formula text into every cell of the former area. Initialize
 * fills MergedRanges by scanning the used range. Every unmerge or ignore removes the entry from
 * that list, and the dialog closes itself once the list is empty. The bulk commands close the
 * dialog first and run their work through ProgressManager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using ZalbeVik.Model;
using ZalbeVik.Model.Helpers;
using PuCommon.Model;
using PuCommon.Model.FeatureUsages;
using PuCommon.Views.Helpers;
using PuCommon.Properties;
using PuCommon.ViewModels.Common;
using LogHelper = PuCommon.Model.Helpers.LogHelper;

namespace ZalbeVik.ViewModels
{
    internal class MergedCellsManagerViewModel : MainViewModel
    {
        private ObservableCollection<PuRange> _mergedRanges = new ObservableCollection<PuRange>();
        private CustomRelayCommand _unMergeAllCommand;
        private CustomRelayCommand<PuRange> _unMergeCommand;
        private CustomRelayCommand _unMergeAndFillDownAllCommand;
        private CustomRelayCommand<PuRange> _unMergeAndFillDownCommand;
        private CustomRelayCommand<PuRange> _ignoreRangeCommand;
        private CustomRelayCommand<PuRange> _goToCellCommand;

        public ObservableCollection<PuRange> MergedRanges
        {
            get => _mergedRanges;
            set => SetProperty(() => MergedRanges, ref _mergedRanges, value);
        }
        
        /// <summary>
        /// Closes the dialog before the loop; UnmergeAll then runs under a progress display.
        /// </summary>
        public ICommand UnMergeAllCommand => _unMergeAllCommand ?? (_unMergeAllCommand = new CustomRelayCommand(() =>
        {
            Close?.Invoke();
            ProgressManager.Start(Translations.MERGED_CELLS_PROPER_CASE, UnmergeAll, Translations.UNMERGING_ALL);
        }));

        /// <summary>
        /// Enabled only when the view passes a non-null range; the other per-range commands use the
        /// same guard.
        /// </summary>
        public ICommand UnMergeCommand => _unMergeCommand ?? (_unMergeCommand = new CustomRelayCommand<PuRange>(Unmerge, puImage => puImage != null));

        public ICommand UnMergeAndFillDownAllCommand => _unMergeAndFillDownAllCommand ?? (_unMergeAndFillDownAllCommand = new CustomRelayCommand(() =>
        {
            Close?.Invoke();
            ProgressManager.Start(Translations.MERGED_CELLS_PROPER_CASE, UnmergeAndFillDownAll, Translations.UNMERGING_AND_FILL_DOWN_ALL);
        }));

        public ICommand UnMergeAndFillDownCommand => _unMergeAndFillDownCommand ?? (_unMergeAndFillDownCommand = new CustomRelayCommand<PuRange>(puRange =>
            {
                // The fill-down is applied to the sheet that holds the listed range.
                var sheet = puRange.Worksheet;
                // A range with no sheet is logged and stays merged and listed.
                if (sheet == null)
                {
                    LogHelper.Warning($"The range's sheet should not be null");
                    return;
                }

                UmergeAndFillDown(puRange, sheet);
                
            }, puImage => puImage != null));

        public ICommand IgnoreRangeCommand => _ignoreRangeCommand ?? (_ignoreRangeCommand = new CustomRelayCommand<PuRange>(IgnoreRange, puImage => puImage != null));

        public ICommand GoToCellCommand => _goToCellCommand ?? (_goToCellCommand = new CustomRelayCommand<PuRange>(puRange =>
        {
            puRange.Range.Show();
        }, puImage => puImage != null));

        internal void Initialize()
        {
            var puRanges = GetMergedRanges();
            MergedRanges = new ObservableCollection<PuRange>(puRanges);
        }

        private void UnmergeAndFillDownAll()
        {
            // Unlike the single-range command, every entry is filled on the active sheet, whatever
            // sheet the range was listed from.
            var sheet = ConstantsExcel.Instance.Application.ActiveSheet as Worksheet;
            if (sheet == null)
            {
                LogHelper.Warning($"The active sheet should not be null");
                return;
            }

            // Walks backwards because each Unmerge removes its entry from MergedRanges; going
            // forward would skip the entry after each removal.
            for (int i = MergedRanges.Count - 1; i >= 0; i--)
            {
                var puRange = MergedRanges[i];
                UmergeAndFillDown(puRange, sheet);
            }
        }

        private void UmergeAndFillDown(PuRange puRange, Worksheet sheet)
        {
            // The formula is read before unmerging and then written as the value of every cell in
            // the former merged address, so all those cells get the same text.
            string formula = puRange.Range.Cells.Formula;
            Unmerge(puRange);
            sheet.Range[puRange.Address].Value = formula;
        }

        private void UnmergeAll()
        {
            for (int i = MergedRanges.Count - 1; i >= 0; i--)
            {
                var puRange = MergedRanges[i];
                Unmerge(puRange);
            }
        }

        private void Unmerge(PuRange puRange)
        {
            puRange.Range.UnMerge();
            IgnoreRange(puRange);
            // Each call counts one usage, so unmerging all of N listed ranges records N.
            FeatureUsageManager.Update("EXCEL.MERGE_CELLS.UNMERGE", 1);
        }

        private void IgnoreRange(PuRange puRange)
        {
            // Closing when the list is empty also ends the dialog after the last range is unmerged
            // or ignored, including from the bulk loops.
            MergedRanges.Remove(puRange);
            if (MergedRanges.Count == 0)
            {
                Close?.Invoke();
            }
        }

        private static List<PuRange> GetMergedRanges()
        {
            List<PuRange> merged = new List<PuRange>();
            var sheet = ConstantsExcel.Instance.Application.ActiveSheet as Worksheet;
            if (sheet == null)
            {
                LogHelper.Warning($"The active sheet should not be null");
                return new List<PuRange>();
            }

            Range all = sheet.UsedRange;
            // Range indexes are 1-based, and a single index walks the used range cell by cell, row
            // by row. Each cell of a merged area reports MergeCells and yields the same area
            // address, so merged A1:B2 gives $A$1:$B$2 four times.
            for (int i = 1; i <= all.Count; i++)
            {
                Range one = all[i];
                if (one.MergeCells)
                {
                    string address = one.MergeArea.Address[ReferenceStyle: XlReferenceStyle.xlA1];
                    merged.Add(new PuRange(address, one));
                }
            }
            // Collapses the repeated addresses so each merged area is listed once.
            merged = RemoveDuplicates(merged);
            return merged;
        }

        private static List<PuRange> RemoveDuplicates(List<PuRange> ranges)
        {
            var result = new List<PuRange>();
            foreach (var range in ranges)
            {
                // Keeps the first entry for each address and preserves order; the linear Find
                // makes this quadratic in the number of merged cells.
                if (result.Find(r => r.Address == range.Address) == null)
                {
                    result.Add(range);
                }
            }

            return result;
        }
    }
}
