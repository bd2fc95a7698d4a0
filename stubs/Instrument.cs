// Stand-in for the host framework: the instrument factory contract, the instrument and memento
// base classes, and the host's part of driving an instrument (new document, configure, read back,
// run, save and open, device changes), played plainly. The host's own code is not rebuilt.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using NationalInstruments.Composition;
using Newtonsoft.Json.Linq;

namespace NationalInstruments.InstrumentFramework
{
    /// <summary>How an instrument's panels are presented.</summary>
    public enum InstrumentPanelsPresentation
    {
        Default
    }

    /// <summary>The views an instrument supports.</summary>
    [Flags]
    public enum ViewType
    {
        Default = 1,
        ConfigurationPane = 2
    }

    /// <summary>When an instrument is started.</summary>
    public enum StartupBehavior
    {
        OnDemand
    }

    /// <summary>Whether a memento's values follow the device.</summary>
    public enum MonitorMode
    {
        Monitored
    }

    /// <summary>The host's usage logger; nothing of it is used here.</summary>
    public interface ICeipLogger
    {
    }

    /// <summary>Creates driver attributes; nothing of it is used here.</summary>
    public interface IDriverAttributeFactory
    {
    }

    /// <summary>An instrument's display settings.</summary>
    public interface IDisplaySettings
    {
    }

    /// <summary>No display settings.</summary>
    public sealed class EmptyDisplaySettings : IDisplaySettings
    {
    }

    /// <summary>Run-mode information of an instrument.</summary>
    public interface IRunModeInformation
    {
    }

    /// <summary>Manages attribute sources shared between instruments.</summary>
    public interface IAttributeSourceManager
    {
    }

    /// <summary>An instrument's own way of handling an error.</summary>
    public interface IInstrumentErrorStrategy
    {
    }

    /// <summary>Turns driver exceptions into user messages.</summary>
    public interface IExceptionTranslator
    {
    }

    /// <summary>Exports an instrument factory under the instrument's type name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportInstrumentFactoryAttribute : ExportAttribute
    {
        public ExportInstrumentFactoryAttribute(string typeName)
            : base(typeof(IInstrumentFactory))
        {
            this.TypeName = typeName;
        }

        public string TypeName { get; }
    }

    /// <summary>Registers an instrument with the host and creates it.</summary>
    public interface IInstrumentFactory
    {
        string Name { get; }

        string Description { get; }

        string SignalType { get; }

        bool HasInputChannels { get; }

        bool HasOutputChannels { get; }

        double Weight { get; }

        IInstrument CreateInstrument(InstrumentConstructorParameters parameters);
    }

    /// <summary>What the host hands an instrument it creates.</summary>
    public sealed class InstrumentConstructorParameters
    {
        public InstrumentConstructorParameters(IDeviceManager deviceManager, IDriverFactory driverFactory, ICeipLogger logger)
        {
            this.DeviceManager = deviceManager;
            this.DriverFactory = driverFactory;
            this.Logger = logger;
        }

        public IDeviceManager DeviceManager { get; }

        public IDriverFactory DriverFactory { get; }

        public ICeipLogger Logger { get; }
    }

    /// <summary>An instrument as the host drives it.</summary>
    public interface IInstrument
    {
        IEnumerable<IChannel> Channels { get; }

        /// <summary>Gets the time between polls while running, in milliseconds; 0 when not polled.</summary>
        double PollInterval { get; }

        /// <summary>Gets the messages the host showed the user, such as a failed reconfigure.</summary>
        IEnumerable<string> Notifications { get; }

        /// <summary>Fills a new document: the default number of channels while the memento can add one.</summary>
        void AddDefaultChannels();

        /// <summary>Adds a channel on the source and lists its device.</summary>
        IChannel AddChannel(string source);

        /// <summary>Removes a channel, then updates the configuration with it as removed.</summary>
        void RemoveChannel(IChannel channel);

        /// <summary>Sends the configuration to the devices; a failure throws and leaves it not validated.</summary>
        void UpdateConfiguration(IUpdateInformation updateInformation);

        void QueryConfiguration();

        void Start();

        /// <summary>Polls a running instrument once.</summary>
        void Poll();

        void Stop();

        /// <summary>Returns the document of the instrument's settings.</summary>
        JObject Save();

        /// <summary>Creates the document's channels, then reads their settings from it.</summary>
        void Open(JObject document);
    }

