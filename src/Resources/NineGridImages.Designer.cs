namespace NationalInstruments.InstrumentFramework.CounterOutput.Resources
{
    using NationalInstruments.Core;
    using System.Windows;

    public class NineGridImages
    {
        public const string counteroutput_16x16Source = "resources/ninegridimages/counteroutput_16x16.xml";
        public const string counteroutput_255x100Source = "resources/ninegridimages/counteroutput_255x100.xml";
        public const string counteroutput_dropdown_16x16Source = "resources/ninegridimages/counteroutput_dropdown_16x16.xml";
        public const string counteroutput_24x24Source = "resources/ninegridimages/counteroutput_24x24.xml";
        public const string counteroutput_40x40Source = "resources/ninegridimages/counteroutput_40x40.xml";
        private NineGridImages() { }

        public static NineGridData GetResource(string name)
        {
            NineGridData data = NineGridData.FromUri(ResourceHelpers.MakeResourceUri(typeof(NineGridImages), name));
            if (data is null)
                return null;
            data.HorizontalAlignment = HorizontalAlignment.Stretch;
            data.VerticalAlignment = VerticalAlignment.Stretch;
            return data;
        }

        public static NineGridData counteroutput_16x16
        {
            get { return NineGridImages.GetResource(NineGridImages.counteroutput_16x16Source); }
        }

        public static NineGridData counteroutput_255x100
        {
            get { return NineGridImages.GetResource(NineGridImages.counteroutput_255x100Source); }
        }

        public static NineGridData counteroutput_dropdown_16x16
        {
            get { return NineGridImages.GetResource(NineGridImages.counteroutput_dropdown_16x16Source); }
        }

        public static NineGridData counteroutput_24x24
        {
            get { return NineGridImages.GetResource(NineGridImages.counteroutput_24x24Source); }
        }

        public static NineGridData counteroutput_40x40
        {
            get { return NineGridImages.GetResource(NineGridImages.counteroutput_40x40Source); }
        }
    }
}
