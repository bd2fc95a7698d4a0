/*
 * Supplies project explorer item info for counter output models, inheriting its logic from
 * BaseTaskProjectItemInfoFactory.
 */
using System.ComponentModel.Composition;
using NationalInstruments.InstrumentFramework.Document.SourceModel;
using NationalInstruments.ProjectExplorer;
using NationalInstruments.SourceModel.Envoys;

namespace NationalInstruments.InstrumentFramework.CounterOutput.SourceModel
{
    /// <summary>
    /// Also advertises context menu items and binds to models whose definition type is the
    /// factory's instrument name.
    /// </summary>
    [ExportEnvoyServiceFactory(typeof(IProjectItemInfo))]
    [ProvidedInterface(typeof(IProjectItemProvideContextMenuItems))]
    [BindsToModelDefinitionType(InstrumentFactory.UnlocalizedInstrumentName)]
    public sealed class TaskProjectItemInfoFactory : BaseTaskProjectItemInfoFactory
    {
    }
}
