using System;

namespace TalteNix.Core.Configuration
{
    /// <summary>
    /// A configuration service based on Xml Files
    /// </summary>
    public class XmlFileConfigurationService : IConfigurationService
    {
        private readonly string xmlDataStoreName;
        private readonly XmlFileHandler xmlHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlFileConfigurationService"/> class.
        /// </summary>
        public XmlFileConfigurationService(string xmlDataStoreName)
        {
            // An empty name is refused along with null, with ArgumentNullException in both cases.
            if (string.IsNullOrEmpty(xmlDataStoreName))
            {
                throw new ArgumentNullException("xmlDataStoreName");
            }
            this.xmlDataStoreName = xmlDataStoreName;
            // The file is loaded once during construction, so a missing or unreadable store shows
            // up here instead of on the first read.
            this.xmlHandler = XmlFileHandler.FromFile(this.xmlDataStoreName, true, "Configuration");
        }

        #region IConfigurationService Members

        /// <summary>
        /// Writes a setting value by element-path.
        /// </summary>
        /// <param name="settingPath">The setting path.</param>
        /// <param name="value">The value.</param>
        public void WriteClass<T>(string settingPath, T value) where T : class
        {
            xmlHandler.WriteClass<T>(settingPath, value);
        }

        /// <summary>
        /// Writes a setting value by element-path and value attribute name.
        /// </summary>
        /// <param name="settingPath">The setting path.</param>
        /// <param name="valueAttributeName">Name of the value attribute.</param>
        /// <param name="value">The value.</param>
        public void WriteValue<T>(string settingPath, string valueAttributeName, T value) where T : IConvertible
        {
            xmlHandler.WriteValue<T>(settingPath, valueAttributeName, value);
        }

        /// <summary>
        /// Writes a setting value by element-path.
        /// </summary>
        /// <param name="settingPath">The setting path.</param>
        /// <param name="valueElementName">Name of the value element.</param>
        /// <param name="values">The values.</param>
        public void WriteValueArray<T>(string settingPath, string valueElementName, T[] values) where T : IConvertible
        {
            xmlHandler.WriteValueArray<T>(settingPath, valueElementName, values);
        }

        /// <summary>
        /// Reads a setting value by element-path.
        /// </summary>
        /// <param name="settingPath">The setting path.</param>
        public T ReadClass<T>(string settingPath) where T : class
        {
            return xmlHandler.ReadClass<T>(settingPath);
        }

        /// <summary>
        /// Reads a setting value by element-path and value attribute name.
        /// </summary>
        /// <param name="settingPath">The setting path.</param>
        /// <param name="valueAttributeName">Name of the value attribute.</param>
        /// <param name="defaultValue">The default value.</param>
        public T ReadValue<T>(string settingPath, string valueAttributeName, T defaultValue) where T : IConvertible
        {
            return xmlHandler.ReadValue<T>(settingPath, valueAttributeName, defaultValue);
        }

        /// <summary>
        /// Reads a setting value by element-path.
        /// </summary>
        /// <param name="settingPath">The setting path.</param>
        /// <param name="valueElementName">Name of the value element.</param>
        public T[] ReadValueArray<T>(string settingPath, string valueElementName) where T : IConvertible
        {
            return xmlHandler.ReadValueArray<T>(settingPath, valueElementName);
        }

        /// <summary>
        /// Deletes the element and its subelements.
        /// </summary>
        /// <param name="settingPath">The setting path.</param>
        public void DeleteElement(string settingPath)
        {
            xmlHandler.DeleteElement(settingPath);
        }

        /// <summary>
        /// Gets the paths.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="attributeName">The attribute name.</param>
        public string[] GetPaths(string path, string attributeName)
        {
            return xmlHandler.GetPaths(path, attributeName);
        }

        /// <summary>
        /// Reloads the configuration.
        /// </summary>
        public void ReloadConfiguration()
        {
            // The store name is fixed at construction, so a reload always rereads the same file
            // into the existing handler.
            this.xmlHandler.ReloadFromFile(xmlDataStoreName);
        }

        #endregion
    }
}
