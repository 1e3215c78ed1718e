/*
 * Base class for a library extension whose filters, previews and content live inside its own
 * assembly. Derived classes supply only Name and GetAssembly; the other paths, ids and flags come
 * from the assembly name or from overridable defaults. Initialize must run before Filters is read:
 * it reads a localized filters JSON embedded in the assembly, parses it into headers and appends a
 * search header built from the tag categories of the extension's resources. GetPuImages and the
 * search header both read resources through the same ResourceManager construction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PowerUser.Model.Helpers;
using PowerUser.Model.Enums;
using PowerUser.Model.Interfaces;
using PowerUser.Model.Library.Filters;
using PowerUser.Model.Managers;
using PowerUser.ViewModels;
using PowerUser.ViewModels.Library;
using PuCommon.Model.Enums;
using PuCommon.Model.Helpers;
using PuCommon.Model.Resources;
using System.Resources;
using PuCommon.Model;
using PuCommon.ViewModels.Common;

namespace PuExtension.Model
{
    public abstract class PuLibraryExtension : IPuLibraryExtension
    {
        public abstract string Name { get; }
        public abstract Assembly GetAssembly();

        public string Namespace => GetAssembly().GetName().Name;
        /// <summary>
        /// Concatenated with no separator, so Namespace "My.Ext" and Name "Arrows" give
        /// "My.ExtArrows".
        /// </summary>
        public string Id => Namespace + Name;
        public virtual string PreviewsFolder => "Resources/Previews/";
        public virtual string ContentFolder => "Resources/Content/";
        public virtual string PreviewFilesExtension => ".png";
        public virtual string ContentFilesExtension => ".png";
        public virtual int Order => 200;
        public virtual bool IsPowerUserExtension => false;
        public virtual bool ArePreviewsInOriginalSize => false;
        /// <summary>
        /// A new list is built on each access, so IsCompatible rebuilds it every time it is read.
        /// </summary>
        public virtual List<OfficeVersionType> CompatibilityVersions => new List<OfficeVersionType>
        {
            OfficeVersionType.V2013,
            OfficeVersionType.V2016,
            OfficeVersionType.V2019,
            OfficeVersionType.V2021,
            OfficeVersionType.V2024        
        };
        /// <summary>
        /// Both sides are formatted with "D", the decimal value, so the match is by underlying
        /// number rather than by enum name.
        /// </summary>
        public bool IsCompatible => CompatibilityVersions.Any(v => v.ToString("D") == OfficeGlobals.Instance.PuOfficeApplication.OfficeVersion.ToString("D"));
        public virtual bool IsSvgMultiColor => false;
        public virtual bool CanRecolorIcons => false;
        public virtual bool CanResizeIcon => false;

        public virtual float InsertFactor => 1;

        /// <summary>
        /// Stays null until Initialize assigns it; the setter is private, so overrides of
        /// Initialize that skip the base call leave it null.
        /// </summary>
        public virtual List<Header> Filters { get; private set; }

        // ContentFolder path with "/" replaced by ".", always ending with "."
        public string ContentFolderAddIn
        {
            get
            {
                // For example "Resources/Content/" becomes "Resources.Content.", and
                // "Resources/Content" becomes "Resources.Content" plus the added ".".
                var contentAddIn = ContentFolder.Replace("/", ".");
                if (!ContentFolder.EndsWith("/"))
                {
                    contentAddIn += ".";
                }
                return contentAddIn;
            }
        }
        #region Functions

        public virtual void Initialize()
        {
            Filters = GetFilters();
        }


        private List<Header> GetFilters()
        {
            try
            {
                var strFilters = GetFiltersStr();
                var headers = ExtensionManager.GetHeaders(strFilters);
                // Runs after parsing because the search header is built from the parsed id header.
                headers = AddSearchHeaders(headers);
                return headers;
            }
            catch (System.Exception ex)
            {
                // Any failure in reading, parsing or building the search header is only logged,
                // and the extension ends up with no filters at all.
                LogHelper.Warning(ex.Message);
                return new List<Header>();
            }
        }

        private string GetFiltersStr()
        {
            var languageSuffix = PuResourcesManager.GetLanguageSuffix();
            var strFilters = GetFiltersStr(languageSuffix);
            // Falls back to "en-us" when the localized file is missing or empty; an empty fallback
            // is still passed on to GetHeaders.
            if (string.IsNullOrEmpty(strFilters))
            {
                strFilters = GetFiltersStr("en-us");
            }
            return strFilters; 
        }

        private string GetFiltersStr(string languageSuffix)
        {
            // The suffix is appended directly, so Namespace "My.Ext" with "en-us" gives
            // "My.Ext.Data.filtersen-us.json".
            var strFiltersFileName = $"{Namespace}.Data.filters{languageSuffix}.json";
            return EmbeddedResource.Instance.GetFileContent(strFiltersFileName, GetAssembly());
        }


        /// <summary>
        /// Add the search headers to the list of headers, this function is called when the filters are loaded.
        /// Search tags header will contain all different tags from filter header id
        /// </summary>
        /// <param name="headers"></param>
        /// <returns>new list of header with the searchInformatio</returns>
        private List<Header> AddSearchHeaders(List<Header> headers)
        {
            // Nothing is added without an id column, or when a search column already exists, so a
            // second call adds no duplicate.
            if (!headers.Any(h => h.IsId)) return headers;
            if (headers.Any(h => h.IsSearch)) return headers;
            var extensionType = ExtensionManager.GetExtensionType(Namespace);
            var rm = GetResourceManager(extensionType);
            var resources = PuResourcesHelper.GetPuResources(this, rm);
            var dictResources = new Dictionary<string, PuResource>();
            foreach (var resource in resources)
            {
                // Keyed by resource Id; with duplicate ids the last resource wins.
                dictResources[resource.Id] = resource;
            }
            var idHeader = headers.First(h => h.IsId);
            var searchHeader = Header.CreateHeader("Search [search]", headers.Count);
            foreach (var item in idHeader.Data)
            {
                // Throws when an id has no matching resource, which GetFilters catches and turns
                // into an empty filter list.
                var resource = dictResources[item.Value];
                var categories = resource.TagCategories;
                // For categories "Arrows" and "Business" this gives "Arrows//Business", used as
                // both arguments of AddData.
                var tags = string.Join("//", categories.Select(c => c.Name));
                searchHeader.AddData(tags, tags);
            }
            headers.Add(searchHeader);
            return headers;
        }
        #endregion

        /// <summary>
        /// Gets an embedded resource object with the corresponding preview and filters button name given from Properties resources (PpIconExtension.Properties.[ExtensionType]Properties.resx)
        /// </summary>
        /// <returns>List of Library view model</returns>
        public List<PuImageBaseViewModel> GetPuImages(ExtensionType extensionType)
        {
            var rm = GetResourceManager(extensionType);
            return PuResourcesHelper.GetPuImages(this, rm);
        }

        private ResourceManager GetResourceManager(ExtensionType extensionType)
        {
            var propertiesFileName = extensionType.GetPropertiesFileName();
            var assemblyPuPrompt = GetAssembly();
            // The base name is the assembly name, ".Properties." and the properties file name,
            // read from the extension's own assembly.
            return new ResourceManager(Namespace + ".Properties." + propertiesFileName, assemblyPuPrompt);
        }


    }
}
