// Stand-in for FontAwesome.WPF, which no registry here serves: ImageAwesome shows a Unicode
// symbol for its icon, in its Foreground and scaled to its size, instead of the icon font.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.fontawesome.io/icons/", "FontAwesome.WPF")]

namespace FontAwesome.WPF
{
    public enum FontAwesomeIcon
    {
        ArrowLeft,
        ArrowRight,
        Refresh,
        Home,
        KeyboardOutline,
        Print
    }

    public class ImageAwesome : ContentControl
    {
        private static readonly string[] symboles = { "\u2190", "\u2192", "\u27F3", "\u2302", "\u2328", "\u2399" };
        private FontAwesomeIcon icon;

        public FontAwesomeIcon Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                Content = new Viewbox { Child = new TextBlock { Text = symboles[(int)value] } };
            }
        }
    }
}
