using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using PowerUser.Model.Enums;
using PowerUser.Model.Interfaces;
using PowerUser.Model.Library.Filters;
using PuCommon.Model.Helpers;

namespace PowerUser.Model.Managers
{
    /// <summary>
    /// The library extensions: their filters, their kind, and their assemblies, which are brought
    /// from the configured extensions source into the add-in's Extensions folder.
    /// </summary>
    public static class ExtensionManager
    {
        public const string ExtensionsSourceSetting = "ExtensionsSource";
        public const string ExtensionsSourceVariable = "POWERUSER_EXTENSIONS_SOURCE";
        public const string ExtensionsFolderName = "Extensions";

        public static string ExtensionsSource =>
            Environment.GetEnvironmentVariable(ExtensionsSourceVariable)
            ?? ConfigurationManager.AppSettings[ExtensionsSourceSetting];

        /// <summary>
        /// Beside the framework's assembly, in the add-in's folder.
        /// </summary>
        public static string ExtensionsFolder => Path.Combine(Path.GetDirectoryName(typeof(ExtensionManager).Assembly.Location), ExtensionsFolderName);

        /// <summary>
        /// The filters file is an array of items, each an object of "Header [kind]": value pairs.
        /// The headers are taken in the order of the first item, each with one value per item.
        /// </summary>
        public static List<Header> GetHeaders(string json)
        {
            var items = JArray.Parse(json).Children<JObject>().ToList();
            var headers = new List<Header>();
            if (items.Count == 0)
            {
                return headers;
            }
            foreach (var property in items[0].Properties())
            {
                var header = Header.CreateHeader(property.Name, headers.Count);
                foreach (var item in items)
                {
                    var value = (string)item[property.Name] ?? string.Empty;
                    header.AddData(value, value);
                }
                headers.Add(header);
            }
            return headers;
        }

        /// <summary>
        /// The kind of an extension, read off its assembly name, e.g. "Acme.Icons" is Icons.
        /// </summary>
        public static ExtensionType GetExtensionType(string extensionNamespace)
        {
            foreach (ExtensionType extensionType in Enum.GetValues(typeof(ExtensionType)))
            {
                if (extensionNamespace.IndexOf(extensionType.ToString().TrimEnd('s'), StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return extensionType;
                }
            }
            throw new ArgumentException($"The extension {extensionNamespace} is of no known type.");
        }

        /// <summary>
        /// The library extensions of this kind in the Extensions folder: each assembly's extension
        /// classes, initialized, in their order. An assembly that cannot be loaded is left out.
        /// </summary>
        public static List<IPuLibraryExtension> LoadExtensions(ExtensionType extensionType)
        {
            var extensions = new List<IPuLibraryExtension>();
            var files = Directory.Exists(ExtensionsFolder) ? Directory.GetFiles(ExtensionsFolder, "*.dll") : new string[0];
            foreach (var file in files)
            {
                try
                {
                    var loaded = Assembly.LoadFrom(file).GetTypes()
                        .Where(t => typeof(IPuLibraryExtension).IsAssignableFrom(t) && !t.IsAbstract)
                        .Select(t => (IPuLibraryExtension)Activator.CreateInstance(t))
                        .Where(e => GetExtensionType(e.Namespace) == extensionType).ToList();
                    loaded.ForEach(e => e.Initialize());
                    extensions.AddRange(loaded);
                }
                catch (Exception e)
                {
                    LogHelper.Warning($"The extension {Path.GetFileName(file)} could not be loaded: {e.Message}");
                }
            }
            return extensions.OrderBy(e => e.Order).ToList();
        }

        /// <summary>
        /// Copies the extension assemblies that are missing or older in the add-in's Extensions
        /// folder from the configured source folder. Without a source there is nothing to bring.
        /// </summary>
        public static void DownloadExtensionsIfNeeded()
        {
            var source = ExtensionsSource;
            if (string.IsNullOrEmpty(source) || !Directory.Exists(source))
            {
                LogHelper.Information("No extensions source to download from.");
                return;
            }
            Directory.CreateDirectory(ExtensionsFolder);
            foreach (var file in Directory.GetFiles(source, "*.dll"))
            {
                var target = Path.Combine(ExtensionsFolder, Path.GetFileName(file));
                if (!File.Exists(target) || File.GetLastWriteTimeUtc(target) < File.GetLastWriteTimeUtc(file))
                {
                    File.Copy(file, target, true);
                    LogHelper.Information($"Extension {Path.GetFileName(file)} downloaded.");
                }
            }
        }
    }
}
