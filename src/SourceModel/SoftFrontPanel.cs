/*
 * Registers the counter output soft front panel for MEF discovery; its behavior comes from
 * BaseSoftFrontPanel.
 */
using System.ComponentModel.Composition;
using NationalInstruments.InstrumentFramework.Document.SourceModel;
using NationalInstruments.SoftFrontPanel.Design;

namespace NationalInstruments.InstrumentFramework.CounterOutput.SourceModel
{
    [Export(typeof(ISoftFrontPanel))]
    public sealed class SoftFrontPanel : BaseSoftFrontPanel
    {
        /// <summary>
        /// Passes the factory's instrument name, binding the panel to this instrument.
        /// </summary>
        public SoftFrontPanel()
            : base(InstrumentFactory.UnlocalizedInstrumentName)
        {
        }
    }
}
