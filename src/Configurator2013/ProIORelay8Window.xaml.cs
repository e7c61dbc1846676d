/*
 * Hosts the configuration window for one relay-8 device: it shows the device's stored settings,
 * lets the user edit them, and talks to the device with text commands shaped as "!" plus a code, a
 * value and "#", sent through SendMessage. Setting edits are not sent at once. Each focus-loss or
 * selection handler checks and clamps the entered text, then stores one command in
 * deviceValueChangeQueue under a fixed key, so a later edit of the same setting replaces the
 * earlier one. SaveChangesClicked sends every queued command and copies the boxes into the device
 * object, and UpdateDisplayedValues then redraws the boxes and empties the queue. Console lines,
 * relay outputs, factory reset, reboot and the mapping on/off switch skip the queue and send
 * immediately, while the two-argument constructor and DeviceWindowClosing add and remove the same
 * event subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxmeRio;
using Microsoft.Win32;

namespace Configurator2013
{
    /// <summary>
    /// Interaction logic for ProIORelay8Window.xaml
    /// </summary>
    public partial class ProIORelay8Window : Window
    {
        // Local variables
        GalnolorProIORelay8 myProIO;                                   // GalnolorProIO intsance
        /// <summary>
        /// commandHistory keeps each non-empty console line in the order it was sent.
        /// commandHistoryCount is the index of the entry that Up and Down last showed, and after
        /// each send it is set to Count, one past the newest entry, so the next Up recalls the
        /// command just sent.
        /// </summary>
        List<string> commandHistory = new List<string>();           // commandHistory is utilized 
                                                                    // for up and down key responses 
                                                                    // in the device console
        int commandHistoryCount = 0;                                // keeps track of shown history
                                                                    // element

        // Stores a queue of the device settings that have been changed
        Dictionary<string, string> deviceValueChangeQueue = new Dictionary<string, string>();

        
        
        /////////////////////////////////////////////////////////////////////////////////////
        //
        //  Constructors and Device Setup
        //
        /////////////////////////////////////////////////////////////////////////////////////

        public ProIORelay8Window()
        {
            // This constructor only builds the XAML controls: it leaves myProIO unset and
            // subscribes to nothing. Every handler below reads myProIO, so the two-argument
            // constructor is the one that gives a working window.
            InitializeComponent();
        }

        /// <summary>
        /// Takes the device whose settings this window edits; its IsSerial flag decides whether the
        /// title is the serial port name or the stored IP address. Every subscription made here has
        /// a matching removal in DeviceWindowClosing. A handler added here must also be removed
        /// there, because the event source keeps a reference to this window for as long as the
        /// handler stays attached.
        /// </summary>
        public ProIORelay8Window(GalnolorProIORelay8 aProIO)
        {
            InitializeComponent();

            // Store local reference to device
            myProIO = aProIO;

            // Set window title
            if (myProIO.IsSerial)
            {
                Title = myProIO.DeviceSerialPort.PortName;

                // Serial devices do not support firmware update, disable button.
                ProIOHardwareNetworkTabControl.FirmwareUpdateButton.IsEnabled = false;
            }
            else
            {
                // Network devices are titled with the stored IP address string, and their firmware
                // update button stays enabled.
                Title = myProIO.DeviceIPAddress;
            }

            // Make connections for when changes occur to the device
            myProIO.NewMessageReceived += new GalnolorDevice.NewMessageReceivedHandler(DisplayReceivedMessage);
            // DeviceValueChanged reruns UpdateDisplayedValues, which ends by emptying
            // deviceValueChangeQueue, so any device-side change discards edits that have not been
            // saved yet.
            myProIO.DeviceValueChanged += new GalnolorDevice.DeviceValueChangedHandler(UpdateDisplayedValues);
            // Variable values and variable titles arrive through these two events and are written
            // into the PC Variables grid by ProcessReceivedVariableArray and
            // ProcessReceivedVariableTitle.
            myProIO.NewVariableInfoArray += new GalnolorDevice.NewVariableInfoArrayHandler(ProcessReceivedVariableArray);
            myProIO.NewVariableTitle += new GalnolorDevice.NewVariableTitleHandler(ProcessReceivedVariableTitle);

            // Hardware/Network Tab connections
            ProIOHardwareNetworkTabControl.IPAddressLostFocusNotify += new ProIOHardwareNetworkTabControl.IPAddressLostFocusNotifyHandler(IPAddressLostFocus);
            ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotify += new ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotifyHandler(SubnetMaskLostFocus);
            ProIOHardwareNetworkTabControl.Port1LostFocusNotify += new ProIOHardwareNetworkTabControl.Port1LostFocusNotifyHandler(Port1LostFocus);
            ProIOHardwareNetworkTabControl.Port2LostFocusNotify += new ProIOHardwareNetworkTabControl.Port2LostFocusNotifyHandler(Port2LostFocus);
            ProIOHardwareNetworkTabControl.Port3LostFocusNotify += new ProIOHardwareNetworkTabControl.Port3LostFocusNotifyHandler(Port3LostFocus);
            ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotify += new ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotifyHandler(DaisyChainBaudRateChanged);
            // Firmware update, factory defaults and reboot lead to actions that run right away,
            // not through the change queue.
            ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotify += new ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotifyHandler(FirmwareUpdateClicked);
            ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotify += new ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotifyHandler(SubDeviceIDLostFocus);
            ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotify += new ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotifyHandler(FactoryDefaultsClicked);
            ProIOHardwareNetworkTabControl.RebootDeviceClickedNotify += new ProIOHardwareNetworkTabControl.RebootDeviceClickedNotifyHandler(RebootDeviceClicked);

            // Relay8 Output Events
            Relay8OutputTabControl.Output1ClickedNotify += new Relay8OutputTabControl.Output1ClickedNotifyHandler(Output1Clicked);
            // All eight output notifications send a relay command immediately, one handler per
            // output.
            Relay8OutputTabControl.Output2ClickedNotify += new Relay8OutputTabControl.Output2ClickedNotifyHandler(Output2Clicked);
            Relay8OutputTabControl.Output3ClickedNotify += new Relay8OutputTabControl.Output3ClickedNotifyHandler(Output3Clicked);
            Relay8OutputTabControl.Output4ClickedNotify += new Relay8OutputTabControl.Output4ClickedNotifyHandler(Output4Clicked);
            Relay8OutputTabControl.Output5ClickedNotify += new Relay8OutputTabControl.Output5ClickedNotifyHandler(Output5Clicked);
            Relay8OutputTabControl.Output6ClickedNotify += new Relay8OutputTabControl.Output6ClickedNotifyHandler(Output6Clicked);
            Relay8OutputTabControl.Output7ClickedNotify += new Relay8OutputTabControl.Output7ClickedNotifyHandler(Output7Clicked);
            Relay8OutputTabControl.Output8ClickedNotify += new Relay8OutputTabControl.Output8ClickedNotifyHandler(Output8Clicked);

            // DMX Tab events
            DMXControlsTabControl.DMXMergeModeChangedNotify += new DMXControlsTabControl.DMXMergeModeChangedNotifyHandler(DMXMergeModeChanged);
            DMXControlsTabControl.DMXStartChannelLostFocusNotify += new DMXControlsTabControl.DMXStartChannelLostFocusNotifyHandler(DMXStartChannelLostFocus);
            DMXControlsTabControl.DMXEndChannelLostFocusNotify += new DMXControlsTabControl.DMXEndChannelLostFocusNotifyHandler(DMXEndChannelLostFocus);
            // Checking and unchecking the mapping box are separate events, and both handlers send
            // their on/off command at once.
            DMXControlsTabControl.EnableDMXMappingCBCheckedNotify += new DMXControlsTabControl.EnableDMXMappingCBCheckedNotifyHandler(EnableDMXMappingCBChecked);
            DMXControlsTabControl.EnableDMXMappingCBUncheckedNotify += new DMXControlsTabControl.EnableDMXMappingCBUncheckedNotifyHandler(EnableDMXMappingCBUnchecked);
            DMXControlsTabControl.EaseInTriggerChannelLostFocusNotify += new DMXControlsTabControl.EaseInTriggerChannelLostFocusNotifyHandler(EaseInTriggerChannelLostFocus);
            DMXControlsTabControl.AnalogStartChannelLostFocusNotify += new DMXControlsTabControl.AnalogStartChannelLostFocusNotifyHandler(AnalogStartChannelLostFocus);
            DMXControlsTabControl.DigitalStartChannelLostFocusNotify += new DMXControlsTabControl.DigitalStartChannelLostFocusNotifyHandler(DigitalStartChannelLostFocus);
            DMXControlsTabControl.DMXMappingTimeoutLostFocusNotify += new DMXControlsTabControl.DMXMappingTimeoutLostFocusNotifyHandler(DMXMappingTimeoutLostFocus);
            DMXControlsTabControl.DMXFrameRateLostFocusNotify += new DMXControlsTabControl.DMXFrameRateLostFocusNotifyHandler(DMXFrameRateLostFocus);
            DMXControlsTabControl.DMXByteDelayLostFocusNotify += new DMXControlsTabControl.DMXByteDelayLostFocusNotifyHandler(DMXByteDelayLostFocus);

            // PC serial port events
            PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify += new PCSerialPortsTabControl.SerialPort1BaudRateChangedNotifyHandler(SerialPort1BaudRateChanged);
            PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify += new PCSerialPortsTabControl.SerialPort2BaudRateChangedNotifyHandler(SerialPort2BaudRateChanged);
            PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify += new PCSerialPortsTabControl.SerialPort3BaudRateChangedNotifyHandler(SerialPort3BaudRateChanged);

            // PC Variables
            PCVariablesTabControl.MonitorVariablesCheckedNotify += new PCVariablesTabControl.MonitorVariablesCheckedNotifyHandler(MonitorVariablesChanged);
            // MonitorVariables starts or stops polling of variable values, and LoadVariableTitles
            // turns title loading on or off.
            PCVariablesTabControl.LoadVariableTitlesCheckedNotify += new PCVariablesTabControl.LoadVariableTitlesCheckedNotifyHandler(VariableTitlesChecked);

            // Close window connects
            myProIO.CloseAllWindows += new GalnolorDevice.CloseAllWindowsHandler(CloseThisWindow);
        }


        /// <summary>
        /// Executes when the window starts loading.  Sets up the window to display device settings.
        /// </summary>
        private void DeviceWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Set DMX Merge Mode Value
            DetermineDMXMergeMode();
            // Set DMX Mapping Enabled    
            CheckDMXMappingEnabled();
            // Show Updated values
            UpdateDisplayedValues();
            // Clear red test from changed values
            ClearAllRedChanges();


            // This runs after UpdateDisplayedValues, whose final Clear empties the change queue,
            // so nothing queued while the merge-mode and mapping controls were being set above
            // survives. This line also replaces any text those steps logged, leaving the log
            // holding a single space.
            ConsoleLogBox.Text = " ";
            
        }

        /// <summary>
        /// Undoes each subscription made in the constructor. Removing a freshly built delegate
        /// works because delegates compare equal when they wrap the same method on the same object.
        /// </summary>
        private void DeviceWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            myProIO.DeviceWindowOpen = false;

            // Remove connections for when changes occur to the device
            myProIO.NewMessageReceived -= new GalnolorDevice.NewMessageReceivedHandler(DisplayReceivedMessage);
            myProIO.NewVariableInfoArray -= new GalnolorDevice.NewVariableInfoArrayHandler(ProcessReceivedVariableArray);
            myProIO.NewVariableTitle -= new GalnolorDevice.NewVariableTitleHandler(ProcessReceivedVariableTitle);
            myProIO.DeviceValueChanged -= new GalnolorDevice.DeviceValueChangedHandler(UpdateDisplayedValues);
            // Detaching CloseAllWindows means a later close request from the device no longer
            // reaches this window once it is gone.
            myProIO.CloseAllWindows -= new GalnolorDevice.CloseAllWindowsHandler(CloseThisWindow);

            // Hardware/Network Tab connections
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

            // Relay8 Output Events
            Relay8OutputTabControl.Output1ClickedNotify -= new Relay8OutputTabControl.Output1ClickedNotifyHandler(Output1Clicked);
            Relay8OutputTabControl.Output2ClickedNotify -= new Relay8OutputTabControl.Output2ClickedNotifyHandler(Output2Clicked);
            Relay8OutputTabControl.Output3ClickedNotify -= new Relay8OutputTabControl.Output3ClickedNotifyHandler(Output3Clicked);
            Relay8OutputTabControl.Output4ClickedNotify -= new Relay8OutputTabControl.Output4ClickedNotifyHandler(Output4Clicked);
            Relay8OutputTabControl.Output5ClickedNotify -= new Relay8OutputTabControl.Output5ClickedNotifyHandler(Output5Clicked);
            Relay8OutputTabControl.Output6ClickedNotify -= new Relay8OutputTabControl.Output6ClickedNotifyHandler(Output6Clicked);
            Relay8OutputTabControl.Output7ClickedNotify -= new Relay8OutputTabControl.Output7ClickedNotifyHandler(Output7Clicked);
            Relay8OutputTabControl.Output8ClickedNotify -= new Relay8OutputTabControl.Output8ClickedNotifyHandler(Output8Clicked);

            // DMX Tab events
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

            // PC serial port events
            PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify -= new PCSerialPortsTabControl.SerialPort1BaudRateChangedNotifyHandler(SerialPort1BaudRateChanged);
            PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify -= new PCSerialPortsTabControl.SerialPort2BaudRateChangedNotifyHandler(SerialPort2BaudRateChanged);
            PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify -= new PCSerialPortsTabControl.SerialPort3BaudRateChangedNotifyHandler(SerialPort3BaudRateChanged);

            // PC Variables
            PCVariablesTabControl.MonitorVariablesCheckBox.IsChecked = false;
            // Monitoring is switched off before its event is detached. Unchecking the box and
            // calling MonitorVariablesChanged directly stops the device's variableStatusTimer and
            // clears variableScanEnabled, whether or not the checkbox raised its own notify event.
            MonitorVariablesChanged();
            PCVariablesTabControl.MonitorVariablesCheckedNotify -= new PCVariablesTabControl.MonitorVariablesCheckedNotifyHandler(MonitorVariablesChanged);
            PCVariablesTabControl.LoadVariableTitlesCheckedNotify -= new PCVariablesTabControl.LoadVariableTitlesCheckedNotifyHandler(VariableTitlesChecked);
        }

        /// <summary>
        /// Subscribed to the device's CloseAllWindows event in the constructor; it just closes this
        /// window.
        /// </summary>
        public void CloseThisWindow()
        {
            this.Close();
        }

        /////////////////////////////////////////////////////////////////////////////////////
        //
        //  GUI Events
        //
        /////////////////////////////////////////////////////////////////////////////////////
        
        /// <summary>
        /// UpdateDisplayedValues called when settings from device reload or when data is first loaded onto the GUI.
        /// </summary>
        public void UpdateDisplayedValues()
        {
            // Hardware/Network Tab
            ProIOHardwareNetworkTabControl.IPAddressTextBox.Text = myProIO.DeviceIPAddress;
            // Every box is overwritten from the device object, so text typed but not saved is
            // lost. The merge-mode combo box and the mapping checkbox are not refreshed here;
            // DeviceWindowLoaded sets them.
            ProIOHardwareNetworkTabControl.Port1TextBox.Text = myProIO.DevicePort1;
            ProIOHardwareNetworkTabControl.Port2TextBox.Text = myProIO.DevicePort2;
            ProIOHardwareNetworkTabControl.Port3TextBox.Text = myProIO.DevicePort3;
            ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text = myProIO.DeviceSubnetMask;
            // The version fields are display-only text blocks, and SaveChangesClicked never copies
            // them back.
            ProIOHardwareNetworkTabControl.HardwareVersionTextBlock.Text = myProIO.DeviceHardwareVersion;
            ProIOHardwareNetworkTabControl.SoftwareVersionTextBlock.Text = myProIO.DeviceSoftwareVersion;
            ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = myProIO.SubDeviceID;

            // DMX Tab
            DMXControlsTabControl.DMXStartChannelTextBox.Text = myProIO.DeviceDMXStartChannel;
            DMXControlsTabControl.DMXEndChannelTextBox.Text = myProIO.DeviceDMXEndChannel;
            DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = myProIO.DeviceDMXEaseInTriggerChannel;
            DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = myProIO.DeviceDMXAnalogStartChannel;
            DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = myProIO.DeviceDMXDigitalStartChannel;
            DMXControlsTabControl.DMXInTimeoutTextBox.Text = myProIO.DeviceDMXInTimeout;
            DMXControlsTabControl.DMXFrameRateTextBox.Text = myProIO.DeviceDMXFrameRate;
            DMXControlsTabControl.DMXByteDelayTextBox.Text = myProIO.DeviceDMXByteDelay;

            // PC Serial Port Tab
            PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex = myProIO.SerialPort1BaudRateIndex;
            // Baud rates are held as combo-box positions, not as rates, and SaveChangesClicked
            // writes SelectedIndex straight back into these same properties.
            PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex = myProIO.SerialPort2BaudRateIndex;
            PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex = myProIO.SerialPort3BaudRateIndex;

            //Clear the valueChangeQueue
            deviceValueChangeQueue.Clear();

        }

        /// <summary>
        /// Appends each received message exactly as given, adding no separator or newline.
        /// </summary>
        public void DisplayReceivedMessage(String aMessage)
        {
            ConsoleLogBox.Text += aMessage;
        }

        /// <summary>
        /// Enter sends the box text even when it is empty, but only non-empty text goes into the
        /// history. The line is echoed to the log after "&gt;" on its own line, then the box is
        /// cleared. SendConsoleMessageClicked repeats these steps for the Send button.
        /// </summary>
        private void ConsoleMessageEnterPressed(object sender, System.Windows.Input.KeyEventArgs e)
        {

            if(e.Key == Key.Return)
            {
                myProIO.SendMessage(ConsoleMessageBox.Text);

                // Blank lines are still sent by the call above but kept out of the history, so Up
                // and Down never recall an empty entry.
                if (ConsoleMessageBox.Text.Length > 0)
                {
                    commandHistory.Add(ConsoleMessageBox.Text);
                    // Resetting to Count makes the next Up show the command just sent, and the
                    // next Down wrap to the oldest entry.
                    commandHistoryCount = commandHistory.Count;
                }

                ConsoleLogBox.Text += ("\n>" + ConsoleMessageBox.Text + "\n");
                ConsoleMessageBox.Text = "";
            }

        }

        /// <summary>
        /// Up and Down walk commandHistory with wrap-around. With history [a, b, c] and
        /// commandHistoryCount at 3 after a send, Up shows c, then b, then a, then moves to -1 and
        /// wraps to c. Down from 3 moves to 4, which is past the end, so it wraps to index 0 and
        /// shows a. With an empty history both keys do nothing.
        /// </summary>
        private void ConsoleMessageKeyPressed(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == Key.Up)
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
                        commandHistoryCount = commandHistory.Count - 1;
                        ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                }               
            }
            else if(e.Key == Key.Down)
            {
                if (commandHistory.Count > 0)
                {
                    commandHistoryCount++;

                    if(commandHistoryCount < commandHistory.Count)
                    {
                        ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                    else
                    {
                        commandHistoryCount = 0;
                        ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                }
            }

        }

        /// <summary>
        /// Same steps as pressing Enter: send, record non-empty text in the history, echo it after
        /// "&gt;", then clear the box.
        /// </summary>
        private void SendConsoleMessageClicked(object sender, RoutedEventArgs e)
        {
            myProIO.SendMessage(ConsoleMessageBox.Text);

            if(ConsoleMessageBox.Text.Length > 0)
            {
                commandHistory.Add(ConsoleMessageBox.Text);
                commandHistoryCount = commandHistory.Count;
            }

            ConsoleLogBox.Text += ("\n>" + ConsoleMessageBox.Text + "\n");
            ConsoleMessageBox.Text = "";
        }

        /// <summary>
        /// Clearing the log also removes the red changed-value marks on the hardware and DMX tabs.
        /// Pending entries in deviceValueChangeQueue stay, and the next save still sends them.
        /// </summary>
        private void ClearLogClicked(object sender, RoutedEventArgs e)
        {
            ConsoleLogBox.Text = "";

            ClearAllRedChanges();
        }

        private void InfoButtonClicked(object sender, RoutedEventArgs e)
        {
            // Sends the fixed "!?#" query straight away, outside the change queue.
            myProIO.SendMessage("!?#");
        }

        private void KeepConsoleLogScrolledToBottom(object sender, TextChangedEventArgs e)
        {
            // Runs on every change to the log text and scrolls to the last line so new output
            // stays in view; LineCount - 1 is that line's zero-based index.
            ConsoleLogBox.ScrollToLine(ConsoleLogBox.LineCount - 1);
        }

        /// <summary>
        /// Commits pending edits. Each queued command is sent and echoed in the dictionary's
        /// enumeration order, which the code does not set, so queued commands must not rely on one
        /// another's order. All box values are then copied into the device object, whether or not
        /// they were queued, and UpdateDisplayedValues redraws from those values and empties the
        /// queue.
        /// </summary>
        private void SaveChangesClicked(object sender, RoutedEventArgs e)
        {           
            // Output queue to screen
            foreach(KeyValuePair<string, string> pair in deviceValueChangeQueue)
            {
                myProIO.SendMessage(pair.Value);
                ConsoleLogBox.Text += "\n>" + pair.Value;
            }

            // Update local values           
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

            // Merge mode, daisy-chain baud rate and mapping state have no box copied back here;
            // they reach the device only through their queued or immediate commands.
            myProIO.SerialPort1BaudRateIndex = PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex;
            myProIO.SerialPort2BaudRateIndex = PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex;
            myProIO.SerialPort3BaudRateIndex = PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex;

            // Closes the block of echoed commands with a newline.
            ConsoleLogBox.Text += "\n";

            // Update GUI display
            UpdateDisplayedValues();

            // Clear changed marks
            ClearAllRedChanges();
        }

        /// <summary>
        /// Removes the red changed-value marking on the hardware/network and DMX tabs only;
        /// deviceValueChangeQueue is left as it is.
        /// </summary>
        private void ClearAllRedChanges()
        {
            ProIOHardwareNetworkTabControl.ClearAllRedChanges();
            DMXControlsTabControl.ClearAllRedChanges();
        }

        /// <summary>
        /// Replaces the whole log text instead of appending, so the log holds only the most recent
        /// message passed in.
        /// </summary>
        public void FirmwareUpdateReadLine(string aMessage)
        {
            ConsoleLogBox.Text = aMessage;
        }

        /// <summary>
        /// Update Firmware of a device.
        /// </summary>
        public void UpdateFirmware()
        {
            // Launch dialog 
            OpenFileDialog firmwareUpdateFileDialog = new OpenFileDialog();
            // Opens a plain file picker rooted at c:\. Only when the user confirms a file does it
            // pass the dialog object itself, not just the path, to InitiateFirmwareUpdate.
            firmwareUpdateFileDialog.InitialDirectory = @"c:\";

            bool? result = firmwareUpdateFileDialog.ShowDialog();
            if (result == true && result == true)
            {
                myProIO.InitiateFirmwareUpdate(firmwareUpdateFileDialog);
            }
        }

        private void IPAddressLostFocus()
        {
            try
            {
                // A box matching the stored address drops any pending change. Text that passes IsIPv4
                // is queued as "!sip<address>#". Anything else reverts the box and drops any
                // pending address change. Exceptions raised inside are caught and discarded.
                if (ProIOHardwareNetworkTabControl.IPAddressTextBox.Text != myProIO.DeviceIPAddress)
                {
                    // Check if valid IP is entered
                    if (myProIO.IsIPv4(ProIOHardwareNetworkTabControl.IPAddressTextBox.Text))
                    {
                        // Check if there is already a change pending, if so update it
                        if (deviceValueChangeQueue.ContainsKey("IPAddress"))
                        {
                            deviceValueChangeQueue["IPAddress"] = "!sip" + ProIOHardwareNetworkTabControl.IPAddressTextBox.Text + "#";
                        }
                        else // otherwise add one
                        {
                            deviceValueChangeQueue.Add("IPAddress", "!sip" + ProIOHardwareNetworkTabControl.IPAddressTextBox.Text + "#");
                        }
                    }
                    else
                    {
                        // Revert to value currently on device
                        ProIOHardwareNetworkTabControl.IPAddressTextBox.Text = myProIO.DeviceIPAddress;

                        // Check if there is already a change pending, if so remove it
                        if (deviceValueChangeQueue.ContainsKey("IPAddress"))
                        {
                            deviceValueChangeQueue.Remove("IPAddress");
                        }
                    }
                }
                else
                {
                    deviceValueChangeQueue.Remove("IPAddress");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Follows the same rules as the IP address, using IsIPv4 and "!ssm" for the mask. Each add
        /// or replace is also echoed to the log, and each removal logs "&gt;cleared". Any exception
        /// is swallowed, leaving the box and the queue as they were when it was raised.
        /// </summary>
        private void SubnetMaskLostFocus()
        {
            try
            {
                if (ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text != myProIO.DeviceSubnetMask)
                {
                    // Check if valid IP is entered
                    if (myProIO.IsIPv4(ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text))
                    {
                        // Check if there is already a change pending, if so update it
                        if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                        {
                            deviceValueChangeQueue["SubnetMask"] = "!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#";
                            ConsoleLogBox.Text += "\n>!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#";
                        }
                        else // otherwise add one
                        {
                            deviceValueChangeQueue.Add("SubnetMask", "!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#");
                            ConsoleLogBox.Text += "\n>!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#";
                        }
                    }
                    else
                    {
                        // Revert to value currently on device
                        ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text = myProIO.DeviceSubnetMask;
                        // Check if there is already a change pending, if so remove it
                        if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                        {
                            deviceValueChangeQueue.Remove("SubnetMask");
                            ConsoleLogBox.Text += "\n>cleared";
                        }
                    }
                }
                else if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                {
                    deviceValueChangeQueue.Remove("SubnetMask");
                    ConsoleLogBox.Text += "\n>cleared";
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks, clamps and queues the first port as "!spo1&lt;port&gt;#". Numbers above 65534
        /// become "65534", negatives become "0", in-range numbers keep their typed text, and
        /// non-numbers revert to the stored value. The entry is then added or replaced when the box
        /// differs from the stored port and removed otherwise, so typing 70000 over a stored 8080
        /// queues "!spo165534#".
        /// </summary>
        private void Port1LostFocus()
        {
            int portNumber;

            // int.TryParse also fails on numbers outside the int range, such as 99999999999, so
            // those revert instead of clamping.
            if (int.TryParse(ProIOHardwareNetworkTabControl.Port1TextBox.Text, out portNumber))
            {
                if (portNumber > 65534)
                {
                    ProIOHardwareNetworkTabControl.Port1TextBox.Text = "65534";
                }
                else if (portNumber < 0)
                {
                    ProIOHardwareNetworkTabControl.Port1TextBox.Text = "0";
                }
            }
            else // User enter something other than a number.
            {
                // Revert to last comitted device value
                ProIOHardwareNetworkTabControl.Port1TextBox.Text = myProIO.DevicePort1;
            }

            // The comparison is on text, not on numbers, so "080" differs from a stored "80" and
            // is queued as typed.
            if (ProIOHardwareNetworkTabControl.Port1TextBox.Text != myProIO.DevicePort1)
            {
                // Check if there is already a change pending, if so update it
                if (deviceValueChangeQueue.ContainsKey("PortOne"))
                {
                    deviceValueChangeQueue["PortOne"] = "!spo1" + ProIOHardwareNetworkTabControl.Port1TextBox.Text + "#";
                }
                else // otherwise add one
                {
                    deviceValueChangeQueue.Add("PortOne", "!spo1" + ProIOHardwareNetworkTabControl.Port1TextBox.Text + "#");
                }
            }
            else
            {
                // Removing a key that is not present does nothing and raises no error.
                deviceValueChangeQueue.Remove("PortOne");
            }
        }

        /// <summary>
        /// Same steps as Port1LostFocus for the second port, under key "PortTwo" with prefix
        /// "!spo2".
        /// </summary>
        private void Port2LostFocus()
        {
            int portNumber;

            if (int.TryParse(ProIOHardwareNetworkTabControl.Port2TextBox.Text, out portNumber))
            {
                if (portNumber > 65534)
                {
                    ProIOHardwareNetworkTabControl.Port2TextBox.Text = "65534";
                }
                else if (portNumber < 0)
                {
                    ProIOHardwareNetworkTabControl.Port2TextBox.Text = "0";
                }
            }
            else // User enter something other than a number.
            {
                // Revert to last comitted device value
                ProIOHardwareNetworkTabControl.Port2TextBox.Text = myProIO.DevicePort2;
            }

            if (ProIOHardwareNetworkTabControl.Port2TextBox.Text != myProIO.DevicePort2)
            {
                // Check if there is already a change pending, if so update it
                if (deviceValueChangeQueue.ContainsKey("PortTwo"))
                {
                    deviceValueChangeQueue["PortTwo"] = "!spo2" + ProIOHardwareNetworkTabControl.Port2TextBox.Text + "#";
                }
                else // otherwise add one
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
        /// Same steps as Port1LostFocus for the third port, under key "PortThree" with prefix
        /// "!spo3".
        /// </summary>
        private void Port3LostFocus()
        {
            int portNumber;

            if (int.TryParse(ProIOHardwareNetworkTabControl.Port3TextBox.Text, out portNumber))
            {
                if (portNumber > 65534)
                {
                    ProIOHardwareNetworkTabControl.Port3TextBox.Text = "65534";
                }
                else if (portNumber < 0)
                {
                    ProIOHardwareNetworkTabControl.Port3TextBox.Text = "0";
                }
            }
            else // User enter something other than a number.
            {
                // Revert to last comitted device value
                ProIOHardwareNetworkTabControl.Port3TextBox.Text = myProIO.DevicePort3;
            }

            if (ProIOHardwareNetworkTabControl.Port3TextBox.Text != myProIO.DevicePort3)
            {
                // Check if there is already a change pending, if so update it
                if (deviceValueChangeQueue.ContainsKey("PortThree"))
                {
                    deviceValueChangeQueue["PortThree"] = "!spo3" + ProIOHardwareNetworkTabControl.Port3TextBox.Text + "#";
                }
                else // otherwise add one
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
        /// Clamps sub-device IDs to 0..127 and queues them as "!ssi&lt;id&gt;#" under
        /// "SubDeviceID". For example, 200 becomes "127" and -5 becomes "0". The stored ID is also
        /// the number the output handlers turn into their relay address.
        /// </summary>
        private void SubDeviceIDLostFocus()
        {
            int subDeviceID;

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
            else // User enter something other than a number.
            {
                // Revert to last comitted device value
                ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = myProIO.SubDeviceID;
            }

            if (ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text != myProIO.SubDeviceID)
            {
                // Check if there is already a change pending, if so update it
                if (deviceValueChangeQueue.ContainsKey("SubDeviceID"))
                {
                    deviceValueChangeQueue["SubDeviceID"] = "!ssi" + ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text + "#";
                }
                else // otherwise add one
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
        /// This method is called when the Daisy Chain Baud Rate ComboBox is changed.
        /// </summary>
        /// <param name="newBaudRate">
        /// This String is updated with the selected Daisy Chain Baud Rate
        /// </param>
        private void DaisyChainBaudRateChanged(string newBaudRate)
        {
            // Check if there is already a change pending, if so update it
            if (deviceValueChangeQueue.ContainsKey("DaisyChainBaudRate"))
            {
                // Every selection queues a command, even one equal to the current rate, because
                // nothing compares it; choosing 115200 queues "!sdb1:115200#". The log line says
                // whether an existing entry was replaced or a new one added.
                deviceValueChangeQueue["DaisyChainBaudRate"] = "!sdb1:" + newBaudRate + "#";
                ConsoleLogBox.Text += "\n>Changed: !sdb1:" + newBaudRate + "#";
            }
            else // otherwise add one
            {
                deviceValueChangeQueue.Add("DaisyChainBaudRate", "!sdb1:" + newBaudRate + "#");
                ConsoleLogBox.Text += "\n>Added: !sdb1:" + newBaudRate + "#";
            }
        }

        /// <summary>
        /// Event handler for when the firmware update button is clicked, launches the FirmwareUpdateWindow.
        /// </summary>
        private void FirmwareUpdateClicked()
        {
            // Runs in two modal steps: SelectFirmwareWindow picks the firmware file, then
            // FirmwareUpdateWindow runs the update with that window's file dialog and this device.
            // A false or null result from the first dialog ends here with no message.
            SelectFirmwareWindow deviceNetworkFirmwareStatusWindow = new SelectFirmwareWindow("ProIO");

            // Display dialog with path to firmware
            bool? result = deviceNetworkFirmwareStatusWindow.ShowDialog();

            // Update actual firmware
            if (result == true && result == true)
            {
                OpenFileDialog firmwareUpdateFileDialog = deviceNetworkFirmwareStatusWindow.firmwareUpdateFileDialog;
                FirmwareUpdateWindow firmwareUpdateWindow = new FirmwareUpdateWindow(firmwareUpdateFileDialog, myProIO);
                // ShowDialog blocks until the update window closes, and only an explicit true
                // counts as success; false or null shows the cancel-or-failure message.
                bool? updateResult = firmwareUpdateWindow.ShowDialog();

                if (updateResult == true && updateResult == true)
                {
                    MessageBox.Show("Firmware update complete!");
                }
                else
                {
                    MessageBox.Show("Firmware update canceled or failed.");
                }
            }
        }



        private void FactoryDefaultsClicked()
        {
            // The factory reset is sent as soon as OK is pressed, outside the change queue, and
            // anything already queued stays pending.
            MessageBoxResult result = MessageBox.Show("Restore Device to Factory Defaults?", "Restore Defaults?", System.Windows.MessageBoxButton.OKCancel);

            if (result == MessageBoxResult.OK)
            {
                myProIO.SendMessage("!sfactory#");
            }
        }

        private void RebootDeviceClicked()
        {
            // The reboot also goes straight to the device after confirmation; Cancel, or closing
            // the message box, sends nothing.
            MessageBoxResult result = MessageBox.Show("Reboot Device?", "Reboot?", System.Windows.MessageBoxButton.OKCancel);

            if (result == MessageBoxResult.OK)
            {
                myProIO.SendMessage("!sreboot#");
            }
        }

        /// <summary>
        /// Each output handler sends one relay command at once. The address is SubDeviceID * 2 - 1,
        /// so sub-device 3 gives 5. The field after ":" is a run of zeros ending in a 1 at the
        /// output's position: "1" for output 1, "0001" for output 4. An unchecked status box sends
        /// "!eea"; a checked or indeterminate box sends "!eeo". So with ID 3, an unchecked output 1
        /// sends "!eea5:1#". SubDeviceID must hold an integer string for Convert.ToInt32.
        /// </summary>
        private void Output1Clicked()
        {
            // Execute function in the direction the user last set.  If enabled 
            if (Relay8OutputTabControl.DeviceOutput1StatusBox.IsChecked == false)
            {
                myProIO.SendMessage("!eea" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":1#");
            }
            else
            {
                myProIO.SendMessage("!eeo" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":1#");
            }
        }

        /// <summary>
        /// Output 2 uses pattern "01". With sub-device 1 the address is 1 * 2 - 1 = 1, giving
        /// "!eea1:01#" or "!eeo1:01#".
        /// </summary>
        private void Output2Clicked()
        {
            // Execute function in the direction the user last set.  If enabled 
            if (Relay8OutputTabControl.DeviceOutput2StatusBox.IsChecked == false)
            {
                myProIO.SendMessage("!eea" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":01#");
            }
            else
            {
                myProIO.SendMessage("!eeo" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":01#");
            }

        }

        /// <summary>
        /// Output 3 uses pattern "001". Sub-device 0 is allowed by the ID clamp and gives address 0
        /// * 2 - 1 = -1, so the command is "!eea-1:001#".
        /// </summary>
        private void Output3Clicked()
        {
            // Execute function in the direction the user last set.  If enabled 
            if (Relay8OutputTabControl.DeviceOutput3StatusBox.IsChecked == false)
            {
                myProIO.SendMessage("!eea" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":001#");
            }
            else
            {
                myProIO.SendMessage("!eeo" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":001#");
            }

        }

        /// <summary>
        /// Output 4 uses pattern "0001", and each following output adds one more leading zero.
        /// </summary>
        private void Output4Clicked()
        {
            // Execute function in the direction the user last set.  If enabled 
            if (Relay8OutputTabControl.DeviceOutput4StatusBox.IsChecked == false)
            {
                myProIO.SendMessage("!eea" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":0001#");
            }
            else
            {
                myProIO.SendMessage("!eeo" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":0001#");
            }
        }

        /// <summary>
        /// Output 5 uses pattern "00001", with the same address rule.
        /// </summary>
        private void Output5Clicked()
        {
            // Execute function in the direction the user last set.  If enabled 
            if (Relay8OutputTabControl.DeviceOutput5StatusBox.IsChecked == false)
            {
                myProIO.SendMessage("!eea" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":00001#");
            }
            else
            {
                myProIO.SendMessage("!eeo" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":00001#");
            }
        }

        /// <summary>
        /// Output 6 uses pattern "000001".
        /// </summary>
        private void Output6Clicked()
        {
            // Execute function in the direction the user last set.  If enabled 
            if (Relay8OutputTabControl.DeviceOutput6StatusBox.IsChecked == false)
            {
                myProIO.SendMessage("!eea" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":000001#");
            }
            else
            {
                myProIO.SendMessage("!eeo" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":000001#");
            }
        }

        /// <summary>
        /// Output 7 uses pattern "0000001".
        /// </summary>
        private void Output7Clicked()
        {
            // Execute function in the direction the user last set.  If enabled 
            if (Relay8OutputTabControl.DeviceOutput7StatusBox.IsChecked == false)
            {
                myProIO.SendMessage("!eea" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":0000001#");
            }
            else
            {
                myProIO.SendMessage("!eeo" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":0000001#");
            }
        }

        /// <summary>
        /// Output 8 has the longest pattern, seven zeros then a 1, with the same address rule.
        /// </summary>
        private void Output8Clicked()
        {
            // Execute function in the direction the user last set.  If enabled 
            if (Relay8OutputTabControl.DeviceOutput8StatusBox.IsChecked == false)
            {
                myProIO.SendMessage("!eea" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":00000001#");
            }
            else
            {
                myProIO.SendMessage("!eeo" + ((Convert.ToInt32(myProIO.SubDeviceID) * 2) - 1) + ":00000001#");
            }
        }

        /// <summary>
        /// Clamps the DMX start channel to 0..512 and queues it as "!sds&lt;n&gt;#". This field is
        /// queued on every focus loss without comparing it to the stored value, so leaving the box
        /// untouched still adds an entry that the next save sends.
        /// </summary>
        private void DMXStartChannelLostFocus()
        {
            int dmxChannel;

            if (int.TryParse(DMXControlsTabControl.DMXStartChannelTextBox.Text, out dmxChannel))
            {
                if (dmxChannel > 512)
                {
                    DMXControlsTabControl.DMXStartChannelTextBox.Text = "512";
                }
                else if (dmxChannel < 0)
                {
                    DMXControlsTabControl.DMXStartChannelTextBox.Text = "0";
                }
            }
            else // User enter something other than a number.
            {
                // Revert to last comitted device value
                DMXControlsTabControl.DMXStartChannelTextBox.Text = myProIO.DeviceDMXStartChannel;
            }

            // Check if there is already a change pending, if so update it
            if (deviceValueChangeQueue.ContainsKey("DMXStartChannel"))
            {
                deviceValueChangeQueue["DMXStartChannel"] = "!sds" + DMXControlsTabControl.DMXStartChannelTextBox.Text + "#";
            }
            else // otherwise add one
            {
                deviceValueChangeQueue.Add("DMXStartChannel", "!sds" + DMXControlsTabControl.DMXStartChannelTextBox.Text + "#");
            }
        }

        /// <summary>
        /// The end channel uses the same clamp and always-queue steps with "!sde". It is not
        /// compared with the start channel, so an end of 10 with a start of 20 is queued as it is.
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
            else // User enter something other than a number.
            {
                // Revert to last comitted device value
                DMXControlsTabControl.DMXEndChannelTextBox.Text = myProIO.DeviceDMXEndChannel;
            }

            // Check if there is already a change pending, if so update it
            if (deviceValueChangeQueue.ContainsKey("DMXEndChannel"))
            {
                deviceValueChangeQueue["DMXEndChannel"] = "!sde" + DMXControlsTabControl.DMXEndChannelTextBox.Text + "#";
            }
            else // otherwise add one
            {
                deviceValueChangeQueue.Add("DMXEndChannel", "!sde" + DMXControlsTabControl.DMXEndChannelTextBox.Text + "#");
            }
        }

        /// <summary>
        /// Mapping counts as on when the analog start, digital start or ease-in trigger value is
        /// anything other than the exact text "OFF". The comparison is case-sensitive, so "off"
        /// counts as on. Only when all three equal "OFF" are the flag cleared and the four mapping
        /// boxes disabled.
        /// </summary>
        private void CheckDMXMappingEnabled()
        {
            if (myProIO.DeviceDMXAnalogStartChannel != "OFF" ||
                myProIO.DeviceDMXDigitalStartChannel != "OFF" ||
                myProIO.DeviceDMXEaseInTriggerChannel != "OFF")
            {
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


        /// <summary>
        /// Maps the device's merge-mode string to combo-box positions 0 through 6;
        /// DMXMergeModeChanged later sends that position, not the string. A string that matches
        /// none of the seven leaves the current selection unchanged.
        /// </summary>
        private void DetermineDMXMergeMode()
        {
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
        /// This method is called when the DMX Merge Mode ComboBox is changed.
        /// </summary>
        private void DMXMergeModeChanged()
        {
            // Check if there is already a change pending, if so update it
            if (deviceValueChangeQueue.ContainsKey("DMXMergeMode"))
            {
                // The command carries the combo-box index, so choosing the fourth entry queues
                // "!sdm3#". Every change is queued and logged without comparing it to the stored
                // mode.
                deviceValueChangeQueue["DMXMergeMode"] = "!sdm" + DMXControlsTabControl.MergeModeComboBox.SelectedIndex + "#";
                ConsoleLogBox.Text += "\n>Changed: !sdm" + DMXControlsTabControl.MergeModeComboBox.SelectedIndex + "#";
            }
            else // otherwise add one
            {
                deviceValueChangeQueue.Add("DMXMergeMode", "!sdm" + DMXControlsTabControl.MergeModeComboBox.SelectedIndex + "#");
                ConsoleLogBox.Text += "\n>Added: !sdm" + DMXControlsTabControl.MergeModeComboBox.SelectedIndex + "#";
            }
        }

        /// <summary>
        /// Clamps the ease-in trigger to 0..512 and queues it as "!ssd&lt;n&gt;#" only when it
        /// differs from the stored text. Text such as "OFF" fails TryParse and reverts to the
        /// stored value. There is no removal branch, so an entry queued earlier stays even when the
        /// box goes back to the stored value.
        /// </summary>
        private void EaseInTriggerChannelLostFocus()
        {
            int easeInTriggerChannel;

            if (int.TryParse(DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text, out easeInTriggerChannel))
            {
                if (easeInTriggerChannel > 512)
                {
                    DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = "512";
                }
                else if (easeInTriggerChannel < 0)
                {
                    DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = "0";
                }
            }
            else // User enter something other than a number.
            {
                // Revert to last comitted device value
                DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = myProIO.DeviceDMXEaseInTriggerChannel;
            }

            if (DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text != myProIO.DeviceDMXEaseInTriggerChannel)
            {
                // Check if there is already a change pending, if so update it
                if (deviceValueChangeQueue.ContainsKey("EaseInTriggerChannel"))
                {
                    deviceValueChangeQueue["EaseInTriggerChannel"] = "!ssd" + DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text + "#";
                }
                else // otherwise add one
                {
                    deviceValueChangeQueue.Add("EaseInTriggerChannel", "!ssd" + DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text + "#");
                }
            }

        }

        /// <summary>
        /// Same steps for the analog start channel, with key "DMXAnalogStartChannel" and prefix
        /// "!sda". An earlier entry is likewise kept when the box returns to the stored value.
        /// </summary>
        private void AnalogStartChannelLostFocus()
        {
            int analogStartChannel;

            if (int.TryParse(DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text, out analogStartChannel))
            {
                if (analogStartChannel > 512)
                {
                    DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = "512";
                }
                else if (analogStartChannel < 0)
                {
                    DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = "0";
                }
            }
            else // User enter something other than a number.
            {
                // Revert to last comitted device value
                DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = myProIO.DeviceDMXAnalogStartChannel;
            }

            if (DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text != myProIO.DeviceDMXAnalogStartChannel)
            {
                // Check if there is already a change pending, if so update it
                if (deviceValueChangeQueue.ContainsKey("DMXAnalogStartChannel"))
                {
                    deviceValueChangeQueue["DMXAnalogStartChannel"] = "!sda" + DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text + "#";
                }
                else // otherwise add one
                {
                    deviceValueChangeQueue.Add("DMXAnalogStartChannel", "!sda" + DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text + "#");
                }
            }

        }

        /// <summary>
        /// Same steps for the digital start channel, with key "DMXDigitalStartChannel" and prefix
        /// "!sdd".
        /// </summary>
        private void DigitalStartChannelLostFocus()
        {
            int digitalStartChannel;

            if (int.TryParse(DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text, out digitalStartChannel))
            {
                if (digitalStartChannel > 512)
                {
                    DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = "512";
                }
                else if (digitalStartChannel < 0)
                {
                    DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = "0";
                }
            }
            else // User enter something other than a number.
            {
                // Revert to last comitted device value
                DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = myProIO.DeviceDMXDigitalStartChannel;
            }

            if (DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text != myProIO.DeviceDMXDigitalStartChannel)
            {
                // Check if there is already a change pending, if so update it
                if (deviceValueChangeQueue.ContainsKey("DMXDigitalStartChannel"))
                {
                    deviceValueChangeQueue["DMXDigitalStartChannel"] = "!sdd" + DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text + "#";
                }
                else // otherwise add one
                {
                    deviceValueChangeQueue.Add("DMXDigitalStartChannel", "!sdd" + DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text + "#");
                }
            }
        }

        /// <summary>
        /// The mapping timeout accepts 0..250 and is queued as "!sdt&lt;n&gt;#"; for example, 300
        /// becomes "250".
        /// </summary>
        private void DMXMappingTimeoutLostFocus()
        {
            int dmxMappingTimeout;

            if (int.TryParse(DMXControlsTabControl.DMXInTimeoutTextBox.Text, out dmxMappingTimeout))
            {
                if (dmxMappingTimeout > 250)
                {
                    DMXControlsTabControl.DMXInTimeoutTextBox.Text = "250";
                }
                else if (dmxMappingTimeout < 0)
                {
                    DMXControlsTabControl.DMXInTimeoutTextBox.Text = "0";
                }
            }
            else // User enter something other than a number.
            {
                // Revert to last comitted device value
                DMXControlsTabControl.DMXInTimeoutTextBox.Text = myProIO.DeviceDMXInTimeout;
            }

            if (DMXControlsTabControl.DMXInTimeoutTextBox.Text != myProIO.DeviceDMXInTimeout)
            {
                // Check if there is already a change pending, if so update it
                if (deviceValueChangeQueue.ContainsKey("DMXMappingTimeout"))
                {
                    deviceValueChangeQueue["DMXMappingTimeout"] = "!sdt" + DMXControlsTabControl.DMXInTimeoutTextBox.Text + "#";
                }
                else // otherwise add one
                {
                    deviceValueChangeQueue.Add("DMXMappingTimeout", "!sdt" + DMXControlsTabControl.DMXInTimeoutTextBox.Text + "#");
                }
            }
        }

        /// <summary>
        /// The frame rate is the only field here with a lower bound above zero. Values clamp to
        /// 10..44, so 5 becomes "10" and 60 becomes "44", and the result is queued as
        /// "!sdf&lt;n&gt;#".
        /// </summary>
        private void DMXFrameRateLostFocus()
        {
            int dmxFrameRate;

            if (int.TryParse(DMXControlsTabControl.DMXFrameRateTextBox.Text, out dmxFrameRate))
            {
                if (dmxFrameRate > 44)
                {
                    DMXControlsTabControl.DMXFrameRateTextBox.Text = "44";
                }
                else if (dmxFrameRate < 10)
                {
                    DMXControlsTabControl.DMXFrameRateTextBox.Text = "10";
                }
            }
            else // User enter something other than a number.
            {
                // Revert to last comitted device value
                DMXControlsTabControl.DMXFrameRateTextBox.Text = myProIO.DeviceDMXFrameRate;
            }

            if (DMXControlsTabControl.DMXFrameRateTextBox.Text != myProIO.DeviceDMXFrameRate)
            {
                // Check if there is already a change pending, if so update it
                if (deviceValueChangeQueue.ContainsKey("DMXFrameRate"))
                {
                    deviceValueChangeQueue["DMXFrameRate"] = "!sdf" + DMXControlsTabControl.DMXFrameRateTextBox.Text + "#";
                }
                else // otherwise add one
                {
                    deviceValueChangeQueue.Add("DMXFrameRate", "!sdf" + DMXControlsTabControl.DMXFrameRateTextBox.Text + "#");
                }
            }
        }

        /// <summary>
        /// The byte delay clamps to 0..250 and is queued as "!sbd&lt;n&gt;#" under "DMXByteDelay",
        /// with the same compare-then-queue rule.
        /// </summary>
        private void DMXByteDelayLostFocus()
        {
            int dmxByteDelay;

            if (int.TryParse(DMXControlsTabControl.DMXByteDelayTextBox.Text, out dmxByteDelay))
            {
                if (dmxByteDelay > 250)
                {
                    DMXControlsTabControl.DMXByteDelayTextBox.Text = "250";
                }
                else if (dmxByteDelay < 0)
                {
                    DMXControlsTabControl.DMXByteDelayTextBox.Text = "0";
                }
            }
            else // User enter something other than a number.
            {
                // Revert to last comitted device value
                DMXControlsTabControl.DMXByteDelayTextBox.Text = myProIO.DeviceDMXByteDelay;
            }

            if (DMXControlsTabControl.DMXByteDelayTextBox.Text != myProIO.DeviceDMXByteDelay)
            {
                // Check if there is already a change pending, if so update it
                if (deviceValueChangeQueue.ContainsKey("DMXByteDelay"))
                {
                    deviceValueChangeQueue["DMXByteDelay"] = "!sbd" + DMXControlsTabControl.DMXByteDelayTextBox.Text + "#";
                }
                else // otherwise add one
                {
                    deviceValueChangeQueue.Add("DMXByteDelay", "!sbd" + DMXControlsTabControl.DMXByteDelayTextBox.Text + "#");
                }
            }
        }

        /// <summary>
        /// Checking the box sends "!sdr1#" at once instead of queuing it, sets the device flag, and
        /// enables the four mapping boxes.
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

        /// <summary>
        /// Unchecking sends "!sdr0#" at once and disables the mapping boxes. Only the red marks are
        /// cleared, so any queued analog, digital, ease-in or timeout commands remain and go out on
        /// the next save.
        /// </summary>
        private void EnableDMXMappingCBUnchecked()
        {
            myProIO.DeviceDMXMappingEnabled = false;
            myProIO.SendMessage("!sdr0#");
            DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = false;
            DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = false;
            DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = false;
            DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = false;

            ClearAllRedChanges();
        }

        /// <summary>
        /// This method is called when the Serial Port 1 Baud Rate ComboBox is changed.
        /// </summary>
        /// <param name="newBaudRate">
        /// This String is updated with the selected Serial Port 1 Baud Rate
        /// </param>
        private void SerialPort1BaudRateChanged(string newBaudRate)
        {
            // Check if there is already a change pending, if so update it
            if (deviceValueChangeQueue.ContainsKey("SerialPort1BaudRate"))
            {
                // Each selection queues "!scc1=<rate>,8N1#" with the 8N1 suffix fixed; 9600 gives
                // "!scc1=9600,8N1#". Nothing compares it with the current rate.
                deviceValueChangeQueue["SerialPort1BaudRate"] = "!scc1=" + newBaudRate + ",8N1#";
                ConsoleLogBox.Text += "\n>Changed: !scc1=" + newBaudRate + ",8N1#";
            }
            else // otherwise add one
            {
                deviceValueChangeQueue.Add("SerialPort1BaudRate", "!scc1=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += "\n>Added: !scc1=" + newBaudRate + ",8N1#";
            }
        }

        /// <summary>
        /// This method is called when the Serial Port 2 Baud Rate ComboBox is changed.
        /// </summary>
        /// <param name="newBaudRate">
        /// This String is updated with the selected Serial Port 2 Baud Rate
        /// </param>
        private void SerialPort2BaudRateChanged(string newBaudRate)
        {
            // Check if there is already a change pending, if so update it
            if (deviceValueChangeQueue.ContainsKey("SerialPort2BaudRate"))
            {
                // Port 2 uses "!scc2=" under key "SerialPort2BaudRate", with the same suffix and
                // logging.
                deviceValueChangeQueue["SerialPort2BaudRate"] = "!scc2=" + newBaudRate + ",8N1#";
                ConsoleLogBox.Text += "\n>Changed: !scc2=" + newBaudRate + ",8N1#";
            }
            else // otherwise add one
            {
                deviceValueChangeQueue.Add("SerialPort2BaudRate", "!scc2=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += "\n>Added: !scc2=" + newBaudRate + ",8N1#";
            }
        }

        /// <summary>
        /// This method is called when the Serial Port 3 Baud Rate ComboBox is changed.
        /// </summary>
        /// <param name="newBaudRate">
        /// This String is updated with the selected Serial Port 3 Baud Rate
        /// </param>
        private void SerialPort3BaudRateChanged(string newBaudRate)
        {
            // Check if there is already a change pending, if so update it
            if (deviceValueChangeQueue.ContainsKey("SerialPort3BaudRate"))
            {
                // Port 3 uses "!scc3=" under key "SerialPort3BaudRate", with the same suffix and
                // logging.
                deviceValueChangeQueue["SerialPort3BaudRate"] = "!scc3=" + newBaudRate + ",8N1#";
                ConsoleLogBox.Text += "\n>Changed: !scc3=" + newBaudRate + ",8N1#";
            }
            else // otherwise add one
            {
                deviceValueChangeQueue.Add("SerialPort3BaudRate", "!scc3=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += "\n>Added: !scc3=" + newBaudRate + ",8N1#";
            }
        }

        /// <summary>
        /// When checked, starts the device's variable polling through
        /// DeviceVariableInfoStartListening. When unchecked, stops variableStatusTimer and clears
        /// variableScanEnabled directly. DeviceWindowClosing also calls this after unchecking the
        /// box.
        /// </summary>
        private void MonitorVariablesChanged()
        {
            if (PCVariablesTabControl.MonitorVariablesCheckBox.IsChecked == true)
            {
                myProIO.DeviceVariableInfoStartListening();
            }
            else // Stop listening
            {
                myProIO.variableStatusTimer.Stop();
                myProIO.variableScanEnabled = false;
            }
        }

        public void ProcessReceivedVariableArray(string[] aVariableArray)
        {
            // Labels are numbered from 1, so array element 0 goes to Variable1TextBlock. i
            // advances even when no element has that name, so a missing label drops only its own
            // value without shifting the rest.
            int i = 1;
            TextBlock varTextBlock;

            foreach (string variable in aVariableArray)
            {
                // FindName returns null when no element with that name is registered, and the null
                // check below skips such entries.
                varTextBlock = (TextBlock)PCVariablesTabControl.VariableGrid.FindName("Variable" + i.ToString() + "TextBlock");

                if (varTextBlock != null)
                {
                    varTextBlock.Text = variable;
                }
                i++;
            }
        }

        /// <summary>
        /// Checking asks the device for its titles, which arrive through ProcessReceivedVariableTitle.
        /// Unchecking puts all 100 labels back to their default "Variable n:" text.
        /// </summary>
        private void VariableTitlesChecked()
        {
            // Title elements are named "variable<n>Title", while the value labels use
            // "Variable<n>TextBlock". The loop below casts each FindName result directly, so all
            // 100 title elements must exist.
            if (PCVariablesTabControl.LoadVariableTitlesCheckBox.IsChecked == true)
            {
                myProIO.variableTitlesEnabled = true;
                myProIO.SendGetVariableTitlesCommand();
            }
            else
            {
                myProIO.variableTitlesEnabled = false;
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
            // Only the part before the first comma and the part between the first and second
            // commas are used, so "7, Door, Open" sets label 7 to "Door (7):".
            if (aVariableTitleMessage.Contains(","))
            {
                string[] splitMessage = aVariableTitleMessage.Split(',');
                // The number part goes into the element name untrimmed, so " 7,Door" looks for
                // "variable 7Title" and finds nothing.
                TextBlock titleTextBlock = PCVariablesTabControl.VariableGrid.FindName("variable" + splitMessage[0] + "Title") as TextBlock;
                if (titleTextBlock != null)
                {
                    titleTextBlock.Text = splitMessage[1].Trim() + " (" + splitMessage[0] + "):";
                }
            }
        }
    }
}
