using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using PowerUser.Model.Interfaces;
using PowerUser.ViewModels.Library;
using PuCommon.Model;

namespace PowerUser.Model.Helpers
{
    /// <summary>
    /// Reads a library extension's properties resource: one string per item, named by the item id,
    /// whose value lists the item's tag categories separated by ";".
    /// </summary>
    public static class PuResourcesHelper
    {
        public static IEnumerable<PuResource> GetPuResources(IPuLibraryExtension extension, ResourceManager resourceManager)
        {
            var resourceSet = resourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true);
            foreach (DictionaryEntry entry in resourceSet)
            {
                if (!(entry.Value is string value)) continue;
                yield return new PuResource
                {
                    Id = (string)entry.Key,
                    TagCategories = value.Split(';').Select(c => c.Trim()).Where(c => c.Length > 0)
                        .Select(c => new PuTagCategory { Name = c }).ToList()
                };
            }
        }

        /// <summary>
        /// One image per item, which keeps its extension for its preview and content.
        /// </summary>
        public static List<PuImageBaseViewModel> GetPuImages(IPuLibraryExtension extension, ResourceManager resourceManager)
        {
            return GetPuResources(extension, resourceManager)
                .Select(r => (PuImageBaseViewModel)new PuLibraryImageViewModel(extension, r.Id))
                .ToList();
        }
    }
}
