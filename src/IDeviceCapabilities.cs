using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.CounterOutput
{
    /// <summary>
    /// Device capabilities specific to pulse generation: value ranges, terminal choices and the
    /// default terminal for each source.
    /// </summary>
    public interface IDeviceCapabilities : NationalInstruments.InstrumentFramework.IDeviceCapabilities
    {
        /// <summary>
        /// Gets the ranges for a source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>The ranges of this source.</returns>
        IEnumerable<IRange> RangesForSource(string source);

        /// <summary>
        /// Retrieves the available terminals for a Pulse Generator channel.
        /// </summary>
        /// <param name="source">The name of the Pulse Generator
        /// channel for which to retrieve the terminals.</param>
        /// <returns>The physical names, keyed by their benchtop aliases if
        /// available, for all available terminals.</returns>
        IReadOnlyDictionary<string, string> TerminalsForSource(string source);

        /// <summary>
        /// Retrieves the default terminal for a Pulse Generator channel.
        /// </summary>
        /// <param name="source">The name of the Pulse Generator
        /// channel for which to retrieve the terminal.</param>
        /// <returns>The physical name of the default terminal.</returns>
        string DefaultTerminal(string source);
    }
}
