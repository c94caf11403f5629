/*
 * Holds the settings of config.json as properties that Json.NET fills by name; the tests require
 * every property to appear in that file, with the key matched regardless of case.
 */
namespace fenvanex
{
    /// <summary>
    /// Contents of config.json, read by MainWindow.readconfig.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Either the literal "default" or a path to an image under src, as the tests check.
        /// </summary>
        public string Background { get; set; }
        public bool Navigation { get; set; }
        public bool Refresh { get; set; }
        public bool Home { get; set; }
        public bool Print { get; set; }
        public bool Keyboard { get; set; }
        public string Barcolor { get; set; }
        public string ColorNav { get; set; }
        public string Colorhome { get; set; }
        public string Colorrefresh { get; set; }
        public string Colorkeyboard { get; set; }
        public string Colorprint { get; set; }
        public string Loadcolor { get; set; }
        public bool Menu { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// A path to a file under src, which the tests require to exist.
        /// </summary>
        public string Back { get; set; }
    }
}
