using System.Windows;

namespace fenvanex
{
    public partial class App : Application
    {
    }
}
