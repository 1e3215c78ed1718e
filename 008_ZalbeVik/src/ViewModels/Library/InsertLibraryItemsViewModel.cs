/*
 * Lists the items of every loaded extension of one library kind and filters them by the search
 * text. Initialize gathers the items once; Search rebuilds Images from that list on each change of
 * SearchText. Each item is kept with one search string made of its values in all its extension's
 * filters. Initialize must run before any search shows items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PowerUser.Model.Enums;
using PowerUser.Model.Library.Filters;
using PowerUser.Model.Managers;
using PowerUser.ViewModels.Library;
using PuCommon.Model;
using PuCommon.ViewModels.Common;
using PuCommon.Views.Helpers;

namespace ZalbeVik.ViewModels.Library
{
    /// <summary>
    /// The library pane on icons, pictures, charts or maps: the items of the loaded extensions of
    /// that kind, in their filters' order, those whose filter values (the search header's tags
    /// among them) hold the search text; a click inserts one into the active workbook.
    /// </summary>
    public class InsertLibraryItemsViewModel : MainViewModel
    {
        /// <summary>
        /// Each item with its search string, e.g. an item whose id is second in the id filter and
        /// whose name filter holds "Sun", "Moon" gets "b//Moon".
        /// </summary>
        private readonly List<Tuple<PuLibraryImageViewModel, string>> _items = new List<Tuple<PuLibraryImageViewModel, string>>();

        public List<Header> Filters { get; } = new List<Header>();

        private ObservableCollection<PuImageBaseViewModel> _images = new ObservableCollection<PuImageBaseViewModel>();
        public ObservableCollection<PuImageBaseViewModel> Images
        {
            get => _images;
            set => SetProperty(() => Images, ref _images, value);
        }

        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set
            {
                // Every set reruns Search, which swaps in a new Images collection.
                SetProperty(() => SearchText, ref _searchText, value);
                Search();
            }
        }

        private ICommand _insertCommand;
        public ICommand InsertCommand => _insertCommand ?? (_insertCommand = new CustomRelayCommand<PuLibraryImageViewModel>(
            image => PuExcelInserter.Instance.Insert(image), image => image != null));

        public void Initialize(LibraryType libraryType)
        {
            // The two enums are matched by name, so a library type with no ExtensionType member of
            // that name makes Enum.Parse throw.
            var extensionType = (ExtensionType)Enum.Parse(typeof(ExtensionType), libraryType.ToString());
            foreach (var extension in ExtensionManager.LoadExtensions(extensionType))
            {
                Filters.AddRange(extension.Filters);
                // Without an IsId filter, ids is empty: every IndexOf gives -1, the stable OrderBy
                // keeps the extension's order, and ElementAtOrDefault(-1) gives null, so the
                // search string holds only the "//" separators.
                var ids = extension.Filters.FirstOrDefault(h => h.IsId)?.Data.Select(d => d.Value).ToList() ?? new List<string>();
                _items.AddRange(extension.GetPuImages(extensionType).Cast<PuLibraryImageViewModel>()
                    .OrderBy(i => ids.IndexOf(i.Id))
                    .Select(i => Tuple.Create(i, string.Join("//", extension.Filters.Select(h => h.Data.ElementAtOrDefault(ids.IndexOf(i.Id))?.Value)))));
            }
            Search();
        }

        private void Search()
        {
            // A null or empty text keeps every item; otherwise any item whose search string holds
            // the text, ignoring case, stays.
            Images = new ObservableCollection<PuImageBaseViewModel>(_items
                .Where(i => string.IsNullOrEmpty(SearchText) || i.Item2.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(i => i.Item1));
        }
    }
}
