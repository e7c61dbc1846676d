using System.Windows;
using Microsoft.Win32;

namespace Configurator2013
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
