/*
 * Provides a WPF device window that shows and edits one GalnolorProIODMX512's network, DMX,
 * serial-port and variable settings, and gives it a text console. The constructor subscribes to
 * the device's events and to the notify events of four tab user controls, and DeviceWindowClosing
 * removes those subscriptions again. Most edits are checked and clamped when a field loses focus,
 * then stored as a ready command string in deviceValueChangeQueue. Save Changes sends every queued
 * command, copies the form back into the device object and redraws from it. The mapping checkbox,
 * test sliders, reboot, factory reset and info buttons send their commands at once instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.IO.Ports;
using Microsoft.Win32;
using System.Windows.Threading;

using IxmeRio;


namespace Configurator2013
{
    /// <summary>
    /// Interaction logic for ProIODMX512Window.xaml
    /// ProIODMX512Window class handles the entire "Device Window" for ProIO options.
    /// </summary>
    public partial class ProIODMX512Window : Window
    {
        /// <summary>
        /// Non-empty console commands in the order they were sent, for browsing with the Up and
        /// Down keys; duplicates are kept and the list is never trimmed.
        /// </summary>
        private List<string> commandHistory = new List<string>();
        /// <summary>
        /// Pending device edits keyed by a setting name such as "IPAddress" or "PortOne", each
        /// mapped to the full command that applies it. One key per setting means a later edit
        /// replaces an earlier one, so only the last value for a setting is sent.
        /// UpdateDisplayedValues empties it, so anything that redraws from the device drops unsaved
        /// edits.
        /// </summary>
        private Dictionary<string, string> deviceValueChangeQueue = new Dictionary<string, string>();
        /// <summary>
        /// The device shown in this window; set only by the device constructor and used by nearly
        /// every handler, so that constructor is the one the other methods depend on.
        /// </summary>
        GalnolorProIODMX512 myProIO;
        /// <summary>
        /// History cursor used by the Up and Down keys. After each send it is set to
        /// commandHistory.Count, one past the last entry, so the first Up shows the newest command.
        /// </summary>
        int commandHistoryCount;

        /// <summary>
        /// Only builds the XAML controls; myProIO stays null and no events are wired.
        /// </summary>
        public ProIODMX512Window()
        {
            InitializeComponent();
        }

        
        /// <summary>
        /// Binds the window to one device and wires every event this window handles. Each += below
        /// has a matching -= in DeviceWindowClosing, so adding a subscription here without removing
        /// it there keeps the handler running after the window has closed.
        /// </summary>
        public ProIODMX512Window(GalnolorProIODMX512 aProIO)
        {
            InitializeComponent();
            myProIO = aProIO;
            // A serial device is titled by its port name and cannot start a firmware update from
            // this window; a network device is titled by its IP address.
            if (myProIO.IsSerial)
            {
                Title = myProIO.DeviceSerialPort.PortName;
                ProIOHardwareNetworkTabControl.FirmwareUpdateButton.IsEnabled = false;
            }
            else
            {
                Title = myProIO.DeviceIPAddress;
            }
            // Device-to-window events: console text, a changed set of device values, variable
            // snapshots and variable titles.
            myProIO.NewMessageReceived += new GalnolorDevice.NewMessageReceivedHandler(DisplayReceivedMessage);
            myProIO.DeviceValueChanged += new GalnolorDevice.DeviceValueChangedHandler(UpdateDisplayedValues);
            myProIO.NewVariableInfoArray += new GalnolorDevice.NewVariableInfoArrayHandler(ProcessReceivedVariableArray);
            myProIO.NewVariableTitle += new GalnolorDevice.NewVariableTitleHandler(ProcessReceivedVariableTitle);

            // Window-side handlers for the Hardware/Network tab; this control and the others below
            // raise plain notify events and leave the device logic to this window.
            ProIOHardwareNetworkTabControl.IPAddressLostFocusNotify += new ProIOHardwareNetworkTabControl.IPAddressLostFocusNotifyHandler(IPAddressLostFocus);
            ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotify += new ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotifyHandler(SubnetMaskLostFocus);
            ProIOHardwareNetworkTabControl.Port1LostFocusNotify += new ProIOHardwareNetworkTabControl.Port1LostFocusNotifyHandler(Port1LostFocus);
            ProIOHardwareNetworkTabControl.Port2LostFocusNotify += new ProIOHardwareNetworkTabControl.Port2LostFocusNotifyHandler(Port2LostFocus);
            ProIOHardwareNetworkTabControl.Port3LostFocusNotify += new ProIOHardwareNetworkTabControl.Port3LostFocusNotifyHandler(Port3LostFocus);
            ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotify += new ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotifyHandler(DaisyChainBaudRateChanged);
            ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotify += new ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotifyHandler(FirmwareUpdateClicked);
            ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotify += new ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotifyHandler(SubDeviceIDLostFocus);
            ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotify += new ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotifyHandler(FactoryDefaultsClicked);
            ProIOHardwareNetworkTabControl.RebootDeviceClickedNotify += new ProIOHardwareNetworkTabControl.RebootDeviceClickedNotifyHandler(RebootDeviceClicked);

            DMXControlsTabControl.DMXMergeModeChangedNotify += new DMXControlsTabControl.DMXMergeModeChangedNotifyHandler(DMXMergeModeChanged);
            DMXControlsTabControl.DMXStartChannelLostFocusNotify += new DMXControlsTabControl.DMXStartChannelLostFocusNotifyHandler(DMXStartChannelLostFocus);
            DMXControlsTabControl.DMXEndChannelLostFocusNotify += new DMXControlsTabControl.DMXEndChannelLostFocusNotifyHandler(DMXEndChannelLostFocus);
            DMXControlsTabControl.EnableDMXMappingCBCheckedNotify += new DMXControlsTabControl.EnableDMXMappingCBCheckedNotifyHandler(EnableDMXMappingCBChecked);
            DMXControlsTabControl.EnableDMXMappingCBUncheckedNotify += new DMXControlsTabControl.EnableDMXMappingCBUncheckedNotifyHandler(EnableDMXMappingCBUnchecked);
            DMXControlsTabControl.EaseInTriggerChannelLostFocusNotify += new DMXControlsTabControl.EaseInTriggerChannelLostFocusNotifyHandler(EaseInTriggerChannelLostFocus);
            DMXControlsTabControl.AnalogStartChannelLostFocusNotify += new DMXControlsTabControl.AnalogStartChannelLostFocusNotifyHandler(AnalogStartChannelLostFocus);
            DMXControlsTabControl.DigitalStartChannelLostFocusNotify += new DMXControlsTabControl.DigitalStartChannelLostFocusNotifyHandler(DigitalStartChannelLostFocus);
            DMXControlsTabControl.DMXMappingTimeoutLostFocusNotify += new DMXControlsTabControl.DMXMappingTimeoutLostFocusNotifyHandler(DMXMappingTimeoutLostFocus);
            DMXControlsTabControl.DMXFrameRateLostFocusNotify += new DMXControlsTabControl.DMXFrameRateLostFocusNotifyHandler(DMXFrameRateLostFocus);
            DMXControlsTabControl.DMXByteDelayLostFocusNotify += new DMXControlsTabControl.DMXByteDelayLostFocusNotifyHandler(DMXByteDelayLostFocus);
            DMXControlsTabControl.DMXTestSlider1ChangedNotify += new DMXControlsTabControl.DMXTestSlider1ChangedNotifyHandler(DMXTestSlider1Changed);
            DMXControlsTabControl.DMXTestSlider2ChangedNotify += new DMXControlsTabControl.DMXTestSlider2ChangedNotifyHandler(DMXTestSlider2Changed);

            PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify += new PCSerialPortsTabControl.SerialPort1BaudRateChangedNotifyHandler(SerialPort1BaudRateChanged);
            PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify += new PCSerialPortsTabControl.SerialPort2BaudRateChangedNotifyHandler(SerialPort2BaudRateChanged);
            PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify += new PCSerialPortsTabControl.SerialPort3BaudRateChangedNotifyHandler(SerialPort3BaudRateChanged);

            PCVariablesTabControl.MonitorVariablesCheckedNotify += new PCVariablesTabControl.MonitorVariablesCheckedNotifyHandler(MonitorVariablesChanged);
            PCVariablesTabControl.LoadVariableTitlesCheckedNotify += new PCVariablesTabControl.LoadVariableTitlesCheckedNotifyHandler(VariableTitlesChecked);

            // Lets the main window close every open device window through the device object.
            myProIO.CloseAllWindows += new GalnolorDevice.CloseAllWindowsHandler(CloseThisWindow);
        }


        //DeviceWindowLoaded and DeviceWindowClosing handle setup/teardown of events between this device window and the main controller window
        private void DeviceWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Merge mode and mapping state are set first; UpdateDisplayedValues then fills the
            // fields and clears the queue, which drops any entry made while setting up the
            // controls, and ClearAllRedChanges removes edit marks last so the window opens showing
            // nothing pending.
            DetermineDMXMergeMode();
            CheckDMXMappingEnabled();
            UpdateDisplayedValues();
            ClearAllRedChanges();
            //Start without any existing console messages
            ConsoleLogBox.Text = " ";

        }

        private void DeviceWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Tells the device object that no window is open for it any more.
            myProIO.DeviceWindowOpen = false;

            // Removing a newly made delegate works because delegate equality compares the target
            // object and the method, so it matches the one added in the constructor.
            myProIO.NewMessageReceived -= new GalnolorDevice.NewMessageReceivedHandler(DisplayReceivedMessage);
            myProIO.NewVariableInfoArray -= new GalnolorDevice.NewVariableInfoArrayHandler(ProcessReceivedVariableArray);
            myProIO.NewVariableTitle -= new GalnolorDevice.NewVariableTitleHandler(ProcessReceivedVariableTitle);
            myProIO.DeviceValueChanged -= new GalnolorDevice.DeviceValueChangedHandler(UpdateDisplayedValues);

            myProIO.CloseAllWindows -= new GalnolorDevice.CloseAllWindowsHandler(CloseThisWindow);

            ProIOHardwareNetworkTabControl.IPAddressLostFocusNotify -= new ProIOHardwareNetworkTabControl.IPAddressLostFocusNotifyHandler(IPAddressLostFocus);
            ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotify -= new ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotifyHandler(SubnetMaskLostFocus);
            ProIOHardwareNetworkTabControl.Port1LostFocusNotify -= new ProIOHardwareNetworkTabControl.Port1LostFocusNotifyHandler(Port1LostFocus);
            ProIOHardwareNetworkTabControl.Port2LostFocusNotify -= new ProIOHardwareNetworkTabControl.Port2LostFocusNotifyHandler(Port2LostFocus);
            ProIOHardwareNetworkTabControl.Port3LostFocusNotify -= new ProIOHardwareNetworkTabControl.Port3LostFocusNotifyHandler(Port3LostFocus);
            ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotify -= new ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotifyHandler(DaisyChainBaudRateChanged);
            ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotify -= new ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotifyHandler(FirmwareUpdateClicked);
            ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotify -= new ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotifyHandler(SubDeviceIDLostFocus);
            ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotify -= new ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotifyHandler(FactoryDefaultsClicked);
            ProIOHardwareNetworkTabControl.RebootDeviceClickedNotify -= new ProIOHardwareNetworkTabControl.RebootDeviceClickedNotifyHandler(RebootDeviceClicked);

            DMXControlsTabControl.DMXMergeModeChangedNotify -= new DMXControlsTabControl.DMXMergeModeChangedNotifyHandler(DMXMergeModeChanged);
            DMXControlsTabControl.DMXStartChannelLostFocusNotify -= new DMXControlsTabControl.DMXStartChannelLostFocusNotifyHandler(DMXStartChannelLostFocus);
            DMXControlsTabControl.DMXEndChannelLostFocusNotify -= new DMXControlsTabControl.DMXEndChannelLostFocusNotifyHandler(DMXEndChannelLostFocus);
            DMXControlsTabControl.EnableDMXMappingCBCheckedNotify -= new DMXControlsTabControl.EnableDMXMappingCBCheckedNotifyHandler(EnableDMXMappingCBChecked);
            DMXControlsTabControl.EnableDMXMappingCBUncheckedNotify -= new DMXControlsTabControl.EnableDMXMappingCBUncheckedNotifyHandler(EnableDMXMappingCBUnchecked);
            DMXControlsTabControl.EaseInTriggerChannelLostFocusNotify -= new DMXControlsTabControl.EaseInTriggerChannelLostFocusNotifyHandler(EaseInTriggerChannelLostFocus);
            DMXControlsTabControl.AnalogStartChannelLostFocusNotify -= new DMXControlsTabControl.AnalogStartChannelLostFocusNotifyHandler(AnalogStartChannelLostFocus);
            DMXControlsTabControl.DigitalStartChannelLostFocusNotify -= new DMXControlsTabControl.DigitalStartChannelLostFocusNotifyHandler(DigitalStartChannelLostFocus);
            DMXControlsTabControl.DMXMappingTimeoutLostFocusNotify -= new DMXControlsTabControl.DMXMappingTimeoutLostFocusNotifyHandler(DMXMappingTimeoutLostFocus);
            DMXControlsTabControl.DMXFrameRateLostFocusNotify -= new DMXControlsTabControl.DMXFrameRateLostFocusNotifyHandler(DMXFrameRateLostFocus);
            DMXControlsTabControl.DMXByteDelayLostFocusNotify -= new DMXControlsTabControl.DMXByteDelayLostFocusNotifyHandler(DMXByteDelayLostFocus);
            DMXControlsTabControl.DMXTestSlider1ChangedNotify -= new DMXControlsTabControl.DMXTestSlider1ChangedNotifyHandler(DMXTestSlider1Changed);
            DMXControlsTabControl.DMXTestSlider2ChangedNotify -= new DMXControlsTabControl.DMXTestSlider2ChangedNotifyHandler(DMXTestSlider2Changed);

            PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify -= new PCSerialPortsTabControl.SerialPort1BaudRateChangedNotifyHandler(SerialPort1BaudRateChanged);
            PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify -= new PCSerialPortsTabControl.SerialPort2BaudRateChangedNotifyHandler(SerialPort2BaudRateChanged);
            PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify -= new PCSerialPortsTabControl.SerialPort3BaudRateChangedNotifyHandler(SerialPort3BaudRateChanged);

            // Unchecks Monitor Variables and runs its handler directly, which takes the stop
            // branch, so the device's variable timer is halted before this window stops hearing
            // about it.
            PCVariablesTabControl.MonitorVariablesCheckBox.IsChecked = false;
            MonitorVariablesChanged();
            PCVariablesTabControl.MonitorVariablesCheckedNotify -= new PCVariablesTabControl.MonitorVariablesCheckedNotifyHandler(MonitorVariablesChanged);
            PCVariablesTabControl.LoadVariableTitlesCheckedNotify -= new PCVariablesTabControl.LoadVariableTitlesCheckedNotifyHandler(VariableTitlesChecked);
        }

        /// <summary>
        /// Closes this controller window
        /// Is used by the Close All Windows button on the main window
        /// </summary>
        public void CloseThisWindow()
        {
            // Close raises the Closing event, so the DeviceWindowClosing teardown also runs on
            // this path.
            this.Close();
        }

        /// <summary>
        /// Updates the display with the current values stored for the device
        /// </summary>
        public void UpdateDisplayedValues()
        {
            //Hardware/Network Tab
            ProIOHardwareNetworkTabControl.IPAddressTextBox.Text = myProIO.DeviceIPAddress;
            // Copies each stored device value into its control; the Port, address and DMX fields
            // take the device's strings as they are, with no formatting.
            ProIOHardwareNetworkTabControl.Port1TextBox.Text = myProIO.DevicePort1;
            ProIOHardwareNetworkTabControl.Port2TextBox.Text = myProIO.DevicePort2;
            ProIOHardwareNetworkTabControl.Port3TextBox.Text = myProIO.DevicePort3;
            ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text = myProIO.DeviceSubnetMask;
            ProIOHardwareNetworkTabControl.HardwareVersionTextBlock.Text = myProIO.DeviceHardwareVersion;
            ProIOHardwareNetworkTabControl.SoftwareVersionTextBlock.Text = myProIO.DeviceSoftwareVersion;
            ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = myProIO.SubDeviceID;

            //DMX Controls Tab
            DMXControlsTabControl.DMXStartChannelTextBox.Text = myProIO.DeviceDMXStartChannel;
            DMXControlsTabControl.DMXEndChannelTextBox.Text = myProIO.DeviceDMXEndChannel;
            DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = myProIO.DeviceDMXEaseInTriggerChannel;
            DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = myProIO.DeviceDMXAnalogStartChannel;
            DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = myProIO.DeviceDMXDigitalStartChannel;
            DMXControlsTabControl.DMXInTimeoutTextBox.Text = myProIO.DeviceDMXInTimeout;
            DMXControlsTabControl.DMXFrameRateTextBox.Text = myProIO.DeviceDMXFrameRate;
            DMXControlsTabControl.DMXByteDelayTextBox.Text = myProIO.DeviceDMXByteDelay;

            //PC Serial Ports Tab
            PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex = myProIO.SerialPort1BaudRateIndex;
            PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex = myProIO.SerialPort2BaudRateIndex;
            PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex = myProIO.SerialPort3BaudRateIndex;

            // Emptying the queue here makes the form and the queue agree again: after a redraw
            // nothing counts as pending, and that includes edits the user had not saved yet.
            deviceValueChangeQueue.Clear();

        }

        /// <summary>
        /// display the incoming message of the console log
        /// </summary>
        public void DisplayReceivedMessage(string aMessage)
        {
            // Appends the raw text; line breaks come only from the message itself or from the echo
            // lines this window adds.
            ConsoleLogBox.Text += aMessage;
        }

        //
        // UI CONTROL/BUTTON HANDLING ROUTINES
        //

        /// <summary>
        /// Submit message when user hits the Return/Enter key
        /// </summary>
        private void ConsoleMessageEnterPressed(object sender, KeyEventArgs e)
        {
            // Only Return submits; any other key is left to the text box, and Up and Down are
            // handled separately by ConsoleMessageKeyPressed.
            if (e.Key == Key.Return)
            {
                // The text is sent even when it is empty, but only non-empty text goes into the
                // history.
                myProIO.SendMessage(ConsoleMessageBox.Text);
                if (ConsoleMessageBox.Text.Length > 0)
                {
                    commandHistory.Add(ConsoleMessageBox.Text);
                    // Putting the cursor one past the end means the next Up shows this command;
                    // with three saved commands the cursor becomes 3 and Up moves it to index 2.
                    commandHistoryCount = commandHistory.Count;
                }
                // Echoes the command on its own line after a ">" marker so sent text can be told
                // apart from replies in the log.
                ConsoleLogBox.Text += "\n>" + ConsoleMessageBox.Text + "\n";
                ConsoleMessageBox.Text = "";
            }
        }

        /// <summary>
        /// Check for up/down keys to cycle through command history
        /// </summary>
        private void ConsoleMessageKeyPressed(object sender, KeyEventArgs e)
        {
            // Up steps back through the history and wraps. With history [a, b, c] and cursor 3, Up
            // gives c, then b, then a; the next Up drops the cursor to -1, which wraps it to 2 and
            // shows c again.
            if (e.Key == Key.Up)
            {
                if (commandHistory.Count > 0)
                {
                    commandHistoryCount--;
                    if (commandHistoryCount >= 0)
                    {
                        ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                    else
                    {
                        // Wraps to the newest entry; this also keeps the index inside the list,
                        // because the cursor can never read position -1.
                        commandHistoryCount = commandHistory.Count - 1;
                        ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                if (commandHistory.Count > 0)
                {
                    // Down steps forward and wraps. Straight after a send the cursor is Count, so
                    // the first Down lands at Count + 1, takes the wrap branch and shows the
                    // oldest command, index 0.
                    commandHistoryCount++;
                    if (commandHistoryCount < commandHistory.Count)
                    {
                        ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                    else
                    {
                        // Wraps to the oldest entry so the index stays within 0 to Count - 1.
                        commandHistoryCount = 0;
                        ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                }
            }
        }

        /// <summary>
        /// Submit message when user clicks on the Submit button
        /// </summary>
        private void SendConsoleMessageClicked(object sender, RoutedEventArgs e)
        {
            // Follows the same steps as the Enter path: send, record if non-empty, echo, then
            // clear the box.
            myProIO.SendMessage(ConsoleMessageBox.Text);
            if (ConsoleMessageBox.Text.Length > 0)
            {
                commandHistory.Add(ConsoleMessageBox.Text);
                commandHistoryCount = commandHistory.Count;
            }
            ConsoleLogBox.Text += "\n>" + ConsoleMessageBox.Text + "\n";
            ConsoleMessageBox.Text = "";
            
            
        }


        /// <summary>
        /// Clear the console log and the red text indicating pending uploads
        /// </summary>
        private void ClearLogClicked(object sender, RoutedEventArgs e)
        {
            // Clears both the visible log and the red marks; the queue itself is left as it is, so
            // pending edits will still be sent on save even though they are no longer marked.
            ConsoleLogBox.Text = "";
            ClearAllRedChanges();
        }

        /// <summary>
        /// Get the Proio's Snapshot
        /// </summary>
        private void InfoButtonClicked(object sender, RoutedEventArgs e)
        {
            // Sent at once, not queued; the reply reaches the log through DisplayReceivedMessage.
            myProIO.SendMessage("!?#");            
        }
        
        /// <summary>
        /// Auto-scroll the console log window to the bottom whenever new message appears
        /// </summary>
        private void KeepConsoleLogScrolledToBottom(object sender, TextChangedEventArgs e)
        {
            //Scroll Console Log TextBox to the bottom
            ConsoleLogBox.ScrollToLine(ConsoleLogBox.LineCount - 1);
        }

        /// <summary>
        /// Save changes made on the device window by sending the needed SABx# messages to the device
        /// </summary>
        private void SaveChangesClicked(object sender, RoutedEventArgs e)
        {
            // Sends every pending command, echoing each one, in the dictionary's enumeration
            // order; no particular order between settings is set up here.
            foreach (KeyValuePair<string, string> entry in deviceValueChangeQueue)
            {
                myProIO.SendMessage(entry.Value);
                ConsoleLogBox.Text += "\n>" + entry.Value;

            }

            // Writes the form back into the device object so later redraws and comparisons use the
            // new values. Every field is copied, edited or not, and nothing checks whether the
            // device accepted the commands first.
            myProIO.DeviceIPAddress = ProIOHardwareNetworkTabControl.IPAddressTextBox.Text;
            myProIO.DeviceSubnetMask = ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text;
            myProIO.DevicePort1 = ProIOHardwareNetworkTabControl.Port1TextBox.Text;
            myProIO.DevicePort2 = ProIOHardwareNetworkTabControl.Port2TextBox.Text;
            myProIO.DevicePort3 = ProIOHardwareNetworkTabControl.Port3TextBox.Text;
            myProIO.SubDeviceID = ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text;

            myProIO.DeviceDMXStartChannel = DMXControlsTabControl.DMXStartChannelTextBox.Text;
            myProIO.DeviceDMXEndChannel = DMXControlsTabControl.DMXEndChannelTextBox.Text;
            myProIO.DeviceDMXEaseInTriggerChannel = DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text;
            myProIO.DeviceDMXAnalogStartChannel = DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text;
            myProIO.DeviceDMXDigitalStartChannel = DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text;
            myProIO.DeviceDMXInTimeout = DMXControlsTabControl.DMXInTimeoutTextBox.Text;
            myProIO.DeviceDMXFrameRate = DMXControlsTabControl.DMXFrameRateTextBox.Text;
            myProIO.DeviceDMXByteDelay = DMXControlsTabControl.DMXByteDelayTextBox.Text;

            // Copies the selected combo-box indices, matching how UpdateDisplayedValues reads
            // them.
            myProIO.SerialPort1BaudRateIndex = PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex;
            myProIO.SerialPort2BaudRateIndex = PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex;
            myProIO.SerialPort3BaudRateIndex = PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex;

            ConsoleLogBox.Text += "\n";

            // The redraw clears the queue now that it has been sent, and clearing the red marks
            // afterwards leaves the form showing nothing pending.
            UpdateDisplayedValues();
            ClearAllRedChanges();

        }

        /// <summary>
        /// Clear red (value modified) text characters
        /// </summary>
        private void ClearAllRedChanges()
        {
            // Only the Hardware/Network and DMX tabs keep red edit marks; the serial-port and
            // variables tabs are not cleared here.
            ProIOHardwareNetworkTabControl.ClearAllRedChanges();
            DMXControlsTabControl.ClearAllRedChanges();
        }

        //Method that will receive a readline to the ConsoleLogBox from the ProIO firmware upload
        public void FirmwareUpdateReadLine(string aMessage)
        {
            // Replaces the whole log instead of appending, so only the latest upload line is
            // shown.
            ConsoleLogBox.Text = aMessage;
        }

        public void UpdateFirmware()
        {
            // Configure open file dialog box
            OpenFileDialog dlg = new OpenFileDialog();
            // The dialog starts at the root of drive C; no file filter is set, so any file can be
            // picked.
            dlg.InitialDirectory = @"c:\";

            // Show open file dialog box
            Nullable<bool> result = dlg.ShowDialog();
            
            if (result == true)
            {
                // The dialog itself is passed on, and the device reads the chosen file from it.
                myProIO.InitiateFirmwareUpdate(dlg);
            }
        }


        //
        //EVENT HANDLERS FOR THE DEVICE CONFIG WINDOWS
        //

        private void IPAddressLostFocus()
        {
            // Any exception inside is swallowed, so a failure here leaves the field and the queue
            // as they were at the point it was thrown.
            try
            {
                // A plain text comparison with the stored address; text that matches exactly means
                // nothing to send.
                if (ProIOHardwareNetworkTabControl.IPAddressTextBox.Text != myProIO.DeviceIPAddress)
                {
                    // Only text that IsIPv4 accepts is queued, as the "!sip" command followed by
                    // the address and a closing "#".
                    if (myProIO.IsIPv4(ProIOHardwareNetworkTabControl.IPAddressTextBox.Text))
                    {
                        if (deviceValueChangeQueue.ContainsKey("IPAddress"))
                        {
                            deviceValueChangeQueue["IPAddress"] = ("!sip" + ProIOHardwareNetworkTabControl.IPAddressTextBox.Text + "#");
                        }
                        else
                        {
                            deviceValueChangeQueue.Add("IPAddress", ("!sip" + ProIOHardwareNetworkTabControl.IPAddressTextBox.Text + "#"));
                        }
                    }
                    else
                    {
                        // Invalid text is replaced by the device's address, and any edit queued
                        // earlier for the address is withdrawn.
                        ProIOHardwareNetworkTabControl.IPAddressTextBox.Text = myProIO.DeviceIPAddress;
                        if (deviceValueChangeQueue.ContainsKey("IPAddress"))
                        {
                            deviceValueChangeQueue.Remove("IPAddress");
                        }
                    }
                }
                else
                {
                    // Typing back the device's own address withdraws any pending change;
                    // Dictionary.Remove on a missing key just returns false, so no check is
                    // needed.
                    deviceValueChangeQueue.Remove("IPAddress");
                }
            }
            catch
            { }
        }
        private void SubnetMaskLostFocus()
        {
            try
            {
                // Handled like the IP address, with the "!ssm" command, but each queue change here
                // is also written to the console log.
                if (ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text != myProIO.DeviceSubnetMask)
                {
                    if (myProIO.IsIPv4(ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text))
                    {
                        if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                        {
                            deviceValueChangeQueue["SubnetMask"] = ("!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#");
                            ConsoleLogBox.Text += ("\n>!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#");
                        }
                        else
                        {
                            deviceValueChangeQueue.Add("SubnetMask", ("!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#"));
                            ConsoleLogBox.Text += ("\n>!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#");
                        }
                    }
                    else
                    {
                        // Text that fails IsIPv4 is reset to the device's mask; "cleared" is
                        // logged only if an entry was really removed.
                        ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text = myProIO.DeviceSubnetMask;
                        if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                        {
                            deviceValueChangeQueue.Remove("SubnetMask");
                            ConsoleLogBox.Text += ("\n>cleared");
                        }
                    }
                }
                else if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                {
                    // Going back to the device's own mask withdraws the pending change and logs
                    // that it was cleared.
                    deviceValueChangeQueue.Remove("SubnetMask");
                    ConsoleLogBox.Text += ("\n>cleared");
                }
            }
            catch
            { }
        }

        //Port lost focus handlers, 65534 is the max port allowed
        private void Port1LostFocus()
        {
            // The same steps apply to all three port fields: clamp, restore if the text will not
            // parse, then queue or withdraw by comparing with the device value.
            int port;
            if (int.TryParse(ProIOHardwareNetworkTabControl.Port1TextBox.Text, out port))
            {
                // Out-of-range numbers are rewritten as text, so 70000 becomes "65534" and -5
                // becomes "0". Values already in range keep their text exactly as typed.
                if (port > 65534)
                {
                    ProIOHardwareNetworkTabControl.Port1TextBox.Text = "65534";
                }
                else if (port < 0)
                {
                    ProIOHardwareNetworkTabControl.Port1TextBox.Text = "0";
                }
            }
            else
            {
                // Text that will not parse, such as "abc" or an empty box, is replaced by the
                // device's port, which then matches below and withdraws any queued change.
                ProIOHardwareNetworkTabControl.Port1TextBox.Text = myProIO.DevicePort1;
            }
            // The comparison is on text, not numbers: if the device holds "80", typing "080"
            // counts as a change and queues "!spo1080#".
            if (ProIOHardwareNetworkTabControl.Port1TextBox.Text != myProIO.DevicePort1)
            {
                if (deviceValueChangeQueue.ContainsKey("PortOne"))
                {
                    deviceValueChangeQueue["PortOne"] = ("!spo1" + ProIOHardwareNetworkTabControl.Port1TextBox.Text + "#");
                }
                else
                {
                    deviceValueChangeQueue.Add("PortOne", ("!spo1" + ProIOHardwareNetworkTabControl.Port1TextBox.Text + "#"));
                }
            }
            else
            {
                // A value equal to the device's port withdraws any pending command for it.
                deviceValueChangeQueue.Remove("PortOne");
            }
        }

        /// <summary>
        /// Same as Port1LostFocus but for the second port, queued under "PortTwo" with the "!spo2"
        /// command.
        /// </summary>
        private void Port2LostFocus()
        {
            int port;
            if (int.TryParse(ProIOHardwareNetworkTabControl.Port2TextBox.Text, out port))
            {
                if (port > 65534)
                {
                    ProIOHardwareNetworkTabControl.Port2TextBox.Text = "65534";
                }
                else if (port < 0)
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
                    deviceValueChangeQueue["PortTwo"] = ("!spo2" + ProIOHardwareNetworkTabControl.Port2TextBox.Text + "#");
                }
                else
                {
                    deviceValueChangeQueue.Add("PortTwo", ("!spo2" + ProIOHardwareNetworkTabControl.Port2TextBox.Text + "#"));
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortTwo");
            }
        }

        /// <summary>
        /// Same as Port1LostFocus but for the third port, queued under "PortThree" with the "!spo3"
        /// command.
        /// </summary>
        private void Port3LostFocus()
        {
            int port;
            if (int.TryParse(ProIOHardwareNetworkTabControl.Port3TextBox.Text, out port))
            {
                if (port > 65534)
                {
                    ProIOHardwareNetworkTabControl.Port3TextBox.Text = "65534";
                }
                else if (port < 0)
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
                    deviceValueChangeQueue["PortThree"] = ("!spo3" + ProIOHardwareNetworkTabControl.Port3TextBox.Text + "#");
                }
                else
                {
                    deviceValueChangeQueue.Add("PortThree", ("!spo3" + ProIOHardwareNetworkTabControl.Port3TextBox.Text + "#"));
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortThree");
            }
        }

        private void SubDeviceIDLostFocus()
        {
            int subDeviceID;
            // Clamped to 0–127, so 200 becomes 127 and queues !ssi127#. Unparseable text restores
            // the device value, which then matches and withdraws any queued change.
            if (int.TryParse(ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text, out subDeviceID))
            {
                if (subDeviceID > 127)
                {
                    ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = "127";
                }
                else if (subDeviceID < 0)
                {
                    ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = "0";
                }
            }
            else
            {
                ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = myProIO.SubDeviceID;
            }
            // As with the ports, the comparison is on text, so the queued command uses the box's
            // text exactly as it then stands.
            if (ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text != myProIO.SubDeviceID)
            {
                if (deviceValueChangeQueue.ContainsKey("SubDeviceID"))
                {
                    deviceValueChangeQueue["SubDeviceID"] = ("!ssi" + ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text + "#");
                }
                else
                {
                    deviceValueChangeQueue.Add("SubDeviceID", ("!ssi" + ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text + "#"));
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("SubDeviceID");
            }
        }

        /// <summary>
        /// Event handlers for a change in the ProIO's daisy chain baud rate, reads new selected baud rate from the UI control and queues up a SDBx# message
        /// </summary>
        private void DaisyChainBaudRateChanged(string newBaudRate)
        {

            // Every reported rate is queued with no comparison against the device, so choosing the
            // current rate again still sends it. The rate string goes after "!sdb1:" as given, for
            // example "9600" becomes "!sdb1:9600#".
            if (deviceValueChangeQueue.ContainsKey("DaisyChainBaudRate"))
            {
                deviceValueChangeQueue["DaisyChainBaudRate"] = ("!sdb1:" + newBaudRate + "#");
                ConsoleLogBox.Text += ("\n>Changed: !sdb1:" + newBaudRate + "#");
            }
            else
            {
                deviceValueChangeQueue.Add("DaisyChainBaudRate", ("!sdb1:" + newBaudRate + "#"));
                ConsoleLogBox.Text += ("\n>Added: !sdb1:" + newBaudRate + "#");
            }
        }

        /// <summary>
        /// Handler for firmware update
        /// </summary>
        private void FirmwareUpdateClicked()
        {
            
            // A two-step modal flow: first choose a firmware file, then a progress window runs the
            // update on this device. The result is reported in a message box only when a file was
            // chosen.
            SelectFirmwareWindow firmwareSelectionWindow = new SelectFirmwareWindow("ProIO");

            Nullable<bool> firmSelectResult = firmwareSelectionWindow.ShowDialog();
            if (firmSelectResult == true)
            {
                OpenFileDialog fileSelect = firmwareSelectionWindow.firmwareUpdateFileDialog;
                // The chosen file comes from the selection window's firmwareUpdateFileDialog
                // field, which is read only after that window returns true.
                FirmwareUpdateWindow firmwareUpdateProgressWindow = new FirmwareUpdateWindow(fileSelect, myProIO);
                Nullable<bool> firmwareResult = firmwareUpdateProgressWindow.ShowDialog();
                // Any result other than true, whether false or null, is reported as canceled or
                // failed.
                if (firmwareResult == true)
                    MessageBox.Show("Firmware update complete!");
                else
                    MessageBox.Show("Firmware update canceled or failed.");
            }
        }

        /// <summary>
        /// Send "!sfactory" to the ProIO to reset to factory defaults
        /// </summary>
        private void FactoryDefaultsClicked()
        {
            // Sent at once after OK, not queued; nothing here reloads the displayed values
            // afterwards.
            MessageBoxResult result = MessageBox.Show("Restore Device to Factory Defaults?", "Restore Defaults?", MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                myProIO.SendMessage("!sfactory#");
            }
        }

        /// <summary>
        /// Send "!sreboot" to the ProIO to reset via soft reboot (does not go through the power-on procedure)
        /// </summary>
        private void RebootDeviceClicked()
        {
            // Also sent at once after confirmation; the window stays open and keeps its current
            // values.
            MessageBoxResult result = MessageBox.Show("Reboot Device?", "Reboot?", MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                myProIO.SendMessage("!sreboot#");
            }
        }


        /// <summary>
        /// Always queues, with no comparison to the device, so a rate of 115200 becomes
        /// "!scc1=115200,8N1#"; the ",8N1" suffix is fixed and only the rate varies. The handlers
        /// for ports 2 and 3 below differ only in the port digit and key.
        /// </summary>
        private void SerialPort1BaudRateChanged(string newBaudRate)
        {
            if (deviceValueChangeQueue.ContainsKey("SerialPort1BaudRate"))
            {
                deviceValueChangeQueue["SerialPort1BaudRate"] = ("!scc1=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += ("\n>Changed: !scc1=" + newBaudRate + ",8N1#");
            }
            else
            {
                deviceValueChangeQueue.Add("SerialPort1BaudRate", ("!scc1=" + newBaudRate + ",8N1#"));
                ConsoleLogBox.Text += ("\n>Added: !scc1=" + newBaudRate + ",8N1#");
            }
        }

        private void SerialPort2BaudRateChanged(string newBaudRate)
        {
            if (deviceValueChangeQueue.ContainsKey("SerialPort2BaudRate"))
            {
                deviceValueChangeQueue["SerialPort2BaudRate"] = ("!scc2=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += ("\n>Changed: !scc2=" + newBaudRate + ",8N1#");
            }
            else
            {
                deviceValueChangeQueue.Add("SerialPort2BaudRate", ("!scc2=" + newBaudRate + ",8N1#"));
                ConsoleLogBox.Text += ("\n>Added: !scc2=" + newBaudRate + ",8N1#");
            }
        }

        private void SerialPort3BaudRateChanged(string newBaudRate)
        {
            if (deviceValueChangeQueue.ContainsKey("SerialPort3BaudRate"))
            {
                deviceValueChangeQueue["SerialPort3BaudRate"] = ("!scc3=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += ("\n>Changed: !scc3=" + newBaudRate + ",8N1#");
            }
            else
            {
                deviceValueChangeQueue.Add("SerialPort3BaudRate", ("!scc3=" + newBaudRate + ",8N1#"));
                ConsoleLogBox.Text += ("\n>Added: !scc3=" + newBaudRate + ",8N1#");
            }
        }

        /// <summary>
        /// Clamps to 0 through 512, so 600 becomes "512", and restores the device value when the
        /// text will not parse.
        /// </summary>
        private void DMXStartChannelLostFocus()
        {
            int dmxChannel ;
            if (int.TryParse(DMXControlsTabControl.DMXStartChannelTextBox.Text, out dmxChannel))
            {
                if(dmxChannel > 512)
                {
                    DMXControlsTabControl.DMXStartChannelTextBox.Text = "512";
                }
                else if (dmxChannel < 0)
                {
                    DMXControlsTabControl.DMXStartChannelTextBox.Text = "0";
                }
            }
            else
            {
                DMXControlsTabControl.DMXStartChannelTextBox.Text = myProIO.DeviceDMXStartChannel;
            }
            // Unlike the network fields, this step queues the command even when the text equals
            // the device value, so every focus loss on this box leaves an "!sds" entry to send on
            // save.
            if (deviceValueChangeQueue.ContainsKey("DMXStartChannel"))
            {
                deviceValueChangeQueue["DMXStartChannel"] = ("!sds" + DMXControlsTabControl.DMXStartChannelTextBox.Text + "#");
            }
            else
            {
                deviceValueChangeQueue.Add("DMXStartChannel", ("!sds" + DMXControlsTabControl.DMXStartChannelTextBox.Text + "#"));
            }
        }

        /// <summary>
        /// Same steps as the start channel, queued under "DMXEndChannel" with "!sde", and also
        /// queued whether or not the value changed.
        /// </summary>
        private void DMXEndChannelLostFocus()
        {
            int dmxChannel;
            if (int.TryParse(DMXControlsTabControl.DMXEndChannelTextBox.Text, out dmxChannel))
            {
                if (dmxChannel > 512)
                {
                    DMXControlsTabControl.DMXEndChannelTextBox.Text = "512";
                }
                else if (dmxChannel < 0)
                {
                    DMXControlsTabControl.DMXEndChannelTextBox.Text = "0";
                }
            }
            else
            {
                DMXControlsTabControl.DMXEndChannelTextBox.Text = myProIO.DeviceDMXEndChannel;
            }
            if (deviceValueChangeQueue.ContainsKey("DMXEndChannel"))
            {
                deviceValueChangeQueue["DMXEndChannel"] = ("!sde" + DMXControlsTabControl.DMXEndChannelTextBox.Text + "#");
            }
            else
            {
                deviceValueChangeQueue.Add("DMXEndChannel", ("!sde" + DMXControlsTabControl.DMXEndChannelTextBox.Text + "#"));
            }
        }

        /// <summary>
        /// Syncs the mapping checkbox and the four mapping fields to the device's mapping flag. If
        /// both the analog and digital start channels read "OFF", nothing is changed and the
        /// controls keep their current state.
        /// </summary>
        private void CheckDMXMappingEnabled()
        {
            if (myProIO.DeviceDMXAnalogStartChannel != "OFF" || myProIO.DeviceDMXDigitalStartChannel != "OFF")
            {
                if (myProIO.DeviceDMXMappingEnabled == true)
                {
                    // Assigning the flag its own value changes no state; this branch enables the
                    // checkbox and the mapping fields, and the else branch disables them.
                    myProIO.DeviceDMXMappingEnabled = true;
                    DMXControlsTabControl.EnableDMXMappingCB.IsChecked = true;
                    DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = true;
                    DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = true;
                    DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = true;
                    DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = true;
                }
                else
                {
                    myProIO.DeviceDMXMappingEnabled = false;
                    DMXControlsTabControl.EnableDMXMappingCB.IsChecked = false;
                    DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = false;
                    DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = false;
                    DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = false;
                    DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Determine DMX Mode from existing device values
        /// </summary>
        private void DetermineDMXMergeMode()
        {
            // Maps the device's merge-mode string to a combo-box index from 0 to 6; a string not
            // listed here leaves the current selection as it is. This order must match the
            // combo-box items and the number sent by DMXMergeModeChanged.
            if (myProIO.DeviceDMXMergeMode == "DMX-Merge-None")
            {
                DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 0;
            }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-LTP")
            {
                DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 1;
            }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-HTP")
            {
                DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 2;
            }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-Change")
            {
                DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 3;
            }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-Add")
            {
                DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 4;
            }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-Combine")
            {
                DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 5;
            }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-ShowPty")
            {
                DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 6;
            }
        }

        /// <summary>
        /// DMX Merge Mode change handler
        /// </summary>
        private void DMXMergeModeChanged()
        {
            // Sends the selected index, not the mode name, so choosing "DMX-Merge-HTP", index 2,
            // queues "!sdm2#". It always queues and logs whether the entry was added or changed.
            if (deviceValueChangeQueue.ContainsKey("DMXMergeMode"))
            {
                deviceValueChangeQueue["DMXMergeMode"] = ("!sdm" + DMXControlsTabControl.MergeModeComboBox.SelectedIndex + "#");
                ConsoleLogBox.Text += ("\n>Changed: !sdm" + DMXControlsTabControl.MergeModeComboBox.SelectedIndex + "#");
            }
            else
            {
                deviceValueChangeQueue.Add("DMXMergeMode", ("!sdm" + DMXControlsTabControl.MergeModeComboBox.SelectedIndex + "#"));
                ConsoleLogBox.Text += ("\n>Added: !sdm" + DMXControlsTabControl.MergeModeComboBox.SelectedIndex + "#");
            }
        }

        /// <summary>
        /// Clamps to 0 through 512 and restores the device value on bad text, then queues "!ssd"
        /// when the text differs from the device.
        /// </summary>
        private void EaseInTriggerChannelLostFocus()
        {
            int dmxChannel;
            if (int.TryParse(DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text, out dmxChannel))
            {
                if (dmxChannel > 512)
                {
                    DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = "512";
                }
                else if (dmxChannel < 0)
                {
                    DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = "0";
                }
            }
            else
            {
                DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = myProIO.DeviceDMXEaseInTriggerChannel;
            }
            // This step only adds or replaces the entry when the text differs; a value that
            // matches the device leaves the queue as it is.
            if (DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text != myProIO.DeviceDMXEaseInTriggerChannel)
            {
                if (deviceValueChangeQueue.ContainsKey("EaseInTriggerChannel"))
                {
                    deviceValueChangeQueue["EaseInTriggerChannel"] = ("!ssd" + DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text + "#");
                }
                else
                {
                    deviceValueChangeQueue.Add("EaseInTriggerChannel", ("!ssd" + DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text + "#"));
                }
            }
        }

        /// <summary>
        /// Same clamp and restore as the other channel fields, queued as "!sda" under
        /// "DMXAnalogStartChannel" when the text differs from the device.
        /// </summary>
        private void AnalogStartChannelLostFocus()
        {
            int dmxChannel;
            if (int.TryParse(DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text, out dmxChannel))
            {
                if (dmxChannel > 512)
                {
                    DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = "512";
                }
                else if (dmxChannel < 0)
                {
                    DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = "0";
                }
            }
            else
            {
                DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = myProIO.DeviceDMXAnalogStartChannel;
            }
            if (DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text != myProIO.DeviceDMXAnalogStartChannel)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXAnalogStartChannel"))
                {
                    deviceValueChangeQueue["DMXAnalogStartChannel"] = ("!sda" + DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text + "#");
                }
                else
                {
                    deviceValueChangeQueue.Add("DMXAnalogStartChannel", ("!sda" + DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text + "#"));
                }
            }
        }

        /// <summary>
        /// Same steps for the digital start channel, queued as "!sdd" under
        /// "DMXDigitalStartChannel".
        /// </summary>
        private void DigitalStartChannelLostFocus()
        {
            int dmxChannel;
            if (int.TryParse(DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text, out dmxChannel))
            {
                if (dmxChannel > 512)
                {
                    DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = "512";
                }
                else if (dmxChannel < 0)
                {
                    DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = "0";
                }
            }
            else
            {
                DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = myProIO.DeviceDMXDigitalStartChannel;
            }
            if (DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text != myProIO.DeviceDMXDigitalStartChannel)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXDigitalStartChannel"))
                {
                    deviceValueChangeQueue["DMXDigitalStartChannel"] = ("!sdd" + DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text + "#");
                }
                else
                {
                    deviceValueChangeQueue.Add("DMXDigitalStartChannel", ("!sdd" + DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text + "#"));
                }
            }
        }

        private void DMXMappingTimeoutLostFocus()
        {
            int dmxTimeout;
            if (int.TryParse(DMXControlsTabControl.DMXInTimeoutTextBox.Text, out dmxTimeout))
            {
                // The timeout is limited to 0 through 250, so 300 becomes "250" and is queued as
                // "!sdt250#" when it differs from the device.
                if (dmxTimeout > 250)
                {
                    DMXControlsTabControl.DMXInTimeoutTextBox.Text = "250";
                }
                else if (dmxTimeout < 0)
                {
                    DMXControlsTabControl.DMXInTimeoutTextBox.Text = "0";
                }
            }
            else
            {
                DMXControlsTabControl.DMXInTimeoutTextBox.Text = myProIO.DeviceDMXInTimeout;
            }
            if (DMXControlsTabControl.DMXInTimeoutTextBox.Text != myProIO.DeviceDMXInTimeout)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXMappingTimeout"))
                {
                    deviceValueChangeQueue["DMXMappingTimeout"] = ("!sdt" + DMXControlsTabControl.DMXInTimeoutTextBox.Text + "#");
                }
                else
                {
                    deviceValueChangeQueue.Add("DMXMappingTimeout", ("!sdt" + DMXControlsTabControl.DMXInTimeoutTextBox.Text + "#"));
                }
            }
        }

        private void DMXFrameRateLostFocus()
        {
            int dmxFrameRate;
            if (int.TryParse(DMXControlsTabControl.DMXFrameRateTextBox.Text, out dmxFrameRate))
            {
                // The frame rate is limited to 10 through 44: 60 becomes "44" and 5 becomes "10",
                // unlike the other fields, whose lower limit is 0.
                if (dmxFrameRate > 44)
                {
                    DMXControlsTabControl.DMXFrameRateTextBox.Text = "44";
                }
                else if (dmxFrameRate < 10)
                {
                    DMXControlsTabControl.DMXFrameRateTextBox.Text = "10";
                }
            }
            else
            {
                DMXControlsTabControl.DMXFrameRateTextBox.Text = myProIO.DeviceDMXFrameRate;
            }
            if (DMXControlsTabControl.DMXFrameRateTextBox.Text != myProIO.DeviceDMXFrameRate)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXFrameRate"))
                {
                    deviceValueChangeQueue["DMXFrameRate"] = ("!sdf" + DMXControlsTabControl.DMXFrameRateTextBox.Text + "#");
                }
                else
                {
                    deviceValueChangeQueue.Add("DMXFrameRate", ("!sdf" + DMXControlsTabControl.DMXFrameRateTextBox.Text + "#"));
                }
            }
        }

        private void DMXByteDelayLostFocus()
        {
            int dmxByteDelay;
            if (int.TryParse(DMXControlsTabControl.DMXByteDelayTextBox.Text, out dmxByteDelay))
            {
                // The byte delay is limited to 0 through 250 and queued as "!sbd" under
                // "DMXByteDelay" when the text differs from the device.
                if (dmxByteDelay > 250)
                {
                    DMXControlsTabControl.DMXByteDelayTextBox.Text = "250";
                }
                else if (dmxByteDelay < 0)
                {
                    DMXControlsTabControl.DMXByteDelayTextBox.Text = "0";
                }
            }
            else
            {
                DMXControlsTabControl.DMXByteDelayTextBox.Text = myProIO.DeviceDMXByteDelay;
            }
            if (DMXControlsTabControl.DMXByteDelayTextBox.Text != myProIO.DeviceDMXByteDelay)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXByteDelay"))
                {
                    deviceValueChangeQueue["DMXByteDelay"] = ("!sbd" + DMXControlsTabControl.DMXByteDelayTextBox.Text + "#");
                }
                else
                {
                    deviceValueChangeQueue.Add("DMXByteDelay", ("!sbd" + DMXControlsTabControl.DMXByteDelayTextBox.Text + "#"));
                }
            }
        }


        /// <summary>
        /// Turning mapping on is not queued; "!sdr1#" goes to the device at once and the four
        /// mapping fields become editable.
        /// </summary>
        private void EnableDMXMappingCBChecked()
        {
            myProIO.DeviceDMXMappingEnabled = true;
            myProIO.SendMessage("!sdr1#");
            DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = true;
            DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = true;
            DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = true;
            DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = true;
        }

        private void EnableDMXMappingCBUnchecked()
        {
            myProIO.DeviceDMXMappingEnabled = false;
            // Sends "!sdr0#" at once and locks the mapping fields.
            myProIO.SendMessage("!sdr0#");
            DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = false;
            DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = false;
            DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = false;
            DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = false;
            // Only the red marks are cleared; mapping edits already in the queue stay there and
            // are still sent on save.
            ClearAllRedChanges();
        }

        /// <summary>
        /// Sends at once, with channel and value joined by a colon, so channel 5 at 255 becomes
        /// "!eds5:255#". Slider 2 below builds the same command.
        /// </summary>
        private void DMXTestSlider1Changed(string dmxChannel, string dmxValue)
        {
            myProIO.SendMessage("!eds" + dmxChannel + ":" + dmxValue + "#");
        }

        private void DMXTestSlider2Changed(string dmxChannel, string dmxValue)
        {
            myProIO.SendMessage("!eds" + dmxChannel + ":" + dmxValue + "#");
        }

        /// <summary>
        /// Checked starts the device's listening; unchecked stops its timer and turns off its scan
        /// flag, so no more snapshots are requested.
        /// </summary>
        private void MonitorVariablesChanged()
        {
            if (PCVariablesTabControl.MonitorVariablesCheckBox.IsChecked == true)
            {
                myProIO.DeviceVariableInfoStartListening();
            }
            else
            {
                myProIO.variableStatusTimer.Stop();
                myProIO.variableScanEnabled = false;
            }
        }

        public void ProcessReceivedVariableArray(string[] aVariableArray)
        {
            // Array element 0 goes to Variable1TextBlock, element 1 to Variable2TextBlock and so
            // on; names with no matching element are skipped, so a longer array changes nothing
            // past the last label.
            int index = 1;

            foreach (string variableString in aVariableArray)
            {
                // These value names start with a capital "Variable", while the title labels use a
                // lowercase "variable"; FindName matches names exactly, so the two cases must stay
                // as they are.
                TextBlock variableText = (TextBlock)PCVariablesTabControl.VariableGrid.FindName("Variable" + index + "TextBlock");
                if(variableText != null)
                {
                    variableText.Text = variableString;
                }
                index++;
            }
        }

        /// <summary>
        /// Checking asks the device for its titles, which arrive through ProcessReceivedVariableTitle.
        /// Unchecking puts all 100 labels back to their default "Variable n:" text.
        /// </summary>
        private void VariableTitlesChecked()
        {
            if (PCVariablesTabControl.LoadVariableTitlesCheckBox.IsChecked == true)
            {
                myProIO.variableTitlesEnabled = true;
                myProIO.SendGetVariableTitlesCommand();
            }
            else
            {
                myProIO.variableTitlesEnabled = false;
                // The cast has no null check, so labels variable1Title through variable100Title
                // must all exist in the grid.
                for (int i = 1; i <= 100; i++)
                {
                    ((TextBlock)PCVariablesTabControl.VariableGrid.FindName("variable" + i + "Title")).Text = "Variable " + i + ":";
                }
            }
        }

        /// <summary>
        /// Expects "number,title": "7, Door Open" sets label 7 to "Door Open (7):". Messages without
        /// a comma, and numbers that name no label (such as "07" or "101"), change nothing.
        /// </summary>
        public void ProcessReceivedVariableTitle(string aVariableTitleMessage)
        {
            if (aVariableTitleMessage.Contains(","))
            {
                // Only the first two parts of the split are used, so a title with its own comma is
                // cut there: "7,Door, Left" gives "Door (7):".
                string[] splitMessage = aVariableTitleMessage.Split(',');
                TextBlock titleTextBlock = PCVariablesTabControl.VariableGrid.FindName("variable" + splitMessage[0] + "Title") as TextBlock;
                if (titleTextBlock != null)
                {
                    titleTextBlock.Text = splitMessage[1].Trim() + " (" + splitMessage[0] + "):";
                }
            }
        }


    }
}
