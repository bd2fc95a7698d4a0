/*
 * Tests of the counter-output instrument's pulse channel, each built on a fresh Host whose
 * simulated devices have two counters apiece. Most tests change channel attributes and call
 * Host.Update, which passes UpdateConfiguration an UpdateInformation carrying the given flags
 * (None by default). They then check what the simulated driver recorded in Received and
 * ClearCount. The query tests depend on order: QueryConfiguration reads values back only after a
 * validated update has sent them.
 */
using System;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.CounterOutput;
using Xunit;

namespace CounterOutput.Tests
{
    /// <summary>Jobs 3 to 5: the pulse channel, configuring it on the device and reading it back.</summary>
    public class ChannelTests
    {
        [Fact]
        public void NewDocumentGetsOneDefaultPulseChannelOnTheFirstCounter()
        {
            // With no device names, WithNewDocument uses Dev1 alone, so the default channel sits
            // on Dev1/ctr0.
            var channel = Host.WithNewDocument().Channel;

            Assert.Equal(("Pulse 0", "Dev1/pulse0", "Dev1/ctr0", "Default"), (channel.Name, channel.Alias.CurrentValue, channel.Source.CurrentValue, channel.Terminal.CurrentValue));
            Assert.Equal((10000.0, 50.0, 0.0, IdleState.Low), (channel.Frequency.CurrentValue, channel.DutyCycle.CurrentValue, channel.InitialDelay.CurrentValue, channel.IdleState.CurrentValue));
            Assert.Equal(DevicePresence.Present, channel.DevicePresence);
        }

        [Fact]
        public void OnlyOneChannelAndNoneWithoutAPresentCounter()
        {
            var host = Host.WithNewDocument();
            // A second AddDefaultChannels call on a document that already has its channel must not
            // add another.
            host.Instrument.AddDefaultChannels();
            var noDevice = new Host();
            noDevice.Instrument.AddDefaultChannels();
            // This host has no channel yet; marking its only device absent must block adding one.
            var missingDevice = new Host("Dev1");
            missingDevice.Devices.SetPresent("Dev1", false);

            Assert.Single(host.Instrument.Channels);
            Assert.False(host.Instrument.Memento.CanAddChannel);
            Assert.Empty(noDevice.Instrument.Channels);
            Assert.False(missingDevice.Instrument.Memento.CanAddChannel);
        }

        [Fact]
        public void RemovingTheChannelClearsTheDeviceAndFreesTheSlot()
        {
            var host = Host.WithNewDocument();
            // The update gives the driver a configuration, so removing the channel is expected to
            // clear it exactly once and empty the device list.
            host.Update();

            host.Instrument.RemoveChannel(host.Channel);

            Assert.Empty(host.Instrument.Channels);
            Assert.Equal(1, host.Driver.ClearCount);
            Assert.Empty(host.Instrument.DeviceList.DeviceNames);
            Assert.True(host.Instrument.Memento.CanAddChannel);
        }

        [Fact]
        public void UpdateSendsTheDeviceOneSnapshotOfTheChannel()
        {
            var host = Host.WithNewDocument();
            var channel = host.Channel;
            channel.Terminal.CurrentValue = "PFI3";
            channel.Frequency.CurrentValue = 2500;
            channel.DutyCycle.CurrentValue = 25;
            channel.InitialDelay.CurrentValue = 0.5;
            channel.IdleState.CurrentValue = IdleState.High;

            host.Update();

            // One update sends exactly one pulse record; an explicitly chosen terminal goes out as
            // UserSpecified.
            var pulse = Assert.Single(host.Driver.Received);
            Assert.Equal(
                ("Dev1/pulse0", true, "Dev1/ctr0", TerminalSource.UserSpecified, "PFI3", 2500.0, 25.0, 0.5, IdleState.High),
                (pulse.Name, pulse.Enabled, pulse.Channel, pulse.TerminalSource, pulse.Terminal, pulse.Frequency, pulse.DutyCycle, pulse.InitialDelay, pulse.IdleState));
            Assert.True(host.Instrument.Operations.Validated);
        }

        [Fact]
        public void FrequencyIsHeldToTheCountersRangeAndDutyCycleTo0Point1To99Point9()
        {
            var host = Host.WithNewDocument();
            // Worked numbers: 2e7 Hz is sent as 10e6, the top of the simulated counter's range; a
            // duty cycle of 120 is sent as 99.9 and 0 as 0.1. Received holds one record per
            // update, in order.
            host.Channel.Frequency.CurrentValue = 2e7;
            host.Channel.DutyCycle.CurrentValue = 120;
            host.Update();
            host.Channel.DutyCycle.CurrentValue = 0;
            host.Update();

            Assert.Equal(10e6, host.Driver.Received[0].Frequency);
            Assert.Equal(99.9, host.Driver.Received[0].DutyCycle);
            Assert.Equal(0.1, host.Driver.Received[1].DutyCycle);
        }