    /// <summary>Base of an instrument: creates its parts and plays the host's part in driving it.</summary>
    public abstract class BaseInstrument<TInstrumentMemento, TDriverOperations, TDeviceCapabilities> : IInstrument
        where TInstrumentMemento : BaseInstrumentMemento
        where TDriverOperations : IDriverOperations
        where TDeviceCapabilities : IDeviceCapabilities
    {
        private readonly InstrumentNotificationCollection notifications = new InstrumentNotificationCollection();

        protected BaseInstrument(InstrumentConstructorParameters parameters)
        {
            this.DeviceManager = parameters.DeviceManager;
            this.DriverFactory = parameters.DriverFactory;
            this.Logger = parameters.Logger;
            this.DeviceList = new DeviceListInformation(this.DeviceManager);
            this.Lexicon = this.CreateConfigurationLexicon();
            this.Memento = this.CreateInstrumentMemento(this.DeviceManager, null, null);
            this.DriverOperations = (TDriverOperations)this.DriverFactory.CreateDriverOperations();
            this.Operations = this.CreateInstrumentOperations(this.DriverFactory, this.DriverOperations, this.notifications);
            this.RunModeInformation = this.CreateRunModeInformation();
            this.DeviceManager.DevicesChanged += this.OnDeviceDiscovery;
        }

        public TInstrumentMemento Memento { get; }

        public IInstrumentOperations<TInstrumentMemento, TDriverOperations> Operations { get; }

        public IConfigurationLexicon Lexicon { get; }

        public IRunModeInformation RunModeInformation { get; }

        public DeviceListInformation DeviceList { get; }

        public IEnumerable<IChannel> Channels => this.Memento.Channels;

        public IEnumerable<string> Notifications => this.notifications;

        public double PollInterval => this.Polling?.GetPollInterval(this.Memento) ?? 0;

        public abstract bool SupportsRecording { get; }

        public abstract bool CanRecord { get; }

        public abstract bool CanCapture { get; }

        public abstract bool SupportsMultipleChannels { get; }

        public abstract bool ShowTargetSelector { get; }

        public abstract ViewType SupportedViewTypes { get; }

        public abstract bool SupportsSavingRunState { get; }

        public abstract StartupBehavior StartupBehavior { get; }

        public abstract bool SupportsExportConfigurationFile { get; }

        public abstract UpdateBehavior HardwareChangeUpdateBehavior { get; }

        protected IDeviceManager DeviceManager { get; }

        protected IDriverFactory DriverFactory { get; }

        protected ICeipLogger Logger { get; }

        protected abstract int DefaultNumberOfChannelsToAdd { get; }

        protected abstract bool RemoveDeviceListInformationOnlyIfNotReferenced { get; }

        private TDriverOperations DriverOperations { get; }

        private IPollingInstrumentOperations<TInstrumentMemento, TDriverOperations> Polling => this.Operations as IPollingInstrumentOperations<TInstrumentMemento, TDriverOperations>;

        public abstract IInstrumentViewModel CreateInstrumentViewModel(ICompositionHost host);

        public abstract IEnumerable<IAttributeSourceManager> CreateAttributeSourceManagersForInstruments();

        public abstract void OnNotifyUpdateConfiguration();

        public void AddDefaultChannels()
        {
            var device = this.GetDefaultDevice(this.DeviceManager);
            for (var i = 0; i < this.DefaultNumberOfChannelsToAdd && this.Memento.CanAddChannel; i++)
            {
                this.AddChannel(this.DeviceManager.Sources.First(source => this.DeviceManager.IsSourceAvailable(source)
                    && (device == null || this.DeviceManager.GetDeviceInformationForSource(source).Name == device.Name)));
            }
        }

        public IChannel AddChannel(string source)
        {
            var device = this.DeviceManager.GetDeviceInformationForSource(source);
            this.DeviceList.DeviceNames.Add(device.Name);
            return this.Memento.AddChannel(new ChannelSpecification(source, device), this.DeviceList);
        }

        public void RemoveChannel(IChannel channel)
        {
            this.Memento.RemoveChannel(channel);
            this.DropDeviceOfSource(((HardwareChannel)channel).Source.CurrentValue);
            this.Memento.OnChannelsRemoved(new[] { channel }, this.DeviceList);
            this.UpdateConfiguration(new UpdateInformation(UpdateBehavior.None, new[] { channel }));
        }

        public void UpdateConfiguration(IUpdateInformation updateInformation)
        {
            this.Operations.Validated = false;
            if (this.Operations.ShouldClearConfiguration(updateInformation))
            {
                this.DriverOperations.ClearConfiguration();
            }

            this.Operations.UpdateConfiguration(this.Memento, updateInformation);
            this.Operations.Validated = true;
            this.OnNotifyUpdateConfiguration();
        }

        public void QueryConfiguration() => this.Operations.QueryConfiguration(this.Memento);

        public void Start() => this.Operations.Start(this.Memento);

        public void Poll() => this.Polling?.Execute(this.Memento);

        public void Stop() => this.Polling?.Cancel();

        public JObject Save()
        {
            var category = new JObject();
            this.Memento.ExchangeConfiguration(this.Lexicon, category, true);
            return new JObject { [this.Lexicon.InstrumentCategory] = category };
        }

        public void Open(JObject document)
        {
            var category = (JContainer)document[this.Lexicon.InstrumentCategory];
            foreach (var channel in category[this.Lexicon.Channels])
            {
                this.AddChannel((string)channel["Source"]);
            }

            this.Memento.ExchangeConfiguration(this.Lexicon, category, false);
        }

        /// <summary>
        /// The host's device discovery: the memento's filter decides. Presence is refreshed for any
        /// event that passes, a reconfigure is sent when asked (a failure becomes a notification),
        /// and the discovery observers are told last.
        /// </summary>
        public void OnDeviceDiscovery(IReadOnlyCollection<string> devicesInvolved)
        {
            var updateBehavior = this.Memento.GetUpdateBehaviorForDeviceEvent(devicesInvolved);
            if (updateBehavior != UpdateBehavior.None)
            {
                this.Memento.UpdateDevicePresenceForChannels(this.DeviceList);
            }

            if (updateBehavior.HasFlag(UpdateBehavior.Reconfigure))
            {
                try
                {
                    this.UpdateConfiguration(new UpdateInformation(UpdateBehavior.Reconfigure));
                }
                catch (InvalidOperationException e)
                {
                    this.notifications.Add(e.Message);
                }
            }

            this.Memento.NotifyDeviceDiscoveryObservers();
        }

        protected void SynchronizeLatchedSourcesFromDriverToModel()
        {
        }

        protected void UpdateDeviceListForSourceChange(string previousSource, string currentSource)
        {
            this.DropDeviceOfSource(previousSource);
            this.DeviceList.DeviceNames.Add(this.DeviceManager.GetDeviceInformationForSource(currentSource).Name);
        }

        protected abstract IRunModeInformation CreateRunModeInformation();

        protected abstract TInstrumentMemento CreateInstrumentMemento(IDeviceManager deviceManager, IChannelQueueManager channelQueueManager, IDriverAttributeFactory driverAttributeFactory);

        protected abstract IInstrumentOperations<TInstrumentMemento, TDriverOperations> CreateInstrumentOperations(IDriverFactory driverFactory, TDriverOperations driverOperations, IInstrumentNotificationCollection notificationCollection);

        protected abstract IConfigurationLexicon CreateConfigurationLexicon();

        protected abstract bool TryGetCustomInstrumentErrorStrategy(Exception e, out IInstrumentErrorStrategy errorStrategy);

        protected abstract string GetDefaultFunctionForDevice(IDeviceCapabilities deviceCapabilities);

        protected abstract IDeviceInformation GetDefaultDevice(IDeviceManager deviceManager);

        protected abstract IExceptionTranslator GetCustomExceptionTranslator();

        private void DropDeviceOfSource(string source)
        {
            var name = this.DeviceManager.GetDeviceInformationForSource(source).Name;
            if (!this.RemoveDeviceListInformationOnlyIfNotReferenced
                || !this.Memento.HardwareChannels.Any(channel => this.DeviceManager.GetDeviceInformationForSource(channel.Source.CurrentValue).Name == name))
            {
                this.DeviceList.DeviceNames.Remove(name);
            }
        }
    }

