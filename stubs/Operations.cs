// Stand-in for the host framework: instrument operations, update information and the
// configuration lexicon that saves an instrument to JSON. Plain behaviour only; the host's own
// code is not rebuilt.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace NationalInstruments.InstrumentFramework
{
    /// <summary>What an update of the configuration is for.</summary>
    public interface IUpdateInformation
    {
        UpdateBehavior UpdateBehaviorFlags { get; }

        IEnumerable<IChannel> RemovedChannels { get; }
    }

    /// <summary>What an update of the configuration is for.</summary>
    public sealed class UpdateInformation : IUpdateInformation
    {
        public UpdateInformation(UpdateBehavior updateBehaviorFlags = UpdateBehavior.None, IEnumerable<IChannel> removedChannels = null)
        {
            this.UpdateBehaviorFlags = updateBehaviorFlags;
            this.RemovedChannels = removedChannels ?? Enumerable.Empty<IChannel>();
        }

        public UpdateBehavior UpdateBehaviorFlags { get; }

        public IEnumerable<IChannel> RemovedChannels { get; }
    }

    /// <summary>Where captured data is kept; this stand-in keeps none.</summary>
    public interface IDataStore
    {
    }

    /// <summary>The messages an instrument shows the user.</summary>
    public interface IInstrumentNotificationCollection : IEnumerable<string>
    {
        void Add(string message);
    }

    /// <summary>The messages an instrument shows the user.</summary>
    public sealed class InstrumentNotificationCollection : List<string>, IInstrumentNotificationCollection
    {
    }

    /// <summary>What the host asks of an instrument's operations.</summary>
    public interface IInstrumentOperations<TInstrumentMemento, TDriverOperations>
    {
        bool Validated { get; set; }

        void QueryConfiguration(TInstrumentMemento instrumentMemento);

        void UpdateConfiguration(TInstrumentMemento instrumentMemento, IUpdateInformation updateInformation);

        void Start(TInstrumentMemento instrumentMemento);

        bool ShouldClearConfiguration(IUpdateInformation updateInformation);
    }

    /// <summary>Operations that the host polls while the instrument runs.</summary>
    public interface IPollingInstrumentOperations<TInstrumentMemento, TDriverOperations> : IInstrumentOperations<TInstrumentMemento, TDriverOperations>
    {
        double GetPollInterval(TInstrumentMemento instrumentMemento);

        void Execute(TInstrumentMemento instrumentMemento);

        void Cancel();
    }

    /// <summary>Base of an instrument's operations.</summary>
    public abstract class BaseInstrumentOperations<TInstrumentMemento, TDriverOperations> : IInstrumentOperations<TInstrumentMemento, TDriverOperations>
        where TDriverOperations : IDriverOperations
    {
        protected BaseInstrumentOperations(IDriverFactory driverFactory, TDriverOperations driverOperations, IInstrumentNotificationCollection notificationCollection)
        {
            this.DriverOperations = driverOperations;
        }

        public bool Validated { get; set; }

        public abstract IDataStore DataStore { get; set; }

        protected TDriverOperations DriverOperations { get; }

        public abstract void QueryConfiguration(TInstrumentMemento instrumentMemento);

        public abstract void UpdateConfiguration(TInstrumentMemento instrumentMemento, IUpdateInformation updateInformation);

        public abstract void UpdateImmediateAttributes(TInstrumentMemento instrumentMemento, IEnumerable<IAttribute> changedImmediateDriverAttributes);

        public virtual void Start(TInstrumentMemento instrumentMemento) => this.DriverOperations.Start();

        public abstract bool ShouldClearConfiguration(IUpdateInformation updateInformation);
    }

    /// <summary>The queue of channels the host adds; nothing of it is used here.</summary>
    public interface IChannelQueueManager
    {
    }

    /// <summary>Names the settings of a saved document and exchanges them.</summary>
    public interface IConfigurationLexicon
    {
        string InstrumentCategory { get; }

        string Channels { get; }

        void ExchangeConfiguration(JContainer container, string key, IAttribute attribute, bool export);

        void ExchangeConfiguration<TChannel>(JContainer container, string key, IList<TChannel> channels, bool export, IChannelQueueManager channelQueueManager)
            where TChannel : IChannel;
    }

    /// <summary>Exchanges settings with JSON; enumerations are saved by name.</summary>
    public abstract class BaseConfigurationLexicon : IConfigurationLexicon
    {
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new StringEnumConverter() } });

        public abstract string InstrumentCategory { get; }

        public string Channels => "Channels";

        public void ExchangeConfiguration(JContainer container, string key, IAttribute attribute, bool export)
        {
            if (export)
            {
                container[key] = JToken.FromObject(attribute.Value, Serializer);
            }
            else if (container[key] != null)
            {
                attribute.Value = container[key].ToObject(attribute.ValueType, Serializer);
            }
        }

        public void ExchangeConfiguration<TChannel>(JContainer container, string key, IList<TChannel> channels, bool export, IChannelQueueManager channelQueueManager)
            where TChannel : IChannel
        {
            if (export)
            {
                var entries = new JArray();
                foreach (var channel in channels)
                {
                    var entry = new JObject();
                    channel.ExchangeConfiguration(this, entry, true);
                    entries.Add(entry);
                }

                container[key] = entries;
                return;
            }

            var saved = (JArray)container[key];
            for (var i = 0; i < channels.Count && i < saved.Count; i++)
            {
                channels[i].ExchangeConfiguration(this, (JContainer)saved[i], false);
            }
        }
    }
}
