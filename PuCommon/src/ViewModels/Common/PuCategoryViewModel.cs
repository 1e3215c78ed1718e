using System;

namespace PuCommon.ViewModels.Common
{
    /// <summary>
    /// A library category the user can tick as a favourite. Ticking or unticking it raises the
    /// handler given to Initialize.
    /// </summary>
    public class PuCategoryViewModel : MainViewModel
    {
        private bool _isFavorite;
        private EventHandler<PuCategoryViewModel> _isFavoriteChanged;

        public string Id { get; }

        public string Name { get; }

        public bool IsFavorite
        {
            get => _isFavorite;
            set
            {
                if (SetProperty(() => IsFavorite, ref _isFavorite, value))
                {
                    _isFavoriteChanged?.Invoke(this, this);
                }
            }
        }

        public PuCategoryViewModel(string id, string name, bool isFavorite)
        {
            Id = id;
            Name = name;
            _isFavorite = isFavorite;
        }

        public void Initialize(EventHandler<PuCategoryViewModel> isFavoriteChanged)
        {
            _isFavoriteChanged = isFavoriteChanged;
        }
    }
}
