/*
 * Models one counter-output pulse channel: its counter source, output terminal, frequency, duty
 * cycle, initial delay and idle state are each held as an attribute built in the constructor.
 * ConfigureChannel checks the terminal list, source and frequency range against the device
 * capabilities for the current source, then sends the values to the driver through ConfigurePulse.
 * Query reads them back through QueryPulse and refreshes the read-only DisplayValue, which mirrors
 * the frequency. PreviousSource keeps a copy of the source so ConfigureChannel can spot a source
 * change and check device presence again. The other methods build pane, table and list view models
 * and exchange the pulse settings with a configuration container.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using NationalInstruments.Controls;
using NationalInstruments.InstrumentFramework.CounterOutput.Resources;

namespace NationalInstruments.InstrumentFramework.CounterOutput.Internal
{
    /// <summary>
    /// Exported as the channel type for the counter-output model kind; members here use Source,
    /// Terminal and the pulse attributes without null checks, so both constructors must set every
    /// one of them.
    /// </summary>
    [Export(typeof(IChannel))]
    [InstrumentModelType(ModelChannelKind.CounterOutput)]
    [DataTableCompatibilityProvider(TypeName = DataTableModelTypes.Counters)]
    internal sealed class Channel : HardwareChannel<IDriverOperations, IDeviceCapabilities>
    {
        /// <summary>
        /// Terminal key meaning the device chooses the terminal; TerminalSource treats every other
        /// key as user specified, and UpdateTerminalAttribute falls back to this key when the
        /// current terminal name is not offered for the source.
        /// </summary>
        private const string DefaultTerminalString = "Default";
        /// <summary>
        /// Hertz units shared by Frequency's creation and range updates; GetDisplayValue returns
        /// Duplicate() of it rather than the field itself.
        /// </summary>
        private readonly IUnits frequencyUnitsConstant = UnitsFactory.CreateMetricUnits(Units.Hertz);
        /// <summary>
        /// Frequency floor of 0.001 Hz, kept by UpdateFrequencyAttribute even though it replaces
        /// the maximum with the device's range.
        /// </summary>
        private readonly double frequencyMinimumConstant = 0.001;
        /// <summary>
        /// Seconds units for InitialDelay.
        /// </summary>
        private readonly IUnits initialDelayUnitsConstant = UnitsFactory.CreateMetricUnits(Units.Seconds);

        /// <summary>
        /// Order matters: Source is created and resolved by UpdateSourceAttribute before
        /// PreviousSource copies it, so both start equal, and Terminal must follow Source because
        /// CreateTerminalAttribute reads SupportedTerminals, which uses Source.CurrentValue.
        /// </summary>
        public Channel(HardwareChannelConstructorParameters<IDeviceCapabilities> parameters) : base(parameters)
        {
            Source = CreateSourceAttribute(parameters.Source, UpdateBehavior.UpdateAttributeBeforeNotifyUpdateConfiguration);
            UpdateSourceAttribute();
            // Starting equal to Source means the first ConfigureChannel sees a source change only
            // if Source was altered after construction.
            PreviousSource = Source.Duplicate();
            Terminal = CreateTerminalAttribute();
            Frequency = CreateFrequencyValueAttribute();
            DutyCycle = CreateDutyCycleValueAttribute();
            InitialDelay = CreateInitialOffsetValueAttribute();
            IdleState = CreateIdleStateValueAttribute();
            DisplayValue = CreateDisplayValueAttribute(Units.Hertz);
        }

        /// <summary>
        /// Copies every attribute, PreviousSource included, so the clone compares Source against
        /// PreviousSource with the same result as the original.
        /// </summary>
        public Channel(Channel clone, IChannelCollection channelCollection) : base(clone, channelCollection)
        {
            Source = clone.Source.Duplicate();
            PreviousSource = clone.PreviousSource.Duplicate();
            Terminal = clone.Terminal.Duplicate();
            Frequency = clone.Frequency.Duplicate();
            DutyCycle = clone.DutyCycle.Duplicate();
            InitialDelay = clone.InitialDelay.Duplicate();
            IdleState = clone.IdleState.Duplicate();
            DisplayValue = clone.DisplayValue.Duplicate();
        }

        /// <summary>
        /// Hertz value with minimum 0.001 and default 10000; the maximum starts at positive
        /// infinity until UpdateFrequencyAttribute applies the device range.
        /// </summary>
        public IDoubleAttribute Frequency { get; }

        /// <summary>
        /// Percentage from 0.1 to 99.9, default 50.
        /// </summary>
        public IDoubleAttribute DutyCycle { get; }

        /// <summary>
        /// Seconds from 0 to double.MaxValue, default 0.
        /// </summary>
        public IDoubleAttribute InitialDelay { get; }

        /// <summary>
        /// High or Low, default Low.
        /// </summary>
        public IEnumAttribute<IdleState> IdleState { get; }

        /// <summary>
        /// Read-only; NaN until Query copies the frequency and its range into it.
        /// </summary>
        public IDoubleAttribute DisplayValue { get; }

        /// <summary>
        /// Keys are DefaultTerminalString plus the terminal keys that the device capabilities
        /// report for the current source.
        /// </summary>
        public IEnumAttribute<string> Terminal { get; }

        public override IEnumAttribute<string> Source { get; protected set; }

        public override IEnumAttribute<string> ActiveFunction { get; protected set; }

        /// <summary>
        /// Snapshot of Source written by UpdatePreviousValues and compared in ConfigureChannel to
        /// detect a change of counter.
        /// </summary>
        internal IEnumAttribute<string> PreviousSource { get; }

        /// <summary>
        /// False while Source is still null during construction; otherwise a source matches only
        /// when it equals the current value.
        /// </summary>
        protected override Predicate<string> ShouldConsiderSource => source => Source != null && Source.CurrentValue.Equals(source);

        protected override bool PreventRenamesWhenPidsAreDifferent => false;

        protected override bool UpdateSourceDropDownOnForceRename => true;

        protected override bool AllowAutomaticSourceSwitchWhenSourceUnsupported => false;

        /// <summary>
        /// Looked up again on every read, so the result follows Source.CurrentValue.
        /// </summary>
        private IReadOnlyDictionary<string, string> SupportedTerminals => DeviceCapabilities.TerminalsForSource(Source.CurrentValue);

        /// <summary>
        /// For example, a key of "Default" gives TerminalSource.Default; any other key, such as a
        /// named terminal, gives UserSpecified.
        /// </summary>
        private TerminalSource TerminalSource => Terminal.CurrentValue.Equals(DefaultTerminalString) ? TerminalSource.Default : TerminalSource.UserSpecified;

        /// <summary>
        /// Hides the base property under the same name, so calls in this class resolve to this
        /// member.
        /// </summary>
        private IDeviceCapabilities DeviceCapabilities => base.DeviceCapabilities;

        /// <summary>
        /// Does nothing when the device is missing. A disabled channel only has Enabled written, so
        /// its other attributes and DisplayValue keep their last values.
        /// </summary>
        public void Query(IDriverOperations driverOperations)
        {
            if (DevicePresence == DevicePresence.Missing)
                return;

            var alias = Alias.CurrentValue;
            driverOperations.QueryPulse(alias,
                                        out var enabled,
                                        out var source,
                                        out var terminal,
                                        out var frequency,
                                        out var dutyCycle,
                                        out var initialDelay,
                                        out var idleState);
            Enabled.CurrentValue = enabled;
            if (enabled == false)
                return;
            // A Default choice is kept instead of being replaced by the terminal name the driver
            // reports.
            if (TerminalSource == TerminalSource.UserSpecified)
                Terminal.CurrentValue = terminal;
            Source.CurrentValue = source;
            Frequency.CurrentValue = frequency;
            DutyCycle.CurrentValue = dutyCycle;
            InitialDelay.CurrentValue = initialDelay;
            IdleState.CurrentValue = idleState;
            // Must follow the Frequency write, because GetDisplayValue reads the value just
            // queried.
            GetDisplayValue(out var value, out var minimum, out var maximum, out var units);
            DisplayValue.UpdateRangeAndValue(value, minimum, maximum, units);
            DisplayValue.MarkAvailable();
        }

        /// <summary>
        /// The Default group is always built. The pulse and documentation groups are added only
        /// when the device is present, so a missing device shows only name, counter, terminal and
        /// model names.
        /// </summary>
        public override IEnumerable<IViewModelAttribute> CreateConfigurationPaneViewModelAttributes(IInstrument instrument)
        {
            var viewModelAttributes = new List<IViewModelAttribute>();

            var defaultGroup = ViewModelAttributeFactory.CreateGroupViewModelAttribute(NationalInstruments.InstrumentFramework.Resources.Strings.Default,
                                                                                       true,
                                                                                       helpSource: new HelpSource("CounterOutput.Channel.DefaultGroup"));
            defaultGroup.Children = CreateDefaultGroupViewModelAttributes(instrument, defaultGroup);
            viewModelAttributes.Add(defaultGroup);

            if (DevicePresence == DevicePresence.Missing)
                return viewModelAttributes;

            var pulseGroup = ViewModelAttributeFactory.CreateGroupViewModelAttribute(Strings.Pulse,
                                                                                     helpSource: new HelpSource("CounterOutput.Channel.PulseGroup"));
            pulseGroup.Children = CreatePulseGroupViewModelAttributes(instrument, pulseGroup);
            viewModelAttributes.Add(pulseGroup);

            var documentationGroup = ViewModelAttributeFactory.CreateGroupViewModelAttribute(NationalInstruments.InstrumentFramework.Resources.Strings.Documentation,
                                                                                             false,
                                                                                             true,
                                                                                             helpSource: new HelpSource("CounterOutput.Channel.DocumentationGroup"));
            documentationGroup.Children = CreateDocumentationGroupViewModelAttributes(instrument, documentationGroup);
            viewModelAttributes.Add(documentationGroup);

            return viewModelAttributes;
        }

        /// <summary>
        /// List item with read-only name, display value, counter and plot colour; the fourth slot
        /// is passed as null.
        /// </summary>
        public override ISelectableItemViewModel CreateSelectableItemViewModel(IInstrument instrument)
        {
            var name = Alias.CreateReadOnlyStringViewModelAttribute(instrument);
            var displayValue = DisplayValue.CreateReadOnlyDoubleViewModelAttribute(instrument);
            var counter = Source.CreateReadOnlyEnumViewModelAttribute(instrument);
            var color = PlotColor.CreateReadOnlyStringViewModelAttribute(instrument, null, NationalInstruments.InstrumentFramework.Resources.Strings.Color);
            return SelectableItemViewModelFactory.CreateSelectableItemViewModel(this, name, displayValue, null, counter, color);
        }

        /// <summary>
        /// Table row whose name is checked by CanApplyAlias. Name and counter are opted out of
        /// multiselect, and the display value updates live.
        /// </summary>
        public override ITableRowViewModel CreateTableRowViewModel(IInstrument instrument)
        {
            var name = Alias.CreateStringViewModelAttribute(instrument, null, NationalInstruments.InstrumentFramework.Resources.Strings.Name,
                                                            CanApplyAlias);
            name.ParticipatesInMultiselect = false;
            var displayValue = DisplayValue.CreateReadOnlyDoubleViewModelAttribute(instrument);
            displayValue.LiveUpdate = true;
            var counter = Source.CreateEnumViewModelAttribute(instrument, null, NationalInstruments.InstrumentFramework.Resources.Strings.Counter);
            counter.ParticipatesInMultiselect = false;

            return new TableRowViewModel(this, name, displayValue, counter, CreateTableViewModelAttributes(instrument));
        }

        /// <summary>
        /// Source is the only attribute listed here as causing a layout change.
        /// </summary>
        public override IEnumerable<IAttribute> GetChannelAttributesCausingLayoutChange()
        {
            return new List<IAttribute>
            {
                Source
            };
        }

        /// <summary>
        /// The table has no group-by attribute for this channel.
        /// </summary>
        public override IAttribute GetGroupByAttributeForTable() => null;

        /// <summary>
        /// Takes value and range from Frequency. For example, a frequency of 10000 with range 0.001
        /// to 1e6 gives value 10000, minimum 0.001 and maximum 1e6 in hertz.
        /// </summary>
        public void GetDisplayValue(out double value, out double minimum, out double maximum, out IUnits units)
        {
            value = Frequency.CurrentValue;
            minimum = Frequency.Minimum;
            maximum = Frequency.Maximum;
            units = frequencyUnitsConstant.Duplicate();
        }

        /// <summary>
        /// Uses the clone constructor, so every attribute is duplicated for the new collection.
        /// </summary>
        public override IChannel Duplicate(IChannelCollection channelCollection)
        {
            return new Channel(this, channelCollection);
        }

        /// <summary>
        /// Copies both the allowed pairs and the current value, so PreviousSource can hold any
        /// value Source can. Until Source changes again, ConfigureChannel sees no source change.
        /// </summary>
        public void UpdatePreviousValues()
        {
            PreviousSource.UpdateSupportedEnumValueInformationPairsAndValue(Source.SupportedEnumValueInformationPairs, Source.CurrentValue);
        }

        /// <summary>
        /// Whenever the set of discovered channels changes, the PreviousSource snapshot is brought
        /// up to date.
        /// </summary>
        protected override void OnDiscoveredChannelsChanged()
        {
            UpdatePreviousValues();
        }

        /// <summary>
        /// With the composite capabilities, this list holds only sources the device manager reports
        /// as available.
        /// </summary>
        protected override IEnumerable<string> GetSupportedSources()
        {
            return DeviceCapabilities.Sources;
        }

        /// <summary>
        /// Order matters. A changed source first gets its device presence looked up and is resolved
        /// again. Terminals are then rebuilt for the source, which is resolved once more. A missing
        /// device stops here without calling the driver. The frequency range is updated before
        /// Frequency is read. PreviousSource is not updated here.
        /// </summary>
        protected override void ConfigureChannel(IDriverOperations driverOperations, SourceSearchNotificationHandler handler, IUpdateInformation updateInformation)
        {
            // String inequality in C# compares contents, so only a real change of counter name
            // triggers the device lookup.
            if (Source.CurrentValue != PreviousSource.CurrentValue)
            {
                var deviceInformation = driverOperations.DeviceManager.GetDeviceInformationForSource(Source.CurrentValue);
                UpdateDevicePresence(deviceInformation.DevicePresence);
                UpdateSourceAttribute(AllowAutomaticSourceSwitchWhenSourceUnsupported, handler);
            }

            UpdateTerminalAttribute();
            UpdateSourceAttribute(AllowAutomaticSourceSwitchWhenSourceUnsupported, handler);
            if (DevicePresence == DevicePresence.Missing)
                return;
            // Applies the first device range's maximum for the current source before the frequency
            // is read for the driver.
            UpdateFrequencyAttribute();
            var alias = Alias.CurrentValue;
            var counter = Source.CurrentValue;
            var terminalSource = TerminalSource;
            var terminal = Terminal.CurrentValue;
            var enabled = Enabled.CurrentValue;
            var frequency = Frequency.CurrentValue;
            var dutyCycle = DutyCycle.CurrentValue;
            var initialDelay = InitialDelay.CurrentValue;
            var idleState = IdleState.CurrentValue;
            // Pinout help is pointed at the counter being configured before the driver call.
            UpdatePinoutHelpSourceForChannelSource(counter);
            // Locals above are read after all attribute updates, so the driver receives the values
            // as they stand at this point.
            driverOperations.ConfigurePulse(alias, enabled, counter, terminalSource, terminal, frequency, dutyCycle, initialDelay, idleState, updateInformation);
        }

        /// <summary>
        /// The pulse settings, display value and terminal are synchronized; Source and
        /// PreviousSource are not in this list.
        /// </summary>
        protected override IEnumerable<IAttribute> CollectSynchronizedHardwareChannelAttributes()
        {
            return new List<IAttribute>
            {
                Frequency,
                DutyCycle,
                InitialDelay,
                IdleState,
                DisplayValue,
                Terminal
            };
        }

        /// <summary>
        /// Terminals are rebuilt first so the exchanged Terminal value matches the current source.
        /// The cast requires a ConfigurationLexicon and throws InvalidCastException for any other
        /// lexicon type.
        /// </summary>
        protected override void ExchangeHardwareChannelConfiguration(IConfigurationLexicon lexicon, JContainer container, bool export)
        {
            UpdateTerminalAttribute();
            var configurationLexicon = (ConfigurationLexicon)lexicon;
            lexicon.ExchangeConfiguration(container, configurationLexicon.Terminal, Terminal, export);
            lexicon.ExchangeConfiguration(container, configurationLexicon.Frequency, Frequency, export);
            // InitialDelay is stored under the lexicon's Offset entry.
            lexicon.ExchangeConfiguration(container, configurationLexicon.Offset, InitialDelay, export);
            lexicon.ExchangeConfiguration(container, configurationLexicon.DutyCycle, DutyCycle, export);
            lexicon.ExchangeConfiguration(container, configurationLexicon.IdleState, IdleState, export);
        }

        /// <summary>
        /// Sources whose device is missing are left out of the offered sources.
        /// </summary>
        protected override IEnumerable<string> GetAvailableSources() => GetAvailableNonMissingSources();

        /// <summary>
        /// Returns name, counter and terminal as editable entries kept out of multiselect, then
        /// read-only device and accessory model names, in that order.
        /// </summary>
        private IEnumerable<IViewModelAttribute> CreateDefaultGroupViewModelAttributes(IInstrument instrument, IGroupViewModelAttribute parent)
        {
            var name = Alias.CreateStringViewModelAttribute(instrument, parent, NationalInstruments.InstrumentFramework.Resources.Strings.Name,
                                                            CanApplyAlias);
            name.ParticipatesInMultiselect = false;
            var counter = Source.CreateEnumViewModelAttribute(instrument, parent, NationalInstruments.InstrumentFramework.Resources.Strings.Counter);
            counter.ParticipatesInMultiselect = false;
            var terminal = Terminal.CreateEnumViewModelAttribute(instrument, parent, NationalInstruments.InstrumentFramework.Resources.Strings.Terminal);
            terminal.ParticipatesInMultiselect = false;

            var deviceModelName = DeviceModelName.CreateReadOnlyStringViewModelAttribute(instrument, parent,
                                                                                         NationalInstruments.InstrumentFramework.Resources.Strings.DeviceModelName);
            var accessoryModelName = AccessoryModelName.CreateReadOnlyStringViewModelAttribute(instrument, parent,
                                                                                               NationalInstruments.InstrumentFramework.Resources.Strings.AccessoryModelName);
            return new List<IViewModelAttribute>
            {
                name,
                counter,
                terminal,
                deviceModelName,
                accessoryModelName
            };
        }

        /// <summary>
        /// Frequency accepts arrow keys, button clicks, scroll wheel and typed text; duty cycle and
        /// initial delay accept only typed text.
        /// </summary>
        private IEnumerable<IViewModelAttribute> CreatePulseGroupViewModelAttributes(IInstrument instrument, IGroupViewModelAttribute parent)
        {
            return new List<IViewModelAttribute>
            {
                Frequency.CreateDoubleViewModelAttribute(instrument, parent, Strings.Frequency,
                                                         NumericTextBoxInteractionModes.ArrowKeys |
                                                         NumericTextBoxInteractionModes.ButtonClicks |
                                                         NumericTextBoxInteractionModes.ScrollWheel |
                                                         NumericTextBoxInteractionModes.TextInput),
                DutyCycle.CreateDoubleViewModelAttribute(instrument, parent, Strings.DutyCycle,
                                                         NumericTextBoxInteractionModes.TextInput),
                InitialDelay.CreateDoubleViewModelAttribute(instrument, parent, Strings.InitialDelay,
                                                            NumericTextBoxInteractionModes.TextInput),
                IdleState.CreateEnumViewModelAttribute(instrument, parent, Strings.IdleState)
            };
        }

        /// <summary>
        /// Same groups as the pane without documentation, keeping only children whose ShowInTable
        /// is set; a missing device yields only the Default group.
        /// </summary>
        private IEnumerable<IViewModelAttribute> CreateTableViewModelAttributes(IInstrument instrument)
        {
            var viewModelAttributes = new List<IViewModelAttribute>();

            var defaultGroup = ViewModelAttributeFactory.CreateGroupViewModelAttribute(NationalInstruments.InstrumentFramework.Resources.Strings.Default,
                                                                                       true,
                                                                                       helpSource: new HelpSource("CounterOutput.Channel.DefaultGroup"));
            defaultGroup.Children = CreateDefaultGroupViewModelAttributes(instrument, defaultGroup).Where(a => a.ShowInTable);
            viewModelAttributes.Add(defaultGroup);

            if (DevicePresence == DevicePresence.Missing)
                return viewModelAttributes;

            var pulseGroup = ViewModelAttributeFactory.CreateGroupViewModelAttribute(Strings.Pulse,
                                                                                     helpSource: new HelpSource("CounterOutput.Channel.PulseGroup"));
            pulseGroup.Children = CreatePulseGroupViewModelAttributes(instrument, pulseGroup).Where(a => a.ShowInTable);
            viewModelAttributes.Add(pulseGroup);

            return viewModelAttributes;
        }

        /// <summary>
        /// The map starts with DefaultTerminalString, followed by the terminals for the current
        /// source, and the initial value is Default. The attribute is read-only in monitor mode.
        /// </summary>
        private IEnumAttribute<string> CreateTerminalAttribute()
        {
            var defaultStrings = new Dictionary<string, string> { { DefaultTerminalString, Strings.Default } };
            var terminalStrings = SupportedTerminals
                                  .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            defaultStrings.AddRange(terminalStrings);
            return AttributeFactory.CreateEnumAttribute(AttributeAccessBehavior.MonitorModeReadOnly,
                                                        UpdateBehavior.UpdateOnDriverRunStateTransition,
                                                        new HelpSource("CounterOutput.Channel.TerminalValue"),
                                                        defaultStrings,
                                                        DefaultTerminalString);
        }

        /// <summary>
        /// Leaves Terminal untouched when the source offers no terminals, for example when Source
        /// is null. Otherwise it relabels Default with the device default's name and keeps the
        /// current choice only if its text matches a terminal name.
        /// </summary>
        private void UpdateTerminalAttribute()
        {
            var supportedTerminals = SupportedTerminals;
            if (!supportedTerminals.Any())
                return;
            var defaultTerminal = DeviceCapabilities.DefaultTerminal(Source.CurrentValue);
            // For a default terminal whose name is "X", the label becomes the Default string
            // followed by " (X)". The indexer throws KeyNotFoundException if the default terminal
            // key is not in the map.
            var defaultTerminalAsString = $"{Strings.Default} ({supportedTerminals[defaultTerminal]})";
            var defaultStrings = new Dictionary<string, string> { { DefaultTerminalString, defaultTerminalAsString } };
            var terminalStrings = supportedTerminals
                                  .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            defaultStrings.AddRange(terminalStrings);
            var currentValue = Terminal.CurrentValueAsString;
            // FirstOrDefault on the dictionary returns an empty pair with a null Key when nothing
            // matches, which triggers the Default fallback. For example, a terminal name absent
            // from a new counter's list resets the choice to Default.
            var valueToUse = supportedTerminals.FirstOrDefault(pair => pair.Value.Equals(currentValue)).Key ?? DefaultTerminalString;
            Terminal.UpdateSupportedEnumValuePairsAndValue(defaultStrings, valueToUse);
        }

        /// <summary>
        /// Created unbounded above with default 10000 Hz; UpdateFrequencyAttribute later narrows
        /// the maximum.
        /// </summary>
        private IDoubleAttribute CreateFrequencyValueAttribute()
        {
            return AttributeFactory.CreateDoubleCoercibleAttribute(AttributeAccessBehavior.AlwaysReadWrite,
                                                                   UpdateBehavior.UpdateOnDriverRunStateTransition,
                                                                   new HelpSource("CounterOutput.Channel.FrequencyValue"),
                                                                   frequencyUnitsConstant,
                                                                   frequencyMinimumConstant,
                                                                   double.PositiveInfinity,
                                                                   10000);
        }

        /// <summary>
        /// Uses only the first reported range. With no ranges, a 1 to 1 Hz range is used, so the
        /// frequency range becomes 0.001 to 1 Hz. The minimum stays 0.001 whatever the device range
        /// says.
        /// </summary>
        private void UpdateFrequencyAttribute()
        {
            var range = DeviceCapabilities.RangesForSource(Source.CurrentValue).FirstOrDefault()
                        ?? RangeFactory.CreateDoubleRange(1, 1, UnitsFactory.CreateMetricUnits(Units.Hertz), string.Empty);
            Frequency.UpdateRangeAndValue(Frequency.CurrentValue, frequencyMinimumConstant, range.Maximum, frequencyUnitsConstant);
        }

        private IDoubleAttribute CreateDutyCycleValueAttribute()
        {
            // Shown as a percentage with five significant digits.
            var formatter = NumericValueFormatterFactory.CreateSignificantDigitsDoubleValueFormatter(UnitsFactory.CreateMetricUnits(Units.Percentage), 5);
            return AttributeFactory.CreateDoubleCoercibleAttribute(AttributeAccessBehavior.AlwaysReadWrite,
                                                                   UpdateBehavior.UpdateOnDriverRunStateTransition,
                                                                   new HelpSource("CounterOutput.Channel.DutyCycleValue"),
                                                                   0.1,
                                                                   99.9,
                                                                   50, formatter);
        }

        /// <summary>
        /// Backs InitialDelay, which the configuration exchange names Offset.
        /// </summary>
        private IDoubleAttribute CreateInitialOffsetValueAttribute()
        {
            return AttributeFactory.CreateDoubleCoercibleAttribute(AttributeAccessBehavior.AlwaysReadWrite,
                                                                   UpdateBehavior.UpdateOnDriverRunStateTransition,
                                                                   new HelpSource("CounterOutput.Channel.InitialOffsetValue"),
                                                                   initialDelayUnitsConstant,
                                                                   0,
                                                                   double.MaxValue,
                                                                   0);
        }

        /// <summary>
        /// Low is the initial idle state.
        /// </summary>
        private IEnumAttribute<IdleState> CreateIdleStateValueAttribute()
        {
            var defaultStrings = new Dictionary<IdleState, string>
            {
                { CounterOutput.IdleState.High, Strings.High },
                { CounterOutput.IdleState.Low, Strings.Low }
            };
            return AttributeFactory.CreateEnumAttribute(AttributeAccessBehavior.AlwaysReadWrite,
                                                        UpdateBehavior.UpdateOnDriverRunStateTransition,
                                                        new HelpSource("CounterOutput.Channel.IdleStateValue"),
                                                        defaultStrings,
                                                        CounterOutput.IdleState.Low);
        }

        /// <summary>
        /// Always read-only, with an infinite range and a NaN value until the first enabled Query
        /// fills it.
        /// </summary>
        private IDoubleAttribute CreateDisplayValueAttribute(Units units)
        {
            return AttributeFactory.CreateDoubleCoercibleAttribute(AttributeAccessBehavior.AlwaysReadOnly,
                                                                   UpdateBehavior.UpdateOnDriverRunStateTransition,
                                                                   new HelpSource("CounterOutput.Channel.DisplayValue"),
                                                                   UnitsFactory.CreateMetricUnits(units),
                                                                   double.NegativeInfinity,
                                                                   double.PositiveInfinity,
                                                                   double.NaN);
        }
    }
}
