/*
 * A WPF tab control for network settings that turns its control events into its own public events
 * for a subscribing owner. Each private handler is attached to a control in the XAML; it checks
 * for subscribers and raises the matching event. The field handlers pass no arguments, and the
 * baud-rate handler passes the chosen rate as a string. The owner also calls ClearAllRedChanges to
 * stop the per-field "changed" storyboards held in the control's resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace Configurator2013
{
    /// <summary>
    /// Interaction logic for ProIOHardwareNetworkTabControl.xaml
    /// </summary>
    public partial class ProIOHardwareNetworkTabControl : UserControl
    {
        public ProIOHardwareNetworkTabControl()
        {
            // This must run before any handler fires or ClearAllRedChanges is called, because it
            // builds the named controls and resources they use.
            InitializeComponent();
        }

        #region IP Address Box LostFocus
        public delegate void IPAddressLostFocusNotifyHandler();
        public event IPAddressLostFocusNotifyHandler IPAddressLostFocusNotify;
        private void IPAddressLostFocus(object sender, RoutedEventArgs e)
        {
            // Raising an event with no subscribers would throw a NullReferenceException, so every
            // handler here checks first; the subscriber works out what changed.
            if (IPAddressLostFocusNotify != null)
            {
                IPAddressLostFocusNotify();
            }
        }
        #endregion

        #region Subnet Box LostFocus
        public delegate void SubnetMaskLostFocusNotifyHandler();
        public event SubnetMaskLostFocusNotifyHandler SubnetMaskLostFocusNotify;
        private void SubnetMaskLostFocus(object sender, RoutedEventArgs e)
        {
            if (SubnetMaskLostFocusNotify != null)
            {
                SubnetMaskLostFocusNotify();
            }
        }
        #endregion

        #region Port1Box LostFocus
        public delegate void Port1LostFocusNotifyHandler();
        public event Port1LostFocusNotifyHandler Port1LostFocusNotify;
        private void Port1LostFocus(object sender, RoutedEventArgs e)
        {
            if (Port1LostFocusNotify != null)
            {
                Port1LostFocusNotify();
            }
        }
        #endregion

        #region Port2Box LostFocus
        public delegate void Port2LostFocusNotifyHandler();
        public event Port2LostFocusNotifyHandler Port2LostFocusNotify;
        private void Port2LostFocus(object sender, RoutedEventArgs e)
        {
            if (Port2LostFocusNotify != null)
            {
                Port2LostFocusNotify();
            }
        }
        #endregion

        #region Port3Box LostFocus
        public delegate void Port3LostFocusNotifyHandler();
        public event Port3LostFocusNotifyHandler Port3LostFocusNotify;
        private void Port3LostFocus(object sender, RoutedEventArgs e)
        {
            if (Port3LostFocusNotify != null)
            {
                Port3LostFocusNotify();
            }
        }
        #endregion

        #region SubDeviceIDBox LostFocus
        public delegate void SubDeviceIDLostFocusNotifyHandler();
        public event SubDeviceIDLostFocusNotifyHandler SubDeviceIDLostFocusNotify;
        private void SubDeviceIDLostFocus(object sender, RoutedEventArgs e)
        {
            if (SubDeviceIDLostFocusNotify != null)
            {
                SubDeviceIDLostFocusNotify();
            }
        }
        #endregion

        #region DaisyChain ComboBox Changed
        /// <summary>
        /// Subscribers get the rate as a decimal string such as "115200", not as the selected
        /// index.
        /// </summary>
        public delegate void DaisyChainBaudRateChangedNotifyHandler(string baudRate);
        public event DaisyChainBaudRateChangedNotifyHandler DaisyChainBaudRateChangedNotify;
        private void DaisyChainBaudRateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every branch of the chain below assigns bRate, so this placeholder is never passed
            // on.
            string bRate = "X";
            
            // The index order must match the order of the ComboBox items, for example index 4
            // gives "115200". Any other index, including -1 when nothing is selected, falls back
            // to "9600".
            if (DaisyChainBaudRateComboBox.SelectedIndex == 0)
                bRate = "9600";
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 1)
                bRate = "19200";
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 2)
                bRate = "38400";
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 3)
                bRate = "57600";
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 4)
                bRate = "115200";
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 5)
                bRate = "125000";
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 6)
                bRate = "181818";
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 7)
                bRate = "200000";
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 8)
                bRate = "250000";
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 9)
                bRate = "400000";
            else if (DaisyChainBaudRateComboBox.SelectedIndex == 10)
                bRate = "500000";
            else
                bRate = "9600";

            // The event fires on every selection change, including a change made from code, so
            // subscribers may get a rate equal to the current one.
            if (DaisyChainBaudRateChangedNotify != null)
            {
                DaisyChainBaudRateChangedNotify(bRate);
            }
        }
        #endregion
        
        #region Firmware Update Button Clicked
        public delegate void FirmwareUpdateClickedNotifyHandler();
        public event FirmwareUpdateClickedNotifyHandler FirmwareUpdateClickedNotify;
        /// <summary>
        /// Only signals the click; what happens next is left entirely to the subscriber.
        /// </summary>
        private void FirmwareUpdateClicked(object sender, RoutedEventArgs e)
        {
            if (FirmwareUpdateClickedNotify != null)
            {
                FirmwareUpdateClickedNotify();
            }
        }
        #endregion       
        
        #region ClearAllRedChanges
        /// <summary>
        /// This is called on the owner's demand and stops the six "changed" storyboards, one for
        /// each field that has a lost-focus event. Stop(this) acts on the storyboard instance
        /// started with this control as its containing object, so the animated properties return to
        /// their base values.
        /// </summary>
        public void ClearAllRedChanges()
        {
            // The indexer returns null for a missing key, so a missing storyboard would throw on
            // Stop rather than on the cast; each key below must be defined in the XAML resources.
            Storyboard IPAddressSB = (Storyboard)this.Resources["IPAddressChangedSB"];
            IPAddressSB.Stop(this);
            
            Storyboard SubnetMaskSB = (Storyboard)this.Resources["SubnetMaskChangedSB"];
            SubnetMaskSB.Stop(this);

            Storyboard Port1SB = (Storyboard)this.Resources["Port1ChangedSB"];
            Port1SB.Stop(this);

            Storyboard Port2SB = (Storyboard)this.Resources["Port2ChangedSB"];
            Port2SB.Stop(this);

            Storyboard Port3SB = (Storyboard)this.Resources["Port3ChangedSB"];
            Port3SB.Stop(this);

            Storyboard SubDeviceIDSB = (Storyboard)this.Resources["SubDeviceIDChangedSB"];
            SubDeviceIDSB.Stop(this);
        }
        #endregion

        #region Factory Defaults Button
        public delegate void FactoryDefaultsClickedNotifyHandler();
        public event FactoryDefaultsClickedNotifyHandler FactoryDefaultsClickedNotify;
        /// <summary>
        /// The factory-defaults request is passed on as-is; any confirmation or device action is up
        /// to the subscriber.
        /// </summary>
        private void FactoryDefaultsClicked(object sender, RoutedEventArgs e)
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
        /// Same pattern as the other buttons: no arguments and no local state change, only
        /// notification.
        /// </summary>
        private void RebootDeviceClicked(object sender, RoutedEventArgs e)
        {
            if (RebootDeviceClickedNotify != null)
            {
                RebootDeviceClickedNotify();
            }
        }
        #endregion
    }
}
