/*
 * Stores each subclass's settings in its own XML file, named after the subclass, as setting
 * elements with a name attribute under a settings root. The file is loaded on first access and
 * kept in memory, and each SetValue changes that tree and writes the whole file back. Values go
 * through TypeDescriptor converters with the invariant culture, so a bool is written "True" and
 * reads back the same on any locale.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PowerUser.Model.Helpers
{
    /// <summary>
    /// User settings kept as name/value pairs in an XML file under the user's application data.
    /// </summary>
    public abstract class UserSettingsManager
    {
        private XElement _settings;

        protected virtual string SettingsName => GetType().Name;

        public string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PowerUser", SettingsName + ".xml");

        /// <summary>
        /// Loaded once per instance; later edits to the file from outside are not seen by an
        /// instance that has already loaded it.
        /// </summary>
        private XElement Settings => _settings ??= File.Exists(FilePath) ? XElement.Load(FilePath) : new XElement("settings");

        protected T GetValue<T>(string name, T defaultValue)
        {
            // The first element with this name counts. A missing name gives defaultValue, but a
            // stored text the converter cannot read throws, and nothing here catches it.
            var setting = Settings.Elements("setting").FirstOrDefault(e => (string)e.Attribute("name") == name);
            return setting == null ? defaultValue : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(setting.Value);
        }

        protected void SetValue<T>(string name, T value)
        {
            var setting = Settings.Elements("setting").FirstOrDefault(e => (string)e.Attribute("name") == name);
            if (setting == null)
            {
                setting = new XElement("setting", new XAttribute("name", name));
                Settings.Add(setting);
            }
            // A null converted value is stored as an empty text.
            setting.Value = TypeDescriptor.GetConverter(typeof(T)).ConvertToInvariantString(value) ?? string.Empty;
            Save();
        }

        public void Save()
        {
            // Creates the settings folder under the application data folder on the first save;
            // nothing happens if it already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            Settings.Save(FilePath);
        }
    }
}
