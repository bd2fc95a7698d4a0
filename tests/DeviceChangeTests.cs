/*
 * Tests of how the instrument reacts to device discovery events raised by
 * SimulatedDeviceManager.SetPresent, and of the latched counter change that moves the device list.
 * Each test starts from Host.WithNewDocument, usually followed by one Update so the driver already
 * holds a configuration when the event arrives.
 */
using System;
using System.Linq;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.CounterOutput.Internal;
using Xunit;

namespace CounterOutput.Tests
{
    /// <summary>Job 9: discovery events, device presence and the latched counter change.</summary>
    public class DeviceChangeTests
    {
        [Fact]
        public void DeviceInUseGoingMissingAndComingBackReconfiguresTheChannel()
        {
            var host = Host.WithNewDocument();
            host.Update();

            // While Dev1 is missing, the channel reads Missing, nothing more is sent, Start throws
            // and exactly one notification mentions "missing". Once Dev1 returns, Start
            // reconfigures: ClearCount and Received both reach 2 and generation begins.
            host.Devices.SetPresent("Dev1", false);
            var presenceWhileMissing = host.Channel.DevicePresence;
            var sentWhileMissing = host.Driver.Received.Count;
            Assert.Throws<InvalidOperationException>(() => host.Instrument.Start());
            host.Devices.SetPresent("Dev1", true);
            host.Instrument.Start();

            Assert.Equal((DevicePresence.Missing, 1), (presenceWhileMissing, sentWhileMissing));
            Assert.Contains("missing", Assert.Single(host.Instrument.Notifications));
            Assert.Equal((2, 2), (host.Driver.ClearCount, host.Driver.Received.Count));
            Assert.Equal(DevicePresence.Present, host.Channel.DevicePresence);
            Assert.True(host.Driver.IsGenerating);
        }

        [Fact]
        public void EventOnAnotherDeviceOnlyRefreshesPresence()
        {
            var host = Host.WithNewDocument("Dev1", "Dev2");
            host.Update();

            // The channel does not use Dev2, so its loss changes neither the driver counts nor the
            // channel's presence.
            host.Devices.SetPresent("Dev2", false);

            Assert.Equal((0, 1), (host.Driver.ClearCount, host.Driver.Received.Count));
            Assert.Equal(DevicePresence.Present, host.Channel.DevicePresence);
        }

        [Fact]
        public void CounterChangeMovesTheDeviceListOnce()
        {
            var host = Host.WithNewDocument("Dev1", "Dev2");
            host.Update();
            var before = host.Instrument.DeviceList.DeviceNames.ToList();
            host.Channel.Source.CurrentValue = "Dev2/ctr0";

            // The first update after the source change releases the latch. The second update
            // checks that the list moved to Dev2 once and not again.
            host.Update();
            var latchedAfterUpdate = host.Channel.IsSourceChangeLatched();
            host.Update();

            Assert.Equal(new[] { "Dev1" }, before);
            Assert.False(latchedAfterUpdate);
            Assert.Equal(new[] { "Dev2" }, host.Instrument.DeviceList.DeviceNames);
        }

        [Fact]
        public void OldDeviceStaysListedWhileAnotherChannelUsesIt()
        {
            var host = Host.WithNewDocument("Dev1", "Dev2");
            // A second channel on Dev1/ctr1 keeps Dev1 listed after the first channel moves to
            // Dev2.
            host.Instrument.AddChannel("Dev1/ctr1");
            ((Channel)host.Instrument.Channels.First()).Source.CurrentValue = "Dev2/ctr0";

            host.Update();

            Assert.Equal(new[] { "Dev1", "Dev2" }, host.Instrument.DeviceList.DeviceNames.OrderBy(name => name));
        }

        [Fact]
        public void DiscoveryEventRefreshesThePreviousSource()
        {
            var host = Host.WithNewDocument("Dev1", "Dev2");
            host.Channel.Source.CurrentValue = "Dev1/ctr1";

            // A discovery event on any device, even one the channel does not use, is expected to
            // copy the current source into PreviousSource.
            host.Devices.SetPresent("Dev2", true);

            Assert.Equal("Dev1/ctr1", host.Channel.PreviousSource.CurrentValue);
        }
    }
}
