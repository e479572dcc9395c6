/*
 * Holds the values a maintenance tab binds to: three capture folders with matching open flags, the
 * outputs, the LLS sensors with a selected index, the measurement rows and four coefficients. Each
 * setter passes its value to SetProperty under its own property name. The sensor and index setters
 * also pass a callback that announces SelectedSensor, because SelectedSensor is computed from both
 * and has no setter of its own.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FMB.Configurator.DeviceInternalStatuses.Douts;
using Teltonika.WPF.Base;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.Maintenance
{
	/// <summary>
	/// What the maintenance tab shows: the capture folders, the outputs, the LLS sensors with the
	/// selected one, and the calibration rows with their fitted coefficients.
	/// </summary>
	public class MaintenanceModel : Model
	{
		#region Fields
		private string _logCaptureDir;
		private string _dumpCaptureDir;
		private string _accCaptureDir;
		private bool _showLogOpen;
		private bool _showDumpOpen;
		private bool _showAccOpen;
		/// <summary>
		/// The outputs are replaced as a whole collection; adding or removing items raises nothing
		/// through this setter.
		/// </summary>
		private ICollection<Dout> _douts;
		private ICollection<LlsSensor> _llsSensors;
		/// <summary>
		/// Starts at 0, so once sensors are set the first one is selected until the index changes;
		/// a negative index leaves no sensor selected.
		/// </summary>
		private int _selectedSensorIndex;
		private double _a0Coefficient;
		private double _a1Coefficient;
		private double _a2Coefficient;
		private double _a3Coefficient;
		#endregion

		#region Properties
		/// <summary>
		/// Created once with the model and get-only, so bindings always see this same collection;
		/// change its items instead of replacing it.
		/// </summary>
		public ObservableCollection<LlsMeasurement> LlsMeasurements { get; } = new ObservableCollection<LlsMeasurement>();

		public string LogCaptureDir
		{
			get { return _logCaptureDir; }
			set { this.SetProperty(ref this._logCaptureDir, value, nameof(LogCaptureDir)); }
		}

		public string DumpCaptureDir
		{
			get { return _dumpCaptureDir; }
			set { this.SetProperty(ref this._dumpCaptureDir, value, nameof(DumpCaptureDir)); }
		}

		public string AccCaptureDir
		{
			get { return _accCaptureDir; }
			set { this.SetProperty(ref this._accCaptureDir, value, nameof(AccCaptureDir)); }
		}

		public bool ShowLogOpen
		{
			get { return _showLogOpen; }
			set { this.SetProperty(ref this._showLogOpen, value, nameof(ShowLogOpen)); }
		}

		public bool ShowDumpOpen
		{
			get { return _showDumpOpen; }
			set { this.SetProperty(ref this._showDumpOpen, value, nameof(ShowDumpOpen)); }
		}

		public bool ShowAccOpen
		{
			get { return _showAccOpen; }
			set { this.SetProperty(ref this._showAccOpen, value, nameof(ShowAccOpen)); }
		}

		public ICollection<Dout> Douts
		{
			get { return _douts; }
			set { this.SetProperty(ref this._douts, value, nameof(Douts)); }
		}

		/// <summary>
		/// Changing the sensors or the index also announces SelectedSensor, which follows them.
		/// </summary>
		public ICollection<LlsSensor> LlsSensors
		{
			get { return _llsSensors; }
			set { this.SetProperty(ref this._llsSensors, value, () => OnPropertyChanged(nameof(SelectedSensor)), nameof(LlsSensors)); }
		}

		public int SelectedSensorIndex
		{
			get { return _selectedSensorIndex; }
			set { this.SetProperty(ref this._selectedSensorIndex, value, () => OnPropertyChanged(nameof(SelectedSensor)), nameof(SelectedSensorIndex)); }
		}

		/// <summary>
		/// The sensor at SelectedSensorIndex, or null when the index falls outside the sensors.
		/// </summary>
		public LlsSensor SelectedSensor
		{
			// With three sensors, index 2 gives the third sensor and index 3 or -1 gives null, as
			// does a null sensor list; ElementAt is used because ICollection has no indexer.
			get { return _llsSensors != null && _selectedSensorIndex >= 0 && _selectedSensorIndex < _llsSensors.Count ? _llsSensors.ElementAt(_selectedSensorIndex) : null; }
		}

		/// <summary>
		/// Nothing in this class derives the coefficients from LlsMeasurements; whatever fits the
		/// rows must set all four.
		/// </summary>
		public double A0Coefficient
		{
			get { return _a0Coefficient; }
			set { this.SetProperty(ref this._a0Coefficient, value, nameof(A0Coefficient)); }
		}

		public double A1Coefficient
		{
			get { return _a1Coefficient; }
			set { this.SetProperty(ref this._a1Coefficient, value, nameof(A1Coefficient)); }
		}

		public double A2Coefficient
		{
			get { return _a2Coefficient; }
			set { this.SetProperty(ref this._a2Coefficient, value, nameof(A2Coefficient)); }
		}

		public double A3Coefficient
		{
			get { return _a3Coefficient; }
			set { this.SetProperty(ref this._a3Coefficient, value, nameof(A3Coefficient)); }
		}
		#endregion
	}
}
