/*
 * Runs the counter output instrument against the Host's test driver and round-trips its document.
 * Start and Poll set the driver's generating flag and raise its status count, Stop clears the
 * flag, and Start throws while a channel names an absent device. Save produces a JSON document
 * that a fresh Host opens back into the same channel settings. The lexicon's readers give zero
 * when a key is missing.
 */
using System;
using NationalInstruments.InstrumentFramework.CounterOutput;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CounterOutput.Tests
{
    /// <summary>Jobs 6 and 7: running the instrument, and saving and opening its document.</summary>
    public class RunAndDocumentTests
    {
        [Fact]
        public void StartPollsTheStatusAndStopAborts()
        {
            var host = Host.WithNewDocument();
            host.Update();

            // Start comes before the polls, and each Poll adds one status read, so two polls give
            // a StatusCount of 2.
            host.Instrument.Start();
            host.Instrument.Poll();
            host.Instrument.Poll();
            // The flag is captured before Stop, because Stop turns generation off.
            var generating = host.Driver.IsGenerating;
            host.Instrument.Stop();

            Assert.Equal(250, host.Instrument.PollInterval);
            Assert.True(generating);
            Assert.Equal(2, host.Driver.StatusCount);
            Assert.False(host.Driver.IsGenerating);
        }

        [Fact]
        public void StartIsRefusedWhileADeviceIsMissing()
        {
            var host = new Host("Dev1");
            host.Instrument.AddChannel("Dev2/ctr0");

            // Start throws before the driver begins generating, as the check after it confirms.
            Assert.Throws<InvalidOperationException>(() => host.Instrument.Start());
            Assert.False(host.Driver.IsGenerating);
        }

        [Fact]
        public void SavedDocumentOpensWithTheSameSettings()
        {
            var host = Host.WithNewDocument();
            var channel = host.Channel;
            channel.Alias.CurrentValue = "Clock";
            channel.Source.CurrentValue = "Dev1/ctr1";
            channel.Terminal.CurrentValue = "PFI3";
            channel.Frequency.CurrentValue = 2500;
            channel.DutyCycle.CurrentValue = 25;
            channel.InitialDelay.CurrentValue = 0.5;
            channel.IdleState.CurrentValue = IdleState.High;

            var document = host.Instrument.Save();
            // Channels sit in an array under the "Counter Output" key, and index 0 is the one
            // channel this host holds.
            var saved = document["Counter Output"]["Channels"][0];
            var lexicon = (ConfigurationLexicon)host.Instrument.Lexicon;
            var opened = new Host("Dev1");
            // Opening into a new host shows that the settings come from the document itself, not
            // from the first host's objects.
            opened.Instrument.Open(document);
            var copy = opened.Channel;

            // Frequency and duty cycle are read back through the lexicon, while the idle state is
            // stored as its enum name "High" rather than a number.
            Assert.Equal((2500.0, 25.0, "High"), (lexicon.GetFrequencyValue(saved), lexicon.GetDutyCycleValue(saved), (string)saved["IdleState"]));
            Assert.Equal(
                ("Clock", "Dev1/ctr1", "PFI3", 2500.0, 25.0, 0.5, IdleState.High),
                (copy.Alias.CurrentValue, copy.Source.CurrentValue, copy.Terminal.CurrentValue, copy.Frequency.CurrentValue, copy.DutyCycle.CurrentValue, copy.InitialDelay.CurrentValue, copy.IdleState.CurrentValue));
        }

        [Fact]
        public void AbsentFrequencyOrDutyCycleReadsAsZero()
        {
            var lexicon = new ConfigurationLexicon();
            // This channel object has a terminal but no frequency or duty cycle keys.
            var channel = JObject.Parse("{ \"Terminal\": \"PFI3\" }");

            // The missing keys give 0.0 instead of throwing.
            Assert.Equal(0.0, lexicon.GetFrequencyValue(channel));
            Assert.Equal(0.0, lexicon.GetDutyCycleValue(channel));
        }
    }
}
