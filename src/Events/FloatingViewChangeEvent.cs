namespace FMB.Configurator.Events
{
	/// <summary>
	/// Asks the floating view to show a panel, or with None to close it.
	/// </summary>
	public class FloatingViewChangeEvent
	{
		public FloatingViewChangeEvent(FloatingComponentType componentType)
		{
			ComponentType = componentType;
		}

		public FloatingComponentType ComponentType { get; }
	}
}
