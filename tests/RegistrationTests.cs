/*
 * Checks how the counter output plugin registers itself: the factory's export attribute and
 * display texts, and the kind of instrument each creation returns. It also checks the export
 * attributes that bind the document type, instrument model, soft front panel and both envoy
 * factories to one type name. The shared TypeName constant is what ties these registrations
 * together in the assertions. A change to the type name in any one of them must therefore be
 * mirrored in all the others.
 */
using System.Linq;
using System.Reflection;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.CounterOutput;
using NationalInstruments.InstrumentFramework.CounterOutput.Internal;
using NationalInstruments.InstrumentFramework.CounterOutput.SourceModel;
using NationalInstruments.InstrumentFramework.Plugin;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel.Envoys;
using Xunit;

namespace CounterOutput.Tests
{
    public class RegistrationTests
    {
        /// <summary>
        /// Every export checked below is compared with this one string.
        /// </summary>
        private const string TypeName = "NationalInstruments.InstrumentFramework.CounterOutput";

        [Fact]
        public void FactoryIsExportedWithTheTextsOfStringsResx()
        {
            // The attribute is read by reflection, so if it is removed, GetCustomAttribute returns
            // null and the next assertion fails with a null reference.
            var export = typeof(InstrumentFactory).GetCustomAttribute<ExportInstrumentFactoryAttribute>();
            IInstrumentFactory factory = new InstrumentFactory();

            Assert.Equal(TypeName, export.TypeName);
            // Name, description and signal type are compared literally with the resource texts.
            Assert.Equal("Counter Output", factory.Name);
            Assert.Equal("Stream a pulse to one or more output terminals.", factory.Description);
            Assert.Equal("Generate pulses using dedicated counter hardware.", factory.SignalType);
            Assert.False(factory.HasInputChannels);
            Assert.True(factory.HasOutputChannels);
            // Weight is a double, so 0.26 must match exactly.
            Assert.Equal(0.26, factory.Weight);
        }

        [Fact]
        public void EachCreateInstrumentGivesANewInstrumentBuiltThroughThePluginsOverrides()
        {
            // Two separate hosts on the same device must still produce distinct instruments and
            // mementos, so creation returns a new instance each time.
            var first = new Host("Dev1").Instrument;
            var second = new Host("Dev1").Instrument;

            Assert.NotSame(first, second);
            Assert.NotSame(first.Memento, second.Memento);
            // IsType checks the exact type, so a subclass or a framework default would fail these
            // assertions.
            Assert.IsType<InstrumentMemento>(first.Memento);
            Assert.IsType<InstrumentOperations>(first.Operations);
            Assert.IsType<ConfigurationLexicon>(first.Lexicon);
            Assert.IsType<RunModeInformation>(first.RunModeInformation);
            Assert.IsType<InstrumentViewModel>(first.CreateInstrumentViewModel(null));
            Assert.False(first.SupportsMultipleChannels);
            Assert.False(first.CanCapture || first.CanRecord || first.SupportsRecording || first.SupportsSavingRunState);
            Assert.False(first.ShowTargetSelector);
            // Only the default view and the configuration pane are supported, and the flags are
            // combined with a bitwise or.
            Assert.Equal(ViewType.Default | ViewType.ConfigurationPane, first.SupportedViewTypes);
            Assert.Equal(StartupBehavior.OnDemand, first.StartupBehavior);
        }

        [Fact]
        public void DocumentTypePanelAndEnvoysAreExportedForTheFactorysTypeName()
        {
            var document = typeof(TaskDocumentType).GetCustomAttribute<ExportDocumentAndFileTypeAttribute>();
            var model = typeof(Instrument).GetCustomAttribute<InstrumentModelAttribute>();

            Assert.Equal(TypeName, document.ModelDefinitionType);
            Assert.Equal(".task", document.FileExtension);
            Assert.Equal(TypeName, model.TypeName);
            Assert.Equal(".task", model.FileExtension);
            // The soft front panel is constructed directly, because its type name is read from a
            // property rather than from an attribute.
            Assert.Equal(TypeName, new SoftFrontPanel().InstrumentTypeName);
            // Both envoy factories are checked in one pass. If either one lacks the attribute, the
            // lambda throws and the test fails.
            Assert.All(
                new[] { typeof(TaskInitializeEnvoyFactory), typeof(TaskProjectItemInfoFactory) },
                type => Assert.Equal(TypeName, type.GetCustomAttribute<BindsToModelDefinitionTypeAttribute>().ModelDefinitionType));
        }
    }
}
