namespace NationalInstruments.InstrumentFramework.CounterOutput.Resources
{
    using System.Windows;
    using System.Windows.Media.Imaging;

    public class Images
    {
        public const string counteroutput_32x32Source = "resources/images/counteroutput_32x32.png";
        public const string counteroutput_16x16Source = "resources/images/counteroutput_16x16.png";
        private Images() { }

        public static BitmapImage GetResource(string name)
        {
            System.Windows.Resources.StreamResourceInfo sri;
            try
            {
                sri = Application.GetResourceStream(ResourceHelpers.MakeResourceUri(typeof(Images), name));
            }
            catch (System.IO.IOException)
            {
                return null;
            }

            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = sri.Stream;
            image.EndInit();
            image.Freeze();

            return image;
        }

        public static BitmapImage counteroutput_32x32
        {
            get { return Images.GetResource(Images.counteroutput_32x32Source); }
        }

        public static BitmapImage counteroutput_16x16
        {
            get { return Images.GetResource(Images.counteroutput_16x16Source); }
        }
    }
}
