/*
 * Bindable status shown while records are read. It holds a message, an error flag, a progress
 * percentage and valid and corrupted record counts, each with a flag to show it. Every setter goes
 * through SetProperty, so bound views follow each change.
 */
using Teltonika.WPF.Base;

namespace FMB.Configurator.ReadRecords
{
	public class ReadRecordsModel : Model
	{
		private string _message;
		public string Message
		{
			get => _message;
			set => SetProperty(ref _message, value);
		}


		private bool _isError;
		public bool IsError
		{
			get => _isError;
			set => SetProperty(ref _isError, value);
		}


		private bool _showPercentage;
		public bool ShowPercentage
		{
			get => _showPercentage;
			set => SetProperty(ref _showPercentage, value);
		}

		/// <summary>
		/// ReadRecordsViewModel.Progress caps this at 100.
		/// </summary>
		private int _percentage;
		public int Percentage
		{
			get => _percentage;
			set => SetProperty(ref _percentage, value);
		}

		private bool _showRecordCount;
		public bool ShowRecordCount
		{
			get => _showRecordCount;
			set => SetProperty(ref _showRecordCount, value);
		}

		/// <summary>
		/// Counters grow by the amounts reported in ReadRecordsViewModel.UpdateStatus and are reset
		/// only when a new read starts.
		/// </summary>
		private int _corruptedRecords;
		public int CorruptedRecords
		{
			get => _corruptedRecords;
			set => SetProperty(ref _corruptedRecords, value);
		}

		private int _validRecords;
		public int ValidRecords
		{
			get => _validRecords;
			set => SetProperty(ref _validRecords, value);
		}


		public ReadRecordsModel()
		{

		}


	}
}
