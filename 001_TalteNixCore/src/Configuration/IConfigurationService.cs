namespace TalteNix.Core.Configuration
{
	/// <summary>
	/// Interface to be used by all configuration service managers
	/// </summary>
	public interface IConfigurationService
	{
		/// <summary>
		///   Read and write a single value with a default fall back value
		/// </summary>
		T ReadValue< T >( string settingPath, string valueAttributeName, T defaultValue )
			where T : System.IConvertible;

		/// <summary>
		/// Writes a single value to the path and attribute that ReadValue reads from.
		/// </summary>
		void WriteValue< T >( string settingPath, string valueAttributeName, T value )
			where T : System.IConvertible;

		/// <summary>
		///   Delete an arbitrary element from the setting store. No exception is thrown if the 
		///   given path does not exist.
		/// </summary>
		void DeleteElement( string settingPath );

		/// <summary>
		/// Returns the paths under the given path that carry the named attribute.
		/// </summary>
		string[] GetPaths( string path, string attributeName );

		/// <summary>
		/// Reads and array of typed values that we previously written using WriteValueArray.
		/// </summary>
		T[] ReadValueArray< T >( string settingPath, string valueElementName) where T : System.IConvertible;

		/// <summary>
		/// Writes an array of typed values using the XmlSerialization utilities.
		/// </summary>
		void WriteValueArray< T >( string settingPath, string valueElementName, T[] values) where T : System.IConvertible;

		/// <summary>
		///   Write .NET objects to the setting store (i.e. Color.Red)
		/// </summary>
		void WriteClass< T >( string settingPath, T value )
			where T : class;

		/// <summary>
		///   Read a previously-written .NET object
		/// </summary>
		T ReadClass< T >( string settingPath )
			where T : class;

		/// <summary>
		/// Reloads the configuration.
		/// </summary>
		void ReloadConfiguration();
	}
}
