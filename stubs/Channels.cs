// Stand-in for the host framework: channels and the hardware channel base class that a plug-in's
// channel derives from. Plain behaviour only; the host's own code is not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace NationalInstruments.InstrumentFramework
{
    /// <summary>The kind of channel an instrument model holds.</summary>
    public enum ModelChannelKind
    {
        CounterOutput
    }

    /// <summary>How a device is connected.</summary>
    public enum DeviceConnectionMode
    {
        Local
    }

    /// <summary>Tells a channel's kind to the host.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class InstrumentModelTypeAttribute : Attribute
    {
        public InstrumentModelTypeAttribute(ModelChannelKind kind)
        {
            this.Kind = kind;
        }

        public ModelChannelKind Kind { get; }
    }

    /// <summary>Tells the host which data table a channel's data fits.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DataTableCompatibilityProviderAttribute : Attribute
    {
        public string TypeName { get; set; }
    }

    /// <summary>The data table types.</summary>
    public static class DataTableModelTypes
    {
        public const string Counters = "Counters";
    }

    /// <summary>Checks a channel name.</summary>
    public interface INameValidator
    {
        bool IsValidName(string name);
    }

    /// <summary>The host's name check: a name may not be empty or blank.</summary>
    public sealed class NameValidator : INameValidator
    {
        public bool IsValidName(string name) => !string.IsNullOrWhiteSpace(name);
    }

    /// <summary>Is told when the channels that the devices offer have changed.</summary>
    public interface IDeviceDiscoveryObserver
    {
        void OnDiscoveredChannelsChanged();
    }

    /// <summary>Called when a channel switches by itself to another source.</summary>
    public delegate void SourceSearchNotificationHandler(string newSource);

    /// <summary>A channel of an instrument.</summary>
    public interface IChannel
    {
        string Name { get; }

        IAttribute<string> Alias { get; }

        IEnumerable<IViewModelAttribute> CreateConfigurationPaneViewModelAttributes(IInstrument instrument);

        ISelectableItemViewModel CreateSelectableItemViewModel(IInstrument instrument);

        ITableRowViewModel CreateTableRowViewModel(IInstrument instrument);

        IChannel Duplicate(IChannelCollection channelCollection);

        void ExchangeConfiguration(IConfigurationLexicon lexicon, JContainer container, bool export);
    }

    /// <summary>The channels of an instrument.</summary>
    public interface IChannelCollection
    {
        IEnumerable<IChannel> Channels { get; }
    }

    /// <summary>What the host knows of a channel to create: its source and that source's device.</summary>
    public interface IChannelSpecification
    {
        string Source { get; }

        string DeviceName { get; }

        string ProductIdentifier { get; }

        DeviceConnectionMode DeviceConnectionMode { get; }

        DevicePresence DevicePresence { get; }
    }

    /// <summary>A channel to create on a source.</summary>
    public sealed class ChannelSpecification : IChannelSpecification
    {
        public ChannelSpecification(string source, IDeviceInformation device)
        {
            this.Source = source;
            this.DeviceName = device.Name;
            this.ProductIdentifier = device.ProductIdentifier;
            this.DevicePresence = device.DevicePresence;
        }

        public string Source { get; }

        public string DeviceName { get; }

        public string ProductIdentifier { get; }

        public DeviceConnectionMode DeviceConnectionMode => DeviceConnectionMode.Local;

        public DevicePresence DevicePresence { get; }
    }

    /// <summary>What a hardware channel is created with.</summary>
    public sealed class HardwareChannelConstructorParameters<TDeviceCapabilities>
    {
        public HardwareChannelConstructorParameters(
            string name,
            string alias,
            string source,
            int channelIndex,
            IChannelCollection channelCollection,
            INameValidator nameValidator,
            string productIdentifier,
            DeviceConnectionMode deviceConnectionMode,
            DevicePresence devicePresence,
            TDeviceCapabilities deviceCapabilities,
            ICeipLogger logger)
        {
            this.Name = name;
            this.Alias = alias;
            this.Source = source;
            this.ChannelCollection = channelCollection;
            this.NameValidator = nameValidator;
            this.ProductIdentifier = productIdentifier;
            this.DevicePresence = devicePresence;
            this.DeviceCapabilities = deviceCapabilities;
        }

        public string Name { get; }

        public string Alias { get; }

        public string Source { get; }

        public IChannelCollection ChannelCollection { get; }

        public INameValidator NameValidator { get; }

        public string ProductIdentifier { get; }

        public DevicePresence DevicePresence { get; }

        public TDeviceCapabilities DeviceCapabilities { get; }
    }

    /// <summary>
    /// A channel on a device's source: its name, presence and the source change that an update
    /// latches for the instrument.
    /// </summary>
    public abstract class HardwareChannel : IChannel, IDeviceDiscoveryObserver
    {
        private readonly IChannelCollection channelCollection;
        private readonly INameValidator nameValidator;

        protected HardwareChannel(string name, string alias, IChannelCollection channelCollection, INameValidator nameValidator, string productIdentifier, DevicePresence devicePresence)
        {
            this.Name = name;
            this.channelCollection = channelCollection;
            this.nameValidator = nameValidator;
            this.Alias = new ValueAttribute<string>(alias);
            this.Enabled = new ValueAttribute<bool>(true);
            this.PlotColor = new ValueAttribute<string>("Blue");
            this.DeviceModelName = new ValueAttribute<string>(productIdentifier);
            this.AccessoryModelName = new ValueAttribute<string>(string.Empty);
            this.DevicePresence = devicePresence;
        }

        protected HardwareChannel(HardwareChannel clone, IChannelCollection channelCollection)
        {
            this.Name = clone.Name;
            this.channelCollection = channelCollection;
            this.nameValidator = clone.nameValidator;
            this.Alias = clone.Alias.Duplicate();
            this.Enabled = clone.Enabled.Duplicate();
            this.PlotColor = clone.PlotColor.Duplicate();
            this.DeviceModelName = clone.DeviceModelName.Duplicate();
            this.AccessoryModelName = clone.AccessoryModelName.Duplicate();
            this.DevicePresence = clone.DevicePresence;
        }

        public string Name { get; }

        public IAttribute<string> Alias { get; }

        public IAttribute<bool> Enabled { get; }

        public IAttribute<string> PlotColor { get; }

        public IAttribute<string> DeviceModelName { get; }

        public IAttribute<string> AccessoryModelName { get; }

        public abstract IEnumAttribute<string> Source { get; protected set; }

        public abstract IEnumAttribute<string> ActiveFunction { get; protected set; }

        public DevicePresence DevicePresence { get; private set; }

        public string LatchedPreviousSource { get; private set; }

        public string LatchedCurrentSource { get; private set; }

        private bool SourceChangeLatched { get; set; }

        protected abstract Predicate<string> ShouldConsiderSource { get; }

        protected abstract bool PreventRenamesWhenPidsAreDifferent { get; }

        protected abstract bool UpdateSourceDropDownOnForceRename { get; }

        protected abstract bool AllowAutomaticSourceSwitchWhenSourceUnsupported { get; }

        public void UpdateDevicePresence(DevicePresence devicePresence) => this.DevicePresence = devicePresence;

        public void LatchSourceChange(string previousSource, string currentSource)
        {
            if (previousSource == currentSource)
            {
                return;
            }

            this.LatchedPreviousSource = previousSource;
            this.LatchedCurrentSource = currentSource;
            this.SourceChangeLatched = true;
        }

        public bool IsSourceChangeLatched() => this.SourceChangeLatched;

        public void UnlatchSourceChange() => this.SourceChangeLatched = false;

        public abstract IEnumerable<IViewModelAttribute> CreateConfigurationPaneViewModelAttributes(IInstrument instrument);

        public abstract ISelectableItemViewModel CreateSelectableItemViewModel(IInstrument instrument);

        public abstract ITableRowViewModel CreateTableRowViewModel(IInstrument instrument);

        public abstract IEnumerable<IAttribute> GetChannelAttributesCausingLayoutChange();

        public abstract IAttribute GetGroupByAttributeForTable();

        public abstract IChannel Duplicate(IChannelCollection channelCollection);

        public void ExchangeConfiguration(IConfigurationLexicon lexicon, JContainer container, bool export)
        {
            lexicon.ExchangeConfiguration(container, "Alias", this.Alias, export);
            lexicon.ExchangeConfiguration(container, "Source", this.Source, export);
            lexicon.ExchangeConfiguration(container, "Enabled", this.Enabled, export);
            this.ExchangeHardwareChannelConfiguration(lexicon, container, export);
        }

        void IDeviceDiscoveryObserver.OnDiscoveredChannelsChanged() => this.OnDiscoveredChannelsChanged();

        protected bool CanApplyAlias(string alias) => this.nameValidator.IsValidName(alias)
            && !this.channelCollection.Channels.Any(channel => channel != this && channel.Alias.CurrentValue == alias);

        protected virtual void OnDiscoveredChannelsChanged()
        {
        }

        protected abstract void ExchangeHardwareChannelConfiguration(IConfigurationLexicon lexicon, JContainer container, bool export);

        protected abstract IEnumerable<IAttribute> CollectSynchronizedHardwareChannelAttributes();
    }

    /// <summary>A channel on a device's source, configured through the given driver operations.</summary>
    public abstract class HardwareChannel<TDriverOperations, TDeviceCapabilities> : HardwareChannel
        where TDriverOperations : IDriverOperations
        where TDeviceCapabilities : IDeviceCapabilities
    {
        protected HardwareChannel(HardwareChannelConstructorParameters<TDeviceCapabilities> parameters)
            : base(parameters.Name, parameters.Alias, parameters.ChannelCollection, parameters.NameValidator, parameters.ProductIdentifier, parameters.DevicePresence)
        {
            this.DeviceCapabilities = parameters.DeviceCapabilities;
        }

        public IAttribute<string> Pinout { get; } = new ValueAttribute<string>(string.Empty);

        protected HardwareChannel(HardwareChannel<TDriverOperations, TDeviceCapabilities> clone, IChannelCollection channelCollection)
            : base(clone, channelCollection)
        {
            this.DeviceCapabilities = clone.DeviceCapabilities;
            this.Pinout = clone.Pinout.Duplicate();
        }

        protected TDeviceCapabilities DeviceCapabilities { get; }

        public void Configure(TDriverOperations driverOperations, IUpdateInformation updateInformation)
            => this.ConfigureChannel(driverOperations, null, updateInformation);

        protected abstract void ConfigureChannel(TDriverOperations driverOperations, SourceSearchNotificationHandler handler, IUpdateInformation updateInformation);

        protected abstract IEnumerable<string> GetSupportedSources();

        protected abstract IEnumerable<string> GetAvailableSources();

        protected IEnumerable<string> GetAvailableNonMissingSources() => this.GetSupportedSources();

        protected IEnumAttribute<string> CreateSourceAttribute(string source, UpdateBehavior updateBehavior)
            => new EnumAttribute<string>(this.GetSupportedSources().ToDictionary(s => s, s => s), source);

        protected void UpdateSourceAttribute() => this.UpdateSourceAttribute(this.AllowAutomaticSourceSwitchWhenSourceUnsupported, null);

        /// <summary>
        /// Refreshes the list of sources. A current source that is not in the list is kept, unless
        /// switching is allowed, when the first available one is taken and the handler told.
        /// </summary>
        protected void UpdateSourceAttribute(bool allowAutomaticSourceSwitch, SourceSearchNotificationHandler handler)
        {
            var sources = this.GetAvailableSources().ToList();
            var source = this.Source.CurrentValue;
            if (!sources.Contains(source) && allowAutomaticSourceSwitch && sources.Any())
            {
                source = sources[0];
                handler?.Invoke(source);
            }

            this.Source.UpdateSupportedEnumValuePairsAndValue(sources.ToDictionary(s => s, s => s), source);
        }

        protected void UpdatePinoutHelpSourceForChannelSource(string source) => this.Pinout.CurrentValue = source + " pinout";

        protected IEnumerable<IViewModelAttribute> CreateDocumentationGroupViewModelAttributes(IInstrument instrument, IGroupViewModelAttribute parent)
            => new[] { this.Pinout.CreateReadOnlyStringViewModelAttribute(instrument, parent, "Pinout") };
    }
}
