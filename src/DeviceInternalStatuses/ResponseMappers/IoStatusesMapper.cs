/*
 * Sorts response values that belong to configured IO items into the lists of a MappedIoStatuses.
 * It skips items whose id is in the CAN id list and looks up the matching response value for each
 * remaining item. The lookup uses the item's own id, or its PriorityUiControl's ParameterId when
 * that control is set. Matched LLS sensor ids also produce an LlsSensor entry. External-data
 * configurations go to the FMS, tachograph or external lists, and other items go to IoItemStatuses
 * unless an internal status already has the same name. Display names come from translating the
 * numeric id, falling back to the item's Name when Translate yields null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Results;
using SerialPortWrapper;
using Teltonika.Wpf.Localization;
using UI.Core.Communication.Responses.AdvancedResponses;
using UI.Core.Conventions;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers
{
    public class IoStatusesMapper : IIoStatusesMapper
    {
        /// <summary>
        /// Items with these ids get an LlsSensor entry in addition to any status list they also
        /// join below.
        /// </summary>
        private static readonly IReadOnlyCollection<int> LlsSensorsIdList = new List<int>
        {
            50180,
            50290,
            50410,
            50420,
            50430,
            50440,
            50450
        };

        /// <summary>
        /// Items with these ids are filtered out before lookup, so they never appear in any list
        /// returned by Map.
        /// </summary>
        private static readonly IReadOnlyCollection<int> Fmb640CanIdsList = new List<int>
        {
            75000,
            75010,
            75020,
            75030,
            75040,
            75050,
            75060,
            75070,
            75080,
            75090
        };


        public MappedIoStatuses Map(List<ResponseValue> response,
            IEnumerable<IoConfiguration> ioConfigurations,
            Dictionary<uint, InternalStatus> internalStatuses)
        {
            var mappedStatuses = new MappedIoStatuses();

            foreach (var ioConfiguration in ioConfigurations)
            {
                foreach (var ioItem in ioConfiguration.IoItems.Where(ioItem => !Fmb640CanIdsList.Contains(ioItem.IoId)))
                {
                    // When an item has a PriorityUiControl, its ParameterId replaces IoId as the
                    // response key to match. Only the first matching response value is used.
                    var responseValue = ioItem.PriorityUiControl == null
                        ? response.FirstOrDefault(x => ioItem.IoId == (uint) x.Key)
                        : response.FirstOrDefault(x => ioItem.PriorityUiControl.ParameterId == (uint) x.Key);
                    // Items whose matched response value carries no Value are dropped from every
                    // list, including the LLS sensor list.
                    if (responseValue.Value == null)
                        continue;

                    if (LlsSensorsIdList.Contains(ioItem.IoId))
                    {
                        mappedStatuses.LlsSensorsStatuses.Add(new LlsSensor(ioItem.IoId,
                            ioItem.IoId.ToString(CultureInfo.InvariantCulture).Translate()?.ToString() ?? ioItem.Name));
                    }

                    // A status text is built from the converted value and the units, so
                    // ConvertedValue 12 with Units "V" gives "12 V".
                    if (ioConfiguration.ExternalData)
                    {
                        var internalStatus = new InternalStatus(
                            ioItem.IoId.ToString(CultureInfo.InvariantCulture).Translate()?.ToString() ??
                            ioItem.Name, $"{((StatusData) responseValue.Value).ConvertedValue} {ioItem.Units}",
                            InternalStatusGroup.IoInfo);

                        if (!string.IsNullOrEmpty(ioConfiguration.CommandMask))
                        {
                            // CommandMask is parsed as hexadecimal, so "3" gives 3, and then read
                            // as ExtendedStatusDataGroup flags. An item may land in both the FMS
                            // and tachograph lists. A non-empty mask with neither flag set adds it
                            // to no list.
                            var commandMask =
                                (ExtendedStatusDataGroup) Convert.ToInt64(ioConfiguration.CommandMask, 16);
                            if (commandMask.HasFlag(ExtendedStatusDataGroup.Fms))
                            {
                                mappedStatuses.FmsIoStatuses.Add(internalStatus);
                            }

                            if (commandMask.HasFlag(ExtendedStatusDataGroup.Tachograph))
                            {
                                mappedStatuses.TachographIoStatuses.Add(internalStatus);
                            }
                        }
                        else
                        {
                            mappedStatuses.IoExternalStatuses.Add(internalStatus);
                        }
                    }
                    else if (internalStatuses.FirstOrDefault(x => string.Equals(x.Value.Name, ioItem.Name))
                                 .Value == null)
                    {
                        mappedStatuses.IoItemStatuses.Add(new InternalStatus(
                            ioItem.IoId.ToString(CultureInfo.InvariantCulture).Translate()?.ToString() ??
                            ioItem.Name, $"{((StatusData) responseValue.Value).ConvertedValue} {ioItem.Units}",
                            InternalStatusGroup.IoInfo));
                    }
                }
            }

            return mappedStatuses;
        }
    }
}
