using UI.Core.Device;

namespace FMB.Configurator.Startup
{
	/// <summary>
	/// Loads a configuration file for the current device.
	/// </summary>
	public interface IOpenConfiguration
	{
		/// <summary>
		///     Open set path configuration and apply to configurator, with defaults.
		/// </summary>
		void OpenConfigurationFile(string filePath, CurrentDevice currentDevice);
	}
}