        [Fact]
        public void TerminalIsSentAsDefaultAsChosenOrAsDefaultWhenUnknown()
        {
            var host = Host.WithNewDocument();
            host.Update();
            // After the first update, the label resolves the default terminal to PFI4 on the
            // simulated device, while the stored value stays "Default".
            var defaultLabel = host.Channel.Terminal.CurrentValueAsString;
            host.Channel.Terminal.CurrentValue = "PFI3";
            host.Update();
            // PFI99 is not a terminal the device offers, so this third update is expected to fall
            // back to Default.
            host.Channel.Terminal.CurrentValue = "PFI99";
            host.Update();

            Assert.Equal("DEFAULT (PFI4)", defaultLabel);
            Assert.Equal((TerminalSource.Default, "Default"), (host.Driver.Received[0].TerminalSource, host.Driver.Received[0].Terminal));
            Assert.Equal((TerminalSource.UserSpecified, "PFI3"), (host.Driver.Received[1].TerminalSource, host.Driver.Received[1].Terminal));
            Assert.Equal((TerminalSource.Default, "Default"), (host.Driver.Received[2].TerminalSource, host.Driver.Received[2].Terminal));
        }

        [Fact]
        public void MissingDeviceIsSentNothingAndTheUpdateFails()
        {
            var host = new Host("Dev1");
            // Dev2 was never added, so this counter names a device that does not exist. The update
            // must throw, send nothing and leave Validated false.
            host.Instrument.AddChannel("Dev2/ctr0");

            Assert.Throws<InvalidOperationException>(() => host.Update());
            Assert.Empty(host.Driver.Received);
            Assert.False(host.Instrument.Operations.Validated);
        }

        [Fact]
        public void CounterChangeRereadsDevicePresenceBeforeSending()
        {
            var host = Host.WithNewDocument("Dev1", "Dev2");
            // Dev2 goes absent before the source moves to it, so the update must re-read presence
            // for the new counter rather than keep Dev1's Present.
            host.Devices.SetPresent("Dev2", false);
            host.Channel.Source.CurrentValue = "Dev2/ctr0";

            Assert.Throws<InvalidOperationException>(() => host.Update());
            Assert.Equal(DevicePresence.Missing, host.Channel.DevicePresence);
            Assert.Empty(host.Driver.Received);
        }

        [Fact]
        public void ConfigurationIsClearedFirstOnlyWhenReconfiguring()
        {
            var host = Host.WithNewDocument();
            host.Update();
            var clearedByPlainUpdate = host.Driver.ClearCount;
            // A plain update clears nothing; Reconfigure clears once and then sends again, which
            // gives two records in all.
            host.Update(UpdateBehavior.Reconfigure);

            Assert.Equal(0, clearedByPlainUpdate);
            Assert.Equal(1, host.Driver.ClearCount);
            Assert.Equal(2, host.Driver.Received.Count);
        }

        [Fact]
        public void QueryReadsThePulseBackOnlyAfterAValidatedUpdate()
        {
            var host = Host.WithNewDocument();
            var channel = host.Channel;
            channel.Terminal.CurrentValue = "PFI3";
            channel.Frequency.CurrentValue = 2500;
            // Querying before any update leaves DisplayValue unavailable.
            host.Instrument.QueryConfiguration();
            var availableBeforeUpdate = channel.DisplayValue.IsAvailable;
            host.Update();
            // These local edits (PFI1, 1 Hz) come after the update, so the query must overwrite
            // them with the sent PFI3 and 2500, and DisplayValue then shows 2500.
            channel.Terminal.CurrentValue = "PFI1";
            channel.Frequency.CurrentValue = 1;

            host.Instrument.QueryConfiguration();

            Assert.False(availableBeforeUpdate);
            Assert.Equal(("PFI3", 2500.0, 2500.0), (channel.Terminal.CurrentValue, channel.Frequency.CurrentValue, channel.DisplayValue.CurrentValue));
            Assert.True(channel.DisplayValue.IsAvailable);
        }

        [Fact]
        public void QueryKeepsTheDefaultTerminalAndADisabledCounterOnlyUpdatesEnabled()
        {
            var host = Host.WithNewDocument();
            var channel = host.Channel;
            host.Update();
            // After a default update, the query keeps "Default" instead of the resolved PFI4.
            host.Instrument.QueryConfiguration();
            var terminal = channel.Terminal.CurrentValue;
            // The disabled state is sent; Enabled is then turned on and Frequency changed only
            // locally. The query restores Enabled to false but leaves 1234, because a disabled
            // counter reads back only Enabled.
            channel.Enabled.CurrentValue = false;
            host.Update();
            channel.Enabled.CurrentValue = true;
            channel.Frequency.CurrentValue = 1234;

            host.Instrument.QueryConfiguration();

            Assert.Equal("Default", terminal);
            Assert.False(channel.Enabled.CurrentValue);
            Assert.Equal(1234, channel.Frequency.CurrentValue);
        }
    }
}
