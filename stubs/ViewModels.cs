// Stand-in for the host framework: what its panels show of an instrument (view-model attributes,
// groups, table rows, selectable items) and the host's texts. The panels themselves are WPF and
// are not rebuilt; these types only carry what a panel would show and apply.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.Controls
{
    /// <summary>How a numeric text box can be changed.</summary>
    [Flags]
    public enum NumericTextBoxInteractionModes
    {
        ArrowKeys = 1,
        ButtonClicks = 2,
        ScrollWheel = 4,
        TextInput = 8
    }
}

namespace NationalInstruments.Composition
{
    /// <summary>The host's composition container; nothing of it is used here.</summary>
    public interface ICompositionHost
    {
    }
}

namespace NationalInstruments.InstrumentFramework.Resources
{
    /// <summary>The host's texts.</summary>
    public static class Strings
    {
        public static string Default => "Default";

        public static string Documentation => "Documentation";

        public static string Color => "Color";

        public static string Name => "Name";

        public static string Counter => "Counter";

        public static string Terminal => "Terminal";

        public static string DeviceModelName => "Device Model";

        public static string AccessoryModelName => "Accessory Model";

        public static string Output => "Output";
    }
}

namespace NationalInstruments.InstrumentFramework
{
    using NationalInstruments.Composition;
    using NationalInstruments.Controls;

    /// <summary>One entry of a panel: a label and the attribute it shows and changes.</summary>
    public interface IViewModelAttribute
    {
        string Label { get; }

        IAttribute Attribute { get; }

        bool IsReadOnly { get; }

        object Value { get; set; }

        bool ShowInTable { get; set; }

        bool ParticipatesInMultiselect { get; set; }

        bool LiveUpdate { get; set; }
    }

    /// <summary>A labelled group of panel entries.</summary>
    public interface IGroupViewModelAttribute : IViewModelAttribute
    {
        IEnumerable<IViewModelAttribute> Children { get; set; }
    }

    /// <summary>A panel entry. Read-only entries are not shown in a table row unless asked.</summary>
    public class ViewModelAttribute : IViewModelAttribute
    {
        private readonly Func<object, bool> canApply;

        public ViewModelAttribute(string label, IAttribute attribute, bool isReadOnly, Func<object, bool> canApply = null)
        {
            this.Label = label;
            this.Attribute = attribute;
            this.IsReadOnly = isReadOnly;
            this.canApply = canApply;
            this.ShowInTable = !isReadOnly;
            this.ParticipatesInMultiselect = true;
        }

        public string Label { get; }

        public IAttribute Attribute { get; }

        public bool IsReadOnly { get; }

        public object Value
        {
            get => this.Attribute?.Value;
            set
            {
                if (!this.IsReadOnly && (this.canApply == null || this.canApply(value)))
                {
                    this.Attribute.Value = value;
                }
            }
        }

        public bool ShowInTable { get; set; }

        public bool ParticipatesInMultiselect { get; set; }

        public bool LiveUpdate { get; set; }
    }

    /// <summary>A labelled group of panel entries.</summary>
    public sealed class GroupViewModelAttribute : ViewModelAttribute, IGroupViewModelAttribute
    {
        public GroupViewModelAttribute(string label)
            : base(label, null, false)
        {
        }

        public IEnumerable<IViewModelAttribute> Children { get; set; } = Enumerable.Empty<IViewModelAttribute>();
    }

    /// <summary>Creates panel groups.</summary>
    public static class ViewModelAttributeFactory
    {
        public static IGroupViewModelAttribute CreateGroupViewModelAttribute(string label, bool isExpanded = false, bool isAdvanced = false, HelpSource helpSource = null)
            => new GroupViewModelAttribute(label);
    }

    /// <summary>Creates the panel entries of attributes.</summary>
    public static class ViewModelAttributeExtensions
    {
        public static IViewModelAttribute CreateReadOnlyStringViewModelAttribute(this IAttribute<string> attribute, IInstrument instrument, IGroupViewModelAttribute parent = null, string label = null)
            => new ViewModelAttribute(label, attribute, true);

