namespace FMB.Configurator.LoadSettings
{
	/// <summary>
	/// Settings loading type
	/// </summary>
	public enum LoadType
	{
		/// <summary>
		/// Loads default settings
		/// </summary>
		LoadDefaults,

		/// <summary>
		/// Loads settings from file
		/// </summary>
		LoadFromFile,

		/// <summary>
		/// Loads settings from device
		/// </summary>
		LoadFromDevice,

		/// <summary>
		/// Setting load type is not set yet, probably because of application start.
		/// </summary>
		NotSet
	}
}
