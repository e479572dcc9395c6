namespace FMB.Configurator.Events
{
	/// <summary>
	/// Menu type
	/// </summary>
	public enum MenuType
	{
		/// <summary>
		/// Generated from xml configuration
		/// </summary>
		Generated,

		/// <summary>
		/// Constants defined in View class
		/// </summary>
		Constant
	}
}
