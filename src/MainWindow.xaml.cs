/*
 * Runs a full-screen kiosk window that shows either a menu of image buttons or an EO WebBrowser
 * view with its own on-screen keyboard. The constructor wires browser events and timers, then
 * readconfig reads config.json to pick a start mode; in menu mode jsload reads buttons.json into
 * pages, and createbutton draws each button as an Image on the canvas. A one-second idle timer
 * counts temps_restant down from 120, and almost every touch handler resets it; at zero the view
 * goes back to menu page 1 through retourveille. The keyboard types into the focused web field by
 * running small scripts through EvalScript; injected page scripts call showKeyboard and
 * hideKeyboard to open and close it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.IO;
using Newtonsoft.Json;
using EO.WebBrowser;

namespace fenvanex
{
    public partial class MainWindow : Window
    {
        
        /// <summary>
        /// Every page read from buttons.json; getbtnPage searches it by page number.
        /// </summary>
        private List<Page> lespages;
        /// <summary>
        /// Number of the menu page on screen. It is also the folder name that createbutton loads
        /// button images from.
        /// </summary>
        private int pageact;
        /// <summary>
        /// Buttons on the current menu page; getlebouton looks up clicked ids only in this list.
        /// </summary>
        private List<btn> lesbtns;
        /// <summary>
        /// Same list reference as page 1's buttons, kept so retourveille can restore the first page
        /// without searching again.
        /// </summary>
        private List<btn> lespremiersbtns;
        /// <summary>
        /// Images that createbutton has added to the canvas, so clearecran removes only these and
        /// leaves the XAML children alone.
        /// </summary>
        private List<Image> lesimages = new List<Image>();
        private Storyboard loading;
        private int pos = 0;
        private List<List<btn>> histobtn = new List<List<btn>>();
        /// <summary>
        /// Seconds left before the idle return to the menu. timer_Veille takes one off per tick,
        /// and user activity sets it back to 120.
        /// </summary>
        private int temps_restant = 120;
        private DispatcherTimer timer_Veille;
        private bool keyboard_Open = false;
        /// <summary>
        /// True from key_Down until key_Up, so key_Leave keeps keyboard_mouseOnButton while a key
        /// is held and the accent popup can still read it.
        /// </summary>
        private bool keyboard_buttonClicked = false;
        /// <summary>
        /// Key label under the press; timerOptionKeys_Tick builds accent options from its text and
        /// places the popup at its position.
        /// </summary>
        private Label keyboard_mouseOnButton = null;
        /// <summary>
        /// Fires once, 150 ms after a vowel key goes down; key_Up stops it first on a short press,
        /// so the accent popup appears only on a long press.
        /// </summary>
        private DispatcherTimer timerOptionKeys = new DispatcherTimer();
        private bool specialKeys_active = false;
        /// <summary>
        /// Shift state of the letter keys. LowerUpperCaseAction flips it and rewrites the labels,
        /// which are what gets typed.
        /// </summary>
        private bool upperCase_active = false;
        /// <summary>
        /// Together with upperCase_secure, marks a caps lock set by double-click; while force is
        /// set, typing a letter does not drop back to lower case.
        /// </summary>
        private bool upperCase_force = false;
        private bool upperCase_secure = false;
        /// <summary>
        /// URL of the last main-frame navigation or clicked link; print_MouseLeftButtonDown prints
        /// it, and retourveille clears it to an empty string.
        /// </summary>
        private string urlactuel = null;

        public MainWindow()
        {
            InitializeComponent();
           
            canvas.Focus();

            loading = (Storyboard)FindResource("loading");

            this.Topmost = true;

            // Must run before the browser engine is used, so it comes before any LoadUrl call in
            // readconfig.
            EO.WebBrowser.Runtime.AddLicense(
                "YOUR-EO-LICENSE-KEY");
            EO.WebBrowser.Runtime.CachePath = Directory.GetCurrentDirectory() + @"/cache/";

            // Load, error, popup and mouse events are hooked here before the first page loads, so
            // the first navigation already drives the progress bar and idle reset.
            eoWebbrowser.WebView.LoadCompleted += WebView_LoadCompleted;
            eoWebbrowser.WebView.BeforeNavigate += WebView_BeforeNavigate;
            eoWebbrowser.WebView.LoadFailed += WebView_LoadFailed;
            eoWebbrowser.WebView.CertificateError += WebView_CertificateError;
            eoWebbrowser.WebView.NewWindow += WebView_NewWindow;
            eoWebbrowser.WebView.MouseClick += WebView_MouseClick;
            eoWebbrowser.WebView.MouseDown += WebView_MouseDown;
            eoWebbrowser.WebView.JSDialog += WebView_JSDialog;
            // Makes native functions callable from page JavaScript; the script injected in
            // WebView_LoadCompleted calls these two names on field focus and blur.
            eoWebbrowser.WebView.RegisterJSExtensionFunction("showKeyboard", new JSExtInvokeHandler(WebView_ShowKeyboard));
            eoWebbrowser.WebView.RegisterJSExtensionFunction("hideKeyboard", new JSExtInvokeHandler(WebView_HideKeyboard));

            timerOptionKeys = new DispatcherTimer();
            timerOptionKeys.Interval = TimeSpan.FromMilliseconds(150);
            timerOptionKeys.Tick += new EventHandler(timerOptionKeys_Tick);
            // Keyboard starts on the letter layer with the accent popup hidden; key_Up and
            // resetKeyboard switch layers later.
            optionKeys.Visibility = Visibility.Hidden;
            normalKeys.Visibility = Visibility.Visible;
            specialKeys.Visibility = Visibility.Hidden;

            pageact = 1;
            this.Width = SystemParameters.PrimaryScreenWidth;
            // Called directly with null arguments to set the initial enabled state and opacity of
            // the back and forward buttons.
            WebView_CanGoBackChanged(null, null);
            WebView_CanGoForwardChanged(null, null);

            // Created but not started here; readconfig starts it only in menu mode.
            timer_Veille = new DispatcherTimer();
            timer_Veille.Tick += new EventHandler(timer_Veille_Tick);
            timer_Veille.Interval = TimeSpan.FromSeconds(1);
            temps_restant = 120;

            // Runs last because it uses the controls, the storyboards and timer_Veille set up
            // above.
            readconfig();
        }

        
        /// <summary>
        /// Applies config.json: a value of "default" keeps the XAML background, false flags
        /// collapse toolbar buttons, and colour strings go through BrushConverter, which accepts
        /// forms such as "#FF00777C" or colour names and throws on anything else. Menu set to false
        /// opens config.Url straight away with no idle timer and no home button; otherwise the menu
        /// is built from buttons.json and the idle countdown starts.
        /// </summary>
        private void readconfig()
        {
            var file = File.ReadAllText(Directory.GetCurrentDirectory() + "/config.json");
            Config config = JsonConvert.DeserializeObject<Config>(file);

            // Image paths in the config are relative to the working directory, joined with "/".
            if (config.Background != "default")
            {
                background.Source = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + "/" + config.Background));
            }

            if (!config.Navigation)
            {
                btnBack.Visibility = Visibility.Collapsed;
                btnForward.Visibility = Visibility.Collapsed;
            }

            if (!config.Refresh)
            {
                btnRefresh.Visibility = Visibility.Collapsed;
            }

            if (!config.Home)
            {
                btnHome.Visibility = Visibility.Collapsed;
            }

            if (!config.Print)
            {
                btnPrint.Visibility = Visibility.Collapsed;
            }

            if (!config.Keyboard)
            {
                btnKeyboard.Visibility = Visibility.Collapsed;
            }

            var bc = new BrushConverter();
            Brush cc;
            
            cc = (Brush)bc.ConvertFromString(config.Barcolor);
            headbar.Background = cc;
            cc = (Brush)bc.ConvertFromString(config.ColorNav);
            btnBack.Foreground = cc;
            btnForward.Foreground = cc;
            cc = (Brush)bc.ConvertFromString(config.Colorhome);
            btnHome.Foreground = cc;
            cc = (Brush)bc.ConvertFromString(config.Colorrefresh);
            btnRefresh.Foreground = cc;
            cc = (Brush)bc.ConvertFromString(config.Colorkeyboard);
            btnKeyboard.Foreground = cc;
            cc = (Brush)bc.ConvertFromString(config.Colorprint);
            btnPrint.Foreground = cc;
            cc = (Brush)bc.ConvertFromString(config.Loadcolor);
            load.Fill = cc;

            if (!config.Menu)
            {
                this.BeginStoryboard((Storyboard)FindResource("Webbrowser"));
                eoWebbrowser.WebView.LoadUrl(config.Url);

                // With no menu there is nothing to fall back to, so the idle return stays off.
                timer_Veille.Stop();

                btnHome.Visibility = Visibility.Collapsed;
            }
            else
            {
                jsload();
                // The back arrow image is set only when buttons.json gave at least one page;
                // without a Back entry it falls back to back.png.
                if (lespages.Count > 0)
                {
                    if (config.Back != null)
                    {
                        back.Source = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + "/" + config.Back));
                    }
                    else
                    {
                        back.Source = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + "/back.png"));
                    }
                }
                
                timer_Veille.Start();

                temps_restant = 120;
                this.BeginStoryboard((Storyboard)FindResource("Menu"));
                // The browser stays on a blank page behind the menu; WebView_BeforeNavigate skips
                // about:blank, so no progress bar shows.
                eoWebbrowser.WebView.LoadUrl("about:blank");
            }

        }
        /// <summary>
        /// Loads buttons.json and draws page 1. lespremiersbtns holds the same list so retourveille
        /// can redraw it.
        /// </summary>
        private void jsload()
        {
            // lecture Json
            var file = File.ReadAllText(Directory.GetCurrentDirectory() + "/buttons.json");
            lespages = JsonConvert.DeserializeObject<List<Page>>(file);
            // Page 1 is the fixed entry page; if no page has number 1 this list is null.
            lesbtns = getbtnPage(1);
            lespremiersbtns = lesbtns;
            loadlesboutons(lesbtns);
        }

        /// <summary>
        /// Linear search that keeps the last page whose Numero matches, so with duplicate numbers
        /// the later page wins; returns null when none matches.
        /// </summary>
        public List<btn> getbtnPage(int numero)
        {
            List<btn> listebtn = null;
            foreach (Page unepage in lespages)
            {
                if (unepage.Numero == numero)
                {
                    listebtn = unepage.Lesboutons;
                }
            }
            return listebtn;
        }
       
        /// <summary>
        /// Accepts every alert, confirm or prompt dialog at once, so nothing modal waits for input
        /// on the kiosk.
        /// </summary>
        private void WebView_JSDialog(object sender, JSDialogEventArgs e)
        {
            e.OK();
        }

        /// <summary>
        /// A press inside the page counts as activity and restarts the idle countdown.
        /// </summary>
        private void WebView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            temps_restant = 120;
        }

        private void WebView_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            temps_restant = 120;
        }

        /// <summary>
        /// Runs once a second. Starting from 120 it counts down, writes the remaining seconds into
        /// webbrowserTitre, and on the tick that finds 0 stops itself, shows the Menu storyboard,
        /// blanks the browser and resets to page 1. Rectangle_MouseLeftButtonDown restarts it
        /// later.
        /// </summary>
        private void timer_Veille_Tick(object sender, EventArgs e)
        {
            if (temps_restant == 0)
            {
                this.timer_Veille.Stop();
                // Set back before the reset so the next start counts a full 120 seconds again.
                this.temps_restant = 120;
                this.BeginStoryboard((Storyboard)FindResource("Menu"));
                eoWebbrowser.WebView.LoadUrl("about:blank");
                retourveille();
            }
            else
            {
                this.temps_restant--;
                webbrowserTitre.Content = this.temps_restant.ToString();
            }
        }
        
        /// <summary>
        /// Enables the back button at full opacity when the view has history to go back to, else
        /// disables it and dims it to 0.2; WebView_LoadCompleted calls it after each load.
        /// </summary>
        private void WebView_CanGoBackChanged(object sender, EventArgs e)
        {
            if (eoWebbrowser.WebView.CanGoBack)
            {
                btnBack.IsEnabled = true;
                btnBack.Opacity = 1;
            }
            else
            {
                btnBack.IsEnabled = false;
                btnBack.Opacity = 0.2;
            }
        }

        private void WebView_CanGoForwardChanged(object sender, EventArgs e)
        {
            if (eoWebbrowser.WebView.CanGoForward)
            {
                btnForward.IsEnabled = true;
                btnForward.Opacity = 1;
            }
            else
            {
                btnForward.IsEnabled = false;
                btnForward.Opacity = 0.2;
            }
        }

        /// <summary>
        /// Loads popup and target=_blank links into the same view, so the kiosk never opens a
        /// second window.
        /// </summary>
        private void WebView_NewWindow(object sender, NewWindowEventArgs e)
        {
            eoWebbrowser.WebView.LoadUrl(e.TargetUrl.ToString());
        }

        /// <summary>
        /// Cancels any navigation whose certificate fails, so such pages don't load.
        /// </summary>
        private void WebView_CertificateError(object sender, CertificateErrorEventArgs e)
        {
            e.Cancel();
        }

        /// <summary>
        /// Replaces the engine's error text with a French connection message and stops the progress
        /// animation that BeforeNavigate started.
        /// </summary>
        private void WebView_LoadFailed(object sender, LoadFailedEventArgs e)
        {
            e.ErrorMessage = "Erreur Internet \n Vérifier votre connexion internet";
            Console.WriteLine("LoadFailed");
            loading.Stop();
        }
        private void WebView_BeforeNavigate(object sender, BeforeNavigateEventArgs e)
        {
            // Only main-frame navigations to real pages set urlactuel and start the progress bar, so
            // loading about:blank when going back to the menu shows no animation.
            if (!e.NewUrl.Contains("about:blank") && e.IsMainFrame)
            {
                urlactuel = e.NewUrl;
                // The Storyboard is a WPF object, so Begin is run through the window's Dispatcher.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() => {
                        loading.Begin();
                    }));
            }
           
        }

        /// <summary>
        /// After each load: stops the progress bar, adds focus and focusout listeners to text,
        /// password, tel and email inputs and to textareas so they call the native showKeyboard and
        /// hideKeyboard, refreshes the back and forward buttons, and restarts the idle countdown.
        /// Only fields already in the page when the script runs get listeners.
        /// </summary>
        private void WebView_LoadCompleted(object sender, LoadCompletedEventArgs e)
        {
            Console.WriteLine("LoadCompleted");

            loading.Stop();

            eoWebbrowser.WebView.EvalScript("var inputs = document.querySelectorAll('input[type=text], input[type=password], input[type=tel], input[type=email], textarea');\r\n" +
                "            for(var i=0 ; i<inputs.length ; i++) {\r\n" +
                "              inputs[i].addEventListener('focus', function() {\r\n" +
                "                   console.log('show');\r\n" +
                "                showKeyboard();\r\n" +
                "              }, false);\r\n" +
                "              inputs[i].addEventListener('focusout', function() {\r\n" +
                "                console.log('hide');\r\n" +
                "                hideKeyboard();\r\n" +
                "              }, false);\r\n" +
                "            }");

            WebView_CanGoBackChanged(null, null);
            WebView_CanGoForwardChanged(null, null);
            temps_restant = 120;
        }

        /// <summary>
        /// Slides the keyboard in and scrolls the page so the focused field's top sits 400 px below
        /// the top of the viewport, keeping it above the keyboard. It also marks the toolbar
        /// keyboard button with the open colour and returns the keys to letters in lower case.
        /// </summary>
        private void WebView_ShowKeyboard(object sender, JSExtInvokeArgs e)
        {
            this.BeginStoryboard((Storyboard)FindResource("keyboard_show"));
            eoWebbrowser.WebView.EvalScript("var bodyRect = document.body.getBoundingClientRect(),\r\n" +
            "                        elemRect = document.querySelector('input:focus, textarea:focus').getBoundingClientRect(),\r\n" +
            "                        offset   = elemRect.top - bodyRect.top;\r\n" +
            "                        window.scrollTo(0, offset-400);");
            keyboard_Open = true;
            btnKeyboard.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF00777C");
            // Clears the shift and symbol layer that were active when the keyboard was last open.
            resetKeyboard();
            temps_restant = 120;
        }

        /// <summary>
        /// Slides the keyboard out and resets the toolbar button colour; keyboard_Open lets the
        /// toolbar button toggle it later.
        /// </summary>
        private void WebView_HideKeyboard(object sender, JSExtInvokeArgs e)
        {
            this.BeginStoryboard((Storyboard)FindResource("keyboard_hide"));
            keyboard_Open = false;
            btnKeyboard.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF969596");
            temps_restant = 120;
        }

        /// <summary>
        /// Builds the accent popup for the held key. The first list entry is empty and gives the
        /// plain letter; the others are combining marks, and Normalize (NFC) folds letter plus mark
        /// into one precomposed character where one exists, so a held "e" gives five choices of
        /// which the first is "e". The popup is placed 5 px up and left of the key's position
        /// within the keyboard.
        /// </summary>
        private void timerOptionKeys_Tick(object sender, EventArgs e)
        {
            // One-shot: stopped at once so the popup is built only once per press.
            timerOptionKeys.Stop();
            optionKeys_StackPanel.Children.Clear();

            List<string> caractereSpeciaux = new List<string>();
            caractereSpeciaux.Add("");
            caractereSpeciaux.Add("́");
            caractereSpeciaux.Add("̀");
            caractereSpeciaux.Add("̂");
            caractereSpeciaux.Add("̈");

            foreach (string caractereActif in caractereSpeciaux)
            {
                Label option_key = new Label();
                option_key.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF2A2930");
                option_key.Foreground = Brushes.White;
                option_key.Width = 60;
                option_key.Height = 60;
                option_key.Margin = new Thickness(0, 0, 5, 0);
                option_key.FontSize = 27;
                option_key.HorizontalContentAlignment = HorizontalAlignment.Center;
                option_key.VerticalContentAlignment = VerticalAlignment.Center;
                option_key.MouseEnter += new MouseEventHandler(optionKey_Enter);
                option_key.MouseLeave += new MouseEventHandler(optionKey_Leave);
                option_key.MouseUp += new MouseButtonEventHandler(optionKey_Up);
                String label_Content = keyboard_mouseOnButton.Content.ToString();
                label_Content = label_Content + caractereActif;
                label_Content = label_Content.Normalize();
                option_key.Content = label_Content;

                optionKeys_StackPanel.Children.Add(option_key);
            }

            // Removes the right margin of the last option so the popup has no trailing gap.
            Label optionKeys_LastLabel = (Label)optionKeys_StackPanel.Children[optionKeys_StackPanel.Children.Count - 1];
            optionKeys_LastLabel.Margin = new Thickness(0, 0, 0, 0);

            optionKeys.Visibility = Visibility.Visible;
            Point p = keyboard_mouseOnButton.TransformToAncestor(keyboard).Transform(new Point(0, 0));
            Console.WriteLine(p.X);
            Console.WriteLine(p.Y);
            optionKeys.Margin = new Thickness(p.X - 5, p.Y - 5, 0, 0);

        }

        /// <summary>
        /// Starts a press: highlights the "&amp;123" key, remembers the pressed label for the
        /// accent popup and, for a single-character vowel of either case, starts the 150 ms
        /// long-press timer.
        /// </summary>
        private void key_Down(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Label val = sender as Label;

            if (val.Content.ToString() == "&123")
            {
                val.Background = Brushes.White;
                val.Foreground = Brushes.Black;
            }

            keyboard_mouseOnButton = val;
            keyboard_buttonClicked = true;
            Console.WriteLine("Down");

            // Only single-letter vowel keys start the accent timer; word keys such as "Retour" or
            // "Espace" do not.
            if (val.Content.ToString().Length == 1 && (val.Content.ToString().ToLower().Contains("a") || val.Content.ToString().ToLower().Contains("e") || val.Content.ToString().ToLower().Contains("i") || val.Content.ToString().ToLower().Contains("o") || val.Content.ToString().ToLower().Contains("u") || val.Content.ToString().ToLower().Contains("y")))
            {
                timerOptionKeys.Start();
            }

            temps_restant = 120;
        }

        /// <summary>
        /// Only logs.
        /// </summary>
        private void key_Enter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Console.WriteLine("Enter");
        }

        /// <summary>
        /// Drops the remembered key only when no button is held; during a press it is kept so the
        /// accent popup can still be built and reset from it.
        /// </summary>
        private void key_Leave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Label val = sender as Label;

            if (!keyboard_buttonClicked)
                keyboard_mouseOnButton = null;

            if (val.Content.ToString() == "&123")
            {
                val.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF2A2930");
                val.Foreground = Brushes.White;
            }

            Console.WriteLine("Leave");
        }

        /// <summary>
        /// Ends a press and types it. The long-press timer is stopped and the popup hidden first,
        /// then the label text picks the action: "Retour" adds a line break, "⇦" removes the last
        /// character, "&amp;123" swaps the letter and symbol layers, "Espace" adds a space, and any
        /// other label is added as is to the focused input or textarea.
        /// </summary>
        private void key_Up(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Label val = sender as Label;

            if (val.Content.ToString() == "&123")
            {
                val.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF2A2930");
                val.Foreground = Brushes.White;
            }

            keyboard_buttonClicked = false;
            Console.WriteLine("Up");

            timerOptionKeys.Stop();
            optionKeys.Visibility = Visibility.Hidden;

            if (val.Content.ToString() == "Retour")
            {
                // The C# string holds \r\n as an escape, so JavaScript adds a real carriage return
                // and line feed.
                eoWebbrowser.WebView.EvalScript("document.querySelector('input:focus, textarea:focus').value += '\\r\\n';");
            }
            else
            if (val.Content.ToString() == "⇦")
            {
                eoWebbrowser.WebView.EvalScript("var value = document.querySelector('input:focus, textarea:focus').value; \r\n" +
                "                document.querySelector('input:focus, textarea:focus').value = value.substring(0, value.length-1);");
            }
            else
            if (val.Content.ToString() == "&123")
            {
                if (specialKeys_active == true)
                {
                    specialKeys_active = false;
                    normalKeys.Visibility = Visibility.Visible;
                    specialKeys.Visibility = Visibility.Hidden;
                }
                else
                {
                    specialKeys_active = true;
                    normalKeys.Visibility = Visibility.Hidden;
                    specialKeys.Visibility = Visibility.Visible;
                }
            }
            else
            if (val.Content.ToString() == "Espace")
            {
                eoWebbrowser.WebView.EvalScript("document.querySelector('input:focus, textarea:focus').value += ' ';");
            }
            else
            if (val.Content.ToString() == "'")
            {
                // Escaped because the text is placed inside a single-quoted JavaScript string.
                eoWebbrowser.WebView.EvalScript("document.querySelector('input:focus, textarea:focus').value += '\\'';");
            }
            else
            {
                // The label text goes straight inside single quotes in the script, so only labels
                // without a quote or backslash type as they look.
                eoWebbrowser.WebView.EvalScript("document.querySelector('input:focus, textarea:focus').value += '" + val.Content.ToString() + "';");
            }

            // One-shot shift: after a letter typed in upper case, LowerUpperCaseAction(1) turns
            // the letters back to lower case unless caps lock is forced.
            if (upperCase_active && !upperCase_force)
            {
                LowerUpperCaseAction(1);
            }

            temps_restant = 120;
        }

        /// <summary>
        /// Highlights an accent option while the pointer is over it; optionKey_Leave restores the
        /// dark key colours.
        /// </summary>
        private void optionKey_Enter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Label val = sender as Label;
            val.Background = Brushes.White;
            val.Foreground = Brushes.Black;
        }

        private void optionKey_Leave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Label val = sender as Label;
            val.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF2A2930");
            val.Foreground = Brushes.White;
        }

        /// <summary>
        /// Types the chosen accented character into the focused field, hides the popup and restores
        /// the colours of the key that was held. Like key_Up, it drops a one-shot shift.
        /// </summary>
        private void optionKey_Up(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Label val = sender as Label;

            optionKeys.Visibility = Visibility.Hidden;
            keyboard_mouseOnButton.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF2A2930");
            keyboard_mouseOnButton.Foreground = Brushes.White;

            eoWebbrowser.WebView.EvalScript("document.querySelector('input:focus, textarea:focus').value += '" + val.Content.ToString() + "';");

            if (upperCase_active && !upperCase_force)
            {
                LowerUpperCaseAction(1);
            }
        }

        /// <summary>
        /// Shift tap. With no lock it toggles the case. With both lock flags set it only clears
        /// upperCase_secure, so the letters stay in upper case; the next tap then clears
        /// upperCase_force and toggles back to lower case.
        /// </summary>
        private void upperCase_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            if (!upperCase_force && !upperCase_secure)
            {

                LowerUpperCaseAction();

            }
            else
            {

                if (upperCase_force && upperCase_secure)
                {

                    upperCase_secure = false;

                }
                else
                {

                    upperCase_force = false;
                    LowerUpperCaseAction();

                }

            }

        }

        /// <summary>
        /// Puts the keyboard in its start state, letters in lower case on the letter layer;
        /// WebView_ShowKeyboard calls it each time the keyboard opens.
        /// </summary>
        private void resetKeyboard()
        {
            LowerUpperCaseAction(1);

            specialKeys_active = false;
            normalKeys.Visibility = Visibility.Visible;
            specialKeys.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Sets upperCase_active from the argument and then always flips it, so the argument names
        /// the state before the flip: 0 toggles, 1 ends in lower case, 2 ends in upper case.
        /// Example: LowerUpperCaseAction(1) sets true, then the else branch sets false and lowers
        /// the keys. Only single-letter labels on normalKeys change; the symbol layer is untouched.
        /// </summary>
        private void LowerUpperCaseAction(short upperCase = 0)
        {
            if (upperCase != 0)
            {
                switch (upperCase)
                {
                    case 1:
                        upperCase_active = true;
                        break;
                    case 2:
                        upperCase_active = false;
                        break;
                }
            }

            // Both shift keys get the active colour #FF00777C when upper case is on and #FF1C1A1F
            // when it is off.
            if (!upperCase_active)
            {
                btn_upperCase1.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF00777C");
                btn_upperCase2.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF00777C");
                upperCase_active = true;
                foreach (StackPanel aLine in normalKeys.Children)
                {
                    foreach (Label aKey in aLine.Children)
                    {
                        // Only single characters from a to z change, so word keys such as "Espace"
                        // and accented letters keep their case.
                        if (aKey.Content.ToString().Length == 1 && aKey.Content.ToString().ToCharArray()[0] >= 'a' && aKey.Content.ToString().ToCharArray()[0] <= 'z')
                        {
                            aKey.Content = aKey.Content.ToString().ToUpper();
                        }
                    }
                }
            }
            else
            {
                btn_upperCase1.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF1C1A1F");
                btn_upperCase2.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF1C1A1F");
                upperCase_active = false;
                foreach (StackPanel aLine in normalKeys.Children)
                {
                    foreach (Label aKey in aLine.Children)
                    {
                        if (aKey.Content.ToString().Length == 1 && aKey.Content.ToString().ToCharArray()[0] >= 'A' && aKey.Content.ToString().ToCharArray()[0] <= 'Z')
                        {
                            aKey.Content = aKey.Content.ToString().ToLower();
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Double-click locks caps: both flags are set and argument 2 leaves the letters in upper
        /// case, which the one-shot shift in key_Up and optionKey_Up then keeps.
        /// </summary>
        private void upperCase_DoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            upperCase_force = true;
            upperCase_secure = true;
            LowerUpperCaseAction(2);

        }

        private void refresh_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            eoWebbrowser.WebView.Reload();
        }

        private void back_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            eoWebbrowser.WebView.GoBack();
        }

        private void forward_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            eoWebbrowser.WebView.GoForward();
        }

        /// <summary>
        /// Returns to the menu by hand: blanks the browser, resets to page 1 and plays the Menu
        /// storyboard. Unlike the idle path in timer_Veille_Tick, it leaves the timer as it is.
        /// </summary>
        private void home_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            eoWebbrowser.WebView.LoadUrl("about:blank");
            retourveille();
            this.BeginStoryboard((Storyboard)FindResource("Menu"));
        }

        /// <summary>
        /// Resets the menu to its start: empties urlactuel so printing does nothing, sets page 1,
        /// removes the drawn buttons and redraws the first page's list.
        /// </summary>
        private void retourveille() {
            urlactuel = "";
            pos = 0;
            pageact = 1;
            clearecran();
            lesbtns = lespremiersbtns;
            loadlesboutons(lesbtns);
            this.back.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Toolbar toggle; calls the same handlers the page's focus scripts use, with null
        /// arguments, which neither handler reads.
        /// </summary>
        private void keyboard_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (keyboard_Open)
            {
                WebView_HideKeyboard(null, null);
            }
            else
            {
                WebView_ShowKeyboard(null, null);
            }
        }
        /// <summary>
        /// Prints through a separate WinForms WebBrowser that loads urlactuel again; PrintDocument
        /// prints it when the load completes.
        /// </summary>
        private void print_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // urlactuel follows every main-frame navigation, so the page shown is what gets printed.
            if (string.IsNullOrEmpty(urlactuel))
            {
                return;
            }
            System.Windows.Forms.WebBrowser wb1 = new System.Windows.Forms.WebBrowser();
            wb1.DocumentCompleted += PrintDocument;
            wb1.Url = new Uri(urlactuel);
        }
        /// <summary>
        /// Prints the loaded document and then disposes the temporary browser that
        /// print_MouseLeftButtonDown created.
        /// </summary>
        private void PrintDocument(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)

        {
            ((System.Windows.Forms.WebBrowser)sender).Print();
            ((System.Windows.Forms.WebBrowser)sender).Dispose();
        }
        /// <summary>
        /// Finds a button by id on the current page, keeping the last match; when none matches it
        /// returns a new empty btn, which matches neither click branch in
        /// Rectangle_MouseLeftButtonDown.
        /// </summary>
        private btn getlebouton(string id)
        {
            btn lebouton = new btn();
            foreach (btn unbtn in lesbtns)
            {
                if (unbtn.id == id)
                {
                    lebouton = unbtn;
                }
            }
            return lebouton;
        }
       
        /// <summary>
        /// Draws one menu button as an Image at the btn's X and Y on the canvas. The picture comes
        /// from a folder named after the current page: with pageact 2 and Background "a.png" the
        /// path is the working directory plus "/2/a.png". The id becomes part of the WPF Name, so
        /// it must be valid in an element name, letters, digits or underscores.
        /// </summary>
        private void createbutton(btn lebouton)
        { 
            canvas.Focus();
            Image img = new Image();
            img.Name = "btn" + lebouton.id;
            img.Source = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + "/" + pageact + "/" + lebouton.Background));
            img.Height = lebouton.Height;
            img.Width = lebouton.Width;
            // Every button shares one click handler, which finds its btn again from the image
            // name.
            img.MouseLeftButtonDown += Rectangle_MouseLeftButtonDown;
            img.Visibility = Visibility.Visible;
            img.Opacity = 100;
            img.IsEnabled = true;
            img.IsHitTestVisible = true;
            img.Stretch = Stretch.Uniform;
            img.StretchDirection = StretchDirection.Both;
            img.FlowDirection = FlowDirection.LeftToRight;
            img.MinHeight = 0;
            img.MinWidth = 0;
            img.Margin = new Thickness(0, 0, 0, 0);
            Canvas.SetTop(img, lebouton.Y);
            Canvas.SetLeft(img, lebouton.X);
            canvas.Children.Add(img);
            // Tracked so clearecran can remove it on the next page change.
            lesimages.Add(img);
            
        }
        /// <summary>
        /// Draws every button in the given list and shows the back arrow only above page 1. The
        /// parameter shares its name with the field, so the field is used only through the
        /// argument.
        /// </summary>
        private void loadlesboutons(List<btn> lesbtns)
        {
            if (pageact > 1)
            {
                this.back.Visibility = Visibility.Visible;
            }
            else
            {
                this.back.Visibility = Visibility.Hidden;
            }
            foreach (btn lebouton in lesbtns)
            {
                createbutton(lebouton);
            }
        }

        /// <summary>
        /// Handles a click on a menu button. A "link" button switches to the browser and loads its
        /// URL; a "menu" button redraws the canvas with the page named by Numpage. Either way the
        /// idle countdown restarts from 120 and the timer starts again.
        /// </summary>
        private void Rectangle_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            Image rt = (Image)sender;
            string numero = rt.Name;
            // Image names are "btn" + id, so everything after "btn" is the id passed to
            // getlebouton.
            numero = numero.Substring(3);
            btn lebtn = getlebouton(numero);
            if (lebtn.type == "link")
            {
                this.BeginStoryboard((Storyboard)FindResource("Webbrowser"));
                eoWebbrowser.WebView.LoadUrl(getlebouton(numero).link);
                // Set here too, so printing has the link's URL even before WebView_BeforeNavigate
                // records it.
                urlactuel = getlebouton(numero).link;
            }
            else if (lebtn.type == "menu")
            {
                // pageact must change before loadlesboutons, which uses it both for image folders
                // and for showing the back arrow.
                pageact = lebtn.Numpage;
                lesbtns = getbtnPage(lebtn.Numpage);
                clearecran();
                loadlesboutons(lesbtns);
            }
            temps_restant = 120;
            timer_Veille.Start();
        }
        /// <summary>
        /// Removes only the button images this window added and empties the list, so lesimages and
        /// the canvas stay in step.
        /// </summary>
        private void clearecran() {
            foreach (Image myimages in lesimages)
            {
                canvas.Children.Remove(myimages);
            }
            lesimages.Clear();
        }
        /// <summary>
        /// Back arrow: goes to page number pageact minus one, not to the page that was shown
        /// before, so after jumping from page 1 to page 5 it shows page 4.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            clearecran();
            pageact = pageact - 1;
            lesbtns = getbtnPage(pageact);
            loadlesboutons(lesbtns);
            // Already hidden by loadlesboutons for page 1; this sets it again.
            if (pageact == 1)
            {
                back.Visibility = Visibility.Hidden;
            }
            temps_restant = 120;
        }

        private void btnvalider_Click(object sender, RoutedEventArgs e)
        {
        }

        private void txtlink_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

        }
    }
}
