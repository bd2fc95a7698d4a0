/*
 * Exercises the counter output channel's view models through a Host test harness. It covers the
 * configuration pane and table row built from a channel, and how a name edit passes through
 * validation into the selectable item. It also covers the instrument view model's lack of capture,
 * and whether a duplicated channel's state stays separate. Each test builds its own Host, so no
 * state carries from one test to the next. Expected labels and defaults are pinned literally:
 * 10000 frequency, 50 duty cycle, zero delay and a low idle state. Changing a default or a group's
 * order makes these tests fail.
 */
using System;
using System.Linq;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.CounterOutput;
using NationalInstruments.InstrumentFramework.CounterOutput.Internal;
using Xunit;

namespace CounterOutput.Tests
{
    /// <summary>Jobs 8, 10 and 11: panels, the instrument view model and copying a channel.</summary>
    public class PanelTests
    {
        [Fact]
        public void ConfigurationPaneShowsTheDefaultPulseAndDocumentationGroupsInOrder()
        {
            var host = Host.WithNewDocument();
            host.Update();

            // The pane comes back as base attributes, and casting to group view models exposes
            // Children. The checks below index groups by position, so group order matters.
            var pane = host.Channel.CreateConfigurationPaneViewModelAttributes(host.Instrument).Cast<IGroupViewModelAttribute>().ToList();

            Assert.Equal(new[] { "Default", "Pulse", "Documentation" }, pane.Select(group => group.Label));
            Assert.Equal(new[] { "Name", "Counter", "Terminal", "Device Model", "Accessory Model" }, pane[0].Children.Select(attribute => attribute.Label));
            Assert.Equal(new[] { "Frequency", "Duty Cycle", "Initial Delay", "IDLE STATE" }, pane[1].Children.Select(attribute => attribute.Label));
            // Values are compared as boxed objects, so the frequency must be the double 10000.0,
            // not the integer 10000, for Equal to match.
            Assert.Equal(new object[] { 10000.0, 50.0, 0.0, IdleState.Low }, pane[1].Children.Select(attribute => attribute.Value));
            // The Documentation group holds exactly one attribute, whose value is the channel's
            // counter Dev1/ctr0 followed by " pinout".
            Assert.Equal("Dev1/ctr0 pinout", pane[2].Children.Single().Value);
        }

        [Fact]
        public void MissingDeviceShowsOnlyTheDefaultGroupInPaneAndTable()
        {
            var host = new Host("Dev1");
            // The host is built with Dev1 alone, so a channel on Dev2 names a device that is
            // missing, and both views drop every group but Default.
            var channel = (Channel)host.Instrument.AddChannel("Dev2/ctr0");

            Assert.Equal(new[] { "Default" }, channel.CreateConfigurationPaneViewModelAttributes(host.Instrument).Select(group => group.Label));
            Assert.Equal(new[] { "Default" }, channel.CreateTableRowViewModel(host.Instrument).Groups.Select(group => group.Label));
        }

        [Fact]
        public void TableRowKeepsOnlyTheAttributesShownInTheTable()
        {
            var host = Host.WithNewDocument();

            var row = (TableRowViewModel)host.Channel.CreateTableRowViewModel(host.Instrument);
            var groups = row.Groups.Cast<IGroupViewModelAttribute>().ToList();

            Assert.Equal(new[] { "Default", "Pulse" }, groups.Select(group => group.Label));
            Assert.Equal(new[] { "Name", "Counter", "Terminal" }, groups[0].Children.Select(attribute => attribute.Label));
            // Only the number of Pulse children is checked, not their labels, so the table's pulse
            // group must hold exactly four attributes.
            Assert.Equal(4, groups[1].Children.Count());
            Assert.True(row.DisplayValue.LiveUpdate);
        }

        [Fact]
        public void NameIsAppliedOnlyWhenTheNameValidatorAllowsIt()
        {
            var host = Host.WithNewDocument();
            var pane = host.Channel.CreateConfigurationPaneViewModelAttributes(host.Instrument).Cast<IGroupViewModelAttribute>();
            // The first child of the first group is Name, following the label order checked in the
            // first test.
            var name = pane.First().Children.First();

            // An empty name must be refused, so the alias captured on the next line is still the
            // default Dev1/pulse0.
            name.Value = string.Empty;
            var afterEmptyName = host.Channel.Alias.CurrentValue;
            name.Value = "Clock";
            // The selectable item is built after the rename, so its Name shows the accepted
            // "Clock" while Counter keeps the source Dev1/ctr0.
            var item = host.Channel.CreateSelectableItemViewModel(host.Instrument);

            Assert.Equal("Dev1/pulse0", afterEmptyName);
            Assert.Equal(("Clock", "Dev1/ctr0"), ((string)item.Name.Value, (string)item.Counter.Value));
        }

        [Fact]
        public void ViewModelHasNoCaptureAndVisualizationThrows()
        {
            // CreateInstrumentViewModel is given null, and the test only reads capture state and
            // calls visualization on the result.
            var viewModel = new Host("Dev1").Instrument.CreateInstrumentViewModel(null);

            Assert.Empty(viewModel.CaptureData);
            Assert.False(viewModel.CanCapture || viewModel.SupportsCapture);
            Assert.Throws<NotSupportedException>(() => viewModel.CreateVisualizationView());
        }

        [Fact]
        public void DuplicateChannelHasItsOwnAttributeState()
        {
            var host = Host.WithNewDocument();
            var original = host.Channel;

            // Duplicate takes the instrument's memento, and every attribute on the copy is then
            // changed so that any shared state would show up in the original.
            var copy = (Channel)original.Duplicate(host.Instrument.Memento);
            copy.Alias.CurrentValue = "Copy";
            copy.Source.CurrentValue = "Dev1/ctr1";
            copy.Terminal.CurrentValue = "PFI3";
            copy.Frequency.CurrentValue = 2500;
            copy.IdleState.CurrentValue = IdleState.High;

            // The original keeps its defaults, including the "Default" terminal and the 10000.0
            // frequency, which shows the copy's writes did not reach it.
            Assert.Equal(
                ("Dev1/pulse0", "Dev1/ctr0", "Default", 10000.0, IdleState.Low),
                (original.Alias.CurrentValue, original.Source.CurrentValue, original.Terminal.CurrentValue, original.Frequency.CurrentValue, original.IdleState.CurrentValue));
            Assert.Equal(2500, copy.Frequency.CurrentValue);
        }
    }
}
