/*
 * Builds a launcher window that reads Resources/config.xml, turns each app entry under /root/apps
 * into a clickable tile, and spreads the tiles over pages of two rows. The constructor's call
 * order matters: the locale is set before any localized lookup, the XML is loaded before images
 * and apps read it, the app list is built before LoadApps makes grids, and ShowPage(0) reveals the
 * first page because LoadApps leaves every tile hidden. Each tile is an outer Grid holding a
 * default face and a selected face, and clicking swaps them by looking up sub-grids whose names
 * are built from the app id. The start control runs the app's executable in the background and
 * shows a loading image, or opens the app's website when the executable file is not found. Paging
 * state lives in the two per-page grid lists and m_currentPageIndex, and m_gridDictionaryByID maps
 * each id to its tile.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Xml;

namespace MultiSimuLauncherXL
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Fallback language used by GetLocalizedAppInfoFromXML when the current UI language has no
        /// node for a field.
        /// </summary>
        private static string C_DEFAULT_LOCALE = "en";
        private static string C_VULCAN_URL     = "https://portal.training-hub.example/";

        /// <summary>
        /// Two-letter ISO language name of the UI culture, for example "fr" for fr-FR. It is used
        /// as an element name under locales/ in XPath queries, so it must be set before InitAppList
        /// runs.
        /// </summary>
        private string              mCurrentLocale;

        /// <summary>
        /// Loaded once by LoadXML; every Get...FromXML helper queries it with SelectSingleNode.
        /// </summary>
        private XmlDocument         m_XMLdoc            = new XmlDocument();

        /// <summary>
        /// Apps in document order, holding only those that have an appname element for the current
        /// locale.
        /// </summary>
        private List<QuarevoApp>     m_appsList          = new List<QuarevoApp>();
        /// <summary>
        /// Top-row tile grids, one list per page, indexed by page number. LoadApps always adds a
        /// top list and a bottom list together, so both lists of pages have the same count, and
        /// paging uses the top count as the page count.
        /// </summary>
        private List<List<Grid>>    m_topGridAppsByPage     = new List<List<Grid>>();
        /// <summary>
        /// Bottom-row tile grids per page, kept in step with m_topGridAppsByPage.
        /// </summary>
        private List<List<Grid>>    m_bottomGridAppsByPage  = new List<List<Grid>>();
        /// <summary>
        /// Outer tile grid by app id. It also acts as the duplicate guard: CreateAppGrid returns
        /// null for an id that is already registered.
        /// </summary>
        private Dictionary<string, Grid> m_gridDictionaryByID = new Dictionary<string, Grid>();
        /// <summary>
        /// Page currently shown. It starts at 0 and is changed only by ShowNextPage and
        /// ShowPreviousPage.
        /// </summary>
        private int                 m_currentPageIndex  = 0;

        public MainWindow()
        {
            // Must run first so that the named XAML elements used below exist.
            InitializeComponent();
            SetLocale();
            // XmlDocument.Load throws if the file is missing or malformed, so in that case the
            // window fails during construction.
            LoadXML();

            // Reads backgroundcolor from the XML, so it depends on LoadXML having run.
            InitImages();
            InitAppList();

            // Needs m_appsList to be filled by InitAppList beforehand.
            LoadApps();
            // Makes the tiles of page 0 visible and sets the arrow buttons; without this call
            // every tile stays hidden.
            ShowPage(m_currentPageIndex);

            exitButton.Click += ExitButtonClicked;
            minimizeButton.Click += MinimizeButtonClicked;

            previousPageButton.Click += PreviousPageButtonClicked;
            nextPageButton.Click += NextPageButtonClicked;

            tutoButton.Click += VulcanButtonClicked;

            // The loading image stays hidden until a launch shows it.
            LoadingImage.Visibility = Visibility.Hidden;

            Console.WriteLine("Yes yookan !");
        }

        /// <summary>
        /// Loads the window chrome images from the Resources folder. A missing file yields an empty
        /// BitmapImage with no source, so nothing is drawn there and no exception is raised.
        /// </summary>
        private void InitImages()
        {
            AppLogo.Source = GetBitmapImageFromResource("AppLogoBackground.png");
            AppLogo.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.HighQuality);

            // BrushConverter accepts strings such as "#FF8800" or a named color; an unparsable
            // value throws here during construction.
            BackgroundColor.Fill  = (SolidColorBrush)new BrushConverter().ConvertFrom(GetBackGroundColorFromXML());

            LoadingImage.Source = GetBitmapImageFromResource("Loading.png");
            LoadingImage.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.HighQuality);

            NextArrow.Source = GetBitmapImageFromResource("Next.png");
            NextArrow.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.HighQuality);
            PreviousArrow.Source = GetBitmapImageFromResource("Previous.png");
            PreviousArrow.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.HighQuality);

            DemoButton.Source = GetBitmapImageFromResource("Demo.png");
            DemoButton.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.HighQuality);

            exitButtonImage.Source = GetBitmapImageFromResource("Exit.png");
            exitButtonImage.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.HighQuality);
            minimizeButtonImage.Source = GetBitmapImageFromResource("Minimize.png");
            minimizeButtonImage.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.HighQuality);
        }
        
        private void MinimizeButtonClicked(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        private void ExitButtonClicked(object sender, RoutedEventArgs e)
        {
            // Shutdown ends the whole application, not only this window.
            System.Windows.Application.Current.Shutdown();
        }

        private void LoadXML()
        {
            // BaseDirectory ends with a separator, so plain concatenation gives a valid path under
            // the application folder.
            m_XMLdoc.Load(System.AppDomain.CurrentDomain.BaseDirectory + "Resources/config.xml");
        }

        private void SetLocale()
        {
            mCurrentLocale = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            Console.WriteLine("Current locale is " + mCurrentLocale);
        }

        private void InitAppList()
        {
            // Each child element of /root/apps is one app, and the element's name is its id. The
            // loop needs /root/apps to exist, because a null from SelectSingleNode cannot be
            // enumerated.
            foreach(XmlNode id in m_XMLdoc.SelectSingleNode("/root/apps"))
            {
                // Only the current locale is checked here, not the "en" fallback. If the UI
                // language is "de" and an app has text only under locales/en, that app is left out
                // of the list entirely.
                if(id.SelectSingleNode("locales/" + mCurrentLocale + "/appname") != null)
                {
                    // The id also forms the XPath segments for the app's fields, the image folder
                    // Resources/Apps/<id>/Images, and WPF element names, which the Name setter
                    // validates.
                    string appId = id.Name;
                    QuarevoApp app           = new QuarevoApp(appId,
                                                            GetAppNameFromXML(appId),
                                                            GetAppDescriptionFromXML(appId),
                                                            GetAppPathFromXML(appId),
                                                            GetExecutionArgsFromXML(appId),
                                                            GetAppWebsiteFromXML(appId),
                                                            GetAppExperienceFromXML(appId),
                                                            GetAppGridSizeFromXML(appId),
                                                            GetAppBackgroundFromXML(appId),
                                                            GetAppBackgroundBlurFromXML(appId),
                                                            GetAppIconFromXML(appId),
                                                            GetAppOrangeIconFromXML(appId));
                    m_appsList.Add(app);
                }
            }
        }

        /// <summary>
        /// Places tiles in list order across a row of four column units: the top row first, then
        /// the bottom row, then a new page. With grid sizes 1,2,1,1 the tiles take columns 0, 1
        /// (span 2) and 3, the running column reaches 4, and the fourth tile then starts the bottom
        /// row at column 0. Wrapping tests the running column before each tile, not that tile's
        /// span.
        /// </summary>
        private void LoadApps()
        {

            // Running column within the current row, advanced by each tile's GridSize.
            int currentColumnIndex = 0;
            // True while filling the top row of the current page.
            bool bTopAppLine = true; // first app in top row ;

            int currentPageIndex = 0;

            // Creating the first page up front means Last() always has a list to add to. With no
            // apps at all, one empty page exists, so ShowPage(0) still works and hides both
            // arrows.
            m_topGridAppsByPage.Add(new List<Grid>());
            m_bottomGridAppsByPage.Add(new List<Grid>());
            foreach (QuarevoApp app in m_appsList)
            {
                // A row counts as full once the running column reaches 4. A full top row moves
                // filling to the bottom row, and a full bottom row opens a new page.
                if(currentColumnIndex >=4)
                {
                    if(bTopAppLine){ // next app will be on bottom row
                        bTopAppLine = false;
                        currentColumnIndex = 0;
                    }
                    else{ // next app will be on a new page
                        bTopAppLine = true;
                        currentColumnIndex = 0;

                        currentPageIndex ++;

                        m_topGridAppsByPage.Add(new List<Grid>());
                        m_bottomGridAppsByPage.Add(new List<Grid>());
                    }
                }

                // Null means a duplicate id. That app takes no slot, and the running column does
                // not advance.
                Grid newGrid = CreateAppGrid(app);
                if(newGrid != null)
                {
                    if(bTopAppLine)
                    {
                        // Tiles from every page go into the same two XAML grids, so tiles from
                        // different pages share cells. Paging works only through visibility.
                        appsTopGrid.Children.Add(newGrid);
                        m_topGridAppsByPage.Last().Add(newGrid);
                    }
                    else
                    {
                        appsBottomGrid.Children.Add(newGrid);
                        m_bottomGridAppsByPage.Last().Add(newGrid);
                    }

                    // The column is set after the tile is added; the span comes from GridSize,
                    // which falls back to 1 when the XML value is missing or not an integer.
                    newGrid.SetValue(Grid.ColumnProperty, currentColumnIndex);
                    newGrid.SetValue(Grid.ColumnSpanProperty, app.GridSize);

                    currentColumnIndex += app.GridSize;
                    // Starts hidden; ShowPage reveals only the current page's tiles.
                    newGrid.Visibility = Visibility.Hidden;
                }
            }
        }


        /// <summary>
        /// Stacks the default face and then the selected face in one outer grid. The selected face
        /// is added second, so it draws on top when visible, and it starts hidden. The tile is
        /// registered under its id before being returned, and the method returns null for an id
        /// that is already registered.
        /// </summary>
        private Grid CreateAppGrid(QuarevoApp pApp)
        {
            if(!m_gridDictionaryByID.ContainsKey(pApp.Id))
{
                // NaN width and height mean automatic size, and stretch alignment makes the tile
                // fill its cell.
                Grid newGrid = new Grid()
                {
                    Width               = Double.NaN,
                    Height              = Double.NaN,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment   = VerticalAlignment.Stretch,
                };

                Grid defaultGrid = CreateAppDefaultSubGrid(pApp);
                Grid selectedGrid = CreateSelectedAppSubGrid(pApp);

                newGrid.Children.Add(defaultGrid);
                newGrid.Children.Add(selectedGrid);

                m_gridDictionaryByID.Add(pApp.Id, newGrid);

                return newGrid;
            }

            return null;
            
        }

        /// <summary>
        /// Default face: a 3x3 star grid with rows 1:4:4 and columns 1:3:1, so a tile 270 px tall
        /// gets rows of 30, 120 and 120 px. The background, the colored overlay and the click
        /// button span all nine cells, the icon fills row 1, and the name sits in row 2 of the
        /// middle column, which is 3/5 of the width. The button is added last, so it lies on top
        /// and catches a click anywhere on the tile.
        /// </summary>
        private Grid CreateAppDefaultSubGrid(QuarevoApp pApp)
        {
            // UniformToFill keeps the aspect ratio and crops the image so it fills the tile.
            Image appBackgroundImage = new Image()
            {
                Source                  = pApp.BackgroundImage,
                Width                   = Double.NaN,
                Height                  = Double.NaN,
                HorizontalAlignment     = HorizontalAlignment.Center,
                VerticalAlignment       = VerticalAlignment.Center,
                Stretch                 = System.Windows.Media.Stretch.UniformToFill,
            };
            appBackgroundImage.SetValue(Grid.RowProperty, 0);
            appBackgroundImage.SetValue(Grid.RowSpanProperty, 3);
            appBackgroundImage.SetValue(Grid.ColumnProperty, 0);
            appBackgroundImage.SetValue(Grid.ColumnSpanProperty, 3);

            Grid newGrid = new Grid()
            {
                Name                    = pApp.Id+"_default",
                Width                   = Double.NaN,
                Height                  = Double.NaN,
                HorizontalAlignment     = HorizontalAlignment.Stretch,
                VerticalAlignment       = VerticalAlignment.Stretch,
                Children                = { appBackgroundImage },
            };

            RowDefinition defaultRow1 = new RowDefinition();
            defaultRow1.Height = new GridLength(1, GridUnitType.Star);
            RowDefinition defaultRow2 = new RowDefinition();
            defaultRow2.Height = new GridLength(4, GridUnitType.Star);
            RowDefinition defaultRow3 = new RowDefinition();
            defaultRow3.Height = new GridLength(4, GridUnitType.Star);

            newGrid.RowDefinitions.Add(defaultRow1);
            newGrid.RowDefinitions.Add(defaultRow2);
            newGrid.RowDefinitions.Add(defaultRow3);

            ColumnDefinition defaultCol1 = new ColumnDefinition();
            defaultCol1.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition defaultCol2 = new ColumnDefinition();
            defaultCol2.Width = new GridLength(3, GridUnitType.Star);
            ColumnDefinition defaultCol3 = new ColumnDefinition();
            defaultCol3.Width = new GridLength(1, GridUnitType.Star);

            newGrid.ColumnDefinitions.Add(defaultCol1);
            newGrid.ColumnDefinitions.Add(defaultCol2);
            newGrid.ColumnDefinitions.Add(defaultCol3);

            Rectangle orangeOverlay = new Rectangle();
            orangeOverlay.Width         = Double.NaN;
            orangeOverlay.Height        = Double.NaN;
            orangeOverlay.HorizontalAlignment   = HorizontalAlignment.Stretch;
            orangeOverlay.VerticalAlignment     = VerticalAlignment.Stretch;
            // Overlay color and opacity come from global XML settings and are the same for every
            // tile; the opacity value is parsed with either a comma or a dot as decimal separator.
            orangeOverlay.Fill                  = (SolidColorBrush)new BrushConverter().ConvertFrom(GetAppBackGroundColorFromXML());
            orangeOverlay.Opacity               = GetAppBackGroundAlphaFromXML();
            orangeOverlay.SetValue(Grid.RowProperty, 0);
            orangeOverlay.SetValue(Grid.RowSpanProperty, 3);
            orangeOverlay.SetValue(Grid.ColumnProperty, 0);
            orangeOverlay.SetValue(Grid.ColumnSpanProperty, 3);

            Image appOrangeImage = new Image()
            {
                Source                  = pApp.OrangeIconImage,
                Width                   = Double.NaN,
                Height                  = Double.NaN,
                HorizontalAlignment     = HorizontalAlignment.Stretch,
                VerticalAlignment       = VerticalAlignment.Stretch,
            };
            appOrangeImage.SetValue(Grid.RowProperty, 1);
            appOrangeImage.SetValue(Grid.RowSpanProperty, 1);
            appOrangeImage.SetValue(Grid.ColumnProperty, 0);
            appOrangeImage.SetValue(Grid.ColumnSpanProperty, 3);
            appOrangeImage.SetValue(RenderOptions.BitmapScalingModeProperty, System.Windows.Media.BitmapScalingMode.HighQuality);

            TextBlock appName = new TextBlock()
            {
                Text                = pApp.Name,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment   = VerticalAlignment.Center,
                Foreground          = (SolidColorBrush)new BrushConverter().ConvertFrom(GetAppLabelColorFromXML()),
                FontSize            = 35,
            };
            appName.SetValue(Grid.RowProperty, 2);
            appName.SetValue(Grid.RowSpanProperty, 1);
            appName.SetValue(Grid.ColumnProperty, 1);
            appName.SetValue(Grid.ColumnSpanProperty, 1);
            appName.TextWrapping = TextWrapping.WrapWithOverflow;
            appName.TextAlignment = TextAlignment.Center;
            // Takes the "Lato" entry from the application resources; the as-cast gives null if
            // that entry is not a FontFamily.
            appName.FontFamily = System.Windows.Application.Current.Resources["Lato"] as FontFamily;

            // FindResource throws if the "AppButton" style is missing from the reachable
            // resources.
            Button appButton = new Button
            {
                Name                = pApp.Id,
                Style               = FindResource("AppButton") as Style,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment   = VerticalAlignment.Stretch,
            };
            // The lambda captures pApp, so the handler receives the id directly instead of reading
            // it from the sender.
            appButton.Click += (s, e) => AppButtonClicked(s, e, pApp.Id);
            appButton.SetValue(Grid.RowProperty, 0);
            appButton.SetValue(Grid.RowSpanProperty, 3);
            appButton.SetValue(Grid.ColumnProperty, 0);
            appButton.SetValue(Grid.ColumnSpanProperty, 3);


            newGrid.Children.Add(orangeOverlay);
            newGrid.Children.Add(appOrangeImage);
            newGrid.Children.Add(appName);

            newGrid.Children.Add(appButton);
            return newGrid;
        }


        /// <summary>
        /// Selected face: a 5x5 star grid with rows 1:4:1:2:1 and columns 1:1:4:1:1. A face 360 px
        /// tall and 400 px wide gets rows of 40, 160, 40, 80 and 40 px and columns of 50, 50, 200,
        /// 50 and 50 px. The icon and an overlying button share row 1 across the full width, the
        /// name fills row 2 over columns 1 to 3, the start button fills rows 2 to 4 of column 2,
        /// and the experience badge sits at the top right of row 0.
        /// </summary>
        private Grid CreateSelectedAppSubGrid(QuarevoApp pApp)
        {
            Grid newGrid = new Grid()
            {
                Name = pApp.Id + "_clicked",
                Width = Double.NaN,
                Height = Double.NaN,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
            };


            // Uses background_selected.png, or background.png when that file is absent.
            Image appSelectedBackgroundImage = new Image()
            {
                Source                  = pApp.BackgroundBlurImage,
                Width                   = Double.NaN,
                Height                  = Double.NaN,
                HorizontalAlignment     = HorizontalAlignment.Center,
                VerticalAlignment       = VerticalAlignment.Center,
                Stretch                 = System.Windows.Media.Stretch.UniformToFill,
            };
            appSelectedBackgroundImage.SetValue(Grid.RowProperty, 0);
            appSelectedBackgroundImage.SetValue(Grid.RowSpanProperty, 5);
            appSelectedBackgroundImage.SetValue(Grid.ColumnProperty, 0);
            appSelectedBackgroundImage.SetValue(Grid.ColumnSpanProperty, 5);

            newGrid.Children.Add(appSelectedBackgroundImage);

            RowDefinition defaultRow1 = new RowDefinition();
            defaultRow1.Height = new GridLength(1, GridUnitType.Star);
            RowDefinition defaultRow2 = new RowDefinition();
            defaultRow2.Height = new GridLength(4, GridUnitType.Star);
            RowDefinition defaultRow3 = new RowDefinition();
            defaultRow3.Height = new GridLength(1, GridUnitType.Star);
            RowDefinition defaultRow4 = new RowDefinition();
            defaultRow4.Height = new GridLength(2, GridUnitType.Star);
            RowDefinition defaultRow5 = new RowDefinition();
            defaultRow5.Height = new GridLength(1, GridUnitType.Star);

            newGrid.RowDefinitions.Add(defaultRow1);
            newGrid.RowDefinitions.Add(defaultRow2);
            newGrid.RowDefinitions.Add(defaultRow3);
            newGrid.RowDefinitions.Add(defaultRow4);
            newGrid.RowDefinitions.Add(defaultRow5);

            ColumnDefinition defaultCol1 = new ColumnDefinition();
            defaultCol1.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition defaultCol2 = new ColumnDefinition();
            defaultCol2.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition defaultCol3 = new ColumnDefinition();
            defaultCol3.Width = new GridLength(4, GridUnitType.Star);
            ColumnDefinition defaultCol4 = new ColumnDefinition();
            defaultCol4.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition defaultCol5 = new ColumnDefinition();
            defaultCol5.Width = new GridLength(1, GridUnitType.Star);

            newGrid.ColumnDefinitions.Add(defaultCol1);
            newGrid.ColumnDefinitions.Add(defaultCol2);
            newGrid.ColumnDefinitions.Add(defaultCol3);
            newGrid.ColumnDefinitions.Add(defaultCol4);
            newGrid.ColumnDefinitions.Add(defaultCol5);

            Rectangle orangeOverlay = new Rectangle();
            orangeOverlay.Name = "Orange_Overlay";
            orangeOverlay.Width = Double.NaN;
            orangeOverlay.Height = Double.NaN;
            orangeOverlay.HorizontalAlignment = HorizontalAlignment.Stretch;
            orangeOverlay.VerticalAlignment = VerticalAlignment.Stretch;
            orangeOverlay.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom(GetAppSelectedBackGroundColorFromXML());
            orangeOverlay.Opacity = GetAppSelectedBackGroundAlphaFromXML();
            orangeOverlay.SetValue(Grid.RowProperty, 0);
            orangeOverlay.SetValue(Grid.RowSpanProperty, 5);
            orangeOverlay.SetValue(Grid.ColumnProperty, 0);
            orangeOverlay.SetValue(Grid.ColumnSpanProperty, 5);

            Button appButton = new Button
            {
                Name = "icon" + pApp.Id,
                Style = FindResource("AppStartButton") as Style,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
            };
            // This button covers the icon row and calls the same start handler as the start
            // button, so clicking either one launches the app.
            appButton.Click += (s, e) => AppStartButtonClicked(s, e, pApp);
            appButton.SetValue(Grid.RowProperty, 1);
            appButton.SetValue(Grid.RowSpanProperty, 1);
            appButton.SetValue(Grid.ColumnProperty, 0);
            appButton.SetValue(Grid.ColumnSpanProperty, 5);

            Image iconImage = new Image()
            {
                Source = pApp.IconImage,
                Name = pApp.Id + "_icon",
                Width = Double.NaN,
                Height = Double.NaN,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
            };
            iconImage.SetValue(Grid.RowProperty, 1);
            iconImage.SetValue(Grid.RowSpanProperty, 1);
            iconImage.SetValue(Grid.ColumnProperty, 0);
            iconImage.SetValue(Grid.ColumnSpanProperty, 5);
            iconImage.SetValue(RenderOptions.BitmapScalingModeProperty, System.Windows.Media.BitmapScalingMode.HighQuality);


            TextBlock appName = new TextBlock()
            {
                Text = pApp.Name,
                Width = Double.NaN,
                Height = Double.NaN,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            appName.SetValue(Grid.RowProperty, 2);
            appName.SetValue(Grid.RowSpanProperty, 1);
            appName.SetValue(Grid.ColumnProperty, 1);
            appName.SetValue(Grid.ColumnSpanProperty, 3);
            appName.Foreground = new SolidColorBrush(Color.FromScRgb(1, 1, 1, 1));
            appName.FontSize = 27;
            appName.TextAlignment = TextAlignment.Center;
            appName.FontFamily = System.Windows.Application.Current.Resources["Lato"] as FontFamily;
            appName.TextWrapping = TextWrapping.WrapWithOverflow;

            Border startButtonBorder    = new Border();
            startButtonBorder.BorderThickness   = new Thickness(0);
            startButtonBorder.SetValue(Grid.RowProperty, 2);
            startButtonBorder.SetValue(Grid.RowSpanProperty, 3);
            startButtonBorder.SetValue(Grid.ColumnProperty, 2);
            startButtonBorder.SetValue(Grid.ColumnSpanProperty, 1);
            // A transparent brush with zero thickness makes the border invisible; it only
            // positions the start button in the grid.
            startButtonBorder.BorderBrush       = new SolidColorBrush(Color.FromScRgb(0, 1, 1, 1));

            Button startButton  = new Button()
            {
                Name = pApp.Id,
                Style = FindResource("AppStartButton") as Style,
            };
            startButton.Click += (s, e) => AppStartButtonClicked(s, e, pApp);

            startButtonBorder.Child = startButton;

            // The 20 px margin on each side insets the start image inside its cell.
            Image startButtonImage = new Image()
            {
                Source  = GetBitmapImageFromResource("Start.png"),
                Width = Double.NaN,
                Height = Double.NaN,
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(20, 20, 20, 20),
            };
            startButtonImage.SetValue(RenderOptions.BitmapScalingModeProperty, System.Windows.Media.BitmapScalingMode.HighQuality);
            startButton.Content = startButtonImage;

            Image appExperienceImage = new Image();

            // The match is exact and case-sensitive: "360" and "VR" pick an image compiled into
            // the assembly through a pack URI, and any other value, including an empty string,
            // leaves Source null so no badge is shown.
            if (pApp.Experience == "360")
            {
                BitmapImage image360 = new BitmapImage();
                image360.BeginInit();
                image360.UriSource = new Uri("pack://application:,,,/StaticImages/picto_360.png");
                image360.EndInit();
                appExperienceImage.Source = image360;
            }
            else if(pApp.Experience == "VR")
            {
                BitmapImage imageVR = new BitmapImage();
                imageVR.BeginInit();
                imageVR.UriSource = new Uri("pack://application:,,,/StaticImages/picto_VR.png");
                imageVR.EndInit();
                appExperienceImage.Source = imageVR;
            }

            // AppButtonClicked looks for the "_experience" suffix to find this image and fade it
            // in.
            appExperienceImage.Name = pApp.Id + "_experience";
            appExperienceImage.Width = Double.NaN;
            appExperienceImage.Height = Double.NaN;
            appExperienceImage.Margin   = new Thickness
            {
                Right   = 30,
                Top     = 20
            };
            appExperienceImage.HorizontalAlignment = HorizontalAlignment.Right;
            appExperienceImage.VerticalAlignment = VerticalAlignment.Top;

            appExperienceImage.SetValue(Grid.RowProperty, 0);
            appExperienceImage.SetValue(Grid.RowSpanProperty, 1);
            appExperienceImage.SetValue(Grid.ColumnProperty, 1);
            appExperienceImage.SetValue(Grid.ColumnSpanProperty, 5);
            appExperienceImage.SetValue(RenderOptions.BitmapScalingModeProperty, System.Windows.Media.BitmapScalingMode.HighQuality);

            newGrid.Children.Add(orangeOverlay);
            newGrid.Children.Add(iconImage);
            newGrid.Children.Add(appName);
            newGrid.Children.Add(appExperienceImage);
            // Adding the icon button after the icon puts it on top, so it receives clicks on the
            // icon area.
            newGrid.Children.Add(appButton);
            newGrid.Children.Add(startButtonBorder);

            // Stays hidden until AppButtonClicked selects this tile.
            newGrid.Visibility = Visibility.Hidden;
            return newGrid;
        }

        /// <summary>
        /// Hides every tile on every page, in both rows.
        /// </summary>
        private void HideAllPages()
        {
            foreach (List<Grid> page in m_topGridAppsByPage)
            {
                foreach (Grid appGrid in page)
                {
                    appGrid.Visibility = Visibility.Hidden;
                }
            }

            foreach (List<Grid> page in m_bottomGridAppsByPage)
            {
                foreach (Grid appGrid in page)
                {
                    appGrid.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Hides everything and then shows only the requested page. An out-of-range index shows no
        /// tiles, but the arrows are still updated. The previous arrow hides on page 0, and the
        /// next arrow hides when pPage + 1 is at least the page count; with 3 pages and pPage 2, 3
        /// &gt;= 3 hides it.
        /// </summary>
        private void ShowPage(int pPage)
        {
            HideAllPages();

            if (m_topGridAppsByPage.Count > pPage)
            {
                foreach (Grid appGrid in m_topGridAppsByPage[pPage])
                {
                    appGrid.Visibility = Visibility.Visible;
                }
            }

            if (m_bottomGridAppsByPage.Count > pPage)
            {
                foreach (Grid appGrid in m_bottomGridAppsByPage[pPage])
                {
                    appGrid.Visibility = Visibility.Visible;
                }
            }

            if(pPage == 0)
            {
                previousPageButton.Visibility = Visibility.Hidden;
            }
            else
            {
                previousPageButton.Visibility = Visibility.Visible;
            }

            Console.WriteLine(m_topGridAppsByPage.Count.ToString() + " pages stored");
            if (pPage + 1 >= m_topGridAppsByPage.Count)
            {
                nextPageButton.Visibility = Visibility.Hidden;
            }
            else
            {
                nextPageButton.Visibility = Visibility.Visible;
            }
        }


        private void ShowNextPage()
        {
            // Advances only when another page exists, so the index never passes the last page.
            if(m_currentPageIndex+1 < m_topGridAppsByPage.Count)
            {
                m_currentPageIndex++;
                ShowPage(m_currentPageIndex);
            }
        }

        private void ShowPreviousPage()
        {
            // The pre-decrement runs first and then the result is clamped: from 0 the index
            // becomes -1 and then 0. ShowPage runs even when the page does not change.
            m_currentPageIndex = Math.Max(--m_currentPageIndex, 0);
            ShowPage(m_currentPageIndex);
        }


        /// <summary>
        /// Returns every tile to its default face first, so at most one tile shows its selected
        /// face. It then hides this tile's default face, shows its selected face, and fades the
        /// experience badge from opacity 0 to 1 over 0.5 s. The id always comes from a tile that
        /// CreateAppGrid registered, so the dictionary lookup finds it.
        /// </summary>
        private void AppButtonClicked(object sender, RoutedEventArgs e, string pAppID)
        {
            Console.WriteLine(pAppID+" clicked");
            ResetAllAppsClickedMenus();

            foreach (UIElement uiElement in m_gridDictionaryByID[pAppID].Children)
            {
                // GetType() is an exact type test, so a subclass of Grid would not match.
                if (uiElement.GetType() == typeof(Grid))
                {
                    var currentGrid = (Grid)uiElement;

                    if (currentGrid.Name == pAppID+"_default")
                    {
                        currentGrid.Visibility = Visibility.Hidden;
                    }

                    if (currentGrid.Name == pAppID + "_clicked")
                    {
                        currentGrid.Visibility = Visibility.Visible;

                        foreach (UIElement uiE in currentGrid.Children)
                        {
                            if (uiE.GetType() == typeof(Image))
                            { 
                                if(((Image)uiE).Name.Contains("_experience"))
                                {
                                    DoubleAnimation animation = new DoubleAnimation();
                                    animation.From = 0;
                                    //end at 100% opacity
                                    animation.To = 1;
                                    animation.Duration = new Duration(TimeSpan.FromSeconds(.5));
                                    ((Image)uiE).BeginAnimation(Image.OpacityProperty, animation);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the default face and hides the selected face for every registered tile, using the
        /// same id-based names.
        /// </summary>
        private void ResetAllAppsClickedMenus()
        {
            foreach (var kvp in m_gridDictionaryByID)
            {
                foreach (UIElement uiElement in kvp.Value.Children)
                {
                    if (uiElement.GetType() == typeof(Grid))
                    {
                        var currentGrid = (Grid)uiElement;

                        if (currentGrid.Name == kvp.Key + "_default")
                        {
                            currentGrid.Visibility = Visibility.Visible;
                        }

                        if (currentGrid.Name == kvp.Key + "_clicked")
                        {
                            currentGrid.Visibility = Visibility.Hidden;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// If pApp.Path names an existing file, the method shows the loading image, starts the
        /// process on a pool thread and waits for it. Because StartApp completes only when the
        /// process exits, the loading image stays up while the app runs and for 12 more seconds
        /// afterward. If the file is not found, including an empty path, the website is opened
        /// instead.
        /// </summary>
        private async void AppStartButtonClicked(object sender, RoutedEventArgs e, QuarevoApp pApp)
        {
            Console.WriteLine(pApp.Id + " start clicked");

            if(File.Exists(pApp.Path))
            {
                ShowLoadingPage(true);
                ProcessStartInfo start = new ProcessStartInfo();
                start.Arguments = pApp.ExecutionArgs;
                start.FileName = pApp.Path;
                // Task.Run unwraps the Task<bool> returned by the async lambda, and the await
                // resumes on the UI thread, so ShowLoadingPage can change LoadingImage afterward.
                if (await Task.Run(() => StartApp(start)))
                {
                    await PutTaskDelay();

                    ShowLoadingPage(false);
                }
            }
            else
            {
                // UseShellExecute lets the system open a URL in its default handler.
                Process.Start(new ProcessStartInfo(pApp.Website) { UseShellExecute = true });
            }
        }

        private async Task PutTaskDelay()
        {
            // 12000 ms, that is 12 seconds.
            await Task.Delay(12000);
        }

        /// <summary>
        /// True shows the loading image and false hides it.
        /// </summary>
        private void ShowLoadingPage(bool pState)
        {
            LoadingImage.Visibility = pState ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Starts the process and completes with true once it exits. The using block disposes only
        /// the Process handle; it does not stop the process. An exception from Process.Start
        /// surfaces at the awaiting caller.
        /// </summary>
        private async Task<bool> StartApp(ProcessStartInfo start)
        {
            using (System.Diagnostics.Process proc = System.Diagnostics.Process.Start(start))
            {
                // Here we can specify complex code for waiting for any event
                await proc.WaitForExitAsync();

                // this is required for returning the value from Task based method
                return await Task.Run(() =>
                {
                    return true;
                });
            }
        }

        private void OnAppExit()
        {
            
        }

        private void PreviousPageButtonClicked(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Previous clicked");
            ShowPreviousPage();
        }

        private void NextPageButtonClicked(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Next clicked");
            ShowNextPage();
        }

        private async void VulcanButtonClicked(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Vulcan clicked");
            // Runs the program at /root/demopath with the arguments in /root/demopath_args,
            // following the same flow as an app launch but without the 12 s delay. If the file is
            // not found, nothing happens. The demopath node must exist for InnerText to be read.
            if(File.Exists(m_XMLdoc.SelectSingleNode("/root/demopath").InnerText))
            {
                ShowLoadingPage(true);
                ProcessStartInfo start = new ProcessStartInfo();
                start.Arguments = m_XMLdoc.SelectSingleNode("/root/demopath_args").InnerText;
                start.FileName = m_XMLdoc.SelectSingleNode("/root/demopath").InnerText;
                if (await Task.Run(() => StartApp(start)))
                {
                    ShowLoadingPage(false);
                }
            }
        }

        private bool GetDarkModeFromXML()
        {
            // The comparison ignores case, so "True" and "TRUE" give true, while "1" or "yes" give
            // false.
            return m_XMLdoc.SelectSingleNode("/root/darkmode").InnerText.ToLower() == "true" ? true : false;
        }

        /// <summary>
        /// Color strings read in these helpers are passed to BrushConverter, so the XML must hold a
        /// hex value or a named color.
        /// </summary>
        private string GetBackGroundColorFromXML()
        {
            return m_XMLdoc.SelectSingleNode("/root/backgroundcolor").InnerText;
        }

        private string GetAppBackGroundColorFromXML()
        {
            return m_XMLdoc.SelectSingleNode("/root/appbackgroundcolor").InnerText;
        }

        private double GetAppBackGroundAlphaFromXML()
        {
            // Replacing a comma with a dot lets "0,6" and "0.6" both parse to 0.6 under the
            // invariant culture; a non-numeric value throws FormatException.
            return double.Parse(m_XMLdoc.SelectSingleNode("/root/appbackgroundalpha").InnerText.Replace(',','.'), CultureInfo.InvariantCulture);
        }

        private string GetAppSelectedBackGroundColorFromXML()
        {
            return m_XMLdoc.SelectSingleNode("/root/appselectedbackgroundcolor").InnerText;
        }

        private double GetAppSelectedBackGroundAlphaFromXML()
        {
            // Parsed the same way as appbackgroundalpha; it becomes the opacity of the selected
            // face's overlay.
            return double.Parse(m_XMLdoc.SelectSingleNode("/root/appselectedbackgroundalpha").InnerText.Replace(',','.'), CultureInfo.InvariantCulture);
        }

        private string GetAppLabelColorFromXML()
        {
            return m_XMLdoc.SelectSingleNode("/root/applabelcolor").InnerText;
        }

        /// <summary>
        /// Name, description and the about link are localized with the "en" fallback; path,
        /// arguments, experience and grid size are read directly under the app element.
        /// </summary>
        private string GetAppNameFromXML(string pAppId)
        {
            return GetLocalizedAppInfoFromXML(pAppId, @"appname");
        }

        private string GetAppDescriptionFromXML(string pAppId)
        {
            return GetLocalizedAppInfoFromXML(pAppId, @"description");
        }

        private string GetAppPathFromXML(string pAppId)
        {
            return GetAppInfoFromXML(pAppId, @"path");
        }

        private string GetExecutionArgsFromXML(string pAppId)
        {
            return GetAppInfoFromXML(pAppId, @"path_args");
        }

        private string GetAppWebsiteFromXML(string pAppId)
        {
            return GetLocalizedAppInfoFromXML(pAppId, @"about");
        }

        private string GetAppExperienceFromXML(string pAppId)
        {
            return GetAppInfoFromXML(pAppId, @"experience");
        }

        private int GetAppGridSizeFromXML(string pAppId)
        {
            int result;
            // A missing node returns an empty string, which fails TryParse just as non-numeric
            // text does: "2" gives 2, while "" or "two" logs an error and gives 1.
            if(int.TryParse(GetAppInfoFromXML(pAppId,@"grid_size"),out result))
            {
                return result;
            }

            Console.WriteLine("Error casting grid size for : " + pAppId);
            return 1;
        }
        /// <summary>
        /// Per-app images live in Resources/Apps/&lt;id&gt;/Images/. A missing file returns an
        /// empty BitmapImage instead of throwing.
        /// </summary>
        private BitmapImage GetAppBackgroundFromXML(string pAppId)
        {
            BitmapImage bitmapimage = new BitmapImage();
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"Resources/Apps/" + pAppId + "/Images/background.png"))
            {
                bitmapimage.BeginInit();
                bitmapimage.UriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"Resources/Apps/" + pAppId + "/Images/background.png", UriKind.Absolute);
                bitmapimage.EndInit();
            }

            return bitmapimage;
        }

        private BitmapImage GetBitmapImageFromResource(string pImageName)
        {
            BitmapImage bitmapimage = new BitmapImage();
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"Resources/" + pImageName))
            {
                bitmapimage.BeginInit();
                bitmapimage.UriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"Resources/"+pImageName, UriKind.Absolute);
                bitmapimage.EndInit();
            }

            return bitmapimage;
        }

        /// <summary>
        /// Falls back to background.png when background_selected.png is absent; with neither file
        /// present the image stays empty.
        /// </summary>
        private BitmapImage GetAppBackgroundBlurFromXML(string pAppId)
        {
            BitmapImage bitmapimage = new BitmapImage();
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"Resources/Apps/" + pAppId + "/Images/background_selected.png"))
            {
                bitmapimage.BeginInit();
                bitmapimage.UriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"Resources/Apps/" + pAppId + "/Images/background_selected.png", UriKind.Absolute);
                bitmapimage.EndInit();
            }
            else if(File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"Resources/Apps/" + pAppId + "/Images/background.png"))
            {
                bitmapimage.BeginInit();
                bitmapimage.UriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"Resources/Apps/" + pAppId + "/Images/background.png", UriKind.Absolute);
                bitmapimage.EndInit();
            }

            return bitmapimage;
        }

        /// <summary>
        /// Reads icon_selected.png from the app's image folder and returns an empty image when it
        /// is missing.
        /// </summary>
        private BitmapImage GetAppIconFromXML(string pAppId)
        {
            BitmapImage bitmapimage = new BitmapImage();
            if(File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"Resources/Apps/" + pAppId + "/Images/icon_selected.png"))
            {
                bitmapimage.BeginInit();
                bitmapimage.UriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"Resources/Apps/" + pAppId + "/Images/icon_selected.png", UriKind.Absolute);
                bitmapimage.EndInit();
            }

            return bitmapimage;
        }

        /// <summary>
        /// Reads icon.png from the app's image folder and returns an empty image when it is
        /// missing.
        /// </summary>
        private BitmapImage GetAppOrangeIconFromXML(string pAppId)
        {
            BitmapImage bitmapimage = new BitmapImage();
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"Resources/Apps/" + pAppId + "/Images/icon.png"))
            {
                bitmapimage.BeginInit();
                bitmapimage.UriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"Resources/Apps/" + pAppId + "/Images/icon.png", UriKind.Absolute);
                bitmapimage.EndInit();
            }

            return bitmapimage;
        }

        private string GetAppInfoFromXML(string pAppId, string pInfoSuffix)
        {
            // The XPath is /root/apps/<id>/<suffix>. A missing node is logged and returns an empty
            // string, so callers never receive null.
            if(m_XMLdoc.SelectSingleNode(@"/root/apps/" + pAppId + @"/" + pInfoSuffix) != null)
            {
                return m_XMLdoc.SelectSingleNode(@"/root/apps/" + pAppId + @"/" + pInfoSuffix).InnerText;
            }
            else
            {
                Console.WriteLine("Error getting info from XML for "+pAppId + "/" + pInfoSuffix);
                return string.Empty;
            }
        }

        private string GetLocalizedAppInfoFromXML(string pAppId, string pInfoSuffix)
        {
            // Tries locales/<current>/<suffix>, then locales/en/<suffix>, then logs and returns an
            // empty string. With the locale "de" and text only under en, the en text is returned.
            if(m_XMLdoc.SelectSingleNode(@"/root/apps/" + pAppId + @"/locales/"+mCurrentLocale+"/" + pInfoSuffix)!= null)
            {
                return m_XMLdoc.SelectSingleNode(@"/root/apps/" + pAppId + @"/locales/" + mCurrentLocale + "/" + pInfoSuffix).InnerText;
            }
            else if(m_XMLdoc.SelectSingleNode(@"/root/apps/" + pAppId + @"/locales/" + C_DEFAULT_LOCALE + "/" + pInfoSuffix) != null)
            {
                return m_XMLdoc.SelectSingleNode(@"/root/apps/" + pAppId + @"/locales/" + C_DEFAULT_LOCALE + "/" + pInfoSuffix).InnerText;
            }
            else
            {
                Console.WriteLine("Error getting info from XML for " + pAppId + @"/locales/" + mCurrentLocale + pInfoSuffix);
                return string.Empty;
            }
        }
    }
}
