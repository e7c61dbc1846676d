/*
 * Runs a firmware update through a device object and shows its progress in a modal window. The
 * constructor attaches handlers for the device's line-read and failure events, then starts the
 * update with the chosen file dialog. UpdateProgressBar treats the values 101 to 104 as stage
 * signals that change the status text, reset the bar or finish with a true result. It treats any
 * other value as a bar position. On failure the user can restart with the same dialog or end with
 * a false result. Closing, cancelling, finishing and declining a restart each detach both
 * handlers.
 */
using System.Windows;

namespace Configurator2013
{
    /// <summary>
    /// Interaction logic for FirmwareUpdateWindow.xaml
    /// </summary>
    public partial class FirmwareUpdateWindow : Window
    {
        Microsoft.Win32.OpenFileDialog firmwareFileDialog;
        IxmeRio.GalnolorDevice galnolorDevice;

        public FirmwareUpdateWindow()
        {
            InitializeComponent();
        }

        public FirmwareUpdateWindow(Microsoft.Win32.OpenFileDialog newFirmwareFileDialog, IxmeRio.GalnolorDevice newGalnolorDevice)
        {
            InitializeComponent();

            this.firmwareFileDialog = newFirmwareFileDialog;
            this.galnolorDevice = newGalnolorDevice;

            FirmwareUpdateProgressBar.Value = 0;
            galnolorDevice.FirmwareUpdateReadALine += new IxmeRio.GalnolorDevice.FirmwareUpdateReadALineHandler(UpdateProgressBar);
            galnolorDevice.FirmwareUpdateFailed += new IxmeRio.GalnolorDevice.FirmwareUpdateFailedHandler(FirmwareUpdateFailed);
            this.Closed += new System.EventHandler(WindowClosed);
            // Both handlers are attached before the update starts, so early progress or failure
            // reports are not lost.
            galnolorDevice.InitiateFirmwareUpdate(firmwareFileDialog);
        }

        private void WindowClosed(object sender, System.EventArgs e)
        {
            galnolorDevice.FirmwareUpdateReadALine -= new IxmeRio.GalnolorDevice.FirmwareUpdateReadALineHandler(UpdateProgressBar);
            galnolorDevice.FirmwareUpdateFailed -= new IxmeRio.GalnolorDevice.FirmwareUpdateFailedHandler(FirmwareUpdateFailed);
        }


        private void CancelButtonClicked(object sender, RoutedEventArgs e)
        {
            // Sets the device's cancel flag and stops listening to both events, so later reports
            // no longer touch this window's controls.
            galnolorDevice.DeviceFirmwareUpdateCanceled = true;
            galnolorDevice.FirmwareUpdateReadALine -= new IxmeRio.GalnolorDevice.FirmwareUpdateReadALineHandler(UpdateProgressBar);
            galnolorDevice.FirmwareUpdateFailed -= new IxmeRio.GalnolorDevice.FirmwareUpdateFailedHandler(FirmwareUpdateFailed);
            MessageBox.Show("Firmware update canceled. You must restart the update process and allow it to complete successfully before using the device further.");
        }

        private void UpdateProgressBar(double currentLineNumber)
        {
            // 101 moves to the verifying stage and sets the bar back to 0, so the values that
            // follow fill the same bar again from the start.
            if (currentLineNumber == 101)
            {
                FirmwareUpdateText.Text = "Verifying Update...";
                FirmwareUpdateProgressBar.Value = 0;
            }
            else if (currentLineNumber == 102)
            {
                // The handlers come off before DialogResult is set, because setting it on a window
                // shown with ShowDialog closes that window.
                galnolorDevice.FirmwareUpdateReadALine -= new IxmeRio.GalnolorDevice.FirmwareUpdateReadALineHandler(UpdateProgressBar);
                galnolorDevice.FirmwareUpdateFailed -= new IxmeRio.GalnolorDevice.FirmwareUpdateFailedHandler(FirmwareUpdateFailed);
                this.DialogResult = true;
            }
            else if (currentLineNumber == 103)
            {
                // 103 and 104 change only the status text and leave the bar where it is.
                FirmwareUpdateText.Text = "Attempting TCP Connection";
            }
            else if (currentLineNumber == 104)
            {
                FirmwareUpdateText.Text = "Updating Firmware...";
            }
            else
            {
                // Values outside 101 to 104 are bar positions, so 57 sets Value to 57.
                FirmwareUpdateProgressBar.Value = currentLineNumber;
            }
        }

        private void FirmwareUpdateFailed()
        {
            MessageBoxResult mbResult = MessageBox.Show("The firmware update failed. Would you like to restart the update?", "Firmware Update Failed", MessageBoxButton.YesNo);
            switch (mbResult)
            {
                case MessageBoxResult.Yes:
                    // Yes keeps both handlers attached and restarts with the same file dialog, so
                    // reports from the new attempt still drive this window.
                    FirmwareUpdateProgressBar.Value = 0;
                    galnolorDevice.InitiateFirmwareUpdate(firmwareFileDialog);
                    break;
                case MessageBoxResult.No:
                    // No detaches both handlers before closing the dialog with a false result.
                    galnolorDevice.FirmwareUpdateReadALine -= new IxmeRio.GalnolorDevice.FirmwareUpdateReadALineHandler(UpdateProgressBar);
                    galnolorDevice.FirmwareUpdateFailed -= new IxmeRio.GalnolorDevice.FirmwareUpdateFailedHandler(FirmwareUpdateFailed);
                    this.DialogResult = false;
                    break;
            }
            
        }
    }
}
