// Stand-in for MahApps.Metro, which NuGet does not serve here: only the MetroWindow type and the
// XAML namespace that the client's windows use. It draws a plain WPF window.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