    /// <summary>Base of an instrument's memento: its channels and what the host asks of them.</summary>
    public abstract class BaseInstrumentMemento : IChannelCollection
    {
        private readonly List<IChannel> channels = new List<IChannel>();

        protected BaseInstrumentMemento(
            string displayName,
            MonitorMode monitorMode,
            IChannelQueueManager channelQueueManager,
            IDisplaySettings displaySettings,
            IDriverAttributeFactory driverAttributeFactory,
            INameValidator nameValidator,
            ICeipLogger logger)
        {
            this.ChannelQueueManager = channelQueueManager;
            this.NameValidator = nameValidator;
            this.Logger = logger;
        }

        public IEnumerable<IChannel> Channels => this.channels;

        public IEnumerable<HardwareChannel> HardwareChannels => this.channels.OfType<HardwareChannel>();

        public abstract bool CanAddChannel { get; }

        public abstract bool CanRemoveChannel { get; }

        public abstract bool CanEnableDisableChannel { get; }

        public abstract string ChannelType { get; }

        public abstract int PreferredNumberOfChannels { get; }

        protected IChannelQueueManager ChannelQueueManager { get; }

        protected INameValidator NameValidator { get; }

        protected ICeipLogger Logger { get; }

        protected abstract IDeviceDiscoveryNotificationFilter FilterForDeviceEvents { get; }

