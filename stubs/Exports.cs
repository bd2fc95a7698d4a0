// Stand-in for the host framework: the attributes and base classes through which the host finds a
// plug-in's instrument, documents and panels, the host's feature toggles and its image helpers.
// The host's own code (MEF composition, the shell, the renderer) is not rebuilt.
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;

namespace NationalInstruments
{
    /// <summary>Helpers on resources built into a plug-in.</summary>
    public static class ResourceHelpers
    {
        public static Uri MakeResourceUri(Type type, string path) => new Uri($"pack://application:,,,/{type.Assembly.GetName().Name};component/{path}");
    }
}

namespace NationalInstruments.Core
{
    /// <summary>A nine-grid image. The renderer is not part of this stand-in: images are blank.</summary>
    public sealed class NineGridData
    {
        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public static NineGridData FromUri(Uri uri) => new NineGridData();

        public ImageSource NineGridToImage(Size size) => new DrawingImage();
    }
}

namespace NationalInstruments.InstrumentFramework.Plugin
{
    /// <summary>Describes an instrument model.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class InstrumentModelAttribute : Attribute
    {
        public string TypeName { get; set; }

        public string FileExtension { get; set; }

        public string Description { get; set; }
    }

    /// <summary>Describes the document an instrument model is kept in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class InstrumentModelDocumentTypeAttribute : Attribute
    {
        public string Kind { get; set; }

        public string[] FileExtensions { get; set; }
    }

    /// <summary>Marks an instrument that uses the user interface culture.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class UseUserInterfaceCultureAttribute : Attribute
    {
    }

    /// <summary>Names the assembly of an instrument's driver interface.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModelDriverAttribute : Attribute
    {
        public ModelDriverAttribute(string driverApiAssemblyName)
        {
            this.DriverApiAssemblyName = driverApiAssemblyName;
        }

        public string DriverApiAssemblyName { get; }
    }

    /// <summary>Gives the newest schema version of an instrument model.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class InstrumentModelMigrationAttribute : Attribute
    {
        public int LatestSchemaVersion { get; set; }
    }
}

namespace NationalInstruments.InstrumentFramework.Converters
{
    /// <summary>The host's feature toggles.</summary>
    public static class Features
    {
        public static FeatureToggle UseSystemDesignerDesignDevicesInPanels { get; } = new FeatureToggle();
    }

    /// <summary>A feature toggle.</summary>
    public sealed class FeatureToggle
    {
        public bool IsToggled { get; set; }
    }
}

namespace NationalInstruments.Shell
{
    /// <summary>Exports a document type and its files for an instrument's type name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportDocumentAndFileTypeAttribute : ExportAttribute
    {
        public ExportDocumentAndFileTypeAttribute(
            string modelDefinitionType,
            Type nameResourceType,
            string nameResourceKey,
            Type descriptionResourceType,
            string descriptionResourceKey,
            Type fileTypeNameResourceType,
            string fileTypeNameResourceKey,
            string defaultFileNameResourceKey,
            string fileExtension)
            : base(typeof(object))
        {
            this.ModelDefinitionType = modelDefinitionType;
            this.FileExtension = fileExtension;
        }

        public string ModelDefinitionType { get; }

        public string FileExtension { get; }

        public string NaturalOrderString { get; set; }

        public string OpenActionText { get; set; }

        public string TaskSmallIcon { get; set; }

        public string TaskLargeIcon { get; set; }

        public string NineGridIconPath { get; set; }

        public bool IsUserAddable { get; set; }

        public bool ShowFileExtensionInDialog { get; set; }

        public string AddNewFileSmallIcon { get; set; }

        public string AddNewFileLargeIcon { get; set; }
    }
}

namespace NationalInstruments.InstrumentFramework.Document.Resources
{
    /// <summary>The host's document texts.</summary>
    public static class Strings
    {
        public static string FileExtensionName => "Task";
    }
}

namespace NationalInstruments.SoftFrontPanel.Design
{
    /// <summary>A soft front panel of an instrument type.</summary>
    public interface ISoftFrontPanel
    {
        string InstrumentTypeName { get; }
    }
}

namespace NationalInstruments.SourceModel.Envoys
{
    /// <summary>Initializes a document's model when it is opened.</summary>
    public interface IInitializeEnvoy
    {
    }

    /// <summary>Exports an envoy service factory.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportEnvoyServiceFactoryAttribute : ExportAttribute
    {
        public ExportEnvoyServiceFactoryAttribute(Type serviceType)
            : base(typeof(object))
        {
            this.ServiceType = serviceType;
        }

        public Type ServiceType { get; }
    }

    /// <summary>Binds a factory to the models of an instrument's type name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BindsToModelDefinitionTypeAttribute : Attribute
    {
        public BindsToModelDefinitionTypeAttribute(string modelDefinitionType)
        {
            this.ModelDefinitionType = modelDefinitionType;
        }

        public string ModelDefinitionType { get; }
    }

    /// <summary>Names an interface that a factory's services also provide.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ProvidedInterfaceAttribute : Attribute
    {
        public ProvidedInterfaceAttribute(Type interfaceType)
        {
            this.InterfaceType = interfaceType;
        }

        public Type InterfaceType { get; }
    }
}

namespace NationalInstruments.ProjectExplorer
{
    /// <summary>How a project item is shown.</summary>
    public interface IProjectItemInfo
    {
    }

    /// <summary>A project item with context-menu entries.</summary>
    public interface IProjectItemProvideContextMenuItems
    {
    }
}

namespace NationalInstruments.InstrumentFramework.Document.SourceModel
{
    using NationalInstruments.SoftFrontPanel.Design;

    /// <summary>Base of an instrument's soft front panel.</summary>
    public abstract class BaseSoftFrontPanel : ISoftFrontPanel
    {
        protected BaseSoftFrontPanel(string instrumentTypeName)
        {
            this.InstrumentTypeName = instrumentTypeName;
        }

        public string InstrumentTypeName { get; }
    }

    /// <summary>Base of a task document type.</summary>
    public abstract class BaseTaskDocumentType
    {
    }

    /// <summary>Base of the factory of a task's initialize envoy.</summary>
    public abstract class BaseTaskInitializeEnvoyFactory
    {
    }

    /// <summary>Base of the factory of a task's project item info.</summary>
    public abstract class BaseTaskProjectItemInfoFactory
    {
    }
}

// Namespaces that the plug-in imports but takes nothing from. A namespace exists in an assembly
// only through a type, so each holds one internal marker.
namespace NationalInstruments.Common.Utilities
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.MathUtilities
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.PullModel
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Windows.Automation
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Logging
{
    internal static class NamespaceMarker
    {
    }
}
