/*
 * Holds the settings of one app that the launcher can start: its text fields, a grid size and four
 * bitmaps. The constructor fills every value once, and they are read-only afterwards because every
 * setter is private.
 */
using System.Windows.Media.Imaging;

namespace MultiSimuLauncherXL
{
    /// <summary>
    /// One app listed in Resources/config.xml, as MainWindow reads it.
    /// </summary>
    public class QuarevoApp
    {
        /// <summary>
        /// Nothing in the class changes a property after construction, so changing any value takes
        /// a new instance.
        /// </summary>
        public string       Id                  { get; private set; }
        public string       Name                { get; private set; }
        public string       Description         { get; private set; }
        public string       Path                { get; private set; }
        public string       ExecutionArgs       { get; private set; }
        public string       Website             { get; private set; }
        public string       Experience          { get; private set; }
        public int          GridSize            { get; private set; }
        public BitmapImage  BackgroundImage     { get; private set; }
        public BitmapImage  BackgroundBlurImage { get; private set; }
        public BitmapImage  IconImage           { get; private set; }
        public BitmapImage  OrangeIconImage     { get; private set; }

        /// <summary>
        /// Copies each argument unchanged into the property of the same name. No value is checked,
        /// trimmed or defaulted, so a null string or image stays null and GridSize may be zero or
        /// negative.
        /// </summary>
        public QuarevoApp(string pId, string pName, string pDescription, string pPath, string pExecutionArgs, string pWebsite, string pExperience,
                          int pGridSize, BitmapImage pBackgroundImage, BitmapImage pBackgroundBlurImage, BitmapImage pIconImage, BitmapImage pOrangeIconImage)
        {
            Id                  = pId;
            Name                = pName;
            Description         = pDescription;
            Path                = pPath;
            ExecutionArgs       = pExecutionArgs;
            Website             = pWebsite;
            Experience          = pExperience;
            GridSize            = pGridSize;
            BackgroundImage     = pBackgroundImage;
            BackgroundBlurImage = pBackgroundBlurImage;
            IconImage           = pIconImage;
            OrangeIconImage     = pOrangeIconImage;
        }
    }
}
