/*
 * Holds one library item as values set once in the constructor. A few read-only properties derive
 * more from them: the description falls back to the name, and the folder, file name and extension
 * come from the content path.
 */
using System.Collections.Generic;
using System.IO;
using PuCommon.ViewModels.Common;

namespace PowerUser.Model
{
    /// <summary>
    /// An item of the library: its content file, its preview and its categories.
    /// </summary>
    public class PuImage
    {
        public string Source { get; }
        public string Id { get; }
        public string ContentPath { get; }
        public string PreviewPath { get; }
        public string Name { get; }
        public string Tags { get; }
        public List<PuCategoryViewModel> Categories { get; }
        public List<PuCategoryViewModel> SubCategories { get; }
        public List<PuCategoryViewModel> FavoriteCategories { get; }
        public string Color { get; }
        public string ContentExtension { get; }

        private readonly string _description;
        /// <summary>
        /// A null or empty stored description reads as Name; for example, a null description with
        /// the name "Arrow" gives "Arrow".
        /// </summary>
        public string Description => string.IsNullOrEmpty(_description) ? Name : _description;

        /// <summary>
        /// Both are computed from ContentPath on each read; for example, icons\arrow.svg gives the
        /// folder icons and the file name arrow.
        /// </summary>
        public string FolderPath => Path.GetDirectoryName(ContentPath);
        public string FileNameWithoutExtension => Path.GetFileNameWithoutExtension(ContentPath);

        public PuImage(string source, string id, string description, string contentPath, string previewPath, string name, string tags,
            List<PuCategoryViewModel> categories, List<PuCategoryViewModel> subCategories, List<PuCategoryViewModel> favoriteCategories, string color, string contentExtension)
        {
            Source = source;
            Id = id;
            _description = description;
            ContentPath = contentPath;
            PreviewPath = previewPath;
            Name = name;
            Tags = tags;
            Categories = categories;
            SubCategories = subCategories;
            FavoriteCategories = favoriteCategories;
            Color = color;
            // Without a given extension, it is taken from the content path with its leading dot,
            // so arrow.svg gives ".svg"; a given extension is kept as passed.
            ContentExtension = string.IsNullOrEmpty(contentExtension) ? Path.GetExtension(contentPath) : contentExtension;
        }
    }
}
