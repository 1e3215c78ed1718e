using PowerUser.Model;
using PuCommon.Model;

namespace PowerUser.ViewModels
{
    /// <summary>
    /// A library item as its preview shows it.
    /// </summary>
    public class PuImageViewModel : PuImageBaseViewModel
    {
        public PuImage PuImage { get; }

        public string PreviewPath => PuImage.PreviewPath;
        public string Name => PuImage.Name;

        public PuImageViewModel(PuImage puImage, int width, int height) : base(width, height)
        {
            PuImage = puImage;
        }
    }
}
