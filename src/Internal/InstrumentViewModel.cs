using NationalInstruments.Composition;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.CounterOutput.Internal
{
    /// <summary>
    /// View model for an instrument that captures nothing: no capture data, capture disabled and
    /// unsupported, no attribute changes the layout.
    /// </summary>
    internal sealed class InstrumentViewModel : BaseInstrumentViewModel
    {
        public InstrumentViewModel(IInstrument instrument, ICompositionHost host) : base(instrument, host)
        {
        }

        public override IEnumerable<IData> CaptureData => Enumerable.Empty<IData>();

        public override bool CanCapture => false;

        public override bool SupportsCapture => false;

        public override IInstrumentView CreateVisualizationView()
        {
            // Callers must not request a visualization view; it throws.
            throw new NotSupportedException();
        }

        protected override IEnumerable<IAttribute> GetAttributesCausingLayoutChange()
        {
            return Enumerable.Empty<IAttribute>();
        }
    }
}
