namespace NationalInstruments.InstrumentFramework.CounterOutput
{
    /// <summary>
    /// Output level held by the terminal between pulses.
    /// </summary>
    public enum IdleState
    {
        Low,
        High
    }
    /// <summary>
    /// The driver operations required to implement this instrument.
    /// </summary>
    public interface IDriverOperations : NationalInstruments.InstrumentFramework.IDriverOperations
    {
        /// <summary>
        /// Queries the pulse configuration of a single pulse channel.
        /// </summary>
        /// <param name="name">
        /// The name of the operation provided to the instrument
        /// operations factory.
        /// </param>
        /// <param name="enabled">
        /// Whether the pulse is enabled.
        /// </param>
        /// <param name="channel">
        /// The channel that is actually being used,
        /// without any prefix.
        /// </param>
        /// <param name="terminal">
        /// The terminal the pulse is generated on.
        /// </param>
        /// <param name="frequency">
        /// The pulse frequency.
        /// </param>
        /// <param name="dutyCycle">
        /// The pulse duty cycle.
        /// </param>
        /// <param name="initialDelay">
        /// The delay before the pulse starts, in seconds.
        /// </param>
        /// <param name="idleState">
        /// The state in between pulses.
        /// </param>
        void QueryPulse(string name, out bool enabled, out string channel, out string terminal, out double frequency, out double dutyCycle, out double initialDelay, out IdleState idleState);

        /// <summary>
        /// Configures the pulse configuration of a single pulse channel.
        /// </summary>
        /// <param name="name">
        /// The name of the operation provided to the instrument
        /// operations factory.
        /// </param>
        /// <param name="enabled">
        /// Whether the pulse is enabled.
        /// </param>
        /// <param name="channel">
        /// The channel that will actually be used,
        /// without any prefix.
        /// </param>
        /// <param name="terminalSource">
        /// Metadata about the terminal source.
        /// </param>
        /// <param name="terminal">
        /// The terminal to generate a pulse on.
        /// </param>
        /// <param name="frequency">
        /// The pulse frequency.
        /// </param>
        /// <param name="dutyCycle">
        /// The pulse duty cycle.
        /// </param>
        /// <param name="initialDelay">
        /// The delay before the pulse starts, in seconds.
        /// </param>
        /// <param name="idleState">
        /// The state in between pulses.
        /// </param>
        /// <param name="updateInformation">
        /// Specifies the operation to perform when configuring the device.
        /// </param>
        void ConfigurePulse(
            string name,
            bool enabled,
            string channel,
            TerminalSource terminalSource,
            string terminal,
            double frequency,
            double dutyCycle,
            double initialDelay,
            IdleState idleState,
            IUpdateInformation updateInformation);

        /// <summary>
        /// Queries the status of the operation and updates all channels. May throw an exception
        /// if the implementing device instrument type does not produce data.
        /// </summary>
        void Status();
    }
}
