using Newtonsoft.Json.Linq;

namespace NationalInstruments.InstrumentFramework.CounterOutput
{
    /// <summary>
    /// Lexicon for Counter Output Instrument.
    /// </summary>
    public sealed class ConfigurationLexicon : BaseConfigurationLexicon
    {
        /// <summary>
        /// The key strings are matched exactly against names in the configuration JSON, so renaming
        /// one stops saved settings from being found.
        /// </summary>
        private const string InstrumentCategoryKey = "Counter Output";
        private const string PulseKey = "Pulse";
        private const string PulseConfigurationKey = "Pulse Configuration";
        private const string TerminalKey = "Terminal";
        private const string FrequencyKey = "Frequency";
        private const string OffsetKey = "Offset";
        private const string DutyCycleKey = "Duty Cycle";
        /// <summary>
        /// This key has no space, unlike "Duty Cycle" and "Pulse Configuration"; it must match the
        /// stored name exactly as written.
        /// </summary>
        private const string IdleStateKey = "IdleState";

        /// <summary>
        /// Gets the instrument category.
        /// </summary>
        public override string InstrumentCategory => InstrumentCategoryKey;

        /// <summary>
        /// Gets the Pulse.
        /// </summary>
        public string Pulse => PulseKey;

        /// <summary>
        /// Gets the Pulse Configuration.
        /// </summary>
        public string PulseConfiguration => PulseConfigurationKey;

        /// <summary>
        /// Gets the Terminal.
        /// </summary>
        public string Terminal => TerminalKey;

        /// <summary>
        /// Gets the Frequency.
        /// </summary>
        public string Frequency => FrequencyKey;

        /// <summary>
        /// Gets the Offset.
        /// </summary>
        public string Offset => OffsetKey;

        /// <summary>
        /// Gets the Duty Cycle.
        /// </summary>
        public string DutyCycle => DutyCycleKey;

        /// <summary>
        /// Gets the Idle State.
        /// </summary>
        public string IdleState => IdleStateKey;

        /// <summary>
        /// Gets the frequency value from config file.
        /// </summary>
        /// <param name="channelJsonToken">json token of channel.</param>
        /// <returns>Returns frequency value.</returns>
        public double GetFrequencyValue(JToken channelJsonToken)
        {
            // A missing "Frequency" property yields 0.0 rather than an exception; a present value
            // that cannot convert to double still throws.
            return channelJsonToken[Frequency]?.ToObject<double>() ?? 0.0;
        }

        /// <summary>
        /// Gets the duty cycle value from config file.
        /// </summary>
        /// <param name="channelJsonToken">json token of channel.</param>
        /// <returns>Returns duty cycle value.</returns>
        public double GetDutyCycleValue(JToken channelJsonToken)
        {
            // A missing "Duty Cycle" property yields 0.0, so callers cannot tell an absent entry
            // from an explicit zero.
            return channelJsonToken[DutyCycle]?.ToObject<double>() ?? 0.0;
        }
    }
}
