using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PuCommon.Model.Resources
{
    public static partial class ResourcesManager
    {
        /// <summary>
        /// An image of the Resources/Images folder of this assembly, by file name.
        /// </summary>
        public static ImageSource GetImageSource(string name)
        {
            return new BitmapImage(new Uri($"pack://application:,,,/PuCommon;component/Resources/Images/{name}", UriKind.Absolute));
        }
    }
}
