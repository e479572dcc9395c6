/*
 * Applies preset cells to table data, turns requested parameter changes into an id-to-value map
 * when possible, and builds a Preset from an id and a table.
 */
using Configuration.Generator.Shared.XmlModels.Presets;
using System.Collections.Generic;
using System.Data;

namespace FMB.Configurator.DynamicTable.Presets
{
	public interface IPresetManager
	{
		void UpdateTableData(DataTable tableData, List<Cell> presetCells);

		bool TryGetParametersChanges(List<PresetParameterToChange> parametersToChange, out Dictionary<int, object> parametersChanges);

		Preset GeneratePreset(int presetId, DataTable tableData);
	}
}
