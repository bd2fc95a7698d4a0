// Stand-in for the host framework: devices, their capabilities, driver operations and device
// discovery as the host hands them to an instrument. The devices themselves are simulated in
// Device/; the host's own code is not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework
{
    /// <summary>Whether a device is there.</summary>
    public enum DevicePresence
    {
        Present,
        Missing
    }

    /// <summary>Where the driver takes a terminal from.</summary>
    public enum TerminalSource
    {
        Default,
        UserSpecified
    }

    /// <summary>What the host knows of a device.</summary>
    public interface IDeviceInformation
    {
        string Name { get; }

        string ProductIdentifier { get; }

        DevicePresence DevicePresence { get; }
    }

    /// <summary>What a device offers.</summary>
    public interface IDeviceCapabilities
    {
        IEnumerable<string> Sources { get; }
    }

    /// <summary>The host's list of devices.</summary>
    public interface IDeviceManager
    {
        event Action<IReadOnlyCollection<string>> DevicesChanged;

        IEnumerable<string> Sources { get; }

        bool IsSourceAvailable(string source);

        IDeviceInformation GetDeviceInformationForSource(string source);

        IDeviceCapabilities GetDeviceCapabilitiesForSource(string source);

        bool TryGetDeviceCapabilitiesForSource(string source, out IDeviceCapabilities capabilities);
    }

    /// <summary>The capabilities of every device the host knows, seen as one.</summary>
    public abstract class BaseCompositeDeviceCapabilities<TDeviceCapabilities> : IDeviceCapabilities
        where TDeviceCapabilities : IDeviceCapabilities
    {
        protected BaseCompositeDeviceCapabilities(IDeviceManager deviceManager)
        {
            this.DeviceManager = deviceManager;
        }

        public virtual IEnumerable<string> Sources => this.DeviceManager.Sources;

        protected IDeviceManager DeviceManager { get; }
    }

    /// <summary>The driver of an instrument's devices.</summary>
    public interface IDriverOperations
    {
        IDeviceManager DeviceManager { get; }

        void ClearConfiguration();

        void Start();

        void Abort();
    }

    /// <summary>Creates an instrument's driver operations.</summary>
    public interface IDriverFactory
    {
        IDriverOperations CreateDriverOperations();

        INameValidator CreateNameValidator();
    }

    /// <summary>The devices that an instrument's channels use.</summary>
    public sealed class DeviceListInformation
    {
        public DeviceListInformation(IDeviceManager deviceManager)
        {
            this.DeviceManager = deviceManager;
        }

        public IDeviceManager DeviceManager { get; }

        public ISet<string> DeviceNames { get; } = new HashSet<string>();
    }

    /// <summary>Decides what a device discovery event asks of an instrument.</summary>
    public interface IDeviceDiscoveryNotificationFilter
    {
        UpdateBehavior GetUpdateBehavior(IEnumerable<string> devicesInvolvedInDiscoveryEvent);
    }

    /// <summary>A filter made of a test per device and a decision over the devices that pass.</summary>
    public sealed class DeviceDiscoveryNotificationFilter : IDeviceDiscoveryNotificationFilter
    {
        private readonly Func<string, bool> shouldConsiderDevice;
        private readonly Func<IEnumerable<string>, UpdateBehavior> getUpdateBehavior;

        public DeviceDiscoveryNotificationFilter(Func<string, bool> shouldConsiderDevice, Func<IEnumerable<string>, UpdateBehavior> getUpdateBehavior)
        {
            this.shouldConsiderDevice = shouldConsiderDevice;
            this.getUpdateBehavior = getUpdateBehavior;
        }

        public UpdateBehavior GetUpdateBehavior(IEnumerable<string> devicesInvolvedInDiscoveryEvent)
        {
            var devices = devicesInvolvedInDiscoveryEvent.Where(this.shouldConsiderDevice).ToList();
            return devices.Any() ? this.getUpdateBehavior(devices) : UpdateBehavior.None;
        }
    }
}
