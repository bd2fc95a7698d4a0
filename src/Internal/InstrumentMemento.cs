/*
 * Holds the state of the pulse output instrument and builds its channels. Each channel comes from
 * a channel specification and shares one capabilities object built from the device manager. A
 * channel can be added only while none exists and at least one source is reported, so adding never
 * yields a second channel. Discovery events reconfigure the instrument when a device they involve
 * is used by a channel; otherwise only device presence is refreshed. Saving and loading passes the
 * channel list through the configuration lexicon.
 */
using Newtonsoft.Json.Linq;
using NationalInstruments.Composition;
using NationalInstruments.InstrumentFramework.Converters;
using NationalInstruments.InstrumentFramework.CounterOutput.Resources;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.CounterOutput.Internal
{
    internal sealed class InstrumentMemento : BaseInstrumentMemento
    {
        /// <summary>
        /// Used for channel names, while aliases use the localized Strings.ChannelNameFormat.
        /// </summary>
        const string UnlocalizedChannelNameFormat = "Pulse {0}";

        /// <summary>
        /// Created once in the constructor and handed to every channel made by CreateChannel, so
        /// all channels query the same capabilities.
        /// </summary>
        readonly CompositeDeviceCapabilities compositeDeviceCapabilities;

        public InstrumentMemento(
            IDeviceManager deviceManager,
            IChannelQueueManager channelQueueManager,
            IDriverAttributeFactory driverAttributeFactory,
            INameValidator nameValidator,
            ICeipLogger logger
            )
            : base(
            Strings.CounterOutput,
            MonitorMode.Monitored,
            channelQueueManager,
            new EmptyDisplaySettings(),
            driverAttributeFactory,
            nameValidator,
            logger)
        {
            this.compositeDeviceCapabilities = new CompositeDeviceCapabilities(deviceManager);
        }

        /// <summary>
        /// Both conditions must hold: with one channel present, or with no sources reported, adding
        /// is refused.
        /// </summary>
        public override bool CanAddChannel => !this.Channels.Any() && this.compositeDeviceCapabilities.Sources.Any();

        public override bool CanRemoveChannel => true;

        public override bool CanEnableDisableChannel => false;

        public override string ChannelType => NationalInstruments.InstrumentFramework.Resources.Strings.Output;

        public override int PreferredNumberOfChannels => int.MaxValue;

        protected override IDeviceDiscoveryNotificationFilter FilterForDeviceEvents
        {
            get
            {
                // The first predicate accepts every device name; the second picks Reconfigure only
                // when a device in the event is named by a channel here.
                return new DeviceDiscoveryNotificationFilter
                    (
                    deviceNames => true,
                    devicesInvolvedInDiscoveryEvent => this.IsDeviceNamePresentInChannelCollection(devicesInvolvedInDiscoveryEvent)
                        ? UpdateBehavior.Reconfigure
                        : UpdateBehavior.UpdateDevicePresence
                    );
            }
        }

        protected override string ChannelNameFormat => UnlocalizedChannelNameFormat;

        protected override string ChannelAliasFormat => Strings.ChannelNameFormat;

        /// <summary>
        /// The hardware channels themselves receive discovery notifications.
        /// </summary>
        protected override IEnumerable<IDeviceDiscoveryObserver> DeviceDiscoveryObservers => this.HardwareChannels;

        public override void OnChannelsAdded(IEnumerable<IChannel> channelList, DeviceListInformation deviceListInformation)
        {
            // Adding or removing channels refreshes presence from the device list passed in, for
            // whichever channels remain.
            this.UpdateDevicePresenceForChannels(deviceListInformation);
        }

        public override void OnChannelsRemoved(IEnumerable<IChannel> channelList, DeviceListInformation deviceListInformation)
        {
            this.UpdateDevicePresenceForChannels(deviceListInformation);
        }

        protected override IEnumerable<IViewModelAttribute> CreateMementoConfigurationPaneViewModelAttributesForDocument(IInstrument instrument)
        {
            return Enumerable.Empty<IViewModelAttribute>();
        }

        protected override void ExchangeMementoConfiguration(IConfigurationLexicon lexicon, JContainer container, bool export)
        {
            // The lexicon must be a ConfigurationLexicon, or this cast throws
            // InvalidCastException; the channel list is copied with ToList before the exchange.
            var configurationLexicon = (ConfigurationLexicon)lexicon;
            lexicon.ExchangeConfiguration(container, configurationLexicon.Channels, this.Channels.Cast<Channel>().ToList(), export, this.ChannelQueueManager);
        }

        protected override IEnumerable<IAttribute> CollectSynchronizedAttributes()
        {
            return Enumerable.Empty<IAttribute>();
        }

        protected override IChannel CreateChannel(string name, string alias, int channelIndex, IChannelCollection channelCollection, IChannelSpecification specification)
        {
            // Source, product identifier, connection mode and presence come from the
            // specification; the capabilities object is the shared one.
            return new Channel
            (
                new HardwareChannelConstructorParameters<IDeviceCapabilities>(
                    name,
                    alias,
                    specification.Source,
                    channelIndex,
                    channelCollection,
                    this.NameValidator,
                    specification.ProductIdentifier,
                    specification.DeviceConnectionMode,
                    specification.DevicePresence,
                    this.compositeDeviceCapabilities,
                    this.Logger
                )
            );
        }

        protected override void UpdateAttributeAccessInternal(bool initialize)
        {
        }
    }
}
