/*
 * Shows and edits the settings of one GalnolorProIOGeneric device and gives a console for sending
 * it raw text. The constructor hooks the device's events and the tab controls' notifications, and
 * closing the window unhooks them again. Field handlers check each edit against the device's
 * current value and keep at most one pending command string per setting in deviceValueChangeQueue.
 * SaveChangesClicked sends every queued command, copies the field values into the device object,
 * then redraws the fields, which empties the queue. A device value change also redraws the fields
 * and drops any unsaved edits.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxmeRio;


namespace Configurator2013
{
	/// <summary>
	/// Interaction logic for ProIOGenericWindow.xaml
	/// </summary>
	public partial class ProIOGenericWindow : Window
	{
		/// <summary>
		/// Builds only the UI: no device is attached, so myProIO stays null and no device or tab
		/// events are hooked.
		/// </summary>
		public ProIOGenericWindow()
		{
			this.InitializeComponent();
		}

        /// <summary>
        /// Takes the device this window edits and subscribes to it and to both tab controls; each
        /// subscription here has a matching unsubscribe in DeviceWindowClosing, and the two lists
        /// must stay in step or the device keeps calling into a closed window.
        /// </summary>
        public ProIOGenericWindow(GalnolorProIOGeneric aProIO)
        {
            this.InitializeComponent();
			this.myProIO = aProIO;

            // A serial device is titled by its port name and cannot start a firmware update from
            // this window; any other device is titled by its IP address.
            if (myProIO.IsSerial == true)
            {
                this.Title = myProIO.DeviceSerialPort.PortName;
                ProIOHardwareNetworkTabControl.FirmwareUpdateButton.IsEnabled = false;
            }
            else
            {
                this.Title = myProIO.DeviceIPAddress;
            }

            this.myProIO.NewMessageReceived += DisplayReceivedMessage;
            this.myProIO.DeviceValueChanged += UpdateDisplayedValues;

            ProIOHardwareNetworkTabControl.IPAddressLostFocusNotify += IPAddressLostFocus;
            ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotify += SubnetMaskLostFocus;
            ProIOHardwareNetworkTabControl.Port1LostFocusNotify += Port1LostFocus;
            ProIOHardwareNetworkTabControl.Port2LostFocusNotify += Port2LostFocus;
            ProIOHardwareNetworkTabControl.Port3LostFocusNotify += Port3LostFocus;

            ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotify += DaisyChainBaudRateChanged;

            ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotify += FirmwareUpdateClicked;

            ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotify += SubDeviceIDLostFocus;

            ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotify += FactoryDefaultsClicked;
            ProIOHardwareNetworkTabControl.RebootDeviceClickedNotify += RebootDeviceClicked;

            PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify += SerialPort1BaudRateChanged;
            PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify += SerialPort2BaudRateChanged;
            PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify += SerialPort3BaudRateChanged;

            // Lets the device close this window through its CloseAllWindows event.
            myProIO.CloseAllWindows += CloseThisWindow;
        }

        /// <summary>
        /// Pending device commands, keyed by setting name such as "IPAddress" or "PortOne", with
        /// the full command string as value; a repeat edit overwrites its key, so only the latest
        /// edit per setting is sent on save.
        /// </summary>
        Dictionary<string, string> deviceValueChangeQueue = new Dictionary<string, string>();

        /// <summary>
        /// The device being edited; it is set only by the parameterised constructor.
        /// </summary>
        GalnolorProIOGeneric myProIO;

        /// <summary>
        /// Fills the fields from the device, clears the red change marks, and sets the console to a
        /// single space.
        /// </summary>
        private void DeviceWindowLoaded(object sender, RoutedEventArgs e)
        {
            this.UpdateDisplayedValues();
            this.ClearAllRedChanges();
            this.ConsoleLogBox.Text = " ";
        }

        /// <summary>
        /// Clears the device's DeviceWindowOpen flag, then removes every handler the constructor
        /// attached.
        /// </summary>
        private void DeviceWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.myProIO.DeviceWindowOpen = false;

            this.myProIO.NewMessageReceived -= DisplayReceivedMessage;
            this.myProIO.DeviceValueChanged -= UpdateDisplayedValues;
            this.myProIO.CloseAllWindows -= CloseThisWindow;

            ProIOHardwareNetworkTabControl.IPAddressLostFocusNotify -= IPAddressLostFocus;
            ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotify -= SubnetMaskLostFocus;
            ProIOHardwareNetworkTabControl.Port1LostFocusNotify -= Port1LostFocus;
            ProIOHardwareNetworkTabControl.Port2LostFocusNotify -= Port2LostFocus;
            ProIOHardwareNetworkTabControl.Port3LostFocusNotify -= Port3LostFocus;

            ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotify -= DaisyChainBaudRateChanged;

            ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotify -= FirmwareUpdateClicked;

            ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotify -= SubDeviceIDLostFocus;

            ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotify -= FactoryDefaultsClicked;
            ProIOHardwareNetworkTabControl.RebootDeviceClickedNotify -= RebootDeviceClicked;

            PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify -= SerialPort1BaudRateChanged;
            PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify -= SerialPort2BaudRateChanged;
            PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify -= SerialPort3BaudRateChanged;
        }

        public void CloseThisWindow()
        {
            this.Close();
        }

		/// <summary>
		/// Copies the device's current properties into the text boxes and combo boxes, so every
		/// field matches the device again. The queue is then cleared because nothing differs any
		/// more; since DeviceValueChanged also calls this method, an update from the device
		/// discards unsaved edits.
		/// </summary>
		public void UpdateDisplayedValues()
		{
            ProIOHardwareNetworkTabControl.IPAddressTextBox.Text = myProIO.DeviceIPAddress;
			ProIOHardwareNetworkTabControl.Port1TextBox.Text = myProIO.DevicePort1;
			ProIOHardwareNetworkTabControl.Port2TextBox.Text = myProIO.DevicePort2;
            ProIOHardwareNetworkTabControl.Port3TextBox.Text = myProIO.DevicePort3;
			ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text = myProIO.DeviceSubnetMask;
			ProIOHardwareNetworkTabControl.HardwareVersionTextBlock.Text = myProIO.DeviceHardwareVersion;
			ProIOHardwareNetworkTabControl.SoftwareVersionTextBlock.Text = myProIO.DeviceSoftwareVersion;

            ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = myProIO.SubDeviceID;

            PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex = myProIO.SerialPort1BaudRateIndex;
            PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex = myProIO.SerialPort2BaudRateIndex;
            PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex = myProIO.SerialPort3BaudRateIndex;
            
            deviceValueChangeQueue.Clear();
		}
		
		/// <summary>
		/// Appends device text as received, adding no newline of its own.
		/// </summary>
		public void DisplayReceivedMessage(string aMessage)
		{
			this.ConsoleLogBox.Text += aMessage;
		}
		
		/// <summary>
		/// Only the Return key sends; the sent text is echoed to the log with a "&gt;" prefix and
		/// the input box is emptied for the next line.
		/// </summary>
		private void ConsoleMessageEnterPressed(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
                this.myProIO.SendMessage(this.ConsoleMessageBox.Text);
				this.ConsoleLogBox.Text += "\n" + ">" + this.ConsoleMessageBox.Text + "\n";

				this.ConsoleMessageBox.Text = "";
			}
		}

		/// <summary>
		/// Same send, echo and clear as pressing Return in the message box.
		/// </summary>
		private void SendConsoleMessageClicked(object sender, RoutedEventArgs e)
		{
			this.myProIO.SendMessage(this.ConsoleMessageBox.Text);
			this.ConsoleLogBox.Text += "\n" + ">" + this.ConsoleMessageBox.Text + "\n";

			this.ConsoleMessageBox.Text = "";
		}

        /// <summary>
        /// Empties the log and also clears the red change marks on the network tab, though the
        /// pending queue is left as it is.
        /// </summary>
        private void ClearLogClicked(object sender, RoutedEventArgs e)
		{
			this.ConsoleLogBox.Text = "";

            ClearAllRedChanges();
		}
		
		/// <summary>
		/// Sends the fixed query string "!?#"; any reply arrives through NewMessageReceived and is
		/// shown by DisplayReceivedMessage.
		/// </summary>
		private void InfoButtonClicked(object sender, RoutedEventArgs e)
		{
            this.myProIO.SendMessage("!?#");
		}
		
		/// <summary>
		/// Scrolls to the last line on every text change, so new output stays in view.
		/// </summary>
		private void KeepConsoleLogScrolledToBottom(object sender, TextChangedEventArgs e)
		{
			this.ConsoleLogBox.ScrollToLine(this.ConsoleLogBox.LineCount - 1);
		}

        /// <summary>
        /// Sends every queued command first and echoes each one to the log. The field values are
        /// then written into the device object and UpdateDisplayedValues reads them back and
        /// empties the queue. For example, Port 1 edited to 5000 sends "!spo15000#" and then sets
        /// DevicePort1 to "5000". With an empty queue nothing is sent, but the fields are still
        /// copied.
        /// </summary>
        private void SaveChangesClicked(object sender, RoutedEventArgs e)
        {
            foreach (KeyValuePair<string, string> MyPair in deviceValueChangeQueue)
            {
                this.myProIO.SendMessage(MyPair.Value);
                this.ConsoleLogBox.Text += "\n" + ">" + MyPair.Value;
            }

            // These assignments run whatever the queue held, so the device object takes the field
            // text even for settings that had no queued command.
            this.myProIO.DeviceIPAddress = ProIOHardwareNetworkTabControl.IPAddressTextBox.Text;
            this.myProIO.DeviceSubnetMask = ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text;
            this.myProIO.DevicePort1 = ProIOHardwareNetworkTabControl.Port1TextBox.Text;
            this.myProIO.DevicePort2 = ProIOHardwareNetworkTabControl.Port2TextBox.Text;
            this.myProIO.DevicePort3 = ProIOHardwareNetworkTabControl.Port3TextBox.Text;
            this.myProIO.SubDeviceID = ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text;

            this.myProIO.SerialPort1BaudRateIndex = PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex;
            this.myProIO.SerialPort2BaudRateIndex = PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex;
            this.myProIO.SerialPort3BaudRateIndex = PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex;

            ConsoleLogBox.Text += "\n";

            // The redraw must follow the property copy, because it clears the queue and resets the
            // fields from the device object.
            this.UpdateDisplayedValues();
            this.ClearAllRedChanges();
        }

        /// <summary>
        /// Forwards to the network tab control, which owns the red change marks.
        /// </summary>
        private void ClearAllRedChanges()
        {
            ProIOHardwareNetworkTabControl.ClearAllRedChanges();
        }

        /// <summary>
        /// Replaces the whole log text instead of appending to it, so only the latest line is
        /// shown.
        /// </summary>
        public void FirmwareUpdateReadLine(string aMessage)
        {
            this.ConsoleLogBox.Text = aMessage;
        }

        /// <summary>
        /// Opens a file picker starting at c:\ and, only when the user confirms, passes the dialog
        /// itself to the device to start the update.
        /// </summary>
        public void UpdateFirmware()
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.InitialDirectory = "c:\\";
            bool? result = dialog.ShowDialog();

            if (result == true)
            {
                myProIO.InitiateFirmwareUpdate(dialog);
            }
        }

        private void IPAddressLostFocus()
        {
            try
            {
                if (ProIOHardwareNetworkTabControl.IPAddressTextBox.Text != myProIO.DeviceIPAddress)
                {
                    if (myProIO.IsIPv4(ProIOHardwareNetworkTabControl.IPAddressTextBox.Text))
                    {
                        if (deviceValueChangeQueue.ContainsKey("IPAddress"))
                        {
                            deviceValueChangeQueue["IPAddress"] = "!sip" + ProIOHardwareNetworkTabControl.IPAddressTextBox.Text + "#";
                        }
                        else
                        {
                            deviceValueChangeQueue.Add("IPAddress", "!sip" + ProIOHardwareNetworkTabControl.IPAddressTextBox.Text + "#");
                        }
                    }
                    else
                    {
                        ProIOHardwareNetworkTabControl.IPAddressTextBox.Text = myProIO.DeviceIPAddress;

                        if (deviceValueChangeQueue.ContainsKey("IPAddress"))
                        {
                            deviceValueChangeQueue.Remove("IPAddress");
                        }
                    }
                }
                else if (deviceValueChangeQueue.ContainsKey("IPAddress"))
                {
                    deviceValueChangeQueue.Remove("IPAddress");
                }
            }
            catch { }
        }

        /// <summary>
        /// Follows the same three cases as the IP address with the "!ssm" command, and also echoes
        /// each queued command, or "cleared" on removal, to the console log.
        /// </summary>
        private void SubnetMaskLostFocus()
        {
            try
            {
                if (ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text != myProIO.DeviceSubnetMask)
                {
                    if (myProIO.IsIPv4(ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text))
                    {
                        if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                        {
                            deviceValueChangeQueue["SubnetMask"] = "!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#";
                            ConsoleLogBox.Text += "\n" + ">" + "!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#";
                        }
                        else
                        {
                            deviceValueChangeQueue.Add("SubnetMask", "!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#");
                            ConsoleLogBox.Text += "\n" + ">" + "!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#";
                        }
                    }
                    else
                    {
                        ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text = myProIO.DeviceSubnetMask;

                        if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                        {
                            deviceValueChangeQueue.Remove("SubnetMask");
                            ConsoleLogBox.Text += "\n" + ">" + "cleared";
                        }
                    }
                } 
                else if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                {
                    deviceValueChangeQueue.Remove("SubnetMask");
                    ConsoleLogBox.Text += "\n" + ">" + "cleared";
                }
            }
            catch { }
        }

        /// <summary>
        /// Non-numeric text reverts to the device value. A number is clamped to 0 to 65534 by
        /// rewriting the box, so 70000 becomes "65534" and queues "!spo165534#". The final check
        /// compares strings, not numbers, so "080" against a device value of "80" counts as a
        /// change and is queued as typed.
        /// </summary>
        private void Port1LostFocus()
        {
            int intTemp = 0;

            if (int.TryParse(ProIOHardwareNetworkTabControl.Port1TextBox.Text, out intTemp))
            {
                if (intTemp > 65534)
                {
                    ProIOHardwareNetworkTabControl.Port1TextBox.Text = "65534";
                }
                else if (intTemp < 0)
                {
                    ProIOHardwareNetworkTabControl.Port1TextBox.Text = "0";
                }
            }
            else
            {
                ProIOHardwareNetworkTabControl.Port1TextBox.Text = myProIO.DevicePort1;
            }

            // Dictionary.Remove on a missing key just returns false, so the else branch needs no
            // ContainsKey check.
            if (ProIOHardwareNetworkTabControl.Port1TextBox.Text != myProIO.DevicePort1)
            {
                if (deviceValueChangeQueue.ContainsKey("PortOne"))
                {
                    deviceValueChangeQueue["PortOne"] = "!spo1" + ProIOHardwareNetworkTabControl.Port1TextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("PortOne", "!spo1" + ProIOHardwareNetworkTabControl.Port1TextBox.Text + "#");
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortOne");
            }

        }

        /// <summary>
        /// Same parse, clamp, revert and compare rules as Port1LostFocus, using the "PortTwo" key
        /// and the "!spo2" command.
        /// </summary>
        private void Port2LostFocus()
        {
            int intTemp = 0;

            if (int.TryParse(ProIOHardwareNetworkTabControl.Port2TextBox.Text, out intTemp))
            {
                if (intTemp > 65534)
                {
                    ProIOHardwareNetworkTabControl.Port2TextBox.Text = "65534";
                }
                else if (intTemp < 0)
                {
                    ProIOHardwareNetworkTabControl.Port2TextBox.Text = "0";
                }
            }
            else
            {
                ProIOHardwareNetworkTabControl.Port2TextBox.Text = myProIO.DevicePort2;
            }

            if (ProIOHardwareNetworkTabControl.Port2TextBox.Text != myProIO.DevicePort2)
            {
                if (deviceValueChangeQueue.ContainsKey("PortTwo"))
                {
                    deviceValueChangeQueue["PortTwo"] = "!spo2" + ProIOHardwareNetworkTabControl.Port2TextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("PortTwo", "!spo2" + ProIOHardwareNetworkTabControl.Port2TextBox.Text + "#");
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortTwo");
            }
        }

        /// <summary>
        /// Same parse, clamp, revert and compare rules as Port1LostFocus, using the "PortThree" key
        /// and the "!spo3" command.
        /// </summary>
        private void Port3LostFocus()
        {
            int intTemp = 0;

            if (int.TryParse(ProIOHardwareNetworkTabControl.Port3TextBox.Text, out intTemp))
            {
                if (intTemp > 65534)
                {
                    ProIOHardwareNetworkTabControl.Port3TextBox.Text = "65534";
                }
                else if (intTemp < 0)
                {
                    ProIOHardwareNetworkTabControl.Port3TextBox.Text = "0";
                }
            }
            else
            {
                ProIOHardwareNetworkTabControl.Port3TextBox.Text = myProIO.DevicePort3;
            }

            if (ProIOHardwareNetworkTabControl.Port3TextBox.Text != myProIO.DevicePort3)
            {
                if (deviceValueChangeQueue.ContainsKey("PortThree"))
                {
                    deviceValueChangeQueue["PortThree"] = "!spo3" + ProIOHardwareNetworkTabControl.Port3TextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("PortThree", "!spo3" + ProIOHardwareNetworkTabControl.Port3TextBox.Text + "#");
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortThree");
            }
        }

        /// <summary>
        /// Same pattern as the port handlers but clamped to 0 to 127; for example "200" becomes
        /// "127", and if that differs from SubDeviceID, "!ssi127#" is queued.
        /// </summary>
        private void SubDeviceIDLostFocus()
        {
            int intTemp = 0;

            if (int.TryParse(ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text, out intTemp))
            {
                if (intTemp > 127)
                {
                    ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = "127";
                }
                else if (intTemp < 0)
                {
                    ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = "0";
                }
            }
            else
            {
                ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = myProIO.SubDeviceID;
            }

            if (ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text != myProIO.SubDeviceID)
            {
                if (deviceValueChangeQueue.ContainsKey("SubDeviceID"))
                {
                    deviceValueChangeQueue["SubDeviceID"] = "!ssi" + ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("SubDeviceID", "!ssi" + ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text + "#");
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("SubDeviceID");
            }
        }

        /// <summary>
        /// Unlike the text fields, this never compares against the device, so any notification
        /// queues "!sdb1:" + rate + "#", even a change back to the current rate. The log shows
        /// "Added" for a new entry and "Changed" for an overwrite.
        /// </summary>
        private void DaisyChainBaudRateChanged(string newBaudRate)
        {
            if (deviceValueChangeQueue.ContainsKey("DaisyChainBaudRate"))
            {
                deviceValueChangeQueue["DaisyChainBaudRate"] = "!sdb1:" + newBaudRate + "#";
                ConsoleLogBox.Text += "\n" + ">" + "Changed: !sdb1:" + newBaudRate + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("DaisyChainBaudRate", "!sdb1:" + newBaudRate + "#");
                ConsoleLogBox.Text += "\n" + ">" + "Added: !sdb1:" + newBaudRate + "#";
            }
        }

        /// <summary>
        /// First asks SelectFirmwareWindow, created with "ProIO", for a file. Only on a true result
        /// is its file dialog handed to a modal FirmwareUpdateWindow together with the device. A
        /// false or null result from that window is reported as canceled or failed.
        /// </summary>
        private void FirmwareUpdateClicked()
        {
            Configurator2013.SelectFirmwareWindow selectUpdateFirmwareWindow = new Configurator2013.SelectFirmwareWindow("ProIO");
            bool? selectResult = selectUpdateFirmwareWindow.ShowDialog();
            if (selectResult == true)
            {
                Microsoft.Win32.OpenFileDialog myFirmwareUpdateFileDialog = selectUpdateFirmwareWindow.firmwareUpdateFileDialog;
                
                FirmwareUpdateWindow firmwareUpdateWindow;
                firmwareUpdateWindow = new FirmwareUpdateWindow(myFirmwareUpdateFileDialog, myProIO);
                bool? firmwareUpdateResult = firmwareUpdateWindow.ShowDialog();

                if (firmwareUpdateResult == true)
                {
					MessageBox.Show("Firmware update complete!");
                }
                else
                {
					MessageBox.Show("Firmware update canceled or failed.");
                }
            }
        }

        /// <summary>
        /// Sends "!sfactory#" only after the user presses OK; this bypasses the pending queue and
        /// goes out at once.
        /// </summary>
        private void FactoryDefaultsClicked()
        {
            MessageBoxResult MsgBoxResult = MessageBox.Show("Restore Device to Factory Defaults?",
                                           "Restore Defaults?",
                                           MessageBoxButton.OKCancel);

            if (MsgBoxResult == MessageBoxResult.OK)
            {
                myProIO.SendMessage("!sfactory#");
            }
        }

        /// <summary>
        /// Sends "!sreboot#" immediately after confirmation; unsaved queued edits are neither sent
        /// nor cleared by this.
        /// </summary>
        private void RebootDeviceClicked()
        {
            MessageBoxResult MsgBoxResult = MessageBox.Show("Reboot Device?",
                                          "Reboot?",
                                          MessageBoxButton.OKCancel);

            if (MsgBoxResult == MessageBoxResult.OK)
            {
                myProIO.SendMessage("!sreboot#");
            }
        }

        /// <summary>
        /// Queues "!scc1=" + rate + ",8N1#" with no comparison against the device, logging "Added"
        /// or "Changed"; on save, the combo box index is also copied into SerialPort1BaudRateIndex.
        /// </summary>
        private void SerialPort1BaudRateChanged(string newBaudRate)
        {
            if (deviceValueChangeQueue.ContainsKey("SerialPort1BaudRate"))
            {
                deviceValueChangeQueue["SerialPort1BaudRate"] = "!scc1=" + newBaudRate + ",8N1#";
                ConsoleLogBox.Text += "\n" + ">" + "Changed: !scc1=" + newBaudRate + ",8N1#";
            }
            else
            {
                deviceValueChangeQueue.Add("SerialPort1BaudRate", "!scc1=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += "\n" + ">" + "Added: !scc1=" + newBaudRate + ",8N1#";
            }
        }

        /// <summary>
        /// Same as the port 1 handler, using the "SerialPort2BaudRate" key and the "!scc2=" prefix.
        /// </summary>
        private void SerialPort2BaudRateChanged(string newBaudRate)
        {
            if (deviceValueChangeQueue.ContainsKey("SerialPort2BaudRate"))
            {
                deviceValueChangeQueue["SerialPort2BaudRate"] = "!scc2=" + newBaudRate + ",8N1#";
                ConsoleLogBox.Text += "\n" + ">" + "Changed: !scc2=" + newBaudRate + ",8N1#";
            }
            else
            {
                deviceValueChangeQueue.Add("SerialPort2BaudRate", "!scc2=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += "\n" + ">" + "Added: !scc2=" + newBaudRate + ",8N1#";
            }
        }

        /// <summary>
        /// Same as the port 1 handler, using the "SerialPort3BaudRate" key and the "!scc3=" prefix.
        /// </summary>
        private void SerialPort3BaudRateChanged(string newBaudRate)
        {
            if (deviceValueChangeQueue.ContainsKey("SerialPort3BaudRate"))
            {
                deviceValueChangeQueue["SerialPort3BaudRate"] = "!scc3=" + newBaudRate + ",8N1#";
                ConsoleLogBox.Text += "\n" + ">" + "Changed: !scc3=" + newBaudRate + ",8N1#";
            }
            else
            {
                deviceValueChangeQueue.Add("SerialPort3BaudRate", "!scc3=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += "\n" + ">" + "Added: !scc3=" + newBaudRate + ",8N1#";
            }
        }
	}
}
