/*
 * Moves cell values between a DataTable of UI controls and a preset, and turns a preset's
 * parameter list into an id-to-value map. GeneratePreset records each non-label control's current
 * value with its row and column position. UpdateTableData writes such values back to the controls
 * at the same positions, so a preset only fits a table with the same layout.
 */
using System.Collections.Generic;
using System.Data;
using Configuration.Generator.Shared.XmlModels.Presets;
using Teltonika.Functional;
using UI.Core.Factory.Controls;

namespace FMB.Configurator.DynamicTable.Presets
{
    public class PresetManager : IPresetManager
    {
        public void UpdateTableData(DataTable tableData, List<Cell> presetCells)
        {
            // A null list leaves the table untouched, and entries whose position does not hold a
            // ControlBase are skipped.
            if (presetCells == null)
            {
                return;
            }

            foreach (Cell presetCell in presetCells)
            {
                if (tableData.Rows[presetCell.Row][presetCell.Column] is ControlBase cell)
                {
                    cell.UpdateValue(presetCell.Value);
                }
            }
        }
        
        public bool TryGetParametersChanges(List<PresetParameterToChange> parametersToChange, out Dictionary<int, object> parametersChanges)
        {
            if (parametersToChange == null)
            {
                parametersChanges = null;
                return false;
            }
            
            var parametersToChangeDictionary = new Dictionary<int, object>();

            foreach (PresetParameterToChange parameter in parametersToChange)
            {
                // When an id repeats, the first entry's value wins; an empty list still succeeds
                // with an empty map.
                if (!parametersToChangeDictionary.ContainsKey(parameter.Id))
                {
                    parametersToChangeDictionary.Add(parameter.Id, parameter.ToValue);
                }
            }

            parametersChanges = parametersToChangeDictionary;
            return true;
        }

        public Preset GeneratePreset(int presetId, DataTable tableData)
        {
            var preset = new Preset
            {
                Id = presetId,
                Cells = new List<Cell>()
            };

            for (var i = 0; i < tableData.Rows.Count; i++)
            {
                DataRow row = tableData.Rows[i];

                for (var j = 0; j < row.ItemArray.Length; j++)
                {
                    // The exact-type check skips only plain TableLabelControl cells. Values are
                    // stored as strings, so an int 5 is saved as "5".
                    if (row.ItemArray[j] is ControlBase cell && cell.GetType() != typeof(TableLabelControl))
                    {
                        preset.Cells.Add(new Cell { Row = i, Column = j, Value = cell.Property.GetValue().ToString() });
                    }
                }
            }

            return preset;
        }
    }
}
