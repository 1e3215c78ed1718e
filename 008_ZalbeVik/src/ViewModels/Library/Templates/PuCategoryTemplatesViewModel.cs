/*
 * A template library category that saves itself as the favorite category in user settings when it
 * is marked as favorite. The constructor attaches its own handler to IsFavoriteChecked and then
 * hands the event to the base Initialize.
 */
using ZalbeVik.Model.Helpers;
using PuCommon.ViewModels.Common;
using System;

namespace ZalbeVik.ViewModels.Library.Templates
{
    internal class PuCategoryTemplatesViewModel : PuCategoryViewModel
    {

        public PuCategoryTemplatesViewModel(string categoryId, string categoryName, bool isFavorite) : base(categoryId, categoryName, isFavorite)
        {
            // The handler must be attached first, because Initialize receives the delegate value
            // as it is at this point.
            IsFavoriteChecked += OnIsFavoriteChecked;
            Initialize(IsFavoriteChecked);
        }

        private void OnIsFavoriteChecked(object sender, PuCategoryViewModel e)
        {
            // Unmarking a category leaves the saved favorite unchanged.
            if (e.IsFavorite)
            {
                ConstantsExcel.Instance.UserSettingsManager.LibraryTemplatesFavoriteCategory = e.Id;
            }
        }

        public event EventHandler<PuCategoryViewModel> IsFavoriteChecked;
    }
}
