// Stand-in for EO.WebBrowser and EO.WebBrowser.Wpf, which no registry here serves. It is no
// browser engine: it shows no page and runs no script. WebView keeps the history of the URLs
// it is given, moves in it, and raises BeforeNavigate then LoadCompleted for each one loaded.
// It has no licensed mode: AddLicense takes no key.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.essentialobjects.com/wpf/", "EO.WebBrowser")]
[assembly: XmlnsDefinition("http://schemas.essentialobjects.com/wpf/", "EO.WebBrowser.Wpf")]

namespace EO.WebBrowser
{
    public static class Runtime
    {
        public static string CachePath { get; set; }

        public static void AddLicense(string key)
        {
        }
    }

    public class LoadCompletedEventArgs : EventArgs
    {
    }

    public class BeforeNavigateEventArgs : EventArgs
    {
        public string NewUrl { get; set; }
        public bool IsMainFrame { get; set; }
    }

    public class LoadFailedEventArgs : EventArgs
    {
        public string ErrorMessage { get; set; }
    }

    public class CertificateErrorEventArgs : EventArgs
    {
        public void Cancel()
        {
        }
    }

    public class NewWindowEventArgs : EventArgs
    {
        public string TargetUrl { get; set; }
    }

    public class JSDialogEventArgs : EventArgs
    {
        public void OK()
        {
        }
    }

    public class JSExtInvokeArgs : EventArgs
    {
    }

    public delegate void JSExtInvokeHandler(object sender, JSExtInvokeArgs e);

#pragma warning disable 67 // raised only by a browser engine
    public class WebView
    {
        private readonly List<string> historique = new List<string>();
        private int position = -1;

        public event EventHandler<LoadCompletedEventArgs> LoadCompleted;
        public event EventHandler<BeforeNavigateEventArgs> BeforeNavigate;
        public event EventHandler<LoadFailedEventArgs> LoadFailed;
        public event EventHandler<CertificateErrorEventArgs> CertificateError;
        public event EventHandler<NewWindowEventArgs> NewWindow;
        public event EventHandler<JSDialogEventArgs> JSDialog;
        public event System.Windows.Forms.MouseEventHandler MouseClick;
        public event System.Windows.Forms.MouseEventHandler MouseDown;

        public bool CanGoBack { get { return position > 0; } }
        public bool CanGoForward { get { return position < historique.Count - 1; } }

        /// <summary>
        /// The handler is never stored or called in this stub, whereas the real WebView calls it
        /// when page script invokes the named function.
        /// </summary>
        public void RegisterJSExtensionFunction(string name, JSExtInvokeHandler handler)
        {
        }

        public void EvalScript(string script)
        {
        }

        public void LoadUrl(string url)
        {
            historique.RemoveRange(position + 1, historique.Count - position - 1);
            historique.Add(url);
            position = historique.Count - 1;
            charger();
        }

        public void Reload()
        {
            if (position >= 0)
            {
                charger();
            }
        }

        public void GoBack()
        {
            if (CanGoBack)
            {
                position--;
                charger();
            }
        }

        public void GoForward()
        {
            if (CanGoForward)
            {
                position++;
                charger();
            }
        }

        private void charger()
        {
            // Both events fire at once, synchronously inside the calling method, whereas a real
            // engine raises LoadCompleted later, once the page has loaded.
            BeforeNavigate?.Invoke(this, new BeforeNavigateEventArgs { NewUrl = historique[position], IsMainFrame = true });
            LoadCompleted?.Invoke(this, new LoadCompletedEventArgs());
        }
    }
#pragma warning restore 67
}

namespace EO.WebBrowser.Wpf
{
    public class WebControl : Control
    {
        public WebView WebView { get; set; }
    }
}
