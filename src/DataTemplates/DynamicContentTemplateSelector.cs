using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Teltonika.WPF.Base.Utils;

namespace FMB.Configurator.DataTemplates
{
	/// <summary>
	/// Shows a view model through the view its DynamicContent attribute names; a view model without
	/// one is left to the DataTemplate of its type.
	/// </summary>
	public class DynamicContentTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var dynamicContent = item?.GetType().GetCustomAttribute<DynamicContentAttribute>();
			return dynamicContent == null
				? base.SelectTemplate(item, container)
				: new DataTemplate { VisualTree = new FrameworkElementFactory(dynamicContent.ViewType) };
		}
	}
}
