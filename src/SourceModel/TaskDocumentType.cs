/*
 * Registers the counter output task document and its .task file type with the shell. Document
 * behavior is inherited from BaseTaskDocumentType, and the registration is keyed on the factory's
 * instrument name.
 */
using NationalInstruments.Core;
using NationalInstruments.InstrumentFramework.CounterOutput.Resources;
using NationalInstruments.InstrumentFramework.Document.SourceModel;
using NationalInstruments.Shell;
using DocumentStrings = NationalInstruments.InstrumentFramework.Document.Resources.Strings;


namespace NationalInstruments.InstrumentFramework.CounterOutput.SourceModel
{
    /// <summary>
    /// The attribute ties the instrument name, the localized display strings, the .task extension
    /// and the pack URI icons for the task list, nine-grid and Add New File dialog into one
    /// registration; IsUserAddable lets users create this document, and ShowFileExtensionInDialog
    /// shows .task in the file dialog.
    /// </summary>
    [ExportDocumentAndFileType(
        InstrumentFactory.UnlocalizedInstrumentName,
        typeof(Strings),
        nameof(Strings.CounterOutput),
        typeof(Strings),
        nameof(Strings.CounterOutput),
        typeof(DocumentStrings),
        "FileExtensionName",
        nameof(Strings.CounterOutput),
        ".task",
        NaturalOrderString = "{1}",
        OpenActionText = "openDocument {0}",
        TaskSmallIcon = "pack://application:,,,/NationalInstruments.InstrumentFramework.CounterOutput.Plugin;component/resources/images/counterOutput_16x16.png",
        TaskLargeIcon = "pack://application:,,,/NationalInstruments.InstrumentFramework.CounterOutput.Plugin;component/resources/images/counterOutput_32x32.png",
        NineGridIconPath = "pack://application:,,,/NationalInstruments.InstrumentFramework.CounterOutput.Plugin;component/resources/ninegridimages/counterOutput_40x40.xml",
        IsUserAddable = true,
        ShowFileExtensionInDialog = true,
        AddNewFileSmallIcon = "pack://application:,,,/NationalInstruments.InstrumentFramework.CounterOutput.Plugin;component/resources/images/counterOutput_16x16.png",
        AddNewFileLargeIcon = "pack://application:,,,/NationalInstruments.InstrumentFramework.CounterOutput.Plugin;component/resources/images/counterOutput_32x32.png")]
    public sealed class TaskDocumentType : BaseTaskDocumentType
    {
        /// <summary>
        /// Names the same display-string resource, Strings.CounterOutput, that the attribute above
        /// refers to.
        /// </summary>
        private const string NameResourceKey = nameof(Strings.CounterOutput);
    }
}
