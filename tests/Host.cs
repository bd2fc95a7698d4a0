using System.Linq;
using CounterOutput.Simulation;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.CounterOutput;
using NationalInstruments.InstrumentFramework.CounterOutput.Internal;

namespace CounterOutput.Tests
{
    /// <summary>
    /// Plays the host's part for a test: simulated devices with two counters each, the simulated
    /// driver, and an instrument created through the plug-in's factory.
    /// </summary>
    internal sealed class Host
    {
        public Host(params string[] deviceNames)
        {
            foreach (var name in deviceNames)
            {
                this.Devices.AddDevice(name, 2);
            }

            this.DriverFactory = new SimulatedDriverFactory(this.Devices);
            this.Instrument = (Instrument)new InstrumentFactory().CreateInstrument(new InstrumentConstructorParameters(this.Devices, this.DriverFactory, null));
        }

        public SimulatedDeviceManager Devices { get; } = new SimulatedDeviceManager();

        public SimulatedDriverFactory DriverFactory { get; }

        public SimulatedDriverOperations Driver => this.DriverFactory.Driver;

        public Instrument Instrument { get; }

        public Channel Channel => (Channel)this.Instrument.Channels.Single();

        /// <summary>A host with a new document on Dev1 (and Dev2 when asked).</summary>
        public static Host WithNewDocument(params string[] deviceNames)
        {
            var host = new Host(deviceNames.Any() ? deviceNames : new[] { "Dev1" });
            host.Instrument.AddDefaultChannels();
            return host;
        }

        public void Update(UpdateBehavior flags = UpdateBehavior.None) => this.Instrument.UpdateConfiguration(new UpdateInformation(flags));
    }
}
