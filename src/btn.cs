namespace fenvanex
{
    /// <summary>
    /// One menu button of buttons.json. A "link" button opens link in the browser, a "menu"
    /// button shows page Numpage. Background is its image in the folder of its page.
    /// </summary>
    public class btn
    {
        public string id { get; set; }
        public string Background { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public string type { get; set; }
        public string link { get; set; }
        public int Numpage { get; set; }
    }
}
