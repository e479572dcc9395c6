namespace FMB.Configurator.Events
{
	/// <summary>
	/// FLoatingComponentType
	/// </summary>
	public enum FloatingComponentType
	{
		/// <summary>
		/// None
		/// </summary>
		None,

		/// <summary>
		/// Help page
		/// </summary>
		Help,

		/// <summary>
		/// Info page
		/// </summary>
		Info,

		/// <summary>
		/// Settings page
		/// </summary>
		Settings,

		/// <summary>
		/// Language page
		/// </summary>
		Language
	}
}
