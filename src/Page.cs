using System.Collections.Generic;

namespace fenvanex
{
    /// <summary>
    /// One menu page of buttons.json: its number and its buttons.
    /// </summary>
    public class Page
    {
        public int Numero { get; set; }
        public List<btn> Lesboutons { get; set; }
    }
}
