/*
 * Display models for a device socket status row. The base class keeps address, port, network type
 * and status as plain public fields and builds the socket text. The two subclasses differ only in
 * how the row is labelled: one uses a socket number and hides the type column, the other uses a
 * usage enum shown as the type. All text comes from LanguageDictionary translations of enum
 * description attributes.
 */
using UI.Core.Helpers.Extensions;
using System;
using System.Windows;
using Teltonika.Wpf.Localization;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model
{
    public abstract class SocketsModelBase
    {
        public string Ip;
        public NetworkType? NetworkType;
        public string Port;
        public Status? Status;

        protected SocketsModelBase(string ip, NetworkType? networkType, string port, Status? status)
        {
            Ip = ip;
            NetworkType = networkType;
            Port = port;
            Status = status;
        }

        public abstract string Type { get; }
        public string Socket
        {
            get
            {
                // An address is shown only for an open socket whose ip, port and network type are
                // all known, as ip : port followed by the translated network type in brackets;
                // anything else falls back to the translated status, or to null when the status is
                // unknown.
                if (Status == Model.Status.Open && Ip != null
                    && Port != null
                    && NetworkType != null)
                {
                    return $"{Ip} : {Port} ({LanguageDictionary.Current.Translate(NetworkType.Value.GetAttributeOfTypeDescription())})";
                }

                return Status == null
                    ? null
                    : LanguageDictionary.Current.Translate(Status.Value.GetAttributeOfTypeDescription());
            }
        }

        public abstract string SocketLabel { get; }
        public abstract object SocketToolTip { get; }
        public abstract Visibility TypeVisibility { get; }
    }

    public class SocketsModelWithoutUsage : SocketsModelBase
    {
        private readonly SocketNumber _socketNumber;

        public SocketsModelWithoutUsage(string ip, NetworkType? networkType, string port, Status? status, SocketNumber socketNumber) :
            base(ip, networkType, port, status)
        {
            _socketNumber = socketNumber;
        }

        public override string Type => null;

        public override string SocketLabel => LanguageDictionary.Current.Translate(
            _socketNumber.GetAttributeOfTypeDescription());

        /// <summary>
        /// The tooltip key is the socket number's description with ".tooltip" appended.
        /// </summary>
        public override object SocketToolTip => LanguageDictionary.Current.Translate(
            $"{_socketNumber.GetAttributeOfTypeDescription()}.tooltip");

        public override Visibility TypeVisibility => Visibility.Collapsed;
    }

    public class SocketsModelWithUsage : SocketsModelBase
    {
        private readonly Enum _usage;

        public SocketsModelWithUsage(string ip, NetworkType? networkType, string port, Status? status, Enum usage) : base(ip, networkType, port, status)
        {
            _usage = usage;
        }

        public override string Type => LanguageDictionary.Current.Translate(
            _usage.GetAttributeOfTypeDescription());

        /// <summary>
        /// The label is the same for every usage; "Socket" is passed along with the key.
        /// </summary>
        public override string SocketLabel => LanguageDictionary.Current.Translate("status.socket", null, "Socket");

        public override object SocketToolTip => LanguageDictionary.Current.Translate("status.socket.tooltip", null, "Socket");

        public override Visibility TypeVisibility => Visibility.Visible;
    }
}
