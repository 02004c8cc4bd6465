namespace TalteNix.Core.Configuration
{
	/// <summary>
	/// Provides the company and application names and the
	/// configuration file that stores customer overrides.
	/// </summary>
	public interface IConfigurationSettings
	{
		/// <summary>
		/// Company name, used together with the application name and the configuration file
		/// described above.
		/// </summary>
		string CompanyName { get; }
		string ApplicationName { get; }
		string ConfigurationFile { get; }
	}
}
