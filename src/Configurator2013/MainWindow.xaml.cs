/*
 * Main window of the configurator: it starts device scans over the network, over serial or to a
 * typed address, lists each device the scanner reports, and opens a per-type window for a device
 * on double-click. A single GalnolorConfigurator owns the devices and reports back through three
 * events wired in the constructor: list clearing, new device and scan end. Starting a scan
 * disables the scan button and the list until the scan-end event enables them again. On load,
 * registry values decide whether a startup warning dialog appears; on close, all devices are
 * cleared and the application shuts down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using IxmeRio;

namespace Configurator2013
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        #region MemberVariables

        /// <summary>
        /// Holds the device dictionary that DeviceDoubleClicked searches by list text; created once
        /// in the constructor and cleared when the window closes.
        /// </summary>
        private GalnolorConfigurator myGalnolorConfigurator;
        /// <summary>
        /// Compared with the VersionNumber registry value on load; a mismatch makes the startup
        /// warning show again, so changing this string brings the warning back for every user.
        /// </summary>
        private string myVersionNumber = "1.11";
        
        #endregion

        #region MainWindow

        public MainWindow()
        {
            InitializeComponent();
            // The instance must exist before the three subscriptions below; scans start only from
            // later UI actions, so all handlers are attached by then.
            myGalnolorConfigurator = new GalnolorConfigurator();
            myGalnolorConfigurator.SearchingDevicesEnd += new GalnolorConfigurator.SearchingDevicesEndHandler(ScanningFinished);
            myGalnolorConfigurator.NewDeviceDetected += new GalnolorConfigurator.NewDeviceDetectedHandler(NewDeviceFound);
            myGalnolorConfigurator.ClearDeviceList += new GalnolorConfigurator.ClearDeviceListHandler(ClearDeviceList);
        }

        #endregion

        #region ScanDevicesButtonClicked

        /// <summary>
        /// Disables the button and the list until ScanningFinished enables them, then starts one
        /// scan chosen by the checked radio button. Network and serial scans pass a fixed second
        /// argument, while a manual scan passes the text box contents unchanged. Checks run in
        /// order, so the first checked option wins.
        /// </summary>
        private void ScanDevicesButtonClicked(object sender, RoutedEventArgs e)
        {
            ScanDevicesButton.IsEnabled = false;
            DeviceListBox.IsEnabled = false;

            if (ScanUsingNetwork.IsChecked == true)
                myGalnolorConfigurator.ScanForDevices("Network", "X");
            else if (ScanUsingSerial.IsChecked == true)
                myGalnolorConfigurator.ScanForDevices("Serial", "x");
            else if (ScanUsingManual.IsChecked == true)
                myGalnolorConfigurator.ScanForDevices("Manual", ManualIPTextBox.Text);
           
        }
        
        #endregion

        #region NewDeviceFound

        /// <summary>
        /// Adds one line per device: its type plus its serial port name or IP address, e.g. a
        /// serial ProIORelay8 on COM3 shows as "ProIORelay8 (COM3)". DeviceDoubleClicked looks this
        /// text up in MyDevices, so a window opens only where the dictionary uses the same text as
        /// its key.
        /// </summary>
        private void NewDeviceFound(GalnolorDevice aDevice)
        {           
                if (aDevice.IsSerial)
                {
                    string serialPortName = aDevice.DeviceType + " (" + aDevice.DeviceSerialPort.PortName + ")";
                    DeviceListBox.Items.Add(serialPortName);
                }
                else
                {
                    string deviceIPAddress = aDevice.DeviceType + " (" + aDevice.DeviceIPAddress + ")";
                    DeviceListBox.Items.Add(deviceIPAddress);
                }
        }

        #endregion

        #region ClearDeviceList

        /// <summary>
        /// Empties only the visible list; the configurator's device dictionary is not touched here.
        /// </summary>
        private void ClearDeviceList()
        {
            DeviceListBox.Items.Clear();
        }
        #endregion

        #region DeviceDoubleClicked

        /// <summary>
        /// Opens at most one window per device: DeviceWindowOpen is set before the window is built,
        /// and a device whose flag is already true is ignored. Double-clicks on empty space are
        /// dropped because GetElementFromPoint returns null there. The lookup uses the list's
        /// selected item, which a click on an item normally selects.
        /// </summary>
        private void DeviceDoubleClicked(object sender, MouseButtonEventArgs e)
        {
            object item = null;
            item = GetElementFromPoint(DeviceListBox, e.GetPosition(DeviceListBox));
            if (item != null)
            {
                string deviceName = DeviceListBox.SelectedItem.ToString();

                if(myGalnolorConfigurator.MyDevices.ContainsKey(deviceName))
                    if (!myGalnolorConfigurator.MyDevices[deviceName].DeviceWindowOpen)
                    {
                        // Cleared again by the window's closing handler.
                        myGalnolorConfigurator.MyDevices[deviceName].DeviceWindowOpen = true;

                        // DeviceType strings are distinct, so at most one of these blocks runs;
                        // each casts the stored device to the class for its type, and the cast
                        // throws if the object is of another class.
                        if (myGalnolorConfigurator.MyDevices[deviceName].DeviceType == "ProCommander")
                        {
                            ProCommanderWindow deviceWin = new ProCommanderWindow((GalnolorProCommander)myGalnolorConfigurator.MyDevices[deviceName]);
                            deviceWin.Show();
                        }

                        if (myGalnolorConfigurator.MyDevices[deviceName].DeviceType == "ProCommanderMacs")
                        {
                            ProCommanderMacsWindow deviceWin = new ProCommanderMacsWindow((GalnolorProCommanderMacs)myGalnolorConfigurator.MyDevices[deviceName]);
                            deviceWin.Show();
                        }

                        if (myGalnolorConfigurator.MyDevices[deviceName].DeviceType == "ProCommanderES")
                        {
                            ProCommanderESWindow deviceWin = new ProCommanderESWindow((GalnolorProCommanderES)myGalnolorConfigurator.MyDevices[deviceName]);
                            deviceWin.Show();
                        }

                        if (myGalnolorConfigurator.MyDevices[deviceName].DeviceType == "ProCommanderLX")
                        {
                            ProCommanderLXWindow deviceWin = new ProCommanderLXWindow((GalnolorProCommanderLX)myGalnolorConfigurator.MyDevices[deviceName]);
                            deviceWin.Show();
                        }

                        if (myGalnolorConfigurator.MyDevices[deviceName].DeviceType == "ProCommanderLTC")
                        {
                            ProCommanderLTCWindow deviceWin = new ProCommanderLTCWindow((GalnolorProCommanderLTC)myGalnolorConfigurator.MyDevices[deviceName]);
                            deviceWin.Show();
                        }

                        if (myGalnolorConfigurator.MyDevices[deviceName].DeviceType == "ProCommanderPHX")
                        {
                            ProCommanderPHXWindow deviceWin = new ProCommanderPHXWindow((GalnolorProCommanderPHX)myGalnolorConfigurator.MyDevices[deviceName]);
                            deviceWin.Show();
                        }

                        if (myGalnolorConfigurator.MyDevices[deviceName].DeviceType == "ProIOAnalog8")
                        {
                            ProIOAnalog8 deviceWin = new ProIOAnalog8((GalnolorProIOAnalog)myGalnolorConfigurator.MyDevices[deviceName]);
                            deviceWin.Show();
                        }

                        if (myGalnolorConfigurator.MyDevices[deviceName].DeviceType == "ProIODigital32")
                        {
                            ProIODigital32Window deviceWin = new ProIODigital32Window((GalnolorProIODigital32)myGalnolorConfigurator.MyDevices[deviceName]);
                            deviceWin.Show();
                        }                      

                        if (myGalnolorConfigurator.MyDevices[deviceName].DeviceType == "ProIOServo8")
                        {
                            ProIOServo8Window deviceWin = new ProIOServo8Window((GalnolorProIOServo8)myGalnolorConfigurator.MyDevices[deviceName]);
                            deviceWin.Show();
                        }

                        if (myGalnolorConfigurator.MyDevices[deviceName].DeviceType == "ProIOPWM8")
                        {
                            ProIOPWM8Window deviceWin = new ProIOPWM8Window((GalnolorProIOPWM8)myGalnolorConfigurator.MyDevices[deviceName]);
                            deviceWin.Show();
                        }

                        if (myGalnolorConfigurator.MyDevices[deviceName].DeviceType == "ProIORelay8")
                        {
                            ProIORelay8Window deviceWin = new ProIORelay8Window((GalnolorProIORelay8)myGalnolorConfigurator.MyDevices[deviceName]);
                            deviceWin.Show();
                        }

                        if (myGalnolorConfigurator.MyDevices[deviceName].DeviceType == "ProIODMX512")
                        {
                            ProIODMX512Window deviceWin = new ProIODMX512Window((GalnolorProIODMX512)myGalnolorConfigurator.MyDevices[deviceName]);
                            deviceWin.Show();
                        }

                        if (myGalnolorConfigurator.MyDevices[deviceName].DeviceType == "ProIORemote")
                        {
                            ProIORemoteWindow deviceWin = new ProIORemoteWindow((GalnolorProIORemote)myGalnolorConfigurator.MyDevices[deviceName]);
                            deviceWin.Show();
                        }

                        if (myGalnolorConfigurator.MyDevices[deviceName].DeviceType == "ProIOGeneric")
                        {
                            ProIOGenericWindow deviceWin = new ProIOGenericWindow((GalnolorProIOGeneric)myGalnolorConfigurator.MyDevices[deviceName]);
                            deviceWin.Show();
                        }

                    }

            }



        }

        #endregion

        #region ScanningFinished

        /// <summary>
        /// Handles the configurator's scan-end event, reversing the disabling done by the scan
        /// button and by the Enter key.
        /// </summary>
        private void ScanningFinished()
        {
            ScanDevicesButton.IsEnabled = true;
            DeviceListBox.IsEnabled = true;
        }

        #endregion

        #region GetElementFromPoint

        /// <summary>
        /// Maps a point in the list to the data item under it. ItemFromContainer gives
        /// DependencyProperty.UnsetValue for any element that is not an item container, so the loop
        /// climbs the visual tree from the hit element until it meets an item's container, or stops
        /// at the list itself and returns null.
        /// </summary>
        object GetElementFromPoint(ListBox box, Point point)
        {
            // InputHitTest returns null over empty space; the loop then ends at once.
            UIElement element = (UIElement)box.InputHitTest(point);

            while (element != null && element != box)
            {
                object item = box.ItemContainerGenerator.ItemFromContainer(element);
                if (!item.Equals(DependencyProperty.UnsetValue))
                    return item;
                element = (UIElement)System.Windows.Media.VisualTreeHelper.GetParent(element);
            }
            return null;
        }
        #endregion

        #region MainWindowClosed

        /// <summary>
        /// Clears the configurator's devices before shutting down; Shutdown ends the application
        /// even while device windows are still open.
        /// </summary>
        private void MainWindowClosed(object sender, EventArgs e)
        {
            myGalnolorConfigurator.ClearAllDevices();
            Application.Current.Shutdown();
        }

        #endregion

        #region MainWindowLoaded

        private void MainWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Opens or creates Software\Galnolor\GalnolorConfigurator under the current user with
            // write access, since values may be written below.
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);
            Microsoft.Win32.RegistryKey rk2 = rk.CreateSubKey("Galnolor");
            Microsoft.Win32.RegistryKey rk3 = rk2.CreateSubKey("GalnolorConfigurator");

            #region Reading Registry Values including VersionNumber and ShowWarning

            string showWarning="1";
            string versionNumber = myVersionNumber;        
                   
            // Fewer than two values means the key is new or incomplete: both values are written,
            // the warning is shown, and the method returns without reading them back.
            if (rk3.ValueCount < 2)
            {
                rk3.SetValue("VersionNumber", myVersionNumber);
                rk3.SetValue("ShowWarning", "1");

                StartupWarningWindow warningWindow = new StartupWarningWindow();
                warningWindow.ShowDialog();
                return;            
            }
            // A missing value yields null, which differs from myVersionNumber and so resets the
            // warning below; a non-string value makes the cast throw, the catch keeps the default,
            // and the check passes.
            try { versionNumber = (string)rk3.GetValue("VersionNumber"); }
            catch (Exception) { }

            // Example: a stored "1.10" against "1.11" rewrites the version and sets ShowWarning to
            // "1", so the dialog appears after a version change whatever ShowWarning held.
            if (versionNumber != myVersionNumber)
            {
                rk3.SetValue("VersionNumber", myVersionNumber);
                rk3.SetValue("ShowWarning", "1");
            }

            try { showWarning = (string)rk3.GetValue("ShowWarning"); }
            catch (Exception) { }
            
            #endregion


            // Any other value, including null from a missing value, skips the dialog.
            if (showWarning == "1")
            {
                StartupWarningWindow warningWindow = new StartupWarningWindow();
                warningWindow.ShowDialog();
            }
        }

        #endregion

        #region ManualIPTextBox

        /// <summary>
        /// Enter in the address box starts the same scan as the button; other keys are left to the
        /// text box.
        /// </summary>
        private void ManualIPTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                    ParseManualIPAddress();            
        }

        #endregion

        #region ParseManualIPAdd

        /// <summary>
        /// Same steps as ScanDevicesButtonClicked, so Enter follows whichever radio button is
        /// checked, not only the manual one.
        /// </summary>
        private void ParseManualIPAddress()
        {
            ScanDevicesButton.IsEnabled = false;
            DeviceListBox.IsEnabled = false;

            if (ScanUsingNetwork.IsChecked == true)
                myGalnolorConfigurator.ScanForDevices("Network", "X");
            else if (ScanUsingSerial.IsChecked == true)
                myGalnolorConfigurator.ScanForDevices("Serial", "x");
            else if (ScanUsingManual.IsChecked == true)
                myGalnolorConfigurator.ScanForDevices("Manual", ManualIPTextBox.Text);

        }



        #endregion


    }
}
