/*
 * Turns the baud rates picked in six combo boxes into baud-rate strings and hands each one to the
 * subscribers of that port's event. Each selection-changed handler reads its own combo box's
 * SelectedIndex and maps it to a string through a fixed table. It then raises only the event for
 * the same port. Port 1 offers eleven rates up to 500000, while ports 2 to 6 offer five, up to
 * 115200. The handlers share no state, and the control stores none of the chosen rates itself.
 */
#pragma warning disable CS1591

namespace Configurator2013
{
    using Microsoft.Win32;
    using System.CodeDom.Compiler;
    using System.Management;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using System.Windows.Markup;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls.Primitives;
    using System.Xml.Serialization;

    using Timer = System.Timers.Timer;

    /// <summary>
    /// Interaction logic for PCLTCSerialPortsTabControl.xaml
    /// </summary>
    public partial class PCLTCSerialPortsTabControl : System.Windows.Controls.UserControl
    {
        /** baudrate1 callback delegate */
        public delegate void SerialPort1BaudRateChangedNotifyHandler(string baudRate);
        /** attach event handlers */
        public event SerialPort1BaudRateChangedNotifyHandler SerialPort1BaudRateChangedNotify;

        /** baudrate2 callback delegate */
        public delegate void SerialPort2BaudRateChangedNotifyHandler(string baudRate);
        /** attach event handlers */
        public event SerialPort2BaudRateChangedNotifyHandler SerialPort2BaudRateChangedNotify;

        /** baudrate3 callback delegate */
        public delegate void SerialPort3BaudRateChangedNotifyHandler(string baudRate);
        /** attach event handlers */
        public event SerialPort3BaudRateChangedNotifyHandler SerialPort3BaudRateChangedNotify;

        /** baudrate4 callback delegate event handler */
        public delegate void SerialPort4BaudRateChangedNotifyHandler(string baudRate);
        /// <summary>
        /// Raised by SerialPort4BaudRateChanged with the mapped rate, or "X" when the index has no
        /// mapping.
        /// </summary>
        public event SerialPort4BaudRateChangedNotifyHandler SerialPort4BaudRateChangedNotify;

        /** baudrate5 callback delegate event handler */
        public delegate void SerialPort5BaudRateChangedNotifyHandler(string baudRate);
        /// <summary>
        /// Raised by SerialPort5BaudRateChanged with the mapped rate, or "X" when the index has no
        /// mapping.
        /// </summary>
        public event SerialPort5BaudRateChangedNotifyHandler SerialPort5BaudRateChangedNotify;

        /** baudrate6 callback delegate */
        public delegate void SerialPort6BaudRateChangedNotifyHandler(string baudRate);
        /** attach event handlers */
        public event SerialPort6BaudRateChangedNotifyHandler SerialPort6BaudRateChangedNotify;

        public PCLTCSerialPortsTabControl()
        {
            // Builds the control from its XAML, which creates the named combo boxes that the
            // handlers below read.
            this.InitializeComponent();
        }
        /** The user changed the baudrate for serial port 1 */
        private void SerialPort1BaudRateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Subscribers get "X" when the index matches no case, for example SelectedIndex -1
            // when nothing is selected.
            string baudRate = "X";
            // The mapping goes by position, not by item text, so the combo box items must stay in
            // this order; for example, index 4 gives "115200".
            switch (SerialPort1BaudRateComboBox.SelectedIndex)
            {
                case 0: baudRate = "9600"; break;
                case 1: baudRate = "19200"; break;
                case 2: baudRate = "38400"; break;
                case 3: baudRate = "57600"; break;
                case 4: baudRate = "115200"; break;
                case 5: baudRate = "125000"; break;
                case 6: baudRate = "181818"; break;
                case 7: baudRate = "200000"; break;
                case 8: baudRate = "250000"; break;
                case 9: baudRate = "400000"; break;
                // Index 10 is the last one mapped for port 1, so an eleventh or later item would
                // send "X".
                case 10: baudRate = "500000"; break;
            }
            // When no one has subscribed, raising is skipped and the change goes nowhere beyond
            // the combo box.
            if (SerialPort1BaudRateChangedNotify != null)
                SerialPort1BaudRateChangedNotify(baudRate);
        }

