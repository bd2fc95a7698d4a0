/*
 * Counter-output instrument plugin. It declares what the instrument does not support: recording,
 * capture, multiple channels, saving run state and exporting configuration files. It starts on
 * demand. It supplies the memento, operations, run-mode information and configuration lexicon to
 * its base class. Its main runtime step, OnNotifyUpdateConfiguration, moves latched channel source
 * changes into the device list and then fails if any channel's device is missing.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using NationalInstruments.Composition;
using NationalInstruments.Common.Utilities;
using NationalInstruments.MathUtilities;
using NationalInstruments.PullModel;
using NationalInstruments.Shell;
using NationalInstruments.Windows.Automation;
using NationalInstruments.InstrumentFramework.CounterOutput.Resources;
using NationalInstruments.InstrumentFramework.Document;
using NationalInstruments.InstrumentFramework.Plugin;
using NationalInstruments.Logging;
using NationalInstruments.InstrumentFramework.Converters;

namespace NationalInstruments.InstrumentFramework.CounterOutput.Internal
{
    /// <summary>
    /// Registers the instrument for composition and ties it to the model file's type name,
    /// extension, driver assembly and latest schema version.
    /// </summary>
    [Export("NationalInstruments.InstrumentFramework.Plugin.IInstrument", typeof(IInstrument))]
    [InstrumentModel(TypeName = ModelConfigurationFile.TypeName,
                     FileExtension = ModelConfigurationFile.FileExtension,
                     Description = ModelConfigurationFile.Description)]
    [InstrumentModelDocumentType(Kind = ModelConfigurationFile.Kind, FileExtensions = new[] { ModelConfigurationFile.FileExtension })]
    [UseUserInterfaceCulture]
    [ModelDriver(ModelConfigurationFile.DriverApiAssemblyName)]
    [InstrumentModelMigration(LatestSchemaVersion = ModelConfigurationFile.LatestSchemaVersion)]
    internal sealed class Instrument : BaseInstrument<InstrumentMemento, IDriverOperations, IDeviceCapabilities>
    {
        public Instrument(InstrumentConstructorParameters parameters) : base(parameters)
        {
        }

        #region IInstrument Required Implementation

        public override bool SupportsRecording => false;
        public override bool CanRecord => false;
        public override bool CanCapture => false;
        public override bool SupportsMultipleChannels => false;
        // The target selector is shown only while that feature toggle is on.
        public override bool ShowTargetSelector => Features.UseSystemDesignerDesignDevicesInPanels.IsToggled;
        public override ViewType SupportedViewTypes => ViewType.Default | ViewType.ConfigurationPane;
        public override bool SupportsSavingRunState => false;
        public override StartupBehavior StartupBehavior => StartupBehavior.OnDemand;
        public override bool SupportsExportConfigurationFile => false;
        // Hardware changes update attributes before NotifyUpdateConfiguration, the same behaviour
        // each Channel gives its Source attribute.
        public override UpdateBehavior HardwareChangeUpdateBehavior => UpdateBehavior.UpdateAttributeBeforeNotifyUpdateConfiguration;

        public override IInstrumentViewModel CreateInstrumentViewModel(ICompositionHost host) => new InstrumentViewModel(this, host);

        public override IEnumerable<IAttributeSourceManager> CreateAttributeSourceManagersForInstruments() => Enumerable.Empty<IAttributeSourceManager>();

        // Latched sources are synchronized from the driver first. Each latched change then updates
        // the device list from its previous to its current source and is unlatched, so it is
        // applied once. The missing-channel check runs last, after all device-list updates.
        public override void OnNotifyUpdateConfiguration()
        {
            SynchronizeLatchedSourcesFromDriverToModel();
            foreach (var channel in Memento.HardwareChannels)
            {
                if (channel.IsSourceChangeLatched())
                {
                    UpdateDeviceListForSourceChange(channel.LatchedPreviousSource, channel.LatchedCurrentSource);
                    channel.UnlatchSourceChange();
                }
            }
            Memento.ThrowIfAnyChannelsAreMissing();
        }

        #endregion

        #region Support Methods
        // Device list entries are removed only when no channel still references them.
        protected override bool RemoveDeviceListInformationOnlyIfNotReferenced => true;
        // One channel is added by default.
        protected override int DefaultNumberOfChannelsToAdd => 1;

        protected override IRunModeInformation CreateRunModeInformation() => new RunModeInformation();

        protected override InstrumentMemento CreateInstrumentMemento(IDeviceManager deviceManager,
                                                                     IChannelQueueManager channelQueueManager,
                                                                     IDriverAttributeFactory driverAttributeFactory)
        {
            // The memento gets its own name validator from the driver factory, along with the
            // logger.
            return new InstrumentMemento(deviceManager, channelQueueManager, driverAttributeFactory, DriverFactory.CreateNameValidator(), Logger);
        }

        protected override IInstrumentOperations<InstrumentMemento, IDriverOperations> CreateInstrumentOperations(IDriverFactory driverFactory,
                                                                                                                  IDriverOperations driverOperations,
                                                                                                                  IInstrumentNotificationCollection notificationCollection)
        {
            return new InstrumentOperations(driverFactory, driverOperations, notificationCollection);
        }

        protected override IConfigurationLexicon CreateConfigurationLexicon() => new ConfigurationLexicon();

        // Never supplies a custom error strategy; it always returns false with a null strategy.
        protected override bool TryGetCustomInstrumentErrorStrategy(Exception e, out IInstrumentErrorStrategy errorStrategy)
        {
            errorStrategy = null;
            return false;
        }

        // No default function, no default device and no custom exception translator are provided.
        protected override string GetDefaultFunctionForDevice(NationalInstruments.InstrumentFramework.IDeviceCapabilities deviceCapabilities) => string.Empty;

        protected override IDeviceInformation GetDefaultDevice(IDeviceManager deviceManager) => null;

        protected override IExceptionTranslator GetCustomExceptionTranslator() => null;

        #endregion
    }
}