        protected abstract string ChannelNameFormat { get; }

        protected abstract string ChannelAliasFormat { get; }

        protected abstract IEnumerable<IDeviceDiscoveryObserver> DeviceDiscoveryObservers { get; }

        public IChannel AddChannel(IChannelSpecification specification, DeviceListInformation deviceListInformation)
        {
            var index = this.channels.Count;
            var channel = this.CreateChannel(
                string.Format(this.ChannelNameFormat, index),
                string.Format(this.ChannelAliasFormat, specification.DeviceName, index),
                index,
                this,
                specification);
            this.channels.Add(channel);
            this.OnChannelsAdded(new[] { channel }, deviceListInformation);
            return channel;
        }

        public void RemoveChannel(IChannel channel) => this.channels.Remove(channel);

        public void ExchangeConfiguration(IConfigurationLexicon lexicon, JContainer container, bool export)
            => this.ExchangeMementoConfiguration(lexicon, container, export);

        public UpdateBehavior GetUpdateBehaviorForDeviceEvent(IEnumerable<string> devicesInvolved)
            => this.FilterForDeviceEvents.GetUpdateBehavior(devicesInvolved);

        public void NotifyDeviceDiscoveryObservers()
        {
            foreach (var observer in this.DeviceDiscoveryObservers)
            {
                observer.OnDiscoveredChannelsChanged();
            }
        }

        public void UpdateDevicePresenceForChannels(DeviceListInformation deviceListInformation)
        {
            foreach (var channel in this.HardwareChannels)
            {
                channel.UpdateDevicePresence(deviceListInformation.DeviceManager.GetDeviceInformationForSource(channel.Source.CurrentValue).DevicePresence);
            }
        }

        public void ThrowIfAnyChannelsAreMissing()
        {
            var missing = this.HardwareChannels.FirstOrDefault(channel => channel.DevicePresence == DevicePresence.Missing);
            if (missing != null)
            {
                throw new InvalidOperationException($"The device of channel {missing.Alias.CurrentValue} ({missing.Source.CurrentValue}) is missing.");
            }
        }

        public abstract void OnChannelsAdded(IEnumerable<IChannel> channelList, DeviceListInformation deviceListInformation);

        public abstract void OnChannelsRemoved(IEnumerable<IChannel> channelList, DeviceListInformation deviceListInformation);

        protected bool IsDeviceNamePresentInChannelCollection(IEnumerable<string> deviceNames)
            => this.HardwareChannels.Any(channel => deviceNames.Any(name => channel.Source.CurrentValue?.StartsWith(name + "/", StringComparison.Ordinal) == true));

        protected abstract IEnumerable<IViewModelAttribute> CreateMementoConfigurationPaneViewModelAttributesForDocument(IInstrument instrument);

        protected abstract void ExchangeMementoConfiguration(IConfigurationLexicon lexicon, JContainer container, bool export);

        protected abstract IEnumerable<IAttribute> CollectSynchronizedAttributes();

        protected abstract IChannel CreateChannel(string name, string alias, int channelIndex, IChannelCollection channelCollection, IChannelSpecification specification);

        protected abstract void UpdateAttributeAccessInternal(bool initialize);
    }

    /// <summary>Helpers on mementos.</summary>
    public static class InstrumentMementoUtility
    {
        public static void ThrowIfAnyChannelsAreMissing(BaseInstrumentMemento instrumentMemento) => instrumentMemento.ThrowIfAnyChannelsAreMissing();
    }
}
