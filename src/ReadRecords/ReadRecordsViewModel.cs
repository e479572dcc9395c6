/*
 * Turns record-read progress reports into the bound ReadRecordsModel. UpdateStatus is driven by
 * state. Started resets everything, InProgress supplies the expected total, and Sent or OnError
 * add to the valid or corrupted counts and to the received total used for the percentage. Failed
 * and Finished hide the percentage and set the final message. The design-time subclass fills
 * sample values for the designer.
 */
using System;
using Teltonika.WPF.Base;
using UI.Core.Communication.Events;

namespace FMB.Configurator.ReadRecords
{
	public sealed class DesignTimeReadRecordsViewModel : ReadRecordsViewModel
	{
		public DesignTimeReadRecordsViewModel()
		{
			ReadRecordsModel.ShowPercentage = true;
			ReadRecordsModel.Percentage = 75;
			ReadRecordsModel.Message = "Design time date! Transmitting.";
			ReadRecordsModel.ShowRecordCount = true;
			ReadRecordsModel.ValidRecords = 123456;
			ReadRecordsModel.CorruptedRecords = 987654;


		}
	}

	public class ReadRecordsViewModel : ViewModel
	{
		private bool _completed;
		/// <summary>
		/// The total comes from the InProgress value. The received count is the sum of every Sent
		/// and OnError value since Started.
		/// </summary>
		private int _totalRecords;
		private int _receivedRecords;

		private ReadRecordsModel _readRecordsModel;

		public ReadRecordsModel ReadRecordsModel
		{
			get => _readRecordsModel;
			set => SetProperty(ref _readRecordsModel, value);
		}

		public ReadRecordsViewModel()
		{
			ReadRecordsModel = new ReadRecordsModel();
		}

		public void UpdateStatus(ReadRecordsState readRecordsState, int value, string error)
		{
			switch (readRecordsState)
			{
				case ReadRecordsState.Failed:
					_completed = true;

					ReadRecordsModel.ShowPercentage = false;
					ReadRecordsModel.IsError = true;
					ReadRecordsModel.Message = error;
					break;

				case ReadRecordsState.Started:
					_completed = false;
					_totalRecords = 0;
					_receivedRecords = 0;

					ReadRecordsModel.ShowPercentage = false;
					ReadRecordsModel.IsError = false;
					ReadRecordsModel.Message = "Initallizing transmittion";
					ReadRecordsModel.ShowRecordCount = false;
					ReadRecordsModel.ValidRecords = 0;
					ReadRecordsModel.CorruptedRecords = 0;
					ReadRecordsModel.Percentage = 0;

					break;

				case ReadRecordsState.InProgress:
					// The value here is the total expected record count. Sent and OnError reports
					// that arrive before it produce no percentage.
					_totalRecords = value;
					_completed = false;
					ReadRecordsModel.Message = "Transmitting.";
					ReadRecordsModel.ShowPercentage = true;
					ReadRecordsModel.IsError = false;

					break;

				case ReadRecordsState.Sent:
					ReadRecordsModel.ShowRecordCount = true;
					ReadRecordsModel.ValidRecords += value;
					Progress(value);
					break;

				case ReadRecordsState.OnError:
					ReadRecordsModel.ShowRecordCount = true;
					ReadRecordsModel.CorruptedRecords += value;
					Progress(value);
					break;

				case ReadRecordsState.Finished:
					_completed = false;

					ReadRecordsModel.ShowPercentage = false;
					ReadRecordsModel.IsError = false;
					ReadRecordsModel.Message = "Transmittion completed.";

					break;

				default:
					// Any state outside the handled set is rejected rather than ignored.
					throw new ArgumentOutOfRangeException(nameof(readRecordsState));
			}

		}




		private void Progress(int recordCount)
		{
			_receivedRecords += recordCount;

			// This guard avoids dividing by zero before a total is known.
			if(_totalRecords > 0)
			{
				// The calculation is done in floating point and then truncated. For example, 37 of
				// 120 gives 3700 / 120 = 30.83, which becomes 30, and 130 of 120 would be capped
				// to 100.
				int progress = (int)((_receivedRecords * 100.00) / _totalRecords);
				ReadRecordsModel.Percentage = progress < 100 ? progress : 100;
			}
		}


	}
}
