// Stand-in for a data-acquisition device and its driver: a simulated counter-output device. It
// implements the plug-in's own device capabilities and driver operations, so it is compiled into
// the example and the tests (which reference the plug-in), not into the host framework stand-in.
// No device is driven: the driver operations only record what they are sent.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.CounterOutput;
using IDeviceCapabilities = NationalInstruments.InstrumentFramework.IDeviceCapabilities;
using IDriverOperations = NationalInstruments.InstrumentFramework.CounterOutput.IDriverOperations;

namespace CounterOutput.Simulation
{
    /// <summary>A simulated device: counters "Name/ctrN", terminals PFI0 to PFI7, the default terminal PFI(4+N).</summary>
    public sealed class SimulatedDevice : NationalInstruments.InstrumentFramework.CounterOutput.IDeviceCapabilities
    {
        public SimulatedDevice(string name, int counters)
        {
            this.Sources = Enumerable.Range(0, counters).Select(i => $"{name}/ctr{i}").ToList();
        }

        public double MaximumFrequency { get; set; } = 10e6;

        public IEnumerable<string> Sources { get; }

        public IEnumerable<IRange> RangesForSource(string source)
            => new[] { RangeFactory.CreateDoubleRange(0.02, this.MaximumFrequency, UnitsFactory.CreateMetricUnits(Units.Hertz), source) };

        public IReadOnlyDictionary<string, string> TerminalsForSource(string source)
            => Enumerable.Range(0, 8).ToDictionary(i => $"PFI{i}", i => $"PFI{i}");

        public string DefaultTerminal(string source) => $"PFI{4 + int.Parse(source.Substring(source.LastIndexOf("ctr", StringComparison.Ordinal) + 3))}";
    }

    /// <summary>What is known of a simulated device.</summary>
    public sealed class SimulatedDeviceInformation : IDeviceInformation
    {
        public SimulatedDeviceInformation(string name, DevicePresence devicePresence)
        {
            this.Name = name;
            this.DevicePresence = devicePresence;
        }

        public string Name { get; }

        public string ProductIdentifier => "Simulated Counter Device";

        public DevicePresence DevicePresence { get; }
    }

    /// <summary>The host's list of devices, made of simulated devices that can go missing and come back.</summary>
    public sealed class SimulatedDeviceManager : IDeviceManager
    {
        private readonly Dictionary<string, SimulatedDevice> devices = new Dictionary<string, SimulatedDevice>();
        private readonly HashSet<string> missing = new HashSet<string>();

        public event Action<IReadOnlyCollection<string>> DevicesChanged;

        public IEnumerable<string> Sources => this.devices.Values.SelectMany(device => device.Sources).ToList();

        public SimulatedDevice AddDevice(string name, int counters)
        {
            var device = new SimulatedDevice(name, counters);
            this.devices.Add(name, device);
            return device;
        }

        public void SetPresent(string name, bool present)
        {
            if (present)
            {
                this.missing.Remove(name);
            }
            else
            {
                this.missing.Add(name);
            }

            this.DevicesChanged?.Invoke(new[] { name });
        }

        public bool IsSourceAvailable(string source) => this.GetDeviceInformationForSource(source).DevicePresence == DevicePresence.Present;

        public IDeviceInformation GetDeviceInformationForSource(string source)
        {
            var name = DeviceName(source);
            var present = this.devices.ContainsKey(name) && !this.missing.Contains(name);
            return new SimulatedDeviceInformation(name, present ? DevicePresence.Present : DevicePresence.Missing);
        }

        public IDeviceCapabilities GetDeviceCapabilitiesForSource(string source) => this.devices[DeviceName(source)];

        public bool TryGetDeviceCapabilitiesForSource(string source, out IDeviceCapabilities capabilities)
        {
            var found = this.devices.TryGetValue(DeviceName(source), out var device);
            capabilities = device;
            return found;
        }

        private static string DeviceName(string source) => source.Split('/')[0];
    }

    /// <summary>One pulse configuration as the simulated driver received it.</summary>
    public sealed class PulseConfiguration
    {
        public string Name { get; set; }

        public bool Enabled { get; set; }

        public string Channel { get; set; }

        public TerminalSource TerminalSource { get; set; }

        public string Terminal { get; set; }

        public double Frequency { get; set; }

        public double DutyCycle { get; set; }

        public double InitialDelay { get; set; }

        public IdleState IdleState { get; set; }

        public override string ToString()
            => $"{this.Name}: enabled {this.Enabled}, counter {this.Channel}, terminal {this.Terminal} ({this.TerminalSource}), "
               + $"{this.Frequency} Hz, {this.DutyCycle} %, delay {this.InitialDelay} s, idle {this.IdleState}";
    }

    /// <summary>The simulated driver: keeps each channel's pulse, generates nothing.</summary>
    public sealed class SimulatedDriverOperations : IDriverOperations
    {
        private readonly Dictionary<string, PulseConfiguration> pulses = new Dictionary<string, PulseConfiguration>();

        public SimulatedDriverOperations(IDeviceManager deviceManager)
        {
            this.DeviceManager = deviceManager;
        }

        public IDeviceManager DeviceManager { get; }

        public List<PulseConfiguration> Received { get; } = new List<PulseConfiguration>();

        public int ClearCount { get; private set; }

        public int StatusCount { get; private set; }

        public bool IsGenerating { get; private set; }

        public void ConfigurePulse(string name, bool enabled, string channel, TerminalSource terminalSource, string terminal, double frequency, double dutyCycle, double initialDelay, IdleState idleState, IUpdateInformation updateInformation)
        {
            var pulse = new PulseConfiguration
            {
                Name = name,
                Enabled = enabled,
                Channel = channel,
                TerminalSource = terminalSource,
                Terminal = terminal,
                Frequency = frequency,
                DutyCycle = dutyCycle,
                InitialDelay = initialDelay,
                IdleState = idleState
            };
            this.Received.Add(pulse);
            this.pulses[name] = pulse;
        }

        public void QueryPulse(string name, out bool enabled, out string channel, out string terminal, out double frequency, out double dutyCycle, out double initialDelay, out IdleState idleState)
        {
            var pulse = this.pulses[name];
            enabled = pulse.Enabled;
            channel = pulse.Channel;
            terminal = pulse.TerminalSource == TerminalSource.Default
                ? ((NationalInstruments.InstrumentFramework.CounterOutput.IDeviceCapabilities)this.DeviceManager.GetDeviceCapabilitiesForSource(pulse.Channel)).DefaultTerminal(pulse.Channel)
                : pulse.Terminal;
            frequency = pulse.Frequency;
            dutyCycle = pulse.DutyCycle;
            initialDelay = pulse.InitialDelay;
            idleState = pulse.IdleState;
        }

        public void ClearConfiguration()
        {
            this.pulses.Clear();
            this.ClearCount++;
        }

        public void Start() => this.IsGenerating = true;

        public void Status()
        {
            if (!this.IsGenerating)
            {
                throw new InvalidOperationException("Pulse generation has not been started.");
            }

            this.StatusCount++;
        }

        public void Abort() => this.IsGenerating = false;
    }

    /// <summary>Creates the simulated driver, once, and the host's name check.</summary>
    public sealed class SimulatedDriverFactory : IDriverFactory
    {
        public SimulatedDriverFactory(IDeviceManager deviceManager)
        {
            this.Driver = new SimulatedDriverOperations(deviceManager);
        }

        public SimulatedDriverOperations Driver { get; }

        public NationalInstruments.InstrumentFramework.IDriverOperations CreateDriverOperations() => this.Driver;

        public INameValidator CreateNameValidator() => new NameValidator();
    }
}
