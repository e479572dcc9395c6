/*
 * Socket usage with one value, AvlDataSending, and its localization key.
 */
using System.ComponentModel;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model
{
	public enum Sock0Usage
	{
		[Description("status.avl_data_sending")]AvlDataSending
	}
}
