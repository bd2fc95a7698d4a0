/*
 * Supplies the initialize envoy service for counter output models, inheriting its logic from
 * BaseTaskInitializeEnvoyFactory.
 */
using System.ComponentModel.Composition;
using NationalInstruments.InstrumentFramework.Document.SourceModel;
using NationalInstruments.SourceModel.Envoys;

namespace NationalInstruments.InstrumentFramework.CounterOutput.SourceModel
{
    /// <summary>
    /// Binds to models whose definition type is the factory's instrument name.
    /// </summary>
    [ExportEnvoyServiceFactory(typeof(IInitializeEnvoy))]
    [BindsToModelDefinitionType(InstrumentFactory.UnlocalizedInstrumentName)]
    public sealed class TaskInitializeEnvoyFactory : BaseTaskInitializeEnvoyFactory
    {
    }
}