        public static IViewModelAttribute CreateStringViewModelAttribute(this IAttribute<string> attribute, IInstrument instrument, IGroupViewModelAttribute parent, string label, Func<string, bool> canApply)
            => new ViewModelAttribute(label, attribute, false, value => canApply(value as string));

        public static IViewModelAttribute CreateReadOnlyDoubleViewModelAttribute(this IDoubleAttribute attribute, IInstrument instrument)
            => new ViewModelAttribute(null, attribute, true);

        public static IViewModelAttribute CreateDoubleViewModelAttribute(this IDoubleAttribute attribute, IInstrument instrument, IGroupViewModelAttribute parent, string label, NumericTextBoxInteractionModes interactionModes)
            => new ViewModelAttribute(label, attribute, false);

        public static IViewModelAttribute CreateEnumViewModelAttribute<T>(this IEnumAttribute<T> attribute, IInstrument instrument, IGroupViewModelAttribute parent, string label)
            => new ViewModelAttribute(label, attribute, false);

        public static IViewModelAttribute CreateReadOnlyEnumViewModelAttribute<T>(this IEnumAttribute<T> attribute, IInstrument instrument)
            => new ViewModelAttribute(null, attribute, true);
    }

    /// <summary>A channel as it is listed for selection.</summary>
    public interface ISelectableItemViewModel
    {
        IViewModelAttribute Name { get; }

        IViewModelAttribute DisplayValue { get; }

        IViewModelAttribute Counter { get; }

        IViewModelAttribute Color { get; }
    }

    /// <summary>Creates selectable items.</summary>
    public static class SelectableItemViewModelFactory
    {
        public static ISelectableItemViewModel CreateSelectableItemViewModel(IChannel channel, IViewModelAttribute name, IViewModelAttribute displayValue, IViewModelAttribute secondaryValue, IViewModelAttribute counter, IViewModelAttribute color)
            => new SelectableItemViewModel { Name = name, DisplayValue = displayValue, Counter = counter, Color = color };

        private sealed class SelectableItemViewModel : ISelectableItemViewModel
        {
            public IViewModelAttribute Name { get; set; }

            public IViewModelAttribute DisplayValue { get; set; }

            public IViewModelAttribute Counter { get; set; }

            public IViewModelAttribute Color { get; set; }
        }
    }

    /// <summary>A channel as a row of the instrument's table.</summary>
    public interface ITableRowViewModel
    {
        IEnumerable<IViewModelAttribute> Groups { get; }
    }

    /// <summary>A channel as a row of the instrument's table.</summary>
    public sealed class TableRowViewModel : ITableRowViewModel
    {
        public TableRowViewModel(IChannel channel, IViewModelAttribute name, IViewModelAttribute displayValue, IViewModelAttribute counter, IEnumerable<IViewModelAttribute> groups)
        {
            this.Name = name;
            this.DisplayValue = displayValue;
            this.Counter = counter;
            this.Groups = groups;
        }

        public IViewModelAttribute Name { get; }

        public IViewModelAttribute DisplayValue { get; }

        public IViewModelAttribute Counter { get; }

        public IEnumerable<IViewModelAttribute> Groups { get; }
    }

    /// <summary>Captured data; this stand-in captures none.</summary>
    public interface IData
    {
    }

    /// <summary>A visualization view of an instrument.</summary>
    public interface IInstrumentView
    {
    }

    /// <summary>What the host's instrument panel asks of an instrument.</summary>
    public interface IInstrumentViewModel
    {
        IEnumerable<IData> CaptureData { get; }

        bool CanCapture { get; }

        bool SupportsCapture { get; }

        IInstrumentView CreateVisualizationView();
    }

    /// <summary>Base of an instrument's view model.</summary>
    public abstract class BaseInstrumentViewModel : IInstrumentViewModel
    {
        protected BaseInstrumentViewModel(IInstrument instrument, ICompositionHost host)
        {
        }

        public abstract IEnumerable<IData> CaptureData { get; }

        public abstract bool CanCapture { get; }

        public abstract bool SupportsCapture { get; }

        public abstract IInstrumentView CreateVisualizationView();

        protected abstract IEnumerable<IAttribute> GetAttributesCausingLayoutChange();
    }
}
