/*
 * Lets the user pick a firmware hex file whose name filter depends on the device type given at
 * construction. Choosing a file stores the dialog and enables the begin button. Begin then closes
 * the window with a true result, and the caller reads the stored dialog.
 */
namespace Configurator2013
{
    using Microsoft.Win32;
    using System.Windows;
    using System.Windows.Controls;

    public partial class SelectFirmwareWindow : Window
    {
        /// <summary>
        /// Stays null with the parameterless constructor, which sends selection to the final
        /// else-branch filter.
        /// </summary>
        public string thisDeviceType;
        /// <summary>
        /// Null until a selection is confirmed; afterwards it holds the dialog so the caller can
        /// read its full FileName.
        /// </summary>
        public OpenFileDialog firmwareUpdateFileDialog;

        public SelectFirmwareWindow()
        {
            this.InitializeComponent();
        }

        public SelectFirmwareWindow(string deviceType)
        {
            this.InitializeComponent();
            thisDeviceType = deviceType;
        }

        private void SelectFileClicked(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = false;
            // Comparisons are exact and case-sensitive; any value not listed, null included, falls
            // to the last branch.
            if (thisDeviceType == "ProCommander")
            {
                // In a filter, the text before the bar is display only, and the patterns after it,
                // separated by semicolons, do the matching.
                openFileDialog.Filter = "ProCommander Files (WEMC1*.hex, ProCom2*.hex)|WEMC1*.hex;ProCom2*.hex";
            }
            else if (thisDeviceType == "ProCommanderES")
            {
                openFileDialog.Filter = "ProCommander Files (ProComES*.hex|ProComES*.hex";
            }
            else if (thisDeviceType == "ProCommanderMacs")
            {
                openFileDialog.Filter = "ProCommander Files (MACS*.hex|MACS*.hex";
            }
            else if (thisDeviceType == "ProCommanderLTC")
            {
                openFileDialog.Filter = "ProCommander Files (ProLTC*.hex)|ProLTC*.hex";
            }
            else if (thisDeviceType == "ProCommanderLX")
            {
                openFileDialog.Filter = "ProCommander Files (ProLX*.hex)|ProLX*.hex";
            }
            else if (thisDeviceType == "ProCommanderPHX")
            {
                openFileDialog.Filter = "ProCommander Files (ProComPHX*.hex)|ProComPHX*.hex";
            }
            else
            {
                openFileDialog.Filter = "ProIO Files (ProIO*.hex)|ProIO*.hex";
            }
            
            bool? result = openFileDialog.ShowDialog();
            // ShowDialog returns true only when the user confirms; cancelling leaves any earlier
            // selection and button state unchanged.
            if (result.GetValueOrDefault() && result.HasValue)
            {
                // SafeFileName is only the name without its directory, so it is shown here while
                // the full path stays in the stored dialog.
                this.SelectedFileText.Text = openFileDialog.SafeFileName;
                firmwareUpdateFileDialog = openFileDialog;
                this.BeginUpdateButton.IsEnabled = true;
                this.BeginUpdateButton.IsDefault = true;
            }
        }

        private void BeginUpdateClicked(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes this window and makes the caller's ShowDialog return
            // true.
            this.DialogResult = true;
        }
    }
}
