using NationalInstruments.Composition;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.CounterOutput.Internal
{
    /// <summary>
    /// Drives the instrument by polling the driver. Reading runs only after validation and reads
    /// each channel from the driver. Writing configures each channel, records any source change,
    /// stores the written values as previous ones, then fails if a channel's device is missing;
    /// Start makes the same check first. Each poll asks the driver for status and Cancel aborts it.
    /// No data store is offered.
    /// </summary>
    internal sealed class InstrumentOperations : BaseInstrumentOperations<InstrumentMemento, IDriverOperations>, IPollingInstrumentOperations<InstrumentMemento, IDriverOperations>
    {
        public InstrumentOperations(
            IDriverFactory driverFactory,
            IDriverOperations driverOperations,
            IInstrumentNotificationCollection notificationCollection
            ) : base(
            driverFactory,
            driverOperations,
            notificationCollection
            )
        {
        }

        public override IDataStore DataStore
        {
            // Any read or write of the data store throws, so callers must not use it.
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public double GetPollInterval(InstrumentMemento instrumentMemento)
        {
            // A fixed interval, whatever the memento holds.
            return 250.0;
        }

        public override void QueryConfiguration(InstrumentMemento instrumentMemento)
        {
            // Before validation the driver is not read and channels keep their values.
            if (!this.Validated)
            {
                return;
            }

            foreach (var channel in instrumentMemento.Channels)
            {
                var typedChannel = (Channel)channel;
                typedChannel.Query(this.DriverOperations);
            }
        }

        public override void UpdateConfiguration(InstrumentMemento instrumentMemento, IUpdateInformation updateInformation)
        {
            foreach (var channel in instrumentMemento.Channels)
            {
                var typedChannel = (Channel)channel;
                typedChannel.Configure(this.DriverOperations, updateInformation);
                // Compares the source before and after this update, so it must run before
                // UpdatePreviousValues; run after it, both values would be equal.
                typedChannel.LatchSourceChange(typedChannel.PreviousSource.CurrentValue, typedChannel.Source.CurrentValue);
                typedChannel.UpdatePreviousValues();
            }

            // Checked after the loop, so channels with a present device are still written before
            // this throws.
            InstrumentMementoUtility.ThrowIfAnyChannelsAreMissing(instrumentMemento);
        }

        public override void UpdateImmediateAttributes(InstrumentMemento instrumentMemento, IEnumerable<IAttribute> changedImmediateDriverAttributes)
        {
        }

        public override void Start(InstrumentMemento instrumentMemento)
        {
            InstrumentMementoUtility.ThrowIfAnyChannelsAreMissing(instrumentMemento);
            base.Start(instrumentMemento);
        }

        public void Execute(InstrumentMemento instrumentMemento)
        {
            // The driver's status query updates all channels on each poll.
            this.DriverOperations.Status();
        }

        public void Cancel()
        {
            this.DriverOperations.Abort();
        }

        public override bool ShouldClearConfiguration(IUpdateInformation updateInformation)
        {
            // For example, an update that only adds channels and only updates device presence
            // returns false.
            var hasRemovedChannels = updateInformation.RemovedChannels.Any();
            var hasReconfiguredChannels = updateInformation.UpdateBehaviorFlags.HasFlag(UpdateBehavior.Reconfigure);

            return hasRemovedChannels || hasReconfiguredChannels;
        }
    }
}
