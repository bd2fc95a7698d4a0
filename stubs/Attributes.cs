// Stand-in for the host framework: the attribute model (values that a channel holds, their
// ranges, units and display strings). Plain behaviour only; the host's own code is not rebuilt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace NationalInstruments.InstrumentFramework
{
    /// <summary>How an attribute may be written; the stand-in does not enforce it.</summary>
    public enum AttributeAccessBehavior
    {
        AlwaysReadWrite,
        AlwaysReadOnly,
        MonitorModeReadOnly
    }

    /// <summary>When a change is applied, and what a device discovery event asks of an instrument.</summary>
    [Flags]
    public enum UpdateBehavior
    {
        None = 0,
        UpdateAttributeBeforeNotifyUpdateConfiguration = 1,
        UpdateOnDriverRunStateTransition = 2,
        Reconfigure = 4,
        UpdateDevicePresence = 8
    }

    /// <summary>The units a value is measured in.</summary>
    public enum Units
    {
        Hertz,
        Seconds,
        Percentage
    }

    /// <summary>Names a help topic.</summary>
    public sealed class HelpSource
    {
        public HelpSource(string topic)
        {
            this.Topic = topic;
        }

        public string Topic { get; }
    }

    /// <summary>Units of a value.</summary>
    public interface IUnits
    {
        string Symbol { get; }

        IUnits Duplicate();
    }

    /// <summary>Creates units.</summary>
    public static class UnitsFactory
    {
        public static IUnits CreateMetricUnits(Units units) => new MetricUnits(units);

        private sealed class MetricUnits : IUnits
        {
            private readonly Units units;

            public MetricUnits(Units units)
            {
                this.units = units;
            }

            public string Symbol => this.units == Units.Hertz ? "Hz" : this.units == Units.Seconds ? "s" : "%";

            public IUnits Duplicate() => new MetricUnits(this.units);
        }
    }

    /// <summary>A range of valid values.</summary>
    public interface IRange
    {
        double Minimum { get; }

        double Maximum { get; }
    }

    /// <summary>Creates ranges.</summary>
    public static class RangeFactory
    {
        public static IRange CreateDoubleRange(double minimum, double maximum, IUnits units, string name) => new DoubleRange(minimum, maximum);

        private sealed class DoubleRange : IRange
        {
            public DoubleRange(double minimum, double maximum)
            {
                this.Minimum = minimum;
                this.Maximum = maximum;
            }

            public double Minimum { get; }

            public double Maximum { get; }
        }
    }

    /// <summary>Formats a number for display.</summary>
    public interface INumericValueFormatter
    {
        string Format(double value);
    }

    /// <summary>Creates number formatters.</summary>
    public static class NumericValueFormatterFactory
    {
        public static INumericValueFormatter CreateSignificantDigitsDoubleValueFormatter(IUnits units, int digits) => new SignificantDigitsFormatter(units, digits);

        private sealed class SignificantDigitsFormatter : INumericValueFormatter
        {
            private readonly IUnits units;
            private readonly int digits;

            public SignificantDigitsFormatter(IUnits units, int digits)
            {
                this.units = units;
                this.digits = digits;
            }

            public string Format(double value) => value.ToString("G" + this.digits, CultureInfo.InvariantCulture) + " " + this.units.Symbol;
        }
    }

    /// <summary>A value held by an instrument or a channel.</summary>
    public interface IAttribute
    {
        object Value { get; set; }

        Type ValueType { get; }

        string CurrentValueAsString { get; }
    }

    /// <summary>A typed value held by an instrument or a channel.</summary>
    public interface IAttribute<T> : IAttribute
    {
        T CurrentValue { get; set; }

        IAttribute<T> Duplicate();
    }

    /// <summary>A number kept within a range.</summary>
    public interface IDoubleAttribute : IAttribute<double>
    {
        double Minimum { get; }

        double Maximum { get; }

        bool IsAvailable { get; }

        new IDoubleAttribute Duplicate();

        void UpdateRangeAndValue(double value, double minimum, double maximum, IUnits units);

        void MarkAvailable();
    }

    /// <summary>A value chosen from a list, each entry with its display string.</summary>
    public interface IEnumAttribute<T> : IAttribute<T>
    {
        IReadOnlyDictionary<T, string> SupportedEnumValueInformationPairs { get; }

        new IEnumAttribute<T> Duplicate();

        void UpdateSupportedEnumValuePairsAndValue(IReadOnlyDictionary<T, string> pairs, T value);

        void UpdateSupportedEnumValueInformationPairsAndValue(IReadOnlyDictionary<T, string> pairs, T value);
    }

    /// <summary>A plain value. A copy made by Duplicate shares no state that is changed in place.</summary>
    public class ValueAttribute<T> : IAttribute<T>
    {
        private T value;

        public ValueAttribute(T value)
        {
            this.value = value;
        }

        public T CurrentValue
        {
            get => this.value;
            set => this.value = this.Coerce(value);
        }

        public object Value
        {
            get => this.CurrentValue;
            set => this.CurrentValue = (T)value;
        }

        public Type ValueType => typeof(T);

        public virtual string CurrentValueAsString => Convert.ToString(this.CurrentValue, CultureInfo.InvariantCulture);

        public IAttribute<T> Duplicate() => (IAttribute<T>)this.MemberwiseClone();

        protected virtual T Coerce(T newValue) => newValue;
    }

    /// <summary>A number that is held within its Minimum and Maximum.</summary>
    public sealed class DoubleAttribute : ValueAttribute<double>, IDoubleAttribute
    {
        private readonly INumericValueFormatter formatter;
        private IUnits units;

        public DoubleAttribute(IUnits units, double minimum, double maximum, double value, INumericValueFormatter formatter = null)
            : base(value)
        {
            this.formatter = formatter;
            this.UpdateRangeAndValue(value, minimum, maximum, units);
        }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public bool IsAvailable { get; private set; }

        public override string CurrentValueAsString => this.formatter?.Format(this.CurrentValue)
            ?? this.CurrentValue.ToString("G", CultureInfo.InvariantCulture) + (this.units == null ? string.Empty : " " + this.units.Symbol);

        public new IDoubleAttribute Duplicate() => (IDoubleAttribute)this.MemberwiseClone();

        public void UpdateRangeAndValue(double value, double minimum, double maximum, IUnits units)
        {
            this.Minimum = minimum;
            this.Maximum = maximum;
            this.units = units;
            this.CurrentValue = value;
        }

        public void MarkAvailable() => this.IsAvailable = true;

        protected override double Coerce(double newValue) => Math.Max(this.Minimum, Math.Min(this.Maximum, newValue));
    }

    /// <summary>A value chosen from a list; a value outside the list is kept and shown as itself.</summary>
    public sealed class EnumAttribute<T> : ValueAttribute<T>, IEnumAttribute<T>
    {
        public EnumAttribute(IReadOnlyDictionary<T, string> pairs, T value)
            : base(value)
        {
            this.UpdateSupportedEnumValuePairsAndValue(pairs, value);
        }

        public IReadOnlyDictionary<T, string> SupportedEnumValueInformationPairs { get; private set; }

        public override string CurrentValueAsString => this.CurrentValue != null && this.SupportedEnumValueInformationPairs.TryGetValue(this.CurrentValue, out var text)
            ? text
            : base.CurrentValueAsString;

        public new IEnumAttribute<T> Duplicate() => (IEnumAttribute<T>)this.MemberwiseClone();

        public void UpdateSupportedEnumValuePairsAndValue(IReadOnlyDictionary<T, string> pairs, T value)
        {
            // A new dictionary each time, so that a duplicate never sees this list change.
            this.SupportedEnumValueInformationPairs = pairs.ToDictionary(pair => pair.Key, pair => pair.Value);
            this.CurrentValue = value;
        }

        public void UpdateSupportedEnumValueInformationPairsAndValue(IReadOnlyDictionary<T, string> pairs, T value) => this.UpdateSupportedEnumValuePairsAndValue(pairs, value);
    }

    /// <summary>Creates the attributes that a channel holds.</summary>
    public static class AttributeFactory
    {
        public static IEnumAttribute<T> CreateEnumAttribute<T>(AttributeAccessBehavior access, UpdateBehavior update, HelpSource helpSource, IReadOnlyDictionary<T, string> pairs, T value)
            => new EnumAttribute<T>(pairs, value);

        public static IDoubleAttribute CreateDoubleCoercibleAttribute(AttributeAccessBehavior access, UpdateBehavior update, HelpSource helpSource, IUnits units, double minimum, double maximum, double value)
            => new DoubleAttribute(units, minimum, maximum, value);

        public static IDoubleAttribute CreateDoubleCoercibleAttribute(AttributeAccessBehavior access, UpdateBehavior update, HelpSource helpSource, double minimum, double maximum, double value, INumericValueFormatter formatter)
            => new DoubleAttribute(null, minimum, maximum, value, formatter);
    }

    /// <summary>Helpers on collections.</summary>
    public static class CollectionExtensions
    {
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> pairs)
        {
            foreach (var pair in pairs)
            {
                dictionary.Add(pair.Key, pair.Value);
            }
        }
    }
}
