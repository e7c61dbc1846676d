using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Win32;

namespace Configurator2013
{
    public partial class StartupWarningWindow : Window
    {
        public StartupWarningWindow()
        {
            InitializeComponent();
            Console.WriteLine("Startup Warning Loaded");
        }

        /// <summary>
        /// Always ends the dialog with a true result, and the checkbox only decides whether the
        /// hide preference is saved first.
        /// </summary>
        private void ContinueButtonClicked(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, so an indeterminate checkbox counts as unchecked and nothing
            // is written.
            if (HideMessageCheckBox.IsChecked == true)
            {
                RegistryKey RK = Registry.CurrentUser.OpenSubKey("Software", true);
                // CreateSubKey opens the key if it already exists, so repeated confirmations reuse
                // the same keys.
                RegistryKey GalnolorKey = RK.CreateSubKey("Galnolor");
                RegistryKey ConfiguratorKey = GalnolorKey.CreateSubKey("GalnolorConfigurator");
                // The flag is stored as the string "0", not as a number.
                ConfiguratorKey.SetValue("ShowWarning", "0");
            }
            DialogResult = true;
            
        }
    }
}
