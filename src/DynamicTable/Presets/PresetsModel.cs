/*
 * Holds the state of the preset dialog: whether it is shown and in which mode, the name for a new
 * preset, and all presets read from disk along with those matching the current table id. It also
 * keeps the chosen preset, the target table and the presets directory. Every property is set
 * through SetProperty.
 */
using System.Collections.Generic;
using System.Data;
using Configuration.Generator.Shared.XmlModels.Presets;
using Teltonika.WPF.Base;
using UI.Core.Helpers.Enums;

namespace FMB.Configurator.DynamicTable.Presets
{
    public class PresetsModel : Model
    {
        private PresetNotification _viewType;
        private bool _visible;
        private string _newPresetName;
        private List<Preset> _listOfPresets;
        private List<Preset> _listOfMatchingPresets;
        private Preset _selectedPreset;
        private int _presetId;
        private DataTable _tableData;
        private string _presetsSettingsPath;

        /// <summary>
        /// Both lists start empty, so Reset and callers that add to ListOfPresets never meet null.
        /// </summary>
        public PresetsModel()
        {
            ListOfPresets = new List<Preset>();
            ListOfMatchingPresets = new List<Preset>();
        }

        public PresetNotification ViewType
        {
            get { return _viewType; }
            set { SetProperty(ref _viewType, value); }
        }

        public bool Visible
        {
            get { return _visible; }
            set { SetProperty(ref _visible, value); }
        }

        public string NewPresetName
        {
            get { return _newPresetName; }
            set { SetProperty(ref _newPresetName, value); }
        }

        public List<Preset> ListOfPresets
        {
            get { return _listOfPresets; }
            set { SetProperty(ref _listOfPresets, value); }
        }

        public List<Preset> ListOfMatchingPresets
        {
            get { return _listOfMatchingPresets; }
            set { SetProperty(ref _listOfMatchingPresets, value); }
        }

        public Preset SelectedPreset
        {
            get { return _selectedPreset; }
            set { SetProperty(ref _selectedPreset, value); }
        }

        public int PresetId
        {
            get { return _presetId; }
            set { SetProperty(ref _presetId, value); }
        }

        public DataTable TableData
        {
            get { return _tableData; }
            set { SetProperty(ref _tableData, value); }
        }

        public string PresetsSettingsPath
        {
            get { return _presetsSettingsPath; }
            set { SetProperty(ref _presetsSettingsPath, value); }
        }

        /// <summary>
        /// Empties the per-request state and leaves PresetId at 0. ViewType and Visible are not
        /// touched, so the caller must set them afterward.
        /// </summary>
        public void Reset()
        {
            // Clearing keeps the same list instances, so any list a caller assigned earlier is
            // emptied too.
            ListOfPresets.Clear();
            ListOfMatchingPresets.Clear();

            NewPresetName = string.Empty;
            PresetsSettingsPath = string.Empty;
            SelectedPreset = null;
            TableData = null;

            PresetId = 0;
        }
    }
}
