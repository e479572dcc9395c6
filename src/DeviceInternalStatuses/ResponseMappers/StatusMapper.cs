/*
 * Builds one MappedStatuses from a status response by delegating to mappers for internal statuses,
 * sockets, beacons, DOUTs and IO items. Internal statuses are mapped first because the DOUT mapper
 * takes the values stored under codes 0x317 and 0x30F. The IO mapper also receives the same
 * dictionary, which it uses to filter out duplicates by name.
 */
using System.Collections.Generic;
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.Container;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Results;
using SerialPortWrapper;
using Unity;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers
{
    public class StatusMapper : IStatusMapper
    {
        private readonly IInternalStatusesMapper _internalStatusMapper;
        private readonly IDoutsMapper _doutsMapper;
        private readonly ISocketsMapper _socketsMapper;
        private readonly IBeaconsMapper _beaconsMapper;
        private readonly IIoStatusesMapper _ioStatusMapper;

        /// <summary>
        /// All five mappers are resolved from the shared Unity container at construction. Their
        /// interfaces must be registered before a StatusMapper is created.
        /// </summary>
        public StatusMapper()
        {
            _internalStatusMapper = DependencyFactory.Container.Resolve<IInternalStatusesMapper>();
            _doutsMapper = DependencyFactory.Container.Resolve<IDoutsMapper>();
            _socketsMapper = DependencyFactory.Container.Resolve<ISocketsMapper>();
            _beaconsMapper = DependencyFactory.Container.Resolve<IBeaconsMapper>();
            _ioStatusMapper = DependencyFactory.Container.Resolve<IIoStatusesMapper>();
        }
        public MappedStatuses Map(List<ResponseValue> response, List<IoConfiguration> ioConfigurations, bool dynamicDoutsSupported,
            bool hardwareInfoContainsH3)
        {
            var mappedStatuses = new MappedStatuses();
            var internalStatuses = _internalStatusMapper.Map(response, hardwareInfoContainsH3);

            mappedStatuses.InternalStatuses = internalStatuses;
            mappedStatuses.SocketsStatuses = _socketsMapper.Map(response);
            mappedStatuses.BeaconsStatuses = _beaconsMapper.Map(response);
            // The dictionary indexer throws KeyNotFoundException if either code is absent.
            // InternalStatusesMapper returns every template key, including 0x317 and 0x30F, so
            // these lookups succeed with it, even when the response held neither code.
            mappedStatuses.DoutsStatuses = _doutsMapper.Map(dynamicDoutsSupported,
                internalStatuses[0x317U].Value,
                internalStatuses[0x30FU].Value);
            mappedStatuses.IoStatuses = _ioStatusMapper.Map(response, ioConfigurations, internalStatuses);

            return mappedStatuses;
        }
    }
}
