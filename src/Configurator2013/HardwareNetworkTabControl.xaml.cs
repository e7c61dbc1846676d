/*
 * A WPF user control that turns its own UI events into public events for a host to handle. The
 * address, mask, port, firmware, factory-defaults and reboot handlers pass no data: each raises
 * its matching event only when that event has subscribers. The two daisy-chain selection handlers
 * read both combo boxes and turn the selected indices into a baud-rate string and a mode string
 * before raising their events. ClearAllRedChanges stops five storyboards kept in the control's
 * resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Net.NetworkInformation;
using System.Management;
using System.Windows.Threading;

namespace Configurator2013
{
    public partial class HardwareNetworkTabControl : UserControl
    {
#region Constructor
        public HardwareNetworkTabControl()
        {
            // Builds the tree declared in XAML, which creates the combo boxes read by the
            // daisy-chain handlers, so it has to run before any handler can fire.
            InitializeComponent();
        }
#endregion

        #region Handlers

        #region IpAddress Changed
        /// <summary>
        /// Takes no arguments, so subscribers learn only that focus left the field and must read
        /// the value from the control themselves.
        /// </summary>
        public delegate void IPAddressLostFocusNotifyHandler();
        public event IPAddressLostFocusNotifyHandler IPAddressLostFocusNotify;

        private void IPAddressLostFocus(Object sender, RoutedEventArgs e)
        {
            // An event with no subscribers is null, so calling it without this check would throw a
            // NullReferenceException; every relay below uses the same guard.
            if (IPAddressLostFocusNotify != null)
            {
                IPAddressLostFocusNotify();
            }
        }
        #endregion

        #region SubnetMask Changed
        public delegate void SubnetMaskLostFocusNotifyHandler();
        public event SubnetMaskLostFocusNotifyHandler SubnetMaskLostFocusNotify;

        private void SubnetMaskLostFocus(Object sender, RoutedEventArgs e)
        {
            if (SubnetMaskLostFocusNotify != null)
            {
                SubnetMaskLostFocusNotify();
            }
        }
        #endregion

        #region Port1 Changed
        public delegate void Port1LostFocusNotifyHandler();
        public event Port1LostFocusNotifyHandler Port1LostFocusNotify;

        /// <summary>
        /// The three port handlers follow the same pattern, each with its own event, so a host can
        /// tell which port field lost focus.
        /// </summary>
        private void Port1LostFocus(Object sender, RoutedEventArgs e)
        {
            if (Port1LostFocusNotify != null)
            {
                Port1LostFocusNotify();
            }
        }
        #endregion

        #region Port2Changed
        public delegate void Port2LostFocusNotifyHandler();
        public event Port2LostFocusNotifyHandler Port2LostFocusNotify;

        private void Port2LostFocus(Object sender, RoutedEventArgs e)
        {
            if (Port2LostFocusNotify != null)
            {
                Port2LostFocusNotify();
            }
        }
        #endregion

        #region Port3Changed
        public delegate void Port3LostFocusNotifyHandler();
        public event Port3LostFocusNotifyHandler Port3LostFocusNotify;

        private void Port3LostFocus(Object sender, RoutedEventArgs e)
        {
            if (Port3LostFocusNotify != null)
            {
                Port3LostFocusNotify();
            }
        }
        #endregion

        #region FirmwareUpdateClicked
        public delegate void FirmwareUpdateClickedNotifyHandler();
        public event FirmwareUpdateClickedNotifyHandler FirmwareUpdateClickedNotify;

        /// <summary>
        /// Forwards the button click with no data, so the host decides what a firmware update
        /// involves.
        /// </summary>
        private void FirmwareUpdateClicked(Object sender, RoutedEventArgs e)
        {
            if (FirmwareUpdateClickedNotify != null)
            {
                FirmwareUpdateClickedNotify();
            }
        }
        #endregion

        /// <summary>
        /// The baud rate is passed as a decimal bits-per-second string, and the mode as the
        /// selected index of the mode combo box written as a string.
        /// </summary>
        public delegate void DaisyChainModeChangedNotifyHandler(string baudRate, string dcMode);
        public event DaisyChainModeChangedNotifyHandler DaisyChainModeChangedNotify;

        private void DaisyChainModeChanged(Object sender, SelectionChangedEventArgs e)
        {
            // Check Mode
            string _mode;
            // The mode is the raw index, so index 2 gives "2"; the -1 that means nothing is
            // selected is turned into "1" below.
            _mode = DaisyChainModeComboBox.SelectedIndex.ToString(); 
            if(DaisyChainModeComboBox.SelectedIndex == -1)
            {
                _mode = "1";
            }

            // Check Baud Rate
            string _baud="X";
            // Maps indices 0 to 10 to fixed rates, for example index 4 gives "115200". Any other
            // index, including -1, falls through to "9600", so the starting "X" is always
            // overwritten.
            if(DaisyChainBaudRateComboBox.SelectedIndex == 0) { _baud = "9600"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 1) { _baud = "19200"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 2) { _baud = "38400"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 3) { _baud = "57600"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 4) { _baud = "115200"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 5) { _baud = "125000"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 6) { _baud = "181818"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 7) { _baud = "200000"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 8) { _baud = "250000"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 9) { _baud = "400000"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 10) { _baud = "500000"; }
            else { _baud = "9600"; } // Invalid baud


            if (DaisyChainModeChangedNotify != null)
            {
                // Arguments go baud first, then mode, to match the delegate's parameter order.
                DaisyChainModeChangedNotify(_baud, _mode);
            }
        }

        public delegate void DaisyChainBaudRateChangedNotifyHandler(string baudRate, string dcMode);
        public event DaisyChainBaudRateChangedNotifyHandler DaisyChainBaudRateChangedNotify;

        /// <summary>
        /// Works out its values exactly like DaisyChainModeChanged, so both events carry the same
        /// pair for the same selections; a change to the rate table or the mode default has to be
        /// made in both places.
        /// </summary>
        private void DaisyChainBaudRateChanged(Object sender, SelectionChangedEventArgs e)
        {
            // Check Mode
            string _mode;
            _mode = DaisyChainModeComboBox.SelectedIndex.ToString(); 
            if(DaisyChainModeComboBox.SelectedIndex == -1)
            {
                _mode = "1";
            }

            // Check Baud Rate
            string _baud="X";
            if(DaisyChainBaudRateComboBox.SelectedIndex == 0) { _baud = "9600"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 1) { _baud = "19200"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 2) { _baud = "38400"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 3) { _baud = "57600"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 4) { _baud = "115200"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 5) { _baud = "125000"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 6) { _baud = "181818"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 7) { _baud = "200000"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 8) { _baud = "250000"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 9) { _baud = "400000"; }
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 10) { _baud = "500000"; }
            else { _baud = "9600"; } // Invalid baud


            if (DaisyChainBaudRateChangedNotify != null)
            {
                DaisyChainBaudRateChangedNotify(_baud, _mode);
            }
        }

        /// <summary>
        /// Stops five storyboards looked up by key, passing this control as the containing object.
        /// A missing key makes the lookup return null and Stop throw, and a resource that is not a
        /// Storyboard makes the cast throw.
        /// </summary>
        public void ClearAllRedChanges() {
            Storyboard sb;
            sb = (Storyboard)Resources["IPAddressChangedSB"];
            sb.Stop(this);

            sb = (Storyboard)Resources["SubnetMaskChangedSB"];
            sb.Stop(this);

            sb = (Storyboard)Resources["Port1ChangedSB"];
            sb.Stop(this);

            sb = (Storyboard)Resources["Port2ChangedSB"];
            sb.Stop(this);

            sb = (Storyboard)Resources["Port3ChangedSB"];
            sb.Stop(this);
        }
        #region Factory Defaults Button
        public delegate void FactoryDefaultsClickedNotifyHandler();
        public event FactoryDefaultsClickedNotifyHandler FactoryDefaultsClickedNotify;

        /// <summary>
        /// Relays the factory-defaults click with no data; the control neither confirms nor resets
        /// anything itself.
        /// </summary>
        private void FactoryDefaultsClicked(Object sender, RoutedEventArgs e)
        {
            if (FactoryDefaultsClickedNotify != null)
            {
                FactoryDefaultsClickedNotify();
            }
        }
        #endregion

        #region Reboot Device Button
        public delegate void RebootDeviceClickedNotifyHandler();
        public event RebootDeviceClickedNotifyHandler RebootDeviceClickedNotify;

        /// <summary>
        /// Relays the reboot click the same way, leaving the reboot itself to the subscriber.
        /// </summary>
        private void RebootDeviceClicked(Object sender, RoutedEventArgs e)
        {
            if (RebootDeviceClickedNotify != null)
            {
                RebootDeviceClickedNotify();
            }
        }
        #endregion

        #endregion

    }
}
