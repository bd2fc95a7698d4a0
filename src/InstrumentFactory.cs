using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using NationalInstruments.Core;
using NationalInstruments.InstrumentFramework.CounterOutput.Internal;
using NationalInstruments.InstrumentFramework.CounterOutput.Resources;

namespace NationalInstruments.InstrumentFramework.CounterOutput
{
    /// <summary>
    /// This type provides the implementation of <see cref="IInstrumentFactory"/>
    /// for the counter output instrument.
    /// </summary>
    [ExportInstrumentFactory(UnlocalizedInstrumentName)]
    public sealed class InstrumentFactory : IInstrumentFactory
    {
        /// <summary>
        /// The Type name for this instrument.
        /// </summary>
        public const string UnlocalizedInstrumentName = "NationalInstruments.InstrumentFramework.CounterOutput";

        /// <summary>
        /// The weight of relative importance for this instrument.
        /// </summary>
        public const double RelativeImportance = 0.26;

        /// <summary>
        /// Gets the user visible name for the counter instrument.
        /// </summary>
        /// <value>The name.</value>
        public string Name => Strings.CounterOutput;

        /// <summary>
        /// Gets the user visible description for the counter instrument.
        /// </summary>
        /// <value>The description.</value>
        public string Description => Strings.PulseGeneratorDescription;

        /// <summary>
        /// Gets the string describing the <see cref="ChannelSignalType"/> supported by this instrument.
        /// </summary>
        public string SignalType => Strings.CounterOutputDescription;

        /// <summary>
        /// Gets the user visible DropDown icon for the counter instrument.
        /// </summary>
        public ImageSource IconDropdown => NineGridImages.counteroutput_dropdown_16x16.NineGridToImage(new Size(16, 16));

        /// <summary>
        /// Gets the user visible small icon for the counter instrument.
        /// </summary>
        public ImageSource IconSmall => NineGridImages.counteroutput_16x16.NineGridToImage(new Size(16, 16));

        /// <summary>
        /// Gets the user visible medium icon for the counter instrument.
        /// </summary>
        public ImageSource IconMedium => NineGridImages.counteroutput_24x24.NineGridToImage(new Size(24, 24));

        /// <summary>
        /// Gets the user visible large icon for the counter instrument.
        /// </summary>
        public ImageSource IconLarge => NineGridImages.counteroutput_255x100.NineGridToImage(new Size(255, 100));

        /// <summary>
        /// Gets a value indicating whether supports input channels.
        /// </summary>
        public bool HasInputChannels => false;

        /// <summary>
        /// Gets a value indicating whether supports output channels.
        /// </summary>
        public bool HasOutputChannels => true;

        /// <summary>
        /// Gets a <see cref="double" /> that will be assigned to the weight of relative importance.
        /// </summary>
        public double Weight => RelativeImportance;

        /// <inheritdoc/>
        public IEnumerable<InstrumentPanelsPresentation> SupportedPanelsPresentations => Enumerable.Empty<InstrumentPanelsPresentation>();

        /// <summary>
        /// Gets a value indicating whether this instrument has a channel expansion.
        /// </summary>
        public bool SupportsChannelExpansion => true;

        /// <summary>
        /// Gets a value indicating whether this instrument should write the usage logger file.
        /// </summary>
        public bool EnableUsageLogger => true;

        /// <inheritdoc/>
        public IInstrument CreateInstrument(InstrumentConstructorParameters parameters)
        {
            // Every call returns a new Instrument, so no state is shared between instruments made
            // by this factory.
            return new Instrument(parameters);
        }
    }
}
