using PuCommon.ViewModels.Common;

namespace PuCommon.Model
{
    /// <summary>
    /// Base of a library tile: an image shown at a given size.
    /// </summary>
    public abstract class PuImageBaseViewModel : MainViewModel
    {
        private int _width;
        private int _height;

        public int Width
        {
            get => _width;
            set => SetProperty(() => Width, ref _width, value);
        }

        public int Height
        {
            get => _height;
            set => SetProperty(() => Height, ref _height, value);
        }

        protected PuImageBaseViewModel(int width, int height)
        {
            _width = width;
            _height = height;
        }
    }
}
