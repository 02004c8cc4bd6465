using System;
using System.Linq;

namespace TalteNix.Core.Configuration
{
    /// <summary>
    /// A configuration service with layered configurations (global OR user). The user layer is the primary correction layer.
    /// </summary>
    [CLSCompliant(false)]
    public class LayeredConfigurationService : IConfigurationService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LayeredConfigurationService" /> class.
        /// </summary>
        /// <param name="global">The global configuration.</param>
        /// <param name="user">The user configuration.</param>
        public LayeredConfigurationService(IConfigurationService global, IConfigurationService user)
        {
            GlobalConfiguration = global;
            UserConfiguration = user;
        }
        /// <summary>
        /// Gets the global configuration.
        /// </summary>
        /// <value>The global configuration.</value>
        public IConfigurationService GlobalConfiguration { get; protected set; }
        /// <summary>
        /// Gets the user configuration.
        /// </summary>
        /// <value>The user configuration.</value>
        public IConfigurationService UserConfiguration { get; protected set; }

        #region IConfigurationService Members

        /// <summary>
        /// Deletes the element and its subelements.
        /// </summary>
        /// <param name="settingPath">The setting path.</param>
        public void DeleteElement(string settingPath)
        {
            // Writes and deletes only touch the user layer, so the global layer serves as
            // read-only defaults through this class.
            UserConfiguration.DeleteElement(settingPath);
        }
        /// <summary>
        /// Gets the paths starting from the specified path following the specified child element and containing the specified attribute.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="attributeName">The attribute name.</param>
        public string[] GetPaths(string path, string attributeName)
        {
            string[] userResult = UserConfiguration.GetPaths(path, attributeName);
            // The user result wins only when it holds at least one path; an empty array falls back
            // to the global paths instead of being merged with them.
            if (userResult != null && userResult.Length > 0)
            { return userResult; }
            else
            { return GlobalConfiguration.GetPaths(path, attributeName); }
        }
        /// <summary>
        /// Reads a setting value by element-path.
        /// </summary>
        /// <param name="settingPath">The setting path.</param>
        public T ReadClass<T>(string settingPath)
            where T : class

        {
            // A null result from the user layer means not found and falls through to the global
            // layer.
            T userResult = UserConfiguration.ReadClass<T>(settingPath);
            if (userResult != null)
            { return userResult; }
            else
            { return GlobalConfiguration.ReadClass<T>(settingPath); }
        }
        /// <summary>
        /// Reads a setting value by element-path and value attribute name.
        /// </summary>
        /// <param name="settingPath">The setting path.</param>
        /// <param name="valueAttributeName">Name of the value attribute.</param>
        /// <param name="defaultValue">The default value.</param>
        public T ReadValue<T>(string settingPath, string valueAttributeName, T defaultValue)
            where T : IConvertible
        {
            // The layer is chosen by whether the user layer holds the value, not by the value
            // read, so a stored user value takes precedence even if it equals the default.
            if (ValueExist(settingPath, valueAttributeName))
            { return UserConfiguration.ReadValue<T>(settingPath, valueAttributeName, defaultValue); }
            else
            { return GlobalConfiguration.ReadValue<T>(settingPath, valueAttributeName, defaultValue); }
        }
        /// <summary>
        /// Reads a setting value by element-path.
        /// </summary>
        /// <param name="settingPath">The setting path.</param>
        /// <param name="valueElementName">Name of the value element.</param>
        /// <returns>The Array Type</returns>
        public T[] ReadValueArray<T>(string settingPath, string valueElementName)
            where T : IConvertible
        {
            // The element name is checked with the same path lookup used for attributes before
            // choosing a layer.
            if (ValueExist(settingPath, valueElementName))
            { return UserConfiguration.ReadValueArray<T>(settingPath, valueElementName); }
            else
            { return GlobalConfiguration.ReadValueArray<T>(settingPath, valueElementName); }
        }
        /// <summary>
        /// Reloads the configuration.
        /// </summary>
        public void ReloadConfiguration()
        {
            // Only the user layer is reloaded; changes to the global source stay unseen until that
            // service is reloaded on its own.
            UserConfiguration.ReloadConfiguration();
        }
        /// <summary>
        /// Writes a setting value by element-path.
        /// </summary>
        /// <param name="settingPath">The setting path.</param>
        /// <param name="value">The value.</param>
        public void WriteClass<T>(string settingPath, T value)
            where T : class
        {
            UserConfiguration.WriteClass<T>(settingPath, value);
        }
        /// <summary>
        /// Writes a setting value by element-path and value attribute name.
        /// </summary>
        /// <param name="settingPath">The setting path.</param>
        /// <param name="valueAttributeName">Name of the value attribute.</param>
        /// <param name="value">The value.</param>
        public void WriteValue<T>(string settingPath, string valueAttributeName, T value)
            where T : IConvertible
        {
            UserConfiguration.WriteValue<T>(settingPath, valueAttributeName, value);
        }
        /// <summary>
        /// Writes a setting value by element-path.
        /// </summary>
        /// <param name="settingPath">The setting path.</param>
        /// <param name="valueElementName">Name of the value element.</param>
        /// <param name="values">The array of values.</param>
        public void WriteValueArray<T>(string settingPath, string valueElementName, T[] values)
            where T : IConvertible
        {
            UserConfiguration.WriteValueArray<T>(settingPath, valueElementName, values);
        }
        #endregion

        /// <summary>
        /// True when any user-layer path returned for this setting contains the name as a
        /// substring, so a longer name that includes it also matches.
        /// </summary>
        private bool ValueExist(string settingPath, string valueName)
        {
            // Enumerating the result fails if the user layer returns null paths.
            foreach (string path in this.UserConfiguration.GetPaths(settingPath, valueName))
            {
                if (path.Contains(valueName))
                { return true; }
            }
            return false;
        }
    }
}
