namespace NationalInstruments.InstrumentFramework.CounterOutput
{
    /// <summary>
    /// Describes the document model of the counter output instrument: the type name it is saved
    /// under, its file extension and schema version.
    /// </summary>
    public static class ModelConfigurationFile
    {
        /// <summary>
        /// The model type name; the same name the instrument factory is exported under.
        /// </summary>
        public const string TypeName = InstrumentFactory.UnlocalizedInstrumentName;

        /// <summary>
        /// The extension of the instrument's document files.
        /// </summary>
        public const string FileExtension = ".task";

        /// <summary>
        /// The description of the instrument's documents.
        /// </summary>
        public const string Description = "Counter Output";

        /// <summary>
        /// The kind of document this model is stored in.
        /// </summary>
        public const string Kind = "Task";

        /// <summary>
        /// The assembly that holds the driver operations interface of this instrument.
        /// </summary>
        public const string DriverApiAssemblyName = "NationalInstruments.InstrumentFramework.CounterOutput.Plugin";

        /// <summary>
        /// The newest schema version of the instrument's documents.
        /// </summary>
        public const int LatestSchemaVersion = 1;
    }
}
