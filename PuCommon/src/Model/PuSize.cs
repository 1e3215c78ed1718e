namespace PuCommon.Model
{
    /// <summary>
    /// The size of a tile and of the preview image it shows.
    /// </summary>
    public class PuSize
    {
        public double Width { get; set; }

        public double Height { get; set; }

        public double PreviewWidth { get; private set; }

        public double PreviewHeight { get; private set; }

        public PuSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public void SetPreviewSize(double width, double height)
        {
            PreviewWidth = width;
            PreviewHeight = height;
        }
    }
}