        /** The user changed the baudrate for serial port 2 */
        private void SerialPort2BaudRateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Port 2 maps only indexes 0 to 4, so index 5 gives "X" here, while port 1 gives
            // "125000" for it.
            string baudRate = "X";
            switch (SerialPort2BaudRateComboBox.SelectedIndex)
            {
                case 0: baudRate = "9600"; break;
                case 1: baudRate = "19200"; break;
                case 2: baudRate = "38400"; break;
                case 3: baudRate = "57600"; break;
                case 4: baudRate = "115200"; break;
            }
            // Raises only port 2's event; each port has its own subscribers.
            if (SerialPort2BaudRateChangedNotify != null)
                SerialPort2BaudRateChangedNotify(baudRate);
        }

        /** The user changed the baudrate for serial port 3 */
        private void SerialPort3BaudRateChanged(object sender, SelectionChangedEventArgs e)
        {
            string baudRate = "X";
            switch (SerialPort3BaudRateComboBox.SelectedIndex)
            {
                case 0: baudRate = "9600"; break;
                case 1: baudRate = "19200"; break;
                case 2: baudRate = "38400"; break;
                case 3: baudRate = "57600"; break;
                case 4: baudRate = "115200"; break;
            }
            if (SerialPort3BaudRateChangedNotify != null)
                SerialPort3BaudRateChangedNotify(baudRate);
        }

        /// <summary>
        /// Uses the same five-entry table as ports 2, 3, 5 and 6; if a rate is added, all five
        /// tables must change together to keep the ports alike.
        /// </summary>
        private void SerialPort4BaudRateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stays "X" for any index outside 0 to 4.
            string baudRate = "X";
            switch (SerialPort4BaudRateComboBox.SelectedIndex)
            {
                case 0: baudRate = "9600"; break;
                case 1: baudRate = "19200"; break;
                case 2: baudRate = "38400"; break;
                case 3: baudRate = "57600"; break;
                case 4: baudRate = "115200"; break;
            }
            // A subscriber on port 4 learns nothing about changes on the other ports.
            if (SerialPort4BaudRateChangedNotify != null)
                SerialPort4BaudRateChangedNotify(baudRate);
        }

        /// <summary>
        /// Reports port 5's choice through the same five-entry mapping.
        /// </summary>
        private void SerialPort5BaudRateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stays "X" for any index outside 0 to 4.
            string baudRate = "X";
            switch (SerialPort5BaudRateComboBox.SelectedIndex)
            {
                case 0: baudRate = "9600"; break;
                case 1: baudRate = "19200"; break;
                case 2: baudRate = "38400"; break;
                case 3: baudRate = "57600"; break;
                case 4: baudRate = "115200"; break;
            }
            if (SerialPort5BaudRateChangedNotify != null)
                SerialPort5BaudRateChangedNotify(baudRate);
        }

        /// <summary>
        /// Reports port 6's choice through the same five-entry mapping.
        /// </summary>
        private void SerialPort6BaudRateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stays "X" for any index outside 0 to 4.
            string baudRate = "X";
            switch (SerialPort6BaudRateComboBox.SelectedIndex)
            {
                case 0: baudRate = "9600"; break;
                case 1: baudRate = "19200"; break;
                case 2: baudRate = "38400"; break;
                case 3: baudRate = "57600"; break;
                case 4: baudRate = "115200"; break;
            }
            // Skipped when no handler has been attached to port 6.
            if (SerialPort6BaudRateChangedNotify != null)
                SerialPort6BaudRateChangedNotify(baudRate);
        }
    }
}
