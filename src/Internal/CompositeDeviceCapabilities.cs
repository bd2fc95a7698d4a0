using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework;

namespace NationalInstruments.InstrumentFramework.CounterOutput.Internal
{
    /// <summary>
    /// There is one composite device capabilities per instrument.
    /// </summary>
    internal sealed class CompositeDeviceCapabilities : BaseCompositeDeviceCapabilities<IDeviceCapabilities>, IDeviceCapabilities
    {
        public CompositeDeviceCapabilities(IDeviceManager deviceManager) : base(deviceManager)
        {
        }

        /// <summary>
        /// Gets all of the sources that are available.
        /// </summary>
        public override IEnumerable<string> Sources => base.Sources.Where(source => DeviceManager.IsSourceAvailable(source)).ToList();

        /// <summary>
        /// Gets all the ranges of valid outputs for the specified source.
        /// </summary>
        public IEnumerable<IRange> RangesForSource(string source)
        {
            // Unlike TerminalsForSource, there is no null or unknown-source guard here; the lookup
            // goes straight to the device manager.
            return ((IDeviceCapabilities)DeviceManager.GetDeviceCapabilitiesForSource(source)).RangesForSource(source);
        }

        /// <summary>
        /// Gets all of the supported terminals for the specified source.
        /// </summary>
        public IReadOnlyDictionary<string, string> TerminalsForSource(string source)
        {
            if (source == null)
                return new Dictionary<string, string>();

            if (!DeviceManager.TryGetDeviceCapabilitiesForSource(source, out var capabilities))
                return new Dictionary<string, string>();

            return ((IDeviceCapabilities)capabilities).TerminalsForSource(source);
        }

        /// <summary>
        /// Gets the default terminal associated with a source.
        /// </summary>
        public string DefaultTerminal(string source) => ((IDeviceCapabilities)DeviceManager.GetDeviceCapabilitiesForSource(source)).DefaultTerminal(source);
    }
}
