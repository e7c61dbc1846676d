/*
 * Shows a progress window while a file picked in the given dialog is sent through the device
 * object. The constructor attaches UpdateProgressBar to the device's line-read event and then
 * starts the send. Each reported value moves the bar until the value 101 arrives, which detaches
 * the handler and ends the dialog with a true result. Closing the window and cancelling also
 * detach the handler, and cancelling raises the device's cancel flag.
 */
using System.Windows;

namespace Configurator2013
{
    /// <summary>
    /// Interaction logic for FileSendWindow.xaml
    /// </summary>
    public partial class FileSendWindow : Window
    {
        Microsoft.Win32.OpenFileDialog fileSendFileDialog;
        IxmeRio.GalnolorDevice galnolorDevice;

        public FileSendWindow()
        {
            InitializeComponent();
        }

        public FileSendWindow(Microsoft.Win32.OpenFileDialog newFileSendFileDialog, IxmeRio.GalnolorDevice newGalnolorDevice)
        {
            InitializeComponent();

            this.fileSendFileDialog = newFileSendFileDialog;
            this.galnolorDevice = newGalnolorDevice;

            FileSendProgressBar.Value = 0;
            galnolorDevice.FirmwareUpdateReadALine += new IxmeRio.GalnolorDevice.FirmwareUpdateReadALineHandler(UpdateProgressBar);
            this.Closed += new System.EventHandler(WindowClosed);
            // The send starts only after the handler is attached, so reports raised as soon as it
            // begins already reach this window.
            galnolorDevice.InitiateFileSend(fileSendFileDialog);
        }

        private void WindowClosed(object sender, System.EventArgs e)
        {
            galnolorDevice.FirmwareUpdateReadALine -= new IxmeRio.GalnolorDevice.FirmwareUpdateReadALineHandler(UpdateProgressBar);
        }


        private void CancelButtonClicked(object sender, RoutedEventArgs e)
        {
            // Only the flag is set here; whether the device stops is up to the device code.
            galnolorDevice.DeviceFirmwareUpdateCanceled = true;
            galnolorDevice.FirmwareUpdateReadALine -= new IxmeRio.GalnolorDevice.FirmwareUpdateReadALineHandler(UpdateProgressBar);
            MessageBox.Show("File send canceled.");
        }

        /// <summary>
        /// Any value other than 101 goes straight to the bar, so 40 sets Value to 40.
        /// </summary>
        private void UpdateProgressBar(double currentLineNumber)
        {
            if (currentLineNumber == 101)
            {
                galnolorDevice.FirmwareUpdateReadALine -= new IxmeRio.GalnolorDevice.FirmwareUpdateReadALineHandler(UpdateProgressBar);
                this.DialogResult = true;
            }
            else
            {
                FileSendProgressBar.Value = currentLineNumber;
            }
        }
    }
}
