using System.Windows.Controls;
using System.Windows;

namespace Configurator2013
{
    public partial class PCSerialPortsTabControl : UserControl
    {
        /// <summary>
        /// Each port has its own delegate and event, so a subscriber knows which port changed
        /// without inspecting the sender.
        /// </summary>
        public delegate void SerialPort1BaudRateChangedNotifyHandler(string baudRate);
        public delegate void SerialPort2BaudRateChangedNotifyHandler(string baudRate);
        public delegate void SerialPort3BaudRateChangedNotifyHandler(string baudRate);

        /// <summary>
        /// The rate travels as text, for example "115200", not as a number.
        /// </summary>
        public event SerialPort1BaudRateChangedNotifyHandler SerialPort1BaudRateChangedNotify;
        public event SerialPort2BaudRateChangedNotifyHandler SerialPort2BaudRateChangedNotify;
        public event SerialPort3BaudRateChangedNotifyHandler SerialPort3BaudRateChangedNotify;

        public PCSerialPortsTabControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// I did not see a way in VS to get the SelectedValue for the Combo Box so I created this event that gets called
        /// when the currently selected combo box item is changed.
        /// </summary>
        private void SerialPort1BaudRateChanged(object sender, SelectionChangedEventArgs e)
        {
            // "X" is what subscribers receive when SelectedIndex matches no branch, such as -1
            // when the selection is cleared; handlers must accept it as a non-numeric value.
            var text = "X";

            // Each index must follow the item order in the XAML for port 1, which lists eleven
            // rates up to 500000; inserting or reordering an item there shifts every rate sent
            // after it.
            if (SerialPort1BaudRateComboBox.SelectedIndex == 0)
                text = "9600";
            else if (SerialPort1BaudRateComboBox.SelectedIndex == 1)
                text = "19200";
            else if (SerialPort1BaudRateComboBox.SelectedIndex == 2)
                text = "38400";
            else if (SerialPort1BaudRateComboBox.SelectedIndex == 3)
                text = "57600";
            else if (SerialPort1BaudRateComboBox.SelectedIndex == 4)
                text = "115200";
            else if (SerialPort1BaudRateComboBox.SelectedIndex == 5)
                text = "125000";
            else if (SerialPort1BaudRateComboBox.SelectedIndex == 6)
                text = "181818";
            else if (SerialPort1BaudRateComboBox.SelectedIndex == 7)
                text = "200000";
            else if (SerialPort1BaudRateComboBox.SelectedIndex == 8)
                text = "250000";
            else if (SerialPort1BaudRateComboBox.SelectedIndex == 9)
                text = "400000";
            else if (SerialPort1BaudRateComboBox.SelectedIndex == 10)
                text = "500000";
            

            // call the event handler
            if(SerialPort1BaudRateChangedNotify != null)
                SerialPort1BaudRateChangedNotify(text);   
        }

        /// <summary>
        /// I did not see a way in VS to get the SelectedValue for the Combo Box so I created this event that gets called
        /// when the currently selected combo box item is changed.
        /// </summary>
        private void SerialPort2BaudRateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Port 2 offers only five rates, so any index above 4 also produces "X".
            var text = "X";

            // Indexes 0 to 4 map to the five ComboBoxItems of port 2 in XAML order.
            if (SerialPort2BaudRateComboBox.SelectedIndex == 0)
                text = "9600";
            else if (SerialPort2BaudRateComboBox.SelectedIndex == 1)
                text = "19200";
            else if (SerialPort2BaudRateComboBox.SelectedIndex == 2)
                text = "38400";
            else if (SerialPort2BaudRateComboBox.SelectedIndex == 3)
                text = "57600";
            else if (SerialPort2BaudRateComboBox.SelectedIndex == 4)
                text = "115200";

            // call the event handler
            if (SerialPort2BaudRateChangedNotify != null)
                SerialPort2BaudRateChangedNotify(text);
        }

        /// <summary>
        /// I did not see a way in VS to get the SelectedValue for the Combo Box so I created this event that gets called
        /// when the currently selected combo box item is changed.
        /// </summary>
        private void SerialPort3BaudRateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Port 3 has the same five rates as port 2, so any index above 4 or below 0 yields
            // "X".
            var text = "X";

            if (SerialPort3BaudRateComboBox.SelectedIndex == 0)
                text = "9600";
            else if (SerialPort3BaudRateComboBox.SelectedIndex == 1)
                text = "19200";
            else if (SerialPort3BaudRateComboBox.SelectedIndex == 2)
                text = "38400";
            else if (SerialPort3BaudRateComboBox.SelectedIndex == 3)
                text = "57600";
            else if (SerialPort3BaudRateComboBox.SelectedIndex == 4)
                text = "115200";

            // call the event handler
            if (SerialPort3BaudRateChangedNotify != null)
                SerialPort3BaudRateChangedNotify(text);
        }
    }
}
