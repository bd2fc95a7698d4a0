// The start: a short console program that does the host's part for the counter output plug-in on
// one simulated device, "Dev1". It opens (or creates) the .task file given on the command line,
// configures the device, starts, polls, reads back, prints the configuration pane, stops, and
// saves the document again.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CounterOutput.Simulation;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.Shell;
using Newtonsoft.Json.Linq;

namespace CounterOutput.Example
{
    /// <summary>Runs the counter output instrument as the host would.</summary>
    public static class Program
    {
        /// <summary>Opens the .task file, runs the instrument on it and saves it.</summary>
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: CounterOutput.Example FILE.task");
                return 2;
            }

            var path = args[0];

            // Like the host, find the document type exported for the file's extension, then the
            // instrument factory exported under the type name it names.
            var plugin = Assembly.Load("NationalInstruments.InstrumentFramework.CounterOutput.Plugin");
            var documentType = plugin.GetTypes()
                .Select(type => type.GetCustomAttribute<ExportDocumentAndFileTypeAttribute>())
                .First(export => export != null && export.FileExtension == Path.GetExtension(path));
            var factoryType = plugin.GetTypes()
                .First(type => type.GetCustomAttribute<ExportInstrumentFactoryAttribute>()?.TypeName == documentType.ModelDefinitionType);
            var factory = (IInstrumentFactory)Activator.CreateInstance(factoryType);

            var devices = new SimulatedDeviceManager();
            devices.AddDevice("Dev1", 2);
            var driverFactory = new SimulatedDriverFactory(devices);
            var instrument = factory.CreateInstrument(new InstrumentConstructorParameters(devices, driverFactory, null));
            Console.WriteLine($"{factory.Name}: {factory.Description}");

            if (File.Exists(path))
            {
                instrument.Open(JObject.Parse(File.ReadAllText(path)));
            }
            else
            {
                instrument.AddDefaultChannels();
            }

            try
            {
                instrument.UpdateConfiguration(new UpdateInformation());
            }
            catch (InvalidOperationException e)
            {
                Console.WriteLine($"Update failed: {e.Message}");
                return 1;
            }

            Console.WriteLine("The device received:");
            driverFactory.Driver.Received.ForEach(pulse => Console.WriteLine($"  {pulse}"));

            instrument.Start();
            for (var i = 0; i < 3; i++)
            {
                Thread.Sleep(TimeSpan.FromMilliseconds(instrument.PollInterval));
                instrument.Poll();
            }

            instrument.QueryConfiguration();
            instrument.Stop();
            Console.WriteLine("Configuration pane, read back:");
            foreach (var channel in instrument.Channels)
            {
                foreach (var group in channel.CreateConfigurationPaneViewModelAttributes(instrument).Cast<IGroupViewModelAttribute>())
                {
                    Console.WriteLine($"  {group.Label}");
                    group.Children.ToList().ForEach(attribute => Console.WriteLine($"    {attribute.Label}: {attribute.Attribute.CurrentValueAsString}"));
                }
            }

            Console.WriteLine($"Polled {driverFactory.Driver.StatusCount} times every {instrument.PollInterval} ms; generating: {driverFactory.Driver.IsGenerating}");

            var document = instrument.Save();
            File.WriteAllText(path, document.ToString() + Environment.NewLine);
            Console.WriteLine($"Saved to {path}:");
            Console.WriteLine(document);
            return 0;
        }
    }
}
