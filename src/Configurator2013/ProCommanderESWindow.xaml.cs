/*
 * Drives one ProCommander ES unit through myProCommander, with tabs for hardware and network,
 * audio, I/O, show control and variables, plus a raw command console. Events raised by the device
 * object are routed to handlers that refresh the controls. Notifications from the tab user
 * controls go to handlers that do one of two things: send a "!...#" command at once (outputs, show
 * control, reboot, factory reset), or store it in deviceValueChangeQueue. Queued commands go out
 * only when Save Changes is clicked; the entered values then become the stored device values and
 * the queue is emptied. Every handler attached in the constructor is detached again in
 * DeviceWindowClosing, and variable polling is stopped there.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Win32;
using IxmeRio;

namespace Configurator2013
{
    /// <summary>
    /// Interaction logic for ProCommanderESWindow.xaml
    /// </summary>
    public partial class ProCommanderESWindow : Window
    {
        /// <summary>
        /// Device object passed to the second constructor. Its stored values (DeviceIPAddress,
        /// DevicePort1, DeviceMasterVolume and so on) are the baseline every edit is compared
        /// against. The parameterless constructor leaves it null, so the handlers here depend on
        /// the other constructor.
        /// </summary>
        private GalnolorProCommanderES myProCommander;
        /// <summary>
        /// Console commands in the order they were sent; empty commands are never added.
        /// </summary>
        List<string> commandHistory = new List<string>();
        /// <summary>
        /// Cursor into commandHistory for Up/Down recall. After each send it equals
        /// commandHistory.Count, one past the newest entry, so the first Up press shows the newest
        /// command.
        /// </summary>
        int commandHistoryCount = 0;
        /// <summary>
        /// Pending setting changes, keyed by setting name ("PortOne", "IPAddress", "MasterVolume",
        /// "DaisyChainBaudRate" and others) with the complete command text as value. A key holds
        /// only its latest command, so editing one field several times sends a single command.
        /// SaveChangesClicked sends every entry, and UpdateDisplayedValues empties it.
        /// </summary>
        Dictionary<string, string> deviceValueChangeQueue = new Dictionary<string, string>();
        /// <summary>
        /// Input status checkboxes keyed "1" to "8", filled by PopulateIODictionaries.
        /// InitializeInputs and InputMonitorMessageReceived find boxes here by input number.
        /// </summary>
        Dictionary<string, System.Windows.Controls.CheckBox> deviceInputBoxesDictionary = new Dictionary<string, System.Windows.Controls.CheckBox>();
        /// <summary>
        /// Output status checkboxes keyed "1" to "8", filled together with the input boxes.
        /// </summary>
        Dictionary<string, System.Windows.Controls.CheckBox> deviceOutputBoxesDictionary = new Dictionary<string, System.Windows.Controls.CheckBox>();

        /// <summary>
        /// Builds the controls only. No device is attached and no handlers are wired.
        /// </summary>
        public ProCommanderESWindow()
        {
            this.InitializeComponent();
        }

        public ProCommanderESWindow(GalnolorProCommanderES aProCommander)
        {
            this.InitializeComponent();

            myProCommander = aProCommander;
            // Serial connections are titled by their port name, network connections by their IP
            // address.
            if (myProCommander.IsSerial == true)
            {
                this.Title = myProCommander.DeviceSerialPort.PortName;
            }
            else
            {
                this.Title = myProCommander.DeviceIPAddress;
            }

            // The lookup dictionaries are filled before the input-monitor handlers are attached
            // further down, because those handlers index into them by input number.
            PopulateIODictionaries();
            TargetSystemButton.IsEnabled = myProCommander.targetSystemWindow != null;

            // Serial connections get the firmware update button and the whole Show Control tab
            // disabled. Only network connections request input monitoring here.
            if (myProCommander.IsSerial == true)
            {
                this.HardwareNetworkTabControl.FirmwareUpdateButton.IsEnabled = false;
                this.PCShowControlTabControl.IsEnabled = false;
            }
            else
            {
                myProCommander.SendInputMonitorCommands();
            }


            // Each of these device subscriptions is removed in DeviceWindowClosing with a new
            // delegate for the same method. That works because delegates compare equal by target
            // and method.
            myProCommander.NewMessageReceived += new GalnolorDevice.NewMessageReceivedHandler(DisplayReceivedMessage);
            myProCommander.NewVariableInfoArray += new GalnolorDevice.NewVariableInfoArrayHandler(ProcessReceivedVariableArray);
            myProCommander.NewVariableTitle += new GalnolorDevice.NewVariableTitleHandler(ProcessReceivedVariableTitle);
            myProCommander.DeviceValueChanged += new GalnolorDevice.DeviceValueChangedHandler(UpdateDisplayedValues);
            myProCommander.NewShowStatusMessageReceived += new GalnolorProCommanderES.NewShowStatusMessageReceivedHandler(UpdateShowStatus);
            myProCommander.NewShowInfoReceived += new GalnolorProCommanderES.NewShowInfoMessageReceivedHandler(NewShowListItemReceived);
            myProCommander.NewInputMonitorInitializeMessageReceived += new GalnolorProCommanderES.NewInputMonitorInitializeMessageReceivedHandler(InitializeInputs);
            myProCommander.NewInputMonitorMessageReceived += new GalnolorProCommanderES.NewInputMonitorMessageReceivedHandler(InputMonitorMessageReceived);

            //Hardware and Network Tab
            this.HardwareNetworkTabControl.IPAddressLostFocusNotify += new HardwareNetworkTabControl.IPAddressLostFocusNotifyHandler(IPAddressLostFocus);
            this.HardwareNetworkTabControl.SubnetMaskLostFocusNotify += new HardwareNetworkTabControl.SubnetMaskLostFocusNotifyHandler(SubnetMaskLostFocus);
            this.HardwareNetworkTabControl.Port1LostFocusNotify += new HardwareNetworkTabControl.Port1LostFocusNotifyHandler(Port1LostFocus);
            this.HardwareNetworkTabControl.Port2LostFocusNotify += new HardwareNetworkTabControl.Port2LostFocusNotifyHandler(Port2LostFocus);
            this.HardwareNetworkTabControl.Port3LostFocusNotify += new HardwareNetworkTabControl.Port3LostFocusNotifyHandler(Port3LostFocus);
            this.HardwareNetworkTabControl.FirmwareUpdateClickedNotify += new HardwareNetworkTabControl.FirmwareUpdateClickedNotifyHandler(FirmwareUpdateClicked);
            this.HardwareNetworkTabControl.DaisyChainModeChangedNotify += new HardwareNetworkTabControl.DaisyChainModeChangedNotifyHandler(DaisyChainModeChanged);
            this.HardwareNetworkTabControl.DaisyChainBaudRateChangedNotify += new HardwareNetworkTabControl.DaisyChainBaudRateChangedNotifyHandler(DaisyChainBaudRateChanged);
            this.HardwareNetworkTabControl.FactoryDefaultsClickedNotify += new HardwareNetworkTabControl.FactoryDefaultsClickedNotifyHandler(FactoryDefaultsClicked);
            this.HardwareNetworkTabControl.RebootDeviceClickedNotify += new HardwareNetworkTabControl.RebootDeviceClickedNotifyHandler(RebootDeviceClicked);            

            //Audio Tab
            this.PCAudioTabControl.MasterVolumeSliderChangedNotify += new PCAudioTabControl.MasterVolumeSliderChangedNotifyHandler(MasterVolumeSliderChanged);
            this.PCAudioTabControl.MasterBassSliderChangedNotify += new PCAudioTabControl.MasterBassSliderChangedNotifyHandler(MasterBassSliderChanged);
            this.PCAudioTabControl.MasterTrebleSliderChangedNotify += new PCAudioTabControl.MasterTrebleSliderChangedNotifyHandler(MasterTrebleSliderChanged);
            this.PCAudioTabControl.MasterVolumeLostFocusNotify += new PCAudioTabControl.MasterVolumeLostFocusNotifyHandler(MasterVolumeLostFocus);
            this.PCAudioTabControl.MasterBassLostFocusNotify += new PCAudioTabControl.MasterBassLostFocusNotifyHandler(MasterBassLostFocus);
            this.PCAudioTabControl.MasterTrebleLostFocusNotify += new PCAudioTabControl.MasterTrebleLostFocusNotifyHandler(MasterTrebleLostFocus);
            this.PCAudioTabControl.AmplifierGainChangedNotify += new PCAudioTabControl.AmplifierGainChangedNotifyHandler(AmplifierGainChanged);

            //ES I/O Tab
            this.PCESInOutTabControl.Output1ClickedNotify += new PCESInOutTabControl.Output1ClickedNotifyHandler(Output1Clicked);
            this.PCESInOutTabControl.Output2ClickedNotify += new PCESInOutTabControl.Output2ClickedNotifyHandler(Output2Clicked);
            this.PCESInOutTabControl.Output3ClickedNotify += new PCESInOutTabControl.Output3ClickedNotifyHandler(Output3Clicked);
            this.PCESInOutTabControl.Output4ClickedNotify += new PCESInOutTabControl.Output4ClickedNotifyHandler(Output4Clicked);
            this.PCESInOutTabControl.Output5ClickedNotify += new PCESInOutTabControl.Output5ClickedNotifyHandler(Output5Clicked);
            this.PCESInOutTabControl.Output6ClickedNotify += new PCESInOutTabControl.Output6ClickedNotifyHandler(Output6Clicked);
            this.PCESInOutTabControl.Output7ClickedNotify += new PCESInOutTabControl.Output7ClickedNotifyHandler(Output7Clicked);
            this.PCESInOutTabControl.Output8ClickedNotify += new PCESInOutTabControl.Output8ClickedNotifyHandler(Output8Clicked);

            //Show Control Tab
            this.PCShowControlTabControl.GetShowListClickedNotify += new PCShowControlTabControl.GetShowListClickedNotifyHandler(GetShowListClicked);
            this.PCShowControlTabControl.StopShowButtonClickedNotify += new PCShowControlTabControl.StopShowButtonClickedNotifyHandler(StopShowButtonClicked);
            this.PCShowControlTabControl.StartShowButtonClickedNotify += new PCShowControlTabControl.StartShowButtonClickedNotifyHandler(StartShowButtonClicked);
            this.PCShowControlTabControl.GetShowStatusClickedNotify += new PCShowControlTabControl.GetShowStatusClickedNotifyHandler(GetShowStatusClicked);

            //Variables Tab
            this.PCVariablesTabControl.MonitorVariablesCheckedNotify += new PCVariablesTabControl.MonitorVariablesCheckedNotifyHandler(MonitorVariablesChanged);
            this.PCVariablesTabControl.LoadVariableTitlesCheckedNotify += new PCVariablesTabControl.LoadVariableTitlesCheckedNotifyHandler(VariableTitlesChecked);

            // Lets the device object close this window, and its target system window, through
            // CloseThisWindow.
            myProCommander.CloseAllWindows += new GalnolorDevice.CloseAllWindowsHandler(CloseThisWindow);
        }

        /// <summary>
        /// closeMe is set before Close() is called on the target system window, so the flag is
        /// already in place while that window handles its own close. This window closes afterwards.
        /// </summary>
        public void CloseThisWindow()
        {
            if (myProCommander.targetSystemWindow != null)
            {
                myProCommander.targetSystemWindow.closeMe = true;
                myProCommander.targetSystemWindow.Close();
            }
            this.Close();
        }

        /// <summary>
        /// Appends the text exactly as received. No newline is added, so line breaks must come from
        /// the messages themselves.
        /// </summary>
        public void DisplayReceivedMessage(string aMessage)
        {
            ConsoleLogBox.Text += aMessage;
        }

        /// <summary>
        /// Copies the device's stored values into the controls and overwrites any unsaved edits.
        /// Convert.ToInt32 needs integer text in the three audio values and throws on anything
        /// else.
        /// </summary>
        public void UpdateDisplayedValues()
        {
            
            HardwareNetworkTabControl.IPAddressTextBox.Text = myProCommander.DeviceIPAddress;
            HardwareNetworkTabControl.Port1TextBox.Text = myProCommander.DevicePort1;
            HardwareNetworkTabControl.Port2TextBox.Text = myProCommander.DevicePort2;
            HardwareNetworkTabControl.Port3TextBox.Text = myProCommander.DevicePort3;
            HardwareNetworkTabControl.SubnetMaskTextBox.Text = myProCommander.DeviceSubnetMask;
            HardwareNetworkTabControl.HardwareVersionTextBlock.Text = myProCommander.DeviceHardwareVersion;
            HardwareNetworkTabControl.SoftwareVersionTextBlock.Text = myProCommander.DeviceSoftwareVersion;
            PCAudioTabControl.MasterVolumeSlider.Value = Convert.ToInt32(myProCommander.DeviceMasterVolume);
            PCAudioTabControl.MasterBassSlider.Value = Convert.ToInt32(myProCommander.DeviceMasterBass);
            PCAudioTabControl.MasterTrebleSlider.Value = Convert.ToInt32(myProCommander.DeviceMasterTreble);

            // The queue is emptied only after the controls are refilled, so controls and queue
            // both match the device again. If setting a slider raises its change notification, the
            // entry that notification queues is discarded here as well.
            deviceValueChangeQueue.Clear();
            
        }

        /// <summary>
        /// The text is sent even when it is empty, but only non-empty text enters the history.
        /// Resetting commandHistoryCount to Count makes the next Up press recall this command.
        /// Example: history ["a","b"], send "c", count becomes 3, and Up then shows index 2, "c".
        /// </summary>
        private void SendConsoleMessageClicked(object sender, RoutedEventArgs e)
        {
            myProCommander.SendMessage(ConsoleMessageBox.Text);
            if (ConsoleMessageBox.Text.Length > 0)
            {
                commandHistory.Add(ConsoleMessageBox.Text);
                commandHistoryCount = commandHistory.Count;
            }
            ConsoleLogBox.Text += "\n>" + ConsoleMessageBox.Text + "\n";
            ConsoleMessageBox.Text = "";
        }

        /// <summary>
        /// Clears the log text and the red change markers on three tabs. deviceValueChangeQueue is
        /// left untouched, so pending edits are still sent on Save.
        /// </summary>
        private void ClearLogClicked(object sender, RoutedEventArgs e)
        {
            ConsoleLogBox.Text = "";
            ClearAllRedChanges();
        }

        /// <summary>
        /// Sends the fixed request "!?#". It uses the same "!...#" framing as every command built
        /// in this window.
        /// </summary>
        private void InfoButtonClicked(object sender, RoutedEventArgs e)
        {
            myProCommander.SendMessage("!?#");
        }

        /// <summary>
        /// The target system window exists only for serial devices; the button is enabled only then.
        /// </summary>
        private void TargetSystemButtonClicked(object sender, RoutedEventArgs e)
        {
            myProCommander.targetSystemWindow.Show();
        }

        /// <summary>
        /// Return does the same as the Send button; the two handlers must stay in step.
        /// </summary>
        private void ConsoleMessageEnterPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                myProCommander.SendMessage(ConsoleMessageBox.Text);
                if (ConsoleMessageBox.Text.Length > 0)
                {
                    commandHistory.Add(ConsoleMessageBox.Text);
                    commandHistoryCount = commandHistory.Count;
                }
                ConsoleLogBox.Text += "\n>" + ConsoleMessageBox.Text + "\n";
                ConsoleMessageBox.Text = "";
            }
        }

        /// <summary>
        /// Up and Down walk the history cyclically. Example with ["a","b","c"] and count 3: Up
        /// gives 2 ("c"), Up gives 1 ("b"), Down gives 2 ("c"). Another Down gives 3, past the end,
        /// which wraps to 0 ("a"). Up from 0 gives -1, which wraps to 2 ("c"). With an empty
        /// history both keys do nothing.
        /// </summary>
        private void ConsoleMessageKeyPressed(object sender, KeyEventArgs e)
        {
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
                        commandHistoryCount = commandHistory.Count - 1;
                        ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                if (commandHistory.Count > 0)
                {
                    commandHistoryCount++;
                    if (commandHistoryCount < commandHistory.Count)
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
        /// Runs on every change of the log text, so the newest output stays visible.
        /// </summary>
        private void KeepConsoleLogScrolledToBottom(object sender, TextChangedEventArgs e)
        {
            ConsoleLogBox.ScrollToLine(ConsoleLogBox.LineCount - 1);
        }

        /// <summary>
        /// Marks the device window as closed and detaches every handler the constructor attached,
        /// so the device object no longer calls into this window.
        /// </summary>
        private void DeviceWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            myProCommander.DeviceWindowOpen = false;
            myProCommander.NewMessageReceived -= new GalnolorDevice.NewMessageReceivedHandler(DisplayReceivedMessage);
            myProCommander.NewVariableInfoArray -= new GalnolorDevice.NewVariableInfoArrayHandler(ProcessReceivedVariableArray);
            myProCommander.NewVariableTitle -= new GalnolorDevice.NewVariableTitleHandler(ProcessReceivedVariableTitle);
            myProCommander.NewShowStatusMessageReceived -= new GalnolorProCommanderES.NewShowStatusMessageReceivedHandler(UpdateShowStatus);
            myProCommander.NewShowInfoReceived -= new GalnolorProCommanderES.NewShowInfoMessageReceivedHandler(NewShowListItemReceived);
            myProCommander.DeviceValueChanged -= new GalnolorDevice.DeviceValueChangedHandler(UpdateDisplayedValues);
            myProCommander.CloseAllWindows -= new GalnolorDevice.CloseAllWindowsHandler(CloseThisWindow);
            myProCommander.NewInputMonitorMessageReceived -= new GalnolorProCommanderES.NewInputMonitorMessageReceivedHandler(InputMonitorMessageReceived);
            myProCommander.NewInputMonitorInitializeMessageReceived -= new GalnolorProCommanderES.NewInputMonitorInitializeMessageReceivedHandler(InitializeInputs);


            //Hardware and Network Tab
            this.HardwareNetworkTabControl.IPAddressLostFocusNotify -= new HardwareNetworkTabControl.IPAddressLostFocusNotifyHandler(IPAddressLostFocus);
            this.HardwareNetworkTabControl.SubnetMaskLostFocusNotify -= new HardwareNetworkTabControl.SubnetMaskLostFocusNotifyHandler(SubnetMaskLostFocus);
            this.HardwareNetworkTabControl.Port1LostFocusNotify -= new HardwareNetworkTabControl.Port1LostFocusNotifyHandler(Port1LostFocus);
            this.HardwareNetworkTabControl.Port2LostFocusNotify -= new HardwareNetworkTabControl.Port2LostFocusNotifyHandler(Port2LostFocus);
            this.HardwareNetworkTabControl.Port3LostFocusNotify -= new HardwareNetworkTabControl.Port3LostFocusNotifyHandler(Port3LostFocus);
            this.HardwareNetworkTabControl.FirmwareUpdateClickedNotify -= new HardwareNetworkTabControl.FirmwareUpdateClickedNotifyHandler(FirmwareUpdateClicked);
            this.HardwareNetworkTabControl.DaisyChainModeChangedNotify -= new HardwareNetworkTabControl.DaisyChainModeChangedNotifyHandler(DaisyChainModeChanged);
            this.HardwareNetworkTabControl.DaisyChainBaudRateChangedNotify -= new HardwareNetworkTabControl.DaisyChainBaudRateChangedNotifyHandler(DaisyChainBaudRateChanged);
            this.HardwareNetworkTabControl.FactoryDefaultsClickedNotify -= new HardwareNetworkTabControl.FactoryDefaultsClickedNotifyHandler(FactoryDefaultsClicked);
            this.HardwareNetworkTabControl.RebootDeviceClickedNotify -= new HardwareNetworkTabControl.RebootDeviceClickedNotifyHandler(RebootDeviceClicked);

            //Audio Tab
            this.PCAudioTabControl.MasterVolumeSliderChangedNotify -= new PCAudioTabControl.MasterVolumeSliderChangedNotifyHandler(MasterVolumeSliderChanged);
            this.PCAudioTabControl.MasterBassSliderChangedNotify -= new PCAudioTabControl.MasterBassSliderChangedNotifyHandler(MasterBassSliderChanged);
            this.PCAudioTabControl.MasterTrebleSliderChangedNotify -= new PCAudioTabControl.MasterTrebleSliderChangedNotifyHandler(MasterTrebleSliderChanged);
            this.PCAudioTabControl.MasterVolumeLostFocusNotify -= new PCAudioTabControl.MasterVolumeLostFocusNotifyHandler(MasterVolumeLostFocus);
            this.PCAudioTabControl.MasterBassLostFocusNotify -= new PCAudioTabControl.MasterBassLostFocusNotifyHandler(MasterBassLostFocus);
            this.PCAudioTabControl.MasterTrebleLostFocusNotify -= new PCAudioTabControl.MasterTrebleLostFocusNotifyHandler(MasterTrebleLostFocus);
            this.PCAudioTabControl.AmplifierGainChangedNotify -= new PCAudioTabControl.AmplifierGainChangedNotifyHandler(AmplifierGainChanged);

            //ES I/O Tab
            this.PCESInOutTabControl.Output1ClickedNotify -= new PCESInOutTabControl.Output1ClickedNotifyHandler(Output1Clicked);
            this.PCESInOutTabControl.Output2ClickedNotify -= new PCESInOutTabControl.Output2ClickedNotifyHandler(Output2Clicked);
            this.PCESInOutTabControl.Output3ClickedNotify -= new PCESInOutTabControl.Output3ClickedNotifyHandler(Output3Clicked);
            this.PCESInOutTabControl.Output4ClickedNotify -= new PCESInOutTabControl.Output4ClickedNotifyHandler(Output4Clicked);
            this.PCESInOutTabControl.Output5ClickedNotify -= new PCESInOutTabControl.Output5ClickedNotifyHandler(Output5Clicked);
            this.PCESInOutTabControl.Output6ClickedNotify -= new PCESInOutTabControl.Output6ClickedNotifyHandler(Output6Clicked);
            this.PCESInOutTabControl.Output7ClickedNotify -= new PCESInOutTabControl.Output7ClickedNotifyHandler(Output7Clicked);
            this.PCESInOutTabControl.Output8ClickedNotify -= new PCESInOutTabControl.Output8ClickedNotifyHandler(Output8Clicked);

            //Show Control Tab
            this.PCShowControlTabControl.GetShowListClickedNotify -= new PCShowControlTabControl.GetShowListClickedNotifyHandler(GetShowListClicked);
            this.PCShowControlTabControl.StopShowButtonClickedNotify -= new PCShowControlTabControl.StopShowButtonClickedNotifyHandler(StopShowButtonClicked);
            this.PCShowControlTabControl.StartShowButtonClickedNotify -= new PCShowControlTabControl.StartShowButtonClickedNotifyHandler(StartShowButtonClicked);
            this.PCShowControlTabControl.GetShowStatusClickedNotify -= new PCShowControlTabControl.GetShowStatusClickedNotifyHandler(GetShowStatusClicked);

            //Variables Tab
            this.PCVariablesTabControl.MonitorVariablesCheckBox.IsChecked = false;
            MonitorVariablesChanged();
            this.PCVariablesTabControl.MonitorVariablesCheckedNotify -= new PCVariablesTabControl.MonitorVariablesCheckedNotifyHandler(MonitorVariablesChanged);
            this.PCVariablesTabControl.LoadVariableTitlesCheckedNotify -= new PCVariablesTabControl.LoadVariableTitlesCheckedNotifyHandler(VariableTitlesChecked);
        }
        /// <summary>
        /// Sends each queued command and echoes it to the log. The values of all boxes are then
        /// written into the device object, edited or not. UpdateDisplayedValues then reloads the
        /// controls from those values and empties the queue.
        /// </summary>
        private void SaveChangesClicked(object sender, RoutedEventArgs e)
        {
            foreach (KeyValuePair<string, string> deviceValue in deviceValueChangeQueue)
            {
                myProCommander.SendMessage(deviceValue.Value);
                ConsoleLogBox.Text += "\n>" + deviceValue.Value;
            }

            // These become the stored baseline that later edits in the lost-focus handlers are
            // compared against.
            myProCommander.DeviceIPAddress = HardwareNetworkTabControl.IPAddressTextBox.Text;
            myProCommander.DeviceSubnetMask = HardwareNetworkTabControl.SubnetMaskTextBox.Text;
            myProCommander.DevicePort1 = HardwareNetworkTabControl.Port1TextBox.Text;
            myProCommander.DevicePort2 = HardwareNetworkTabControl.Port2TextBox.Text;
            myProCommander.DevicePort3 = HardwareNetworkTabControl.Port3TextBox.Text;
            // Slider values are doubles turned into text, so a slider at 12 stores "12".
            myProCommander.DeviceMasterVolume = PCAudioTabControl.MasterVolumeSlider.Value.ToString();
            myProCommander.DeviceMasterBass = PCAudioTabControl.MasterBassSlider.Value.ToString();
            myProCommander.DeviceMasterTreble = PCAudioTabControl.MasterTrebleSlider.Value.ToString();

            ConsoleLogBox.Text += "\n";

            UpdateDisplayedValues();

            ClearAllRedChanges();
        }

        /// <summary>
        /// Fills the controls from the device and then clears any red markers the filling may have
        /// set. The log starts as a single space.
        /// </summary>
        private void DeviceWindowLoaded(object sender, RoutedEventArgs e)
        {
            UpdateDisplayedValues();
            ClearAllRedChanges();
            ConsoleLogBox.Text = " ";
        }

        /// <summary>
        /// Resets the change markers on the hardware/network, audio and I/O tabs only.
        /// </summary>
        private void ClearAllRedChanges()
        {
            this.HardwareNetworkTabControl.ClearAllRedChanges();
            this.PCAudioTabControl.ClearAllRedChanges();
            this.PCESInOutTabControl.ClearAllRedChanges();
        }

        /// <summary>
        /// SelectionChanged is a routed event and also bubbles up from nested selectors such as the
        /// amplifier gain combo box. Only events whose source is a TabControl change the timer. The
        /// show status timer runs only while the Show Control tab is selected.
        /// </summary>
        private void TabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source is System.Windows.Controls.TabControl)
            {
                if (this.ShowControlTab.IsSelected == true)
                {

                    myProCommander.showStatusTimer.Enabled = true;

                }
                else
                {
                    myProCommander.showStatusTimer.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Two dialogs in sequence. The first picks the firmware file. The second performs the
        /// update with that file dialog and the device, and it opens only when the first returns
        /// true. Cancelling the first dialog shows no message.
        /// </summary>
        private void FirmwareUpdateClicked()
        {
            SelectFirmwareWindow myFirmwareSelectWindow = new SelectFirmwareWindow("ProCommanderES");

            bool? dialogResult1 = myFirmwareSelectWindow.ShowDialog();
            if (dialogResult1 == true && dialogResult1 != null)
            {
                OpenFileDialog updateFileDialog = myFirmwareSelectWindow.firmwareUpdateFileDialog;
                FirmwareUpdateWindow myFirmwareUpdateWindow = new FirmwareUpdateWindow(updateFileDialog, myProCommander);

                bool? dialogResult2 = myFirmwareUpdateWindow.ShowDialog();
                if (dialogResult2 == true && dialogResult2 != null)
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
        /// The command is sent at once, not queued, and only after OK.
        /// </summary>
        private void FactoryDefaultsClicked()
        {
            MessageBoxResult result = MessageBox.Show("Restore Device to Factory Defaults?", "Restore Defaults?", MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                myProCommander.SendMessage("!sfactory#");
            }
        }

        /// <summary>
        /// Like the factory reset, the reboot command is sent at once and only after OK.
        /// </summary>
        private void RebootDeviceClicked()
        {
            MessageBoxResult result = MessageBox.Show("Reboot Device?", "Reboot?", MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                myProCommander.SendMessage("!sreboot#");
            }
        }

        /// <summary>
        /// Clamps the text to 0 to 65534, and non-numeric text reverts to the device's port.
        /// "70000" becomes "65534", which is queued as "!spo165534#" under "PortOne" if the device
        /// port differs. "-5" becomes "0", and "abc" is replaced by the stored port, which drops
        /// any pending entry.
        /// </summary>
        private void Port1LostFocus()
        {
            int intCheck;

            if (int.TryParse(this.HardwareNetworkTabControl.Port1TextBox.Text, out intCheck) == true)
            {
                if (intCheck > 65534)
                {
                    HardwareNetworkTabControl.Port1TextBox.Text = "65534";
                }
                else if (intCheck < 0)
                {
                    HardwareNetworkTabControl.Port1TextBox.Text = "0";
                }
            }
            else
            {
                HardwareNetworkTabControl.Port1TextBox.Text = myProCommander.DevicePort1;
            }

            // A command is queued only when the box differs from the device value. Setting the box
            // back to the device value drops any earlier queued entry.
            if (HardwareNetworkTabControl.Port1TextBox.Text != myProCommander.DevicePort1)
            {
                if (deviceValueChangeQueue.ContainsKey("PortOne") == true)
                {
                    deviceValueChangeQueue["PortOne"] = "!spo1" + HardwareNetworkTabControl.Port1TextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("PortOne", "!spo1" + this.HardwareNetworkTabControl.Port1TextBox.Text + "#");
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortOne");
            }
        }

        /// <summary>
        /// Same rules as Port1LostFocus for the second port, using key "PortTwo" and prefix
        /// "!spo2".
        /// </summary>
        private void Port2LostFocus()
        {
            int intCheck;

            if (int.TryParse(this.HardwareNetworkTabControl.Port2TextBox.Text, out intCheck) == true)
            {
                if (intCheck > 65534)
                {
                    this.HardwareNetworkTabControl.Port2TextBox.Text = "65534";
                }
                else if (intCheck < 0)
                {
                    this.HardwareNetworkTabControl.Port2TextBox.Text = "0";
                }
            }
            else
            {
                HardwareNetworkTabControl.Port2TextBox.Text = myProCommander.DevicePort2;
            }

            if (HardwareNetworkTabControl.Port2TextBox.Text != myProCommander.DevicePort2)
            {
                if (deviceValueChangeQueue.ContainsKey("PortTwo") == true)
                {
                    deviceValueChangeQueue["PortTwo"] = "!spo2" + HardwareNetworkTabControl.Port2TextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("PortTwo", "!spo2" + this.HardwareNetworkTabControl.Port2TextBox.Text + "#");
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortTwo");
            }
        }

        /// <summary>
        /// Same rules as Port1LostFocus for the third port, using key "PortThree" and prefix
        /// "!spo3".
        /// </summary>
        private void Port3LostFocus()
        {
            int intCheck;

            if (int.TryParse(this.HardwareNetworkTabControl.Port3TextBox.Text, out intCheck) == true)
            {
                if (intCheck > 65534)
                {
                    this.HardwareNetworkTabControl.Port3TextBox.Text = "65534";
                }
                else if (intCheck < 0)
                {
                    this.HardwareNetworkTabControl.Port3TextBox.Text = "0";
                }
            }
            else
            {
                this.HardwareNetworkTabControl.Port3TextBox.Text = myProCommander.DevicePort3;
            }

            if (HardwareNetworkTabControl.Port3TextBox.Text != myProCommander.DevicePort3)
            {
                if (deviceValueChangeQueue.ContainsKey("PortThree") == true)
                {
                    deviceValueChangeQueue["PortThree"] = "!spo3" + HardwareNetworkTabControl.Port3TextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("PortThree", "!spo3" + this.HardwareNetworkTabControl.Port3TextBox.Text + "#");
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortThree");
            }
        }

        /// <summary>
        /// Text equal to the device address drops any pending IP change. A valid IPv4 string queues
        /// "!sip&lt;address&gt;#". Anything else restores the device address and drops any pending
        /// IP change. Exceptions are swallowed, so a failure leaves the queue as it was.
        /// </summary>
        private void IPAddressLostFocus()
        {
            try
            {
                if (HardwareNetworkTabControl.IPAddressTextBox.Text != myProCommander.DeviceIPAddress)
                {
                    if (myProCommander.IsIPv4(HardwareNetworkTabControl.IPAddressTextBox.Text) == true)
                    {
                        if (deviceValueChangeQueue.ContainsKey("IPAddress") == true)
                        {
                            deviceValueChangeQueue["IPAddress"] = "!sip" + HardwareNetworkTabControl.IPAddressTextBox.Text + "#";
                        }
                        else
                        {
                            deviceValueChangeQueue.Add("IPAddress", "!sip" + HardwareNetworkTabControl.IPAddressTextBox.Text + "#");
                        }
                    }
                    else
                    {
                        HardwareNetworkTabControl.IPAddressTextBox.Text = myProCommander.DeviceIPAddress;
                        if (deviceValueChangeQueue.ContainsKey("IPAddress") == true)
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
        /// Same rules as IPAddressLostFocus with key "SubnetMask" and prefix "!ssm". It also echoes
        /// each queued command to the log, and logs "cleared" only when an existing entry was
        /// actually removed. Exceptions are swallowed, leaving the queue as it was.
        /// </summary>
        private void SubnetMaskLostFocus()
        {
            try
            {
                if (HardwareNetworkTabControl.SubnetMaskTextBox.Text != myProCommander.DeviceSubnetMask)
                {
                    if (myProCommander.IsIPv4(HardwareNetworkTabControl.SubnetMaskTextBox.Text) == true)
                    {
                        if (deviceValueChangeQueue.ContainsKey("SubnetMask") == true)
                        {
                            deviceValueChangeQueue["SubnetMask"] = "!ssm" + HardwareNetworkTabControl.SubnetMaskTextBox.Text + "#";
                            ConsoleLogBox.Text += "\n>!ssm" + HardwareNetworkTabControl.SubnetMaskTextBox.Text + "#";
                        }
                        else
                        {
                            deviceValueChangeQueue.Add("SubnetMask", "!ssm" + HardwareNetworkTabControl.SubnetMaskTextBox.Text + "#");
                            ConsoleLogBox.Text += "\n>!ssm" + HardwareNetworkTabControl.SubnetMaskTextBox.Text + "#";
                        }
                    }
                    else
                    {
                        HardwareNetworkTabControl.SubnetMaskTextBox.Text = myProCommander.DeviceSubnetMask;
                        if (deviceValueChangeQueue.ContainsKey("SubnetMask") == true)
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
        /// The mode handler and the baud rate handler both write one entry, "DaisyChainBaudRate",
        /// because the command carries both values as "!sdb&lt;mode&gt;:&lt;baud&gt;#". Mode "2"
        /// with baud "19200" gives "!sdb2:19200#". Nothing is compared with a device value, so
        /// every change queues, and the log says "Added" or "Changed".
        /// </summary>
        private void DaisyChainModeChanged(string newBaudRate, string newDCMode)
        {
            if (deviceValueChangeQueue.ContainsKey("DaisyChainBaudRate") == true)
            {
                deviceValueChangeQueue["DaisyChainBaudRate"] = "!sdb" + newDCMode + ":" + newBaudRate + "#";
                ConsoleLogBox.Text += "\n>Changed: !sdb" + newDCMode + ":" + newBaudRate + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("DaisyChainBaudRate", "!sdb" + newDCMode + ":" + newBaudRate + "#");
                ConsoleLogBox.Text += "\n>Added: !sdb" + newDCMode + ":" + newBaudRate + "#";
            }
        }

        /// <summary>
        /// Mirrors DaisyChainModeChanged; whichever handler fires last decides the queued command.
        /// </summary>
        private void DaisyChainBaudRateChanged(string newBaudRate, string newDCMode)
        {
            if (deviceValueChangeQueue.ContainsKey("DaisyChainBaudRate") == true)
            {
                deviceValueChangeQueue["DaisyChainBaudRate"] = "!sdb" + newDCMode + ":" + newBaudRate + "#";
                ConsoleLogBox.Text += "\n>Changed: !sdb" + newDCMode + ":" + newBaudRate + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("DaisyChainBaudRate", "!sdb"  + newDCMode + ":" + newBaudRate + "#");
                ConsoleLogBox.Text += "\n>Added: !sdb"  + newDCMode + ":" + newBaudRate + "#";
            }
        }

        /// <summary>
        /// Mirrors the slider into its text box and queues "!smv&lt;value&gt;#" without comparing
        /// to the device value. A slider at 12 queues "!smv12#".
        /// </summary>
        private void MasterVolumeSliderChanged()
        {
            this.PCAudioTabControl.MasterVolumeTextBox.Text = this.PCAudioTabControl.MasterVolumeSlider.Value.ToString();
            if (deviceValueChangeQueue.ContainsKey("MasterVolume") == true)
            {
                deviceValueChangeQueue["MasterVolume"] = "!smv" + this.PCAudioTabControl.MasterVolumeTextBox.Text + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("MasterVolume", "!smv" + this.PCAudioTabControl.MasterVolumeTextBox.Text + "#");
            }
        }

        /// <summary>
        /// Same as the volume slider for bass, using key "MasterBass" and prefix "!smb".
        /// </summary>
        private void MasterBassSliderChanged()
        {
            this.PCAudioTabControl.MasterBassTextBox.Text = this.PCAudioTabControl.MasterBassSlider.Value.ToString();
            if (deviceValueChangeQueue.ContainsKey("MasterBass") == true)
            {
                deviceValueChangeQueue["MasterBass"] = "!smb" + this.PCAudioTabControl.MasterBassTextBox.Text + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("MasterBass", "!smb" + this.PCAudioTabControl.MasterBassTextBox.Text + "#");
            }
        }
        
        /// <summary>
        /// Same as the volume slider for treble, using key "MasterTreble" and prefix "!smt".
        /// </summary>
        private void MasterTrebleSliderChanged()
        {
            this.PCAudioTabControl.MasterTrebleTextBox.Text = this.PCAudioTabControl.MasterTrebleSlider.Value.ToString();
            if (deviceValueChangeQueue.ContainsKey("MasterTreble") == true)
            {
                deviceValueChangeQueue["MasterTreble"] = "!smt" + this.PCAudioTabControl.MasterTrebleTextBox.Text + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("MasterTreble", "!smt" + this.PCAudioTabControl.MasterTrebleTextBox.Text + "#");
            }
        }

        /// <summary>
        /// Clamps the text to 0 to 31, and non-numeric text reverts to the device volume. A command
        /// is queued only when the result differs from the device value. An equal value leaves any
        /// existing entry in place, unlike the port handlers. Example: "40" becomes "31", the
        /// slider moves to 31, and "!smv31#" is queued.
        /// </summary>
        private void MasterVolumeLostFocus()
        {
            int intCheck;

            if (int.TryParse(this.PCAudioTabControl.MasterVolumeTextBox.Text, out intCheck) == true)
            {
                if (intCheck > 31)
                {
                    this.PCAudioTabControl.MasterVolumeTextBox.Text = "31";
                }
                else if (intCheck < 0)
                {
                    this.PCAudioTabControl.MasterVolumeTextBox.Text = "0";
                }
            }
            else
            {
                this.PCAudioTabControl.MasterVolumeTextBox.Text = myProCommander.DeviceMasterVolume;
            }

            if (this.PCAudioTabControl.MasterVolumeTextBox.Text != myProCommander.DeviceMasterVolume)
            {
                if (deviceValueChangeQueue.ContainsKey("MasterVolume") == true)
                {
                    deviceValueChangeQueue["MasterVolume"] = "!smv" + this.PCAudioTabControl.MasterVolumeTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("MasterVolume", "!smv" + this.PCAudioTabControl.MasterVolumeTextBox.Text + "#");
                }
            }
            // By now the text is either integer text accepted by TryParse or the stored device
            // value. The stored value must also be integer text for this conversion to succeed.
            this.PCAudioTabControl.MasterVolumeSlider.Value = Convert.ToInt32(this.PCAudioTabControl.MasterVolumeTextBox.Text);
        }

        /// <summary>
        /// Same as MasterVolumeLostFocus with a range of 0 to 15, key "MasterBass" and prefix
        /// "!smb".
        /// </summary>
        private void MasterBassLostFocus()
        {
            int intCheck;

            if (int.TryParse(this.PCAudioTabControl.MasterBassTextBox.Text, out intCheck) == true)
            {
                if (intCheck > 15)
                {
                    this.PCAudioTabControl.MasterBassTextBox.Text = "15";
                }
                else if (intCheck < 0)
                {
                    this.PCAudioTabControl.MasterBassTextBox.Text = "0";
                }
            }
            else
            {
                this.PCAudioTabControl.MasterBassTextBox.Text = myProCommander.DeviceMasterBass;
            }

            if (this.PCAudioTabControl.MasterBassTextBox.Text != myProCommander.DeviceMasterBass)
            {
                if (deviceValueChangeQueue.ContainsKey("MasterBass") == true)
                {
                    deviceValueChangeQueue["MasterBass"] = "!smb" + this.PCAudioTabControl.MasterBassTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("MasterBass", "!smb" + this.PCAudioTabControl.MasterBassTextBox.Text + "#");
                }
            }
            this.PCAudioTabControl.MasterBassSlider.Value = Convert.ToInt32(this.PCAudioTabControl.MasterBassTextBox.Text);
        }

        /// <summary>
        /// Same as MasterVolumeLostFocus with a range of 0 to 15, key "MasterTreble" and prefix
        /// "!smt".
        /// </summary>
        private void MasterTrebleLostFocus()
        {
            int intCheck;

            if (int.TryParse(this.PCAudioTabControl.MasterTrebleTextBox.Text, out intCheck) == true)
            {
                if (intCheck > 15)
                {
                    this.PCAudioTabControl.MasterTrebleTextBox.Text = "15";
                }
                else if (intCheck < 0)
                {
                    this.PCAudioTabControl.MasterTrebleTextBox.Text = "0";
                }
            }
            else
            {
                this.PCAudioTabControl.MasterTrebleTextBox.Text = myProCommander.DeviceMasterTreble;
            }

            if (this.PCAudioTabControl.MasterTrebleTextBox.Text != myProCommander.DeviceMasterTreble)
            {
                if (deviceValueChangeQueue.ContainsKey("MasterTreble") == true)
                {
                    deviceValueChangeQueue["MasterTreble"] = "!smt" + this.PCAudioTabControl.MasterTrebleTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("MasterTreble", "!smt" + this.PCAudioTabControl.MasterTrebleTextBox.Text + "#");
                }
            }
            this.PCAudioTabControl.MasterTrebleSlider.Value = Convert.ToInt32(this.PCAudioTabControl.MasterTrebleTextBox.Text);
        }

        /// <summary>
        /// The command number is SelectedIndex + 1, so the first item gives "!sag1#". With nothing
        /// selected the index is -1, which gives "!sag0#". Every change queues and is logged.
        /// </summary>
        private void AmplifierGainChanged()
        {
            if (deviceValueChangeQueue.ContainsKey("AmpGainChanged") == true)
            {
                deviceValueChangeQueue["AmpGainChanged"] = "!sag" + (this.PCAudioTabControl.AmpGainComboBox.SelectedIndex + 1) + "#";
                ConsoleLogBox.Text += "\n>Changed: !sag" + (this.PCAudioTabControl.AmpGainComboBox.SelectedIndex + 1) + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("AmpGainChanged", "!sag" + (this.PCAudioTabControl.AmpGainComboBox.SelectedIndex + 1) + "#");
                ConsoleLogBox.Text += "\n>Added: !sag" + (this.PCAudioTabControl.AmpGainComboBox.SelectedIndex + 1) + "#";
            }
        }



        /// <summary>
        /// Reads the first eight characters; character i sets input i+1. '0' unchecks, '1' checks,
        /// and any other character leaves the box as it is. "10100000" checks inputs 1 and 3 and
        /// unchecks the rest. A message shorter than eight characters throws
        /// IndexOutOfRangeException.
        /// </summary>
        private void InitializeInputs(string initMessage)
        {
            for (int i = 0; i < 8; i++)
            {
                string stringIndex = (i+1).ToString();
                switch (initMessage[i].ToString())
                {
                    case "0":
                        deviceInputBoxesDictionary[stringIndex].IsChecked = false;
                        break;
                    case "1":
                        if (initMessage[i].ToString() == "1")
                        {
                            deviceInputBoxesDictionary[stringIndex].IsChecked = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// inputNum must be a key "1" to "8", or the lookup throws KeyNotFoundException. "H" checks
        /// the box, "L" unchecks it, and other values are ignored.
        /// </summary>
        private void InputMonitorMessageReceived(string inputNum, string inputValue)
        {
            if (inputValue == "H")
            {
                deviceInputBoxesDictionary[inputNum].IsChecked = true;
            }
            else if (inputValue == "L")
            {
                deviceInputBoxesDictionary[inputNum].IsChecked = false;
            }
        }

        /// <summary>
        /// Runs once from the constructor. A second call would throw, because Dictionary.Add
        /// rejects duplicate keys.
        /// </summary>
        private void PopulateIODictionaries()
        {
            deviceInputBoxesDictionary.Add("1", this.PCESInOutTabControl.DeviceInput1StatusBox);
            deviceInputBoxesDictionary.Add("2", this.PCESInOutTabControl.DeviceInput2StatusBox);
            deviceInputBoxesDictionary.Add("3", this.PCESInOutTabControl.DeviceInput3StatusBox);
            deviceInputBoxesDictionary.Add("4", this.PCESInOutTabControl.DeviceInput4StatusBox);
            deviceInputBoxesDictionary.Add("5", this.PCESInOutTabControl.DeviceInput5StatusBox);
            deviceInputBoxesDictionary.Add("6", this.PCESInOutTabControl.DeviceInput6StatusBox);
            deviceInputBoxesDictionary.Add("7", this.PCESInOutTabControl.DeviceInput7StatusBox);
            deviceInputBoxesDictionary.Add("8", this.PCESInOutTabControl.DeviceInput8StatusBox);
            deviceOutputBoxesDictionary.Add("1", this.PCESInOutTabControl.DeviceOutput1StatusBox);
            deviceOutputBoxesDictionary.Add("2", this.PCESInOutTabControl.DeviceOutput2StatusBox);
            deviceOutputBoxesDictionary.Add("3", this.PCESInOutTabControl.DeviceOutput3StatusBox);
            deviceOutputBoxesDictionary.Add("4", this.PCESInOutTabControl.DeviceOutput4StatusBox);
            deviceOutputBoxesDictionary.Add("5", this.PCESInOutTabControl.DeviceOutput5StatusBox);
            deviceOutputBoxesDictionary.Add("6", this.PCESInOutTabControl.DeviceOutput6StatusBox);
            deviceOutputBoxesDictionary.Add("7", this.PCESInOutTabControl.DeviceOutput7StatusBox);
            deviceOutputBoxesDictionary.Add("8", this.PCESInOutTabControl.DeviceOutput8StatusBox);
        }

        /// <summary>
        /// Each output handler reads its box's state after the click: checked sends "!eos...#",
        /// unchecked sends "!eas...#". For output n the digits are n-1 zeros followed by "1", so
        /// output 1 uses "1" and output 4 uses "0001". These commands are sent at once, not queued.
        /// </summary>
        private void Output1Clicked()
        {
            if (this.PCESInOutTabControl.DeviceOutput1StatusBox.IsChecked == true)
            {
                myProCommander.SendMessage("!eos1#");
            }
            else
            {
                myProCommander.SendMessage("!eas1#");
            }
        }

        private void Output2Clicked()
        {
            if (this.PCESInOutTabControl.DeviceOutput2StatusBox.IsChecked == true)
            {
                myProCommander.SendMessage("!eos01#");
            }
            else
            {
                myProCommander.SendMessage("!eas01#");
            }
        }

        private void Output3Clicked()
        {
            if (this.PCESInOutTabControl.DeviceOutput3StatusBox.IsChecked == true)
            {
                myProCommander.SendMessage("!eos001#");
            }
            else
            {
                myProCommander.SendMessage("!eas001#");
            }
        }

        private void Output4Clicked()
        {
            if (this.PCESInOutTabControl.DeviceOutput4StatusBox.IsChecked == true)
            {
                myProCommander.SendMessage("!eos0001#");
            }
            else
            {
                myProCommander.SendMessage("!eas0001#");
            }
        }

        private void Output5Clicked()
        {
            if (this.PCESInOutTabControl.DeviceOutput5StatusBox.IsChecked == true)
            {
                myProCommander.SendMessage("!eos00001#");
            }
            else
            {
                myProCommander.SendMessage("!eas00001#");
            }
        }

        private void Output6Clicked()
        {
            if (this.PCESInOutTabControl.DeviceOutput6StatusBox.IsChecked == true)
            {
                myProCommander.SendMessage("!eos000001#");
            }
            else
            {
                myProCommander.SendMessage("!eas000001#");
            }
        }

        private void Output7Clicked()
        {
            if (this.PCESInOutTabControl.DeviceOutput7StatusBox.IsChecked == true)
            {
                myProCommander.SendMessage("!eos0000001#");
            }
            else
            {
                myProCommander.SendMessage("!eas0000001#");
            }
        }

        private void Output8Clicked()
        {
            if (this.PCESInOutTabControl.DeviceOutput8StatusBox.IsChecked == true)
            {
                myProCommander.SendMessage("!eos00000001#");
            }
            else
            {
                myProCommander.SendMessage("!eas00000001#");
            }
        }

        /// <summary>
        /// Replaces the displayed text with the latest status message.
        /// </summary>
        public void UpdateShowStatus(string statusMessage)
        {
            this.PCShowControlTabControl.CurrentShowPlayingTextBlock.Text = statusMessage;
        }

        private void StopShowButtonClicked()
        {
            myProCommander.SendMessage("!rse0#");
        }

        /// <summary>
        /// showNumber is inserted unchanged, so "3" sends "!rst3#".
        /// </summary>
        private void StartShowButtonClicked(string showNumber)
        {
            myProCommander.SendMessage("!rst" + showNumber + "#");
        }

        /// <summary>
        /// The list box is cleared before the request. The items that NewShowListItemReceived
        /// appends then form a fresh list.
        /// </summary>
        private void GetShowListClicked()
        {
            this.PCShowControlTabControl.ShowListTextBox.Text = "";
            myProCommander.SendGetShowListCommand();
        }

        /// <summary>
        /// Items are appended with no separator added, so any line breaks must come with each item.
        /// </summary>
        private void NewShowListItemReceived(string newShow)
        {
            this.PCShowControlTabControl.ShowListTextBox.Text += newShow;
        }

        private void GetShowStatusClicked()
        {
            myProCommander.SendMessage("!gss#");
        }

        /// <summary>
        /// Checked starts listening through the device object. Unchecked stops variableStatusTimer
        /// and clears variableScanEnabled. DeviceWindowClosing also calls this.
        /// </summary>
        private void MonitorVariablesChanged()
        {
            if (this.PCVariablesTabControl.MonitorVariablesCheckBox.IsChecked == true)
            {
                myProCommander.DeviceVariableInfoStartListening();
            }
            else
            {
                myProCommander.variableStatusTimer.Stop();
                myProCommander.variableScanEnabled = false;
            }
        }

        /// <summary>
        /// Item n goes into the TextBlock named "Variable&lt;n&gt;TextBlock" inside VariableGrid,
        /// with n starting at 1. The counter advances even when no block is found, so positions
        /// never shift and items beyond the existing blocks are ignored. ["7","0"] sets
        /// Variable1TextBlock to "7" and Variable2TextBlock to "0".
        /// </summary>
        public void ProcessReceivedVariableArray(String[] aVariableArray)
        {
            int itemCounter = 1;

            foreach (String item in aVariableArray)
            {

                TextBlock myTextBlock = (TextBlock)this.PCVariablesTabControl.VariableGrid.FindName("Variable" + itemCounter + "TextBlock");

                if (myTextBlock != null)
                {
                    myTextBlock.Text = item;
                }
                itemCounter++;
            }
        }

        /// <summary>
        /// Checked sets the titles flag and requests the titles. Unchecked restores all 100 labels
        /// to "Variable n:", which are the labels ProcessReceivedVariableTitle overwrites.
        /// </summary>
        private void VariableTitlesChecked()
        {
            if (this.PCVariablesTabControl.LoadVariableTitlesCheckBox.IsChecked == true)
            {
                myProCommander.variableTitlesEnabled = true;
                myProCommander.SendGetVariableTitlesCommand();
            }
            else
            {
                myProCommander.variableTitlesEnabled = false;
                this.PCVariablesTabControl.variable1Title.Text = "Variable 1:";
                this.PCVariablesTabControl.variable2Title.Text = "Variable 2:";
                this.PCVariablesTabControl.variable3Title.Text = "Variable 3:";
                this.PCVariablesTabControl.variable4Title.Text = "Variable 4:";
                this.PCVariablesTabControl.variable5Title.Text = "Variable 5:";
                this.PCVariablesTabControl.variable6Title.Text = "Variable 6:";
                this.PCVariablesTabControl.variable7Title.Text = "Variable 7:";
                this.PCVariablesTabControl.variable8Title.Text = "Variable 8:";
                this.PCVariablesTabControl.variable9Title.Text = "Variable 9:";
                this.PCVariablesTabControl.variable10Title.Text = "Variable 10:";
                this.PCVariablesTabControl.variable11Title.Text = "Variable 11:";
                this.PCVariablesTabControl.variable12Title.Text = "Variable 12:";
                this.PCVariablesTabControl.variable13Title.Text = "Variable 13:";
                this.PCVariablesTabControl.variable14Title.Text = "Variable 14:";
                this.PCVariablesTabControl.variable15Title.Text = "Variable 15:";
                this.PCVariablesTabControl.variable16Title.Text = "Variable 16:";
                this.PCVariablesTabControl.variable17Title.Text = "Variable 17:";
                this.PCVariablesTabControl.variable18Title.Text = "Variable 18:";
                this.PCVariablesTabControl.variable19Title.Text = "Variable 19:";
                this.PCVariablesTabControl.variable20Title.Text = "Variable 20:";
                this.PCVariablesTabControl.variable21Title.Text = "Variable 21:";
                this.PCVariablesTabControl.variable22Title.Text = "Variable 22:";
                this.PCVariablesTabControl.variable23Title.Text = "Variable 23:";
                this.PCVariablesTabControl.variable24Title.Text = "Variable 24:";
                this.PCVariablesTabControl.variable25Title.Text = "Variable 25:";
                this.PCVariablesTabControl.variable26Title.Text = "Variable 26:";
                this.PCVariablesTabControl.variable27Title.Text = "Variable 27:";
                this.PCVariablesTabControl.variable28Title.Text = "Variable 28:";
                this.PCVariablesTabControl.variable29Title.Text = "Variable 29:";
                this.PCVariablesTabControl.variable30Title.Text = "Variable 30:";
                this.PCVariablesTabControl.variable31Title.Text = "Variable 31:";
                this.PCVariablesTabControl.variable32Title.Text = "Variable 32:";
                this.PCVariablesTabControl.variable33Title.Text = "Variable 33:";
                this.PCVariablesTabControl.variable34Title.Text = "Variable 34:";
                this.PCVariablesTabControl.variable35Title.Text = "Variable 35:";
                this.PCVariablesTabControl.variable36Title.Text = "Variable 36:";
                this.PCVariablesTabControl.variable37Title.Text = "Variable 37:";
                this.PCVariablesTabControl.variable38Title.Text = "Variable 38:";
                this.PCVariablesTabControl.variable39Title.Text = "Variable 39:";
                this.PCVariablesTabControl.variable40Title.Text = "Variable 40:";
                this.PCVariablesTabControl.variable41Title.Text = "Variable 41:";
                this.PCVariablesTabControl.variable42Title.Text = "Variable 42:";
                this.PCVariablesTabControl.variable43Title.Text = "Variable 43:";
                this.PCVariablesTabControl.variable44Title.Text = "Variable 44:";
                this.PCVariablesTabControl.variable45Title.Text = "Variable 45:";
                this.PCVariablesTabControl.variable46Title.Text = "Variable 46:";
                this.PCVariablesTabControl.variable47Title.Text = "Variable 47:";
                this.PCVariablesTabControl.variable48Title.Text = "Variable 48:";
                this.PCVariablesTabControl.variable49Title.Text = "Variable 49:";
                this.PCVariablesTabControl.variable50Title.Text = "Variable 50:";
                this.PCVariablesTabControl.variable51Title.Text = "Variable 51:";
                this.PCVariablesTabControl.variable52Title.Text = "Variable 52:";
                this.PCVariablesTabControl.variable53Title.Text = "Variable 53:";
                this.PCVariablesTabControl.variable54Title.Text = "Variable 54:";
                this.PCVariablesTabControl.variable55Title.Text = "Variable 55:";
                this.PCVariablesTabControl.variable56Title.Text = "Variable 56:";
                this.PCVariablesTabControl.variable57Title.Text = "Variable 57:";
                this.PCVariablesTabControl.variable58Title.Text = "Variable 58:";
                this.PCVariablesTabControl.variable59Title.Text = "Variable 59:";
                this.PCVariablesTabControl.variable60Title.Text = "Variable 60:";
                this.PCVariablesTabControl.variable61Title.Text = "Variable 61:";
                this.PCVariablesTabControl.variable62Title.Text = "Variable 62:";
                this.PCVariablesTabControl.variable63Title.Text = "Variable 63:";
                this.PCVariablesTabControl.variable64Title.Text = "Variable 64:";
                this.PCVariablesTabControl.variable65Title.Text = "Variable 65:";
                this.PCVariablesTabControl.variable66Title.Text = "Variable 66:";
                this.PCVariablesTabControl.variable67Title.Text = "Variable 67:";
                this.PCVariablesTabControl.variable68Title.Text = "Variable 68:";
                this.PCVariablesTabControl.variable69Title.Text = "Variable 69:";
                this.PCVariablesTabControl.variable70Title.Text = "Variable 70:";
                this.PCVariablesTabControl.variable71Title.Text = "Variable 71:";
                this.PCVariablesTabControl.variable72Title.Text = "Variable 72:";
                this.PCVariablesTabControl.variable73Title.Text = "Variable 73:";
                this.PCVariablesTabControl.variable74Title.Text = "Variable 74:";
                this.PCVariablesTabControl.variable75Title.Text = "Variable 75:";
                this.PCVariablesTabControl.variable76Title.Text = "Variable 76:";
                this.PCVariablesTabControl.variable77Title.Text = "Variable 77:";
                this.PCVariablesTabControl.variable78Title.Text = "Variable 78:";
                this.PCVariablesTabControl.variable79Title.Text = "Variable 79:";
                this.PCVariablesTabControl.variable80Title.Text = "Variable 80:";
                this.PCVariablesTabControl.variable81Title.Text = "Variable 81:";
                this.PCVariablesTabControl.variable82Title.Text = "Variable 82:";
                this.PCVariablesTabControl.variable83Title.Text = "Variable 83:";
                this.PCVariablesTabControl.variable84Title.Text = "Variable 84:";
                this.PCVariablesTabControl.variable85Title.Text = "Variable 85:";
                this.PCVariablesTabControl.variable86Title.Text = "Variable 86:";
                this.PCVariablesTabControl.variable87Title.Text = "Variable 87:";
                this.PCVariablesTabControl.variable88Title.Text = "Variable 88:";
                this.PCVariablesTabControl.variable89Title.Text = "Variable 89:";
                this.PCVariablesTabControl.variable90Title.Text = "Variable 90:";
                this.PCVariablesTabControl.variable91Title.Text = "Variable 91:";
                this.PCVariablesTabControl.variable92Title.Text = "Variable 92:";
                this.PCVariablesTabControl.variable93Title.Text = "Variable 93:";
                this.PCVariablesTabControl.variable94Title.Text = "Variable 94:";
                this.PCVariablesTabControl.variable95Title.Text = "Variable 95:";
                this.PCVariablesTabControl.variable96Title.Text = "Variable 96:";
                this.PCVariablesTabControl.variable97Title.Text = "Variable 97:";
                this.PCVariablesTabControl.variable98Title.Text = "Variable 98:";
                this.PCVariablesTabControl.variable99Title.Text = "Variable 99:";
                this.PCVariablesTabControl.variable100Title.Text = "Variable 100:";
            }
        }

        /// <summary>
        /// Expects "&lt;number&gt;,&lt;title&gt;". The number picks one of the labels 1 to 100, and
        /// the title is trimmed and suffixed with the number. "5, Pump Run" sets variable5Title to
        /// "Pump Run (5):". Nothing changes for messages without a comma, or whose number is
        /// outside 1 to 100 or written differently, such as "05" or " 5". Text after a second comma
        /// is dropped.
        /// </summary>
        public void ProcessReceivedVariableTitle(String aVariableTitleMessage)
        {
            if (aVariableTitleMessage.Contains(","))
            {
                string[] splitArray = new string[10];
                splitArray = aVariableTitleMessage.Split(',');

                // The first field is matched exactly as text, without trimming.
                switch (splitArray[0])
                {
                    case "1":
                        this.PCVariablesTabControl.variable1Title.Text = splitArray[1].Trim() + " (1):";
                        break;
                    case "2":
                        this.PCVariablesTabControl.variable2Title.Text = splitArray[1].Trim() + " (2):";
                        break;
                    case "3":
                        this.PCVariablesTabControl.variable3Title.Text = splitArray[1].Trim() + " (3):";
                        break;
                    case "4":
                        this.PCVariablesTabControl.variable4Title.Text = splitArray[1].Trim() + " (4):";
                        break;
                    case "5":
                        this.PCVariablesTabControl.variable5Title.Text = splitArray[1].Trim() + " (5):";
                        break;
                    case "6":
                        this.PCVariablesTabControl.variable6Title.Text = splitArray[1].Trim() + " (6):";
                        break;
                    case "7":
                        this.PCVariablesTabControl.variable7Title.Text = splitArray[1].Trim() + " (7):";
                        break;
                    case "8":
                        this.PCVariablesTabControl.variable8Title.Text = splitArray[1].Trim() + " (8):";
                        break;
                    case "9":
                        this.PCVariablesTabControl.variable9Title.Text = splitArray[1].Trim() + " (9):";
                        break;
                    case "10":
                        this.PCVariablesTabControl.variable10Title.Text = splitArray[1].Trim() + " (10):";
                        break;
                    case "11":
                        this.PCVariablesTabControl.variable11Title.Text = splitArray[1].Trim() + " (11):";
                        break;
                    case "12":
                        this.PCVariablesTabControl.variable12Title.Text = splitArray[1].Trim() + " (12):";
                        break;
                    case "13":
                        this.PCVariablesTabControl.variable13Title.Text = splitArray[1].Trim() + " (13):";
                        break;
                    case "14":
                        this.PCVariablesTabControl.variable14Title.Text = splitArray[1].Trim() + " (14):";
                        break;
                    case "15":
                        this.PCVariablesTabControl.variable15Title.Text = splitArray[1].Trim() + " (15):";
                        break;
                    case "16":
                        this.PCVariablesTabControl.variable16Title.Text = splitArray[1].Trim() + " (16):";
                        break;
                    case "17":
                        this.PCVariablesTabControl.variable17Title.Text = splitArray[1].Trim() + " (17):";
                        break;
                    case "18":
                        this.PCVariablesTabControl.variable18Title.Text = splitArray[1].Trim() + " (18):";
                        break;
                    case "19":
                        this.PCVariablesTabControl.variable19Title.Text = splitArray[1].Trim() + " (19):";
                        break;
                    case "20":
                        this.PCVariablesTabControl.variable20Title.Text = splitArray[1].Trim() + " (20):";
                        break;
                    case "21":
                        this.PCVariablesTabControl.variable21Title.Text = splitArray[1].Trim() + " (21):";
                        break;
                    case "22":
                        this.PCVariablesTabControl.variable22Title.Text = splitArray[1].Trim() + " (22):";
                        break;
                    case "23":
                        this.PCVariablesTabControl.variable23Title.Text = splitArray[1].Trim() + " (23):";
                        break;
                    case "24":
                        this.PCVariablesTabControl.variable24Title.Text = splitArray[1].Trim() + " (24):";
                        break;
                    case "25":
                        this.PCVariablesTabControl.variable25Title.Text = splitArray[1].Trim() + " (25):";
                        break;
                    case "26":
                        this.PCVariablesTabControl.variable26Title.Text = splitArray[1].Trim() + " (26):";
                        break;
                    case "27":
                        this.PCVariablesTabControl.variable27Title.Text = splitArray[1].Trim() + " (27):";
                        break;
                    case "28":
                        this.PCVariablesTabControl.variable28Title.Text = splitArray[1].Trim() + " (28):";
                        break;
                    case "29":
                        this.PCVariablesTabControl.variable29Title.Text = splitArray[1].Trim() + " (29):";
                        break;
                    case "30":
                        this.PCVariablesTabControl.variable30Title.Text = splitArray[1].Trim() + " (30):";
                        break;
                    case "31":
                        this.PCVariablesTabControl.variable31Title.Text = splitArray[1].Trim() + " (31):";
                        break;
                    case "32":
                        this.PCVariablesTabControl.variable32Title.Text = splitArray[1].Trim() + " (32):";
                        break;
                    case "33":
                        this.PCVariablesTabControl.variable33Title.Text = splitArray[1].Trim() + " (33):";
                        break;
                    case "34":
                        this.PCVariablesTabControl.variable34Title.Text = splitArray[1].Trim() + " (34):";
                        break;
                    case "35":
                        this.PCVariablesTabControl.variable35Title.Text = splitArray[1].Trim() + " (35):";
                        break;
                    case "36":
                        this.PCVariablesTabControl.variable36Title.Text = splitArray[1].Trim() + " (36):";
                        break;
                    case "37":
                        this.PCVariablesTabControl.variable37Title.Text = splitArray[1].Trim() + " (37):";
                        break;
                    case "38":
                        this.PCVariablesTabControl.variable38Title.Text = splitArray[1].Trim() + " (38):";
                        break;
                    case "39":
                        this.PCVariablesTabControl.variable39Title.Text = splitArray[1].Trim() + " (39):";
                        break;
                    case "40":
                        this.PCVariablesTabControl.variable40Title.Text = splitArray[1].Trim() + " (40):";
                        break;
                    case "41":
                        this.PCVariablesTabControl.variable41Title.Text = splitArray[1].Trim() + " (41):";
                        break;
                    case "42":
                        this.PCVariablesTabControl.variable42Title.Text = splitArray[1].Trim() + " (42):";
                        break;
                    case "43":
                        this.PCVariablesTabControl.variable43Title.Text = splitArray[1].Trim() + " (43):";
                        break;
                    case "44":
                        this.PCVariablesTabControl.variable44Title.Text = splitArray[1].Trim() + " (44):";
                        break;
                    case "45":
                        this.PCVariablesTabControl.variable45Title.Text = splitArray[1].Trim() + " (45):";
                        break;
                    case "46":
                        this.PCVariablesTabControl.variable46Title.Text = splitArray[1].Trim() + " (46):";
                        break;
                    case "47":
                        this.PCVariablesTabControl.variable47Title.Text = splitArray[1].Trim() + " (47):";
                        break;
                    case "48":
                        this.PCVariablesTabControl.variable48Title.Text = splitArray[1].Trim() + " (48):";
                        break;
                    case "49":
                        this.PCVariablesTabControl.variable49Title.Text = splitArray[1].Trim() + " (49):";
                        break;
                    case "50":
                        this.PCVariablesTabControl.variable50Title.Text = splitArray[1].Trim() + " (50):";
                        break;
                    case "51":
                        this.PCVariablesTabControl.variable51Title.Text = splitArray[1].Trim() + " (51):";
                        break;
                    case "52":
                        this.PCVariablesTabControl.variable52Title.Text = splitArray[1].Trim() + " (52):";
                        break;
                    case "53":
                        this.PCVariablesTabControl.variable53Title.Text = splitArray[1].Trim() + " (53):";
                        break;
                    case "54":
                        this.PCVariablesTabControl.variable54Title.Text = splitArray[1].Trim() + " (54):";
                        break;
                    case "55":
                        this.PCVariablesTabControl.variable55Title.Text = splitArray[1].Trim() + " (55):";
                        break;
                    case "56":
                        this.PCVariablesTabControl.variable56Title.Text = splitArray[1].Trim() + " (56):";
                        break;
                    case "57":
                        this.PCVariablesTabControl.variable57Title.Text = splitArray[1].Trim() + " (57):";
                        break;
                    case "58":
                        this.PCVariablesTabControl.variable58Title.Text = splitArray[1].Trim() + " (58):";
                        break;
                    case "59":
                        this.PCVariablesTabControl.variable59Title.Text = splitArray[1].Trim() + " (59):";
                        break;
                    case "60":
                        this.PCVariablesTabControl.variable60Title.Text = splitArray[1].Trim() + " (60):";
                        break;
                    case "61":
                        this.PCVariablesTabControl.variable61Title.Text = splitArray[1].Trim() + " (61):";
                        break;
                    case "62":
                        this.PCVariablesTabControl.variable62Title.Text = splitArray[1].Trim() + " (62):";
                        break;
                    case "63":
                        this.PCVariablesTabControl.variable63Title.Text = splitArray[1].Trim() + " (63):";
                        break;
                    case "64":
                        this.PCVariablesTabControl.variable64Title.Text = splitArray[1].Trim() + " (64):";
                        break;
                    case "65":
                        this.PCVariablesTabControl.variable65Title.Text = splitArray[1].Trim() + " (65):";
                        break;
                    case "66":
                        this.PCVariablesTabControl.variable66Title.Text = splitArray[1].Trim() + " (66):";
                        break;
                    case "67":
                        this.PCVariablesTabControl.variable67Title.Text = splitArray[1].Trim() + " (67):";
                        break;
                    case "68":
                        this.PCVariablesTabControl.variable68Title.Text = splitArray[1].Trim() + " (68):";
                        break;
                    case "69":
                        this.PCVariablesTabControl.variable69Title.Text = splitArray[1].Trim() + " (69):";
                        break;
                    case "70":
                        this.PCVariablesTabControl.variable70Title.Text = splitArray[1].Trim() + " (70):";
                        break;
                    case "71":
                        this.PCVariablesTabControl.variable71Title.Text = splitArray[1].Trim() + " (71):";
                        break;
                    case "72":
                        this.PCVariablesTabControl.variable72Title.Text = splitArray[1].Trim() + " (72):";
                        break;
                    case "73":
                        this.PCVariablesTabControl.variable73Title.Text = splitArray[1].Trim() + " (73):";
                        break;
                    case "74":
                        this.PCVariablesTabControl.variable74Title.Text = splitArray[1].Trim() + " (74):";
                        break;
                    case "75":
                        this.PCVariablesTabControl.variable75Title.Text = splitArray[1].Trim() + " (75):";
                        break;
                    case "76":
                        this.PCVariablesTabControl.variable76Title.Text = splitArray[1].Trim() + " (76):";
                        break;
                    case "77":
                        this.PCVariablesTabControl.variable77Title.Text = splitArray[1].Trim() + " (77):";
                        break;
                    case "78":
                        this.PCVariablesTabControl.variable78Title.Text = splitArray[1].Trim() + " (78):";
                        break;
                    case "79":
                        this.PCVariablesTabControl.variable79Title.Text = splitArray[1].Trim() + " (79):";
                        break;
                    case "80":
                        this.PCVariablesTabControl.variable80Title.Text = splitArray[1].Trim() + " (80):";
                        break;
                    case "81":
                        this.PCVariablesTabControl.variable81Title.Text = splitArray[1].Trim() + " (81):";
                        break;
                    case "82":
                        this.PCVariablesTabControl.variable82Title.Text = splitArray[1].Trim() + " (82):";
                        break;
                    case "83":
                        this.PCVariablesTabControl.variable83Title.Text = splitArray[1].Trim() + " (83):";
                        break;
                    case "84":
                        this.PCVariablesTabControl.variable84Title.Text = splitArray[1].Trim() + " (84):";
                        break;
                    case "85":
                        this.PCVariablesTabControl.variable85Title.Text = splitArray[1].Trim() + " (85):";
                        break;
                    case "86":
                        this.PCVariablesTabControl.variable86Title.Text = splitArray[1].Trim() + " (86):";
                        break;
                    case "87":
                        this.PCVariablesTabControl.variable87Title.Text = splitArray[1].Trim() + " (87):";
                        break;
                    case "88":
                        this.PCVariablesTabControl.variable88Title.Text = splitArray[1].Trim() + " (88):";
                        break;
                    case "89":
                        this.PCVariablesTabControl.variable89Title.Text = splitArray[1].Trim() + " (89):";
                        break;
                    case "90":
                        this.PCVariablesTabControl.variable90Title.Text = splitArray[1].Trim() + " (90):";
                        break;
                    case "91":
                        this.PCVariablesTabControl.variable91Title.Text = splitArray[1].Trim() + " (91):";
                        break;
                    case "92":
                        this.PCVariablesTabControl.variable92Title.Text = splitArray[1].Trim() + " (92):";
                        break;
                    case "93":
                        this.PCVariablesTabControl.variable93Title.Text = splitArray[1].Trim() + " (93):";
                        break;
                    case "94":
                        this.PCVariablesTabControl.variable94Title.Text = splitArray[1].Trim() + " (94):";
                        break;
                    case "95":
                        this.PCVariablesTabControl.variable95Title.Text = splitArray[1].Trim() + " (95):";
                        break;
                    case "96":
                        this.PCVariablesTabControl.variable96Title.Text = splitArray[1].Trim() + " (96):";
                        break;
                    case "97":
                        this.PCVariablesTabControl.variable97Title.Text = splitArray[1].Trim() + " (97):";
                        break;
                    case "98":
                        this.PCVariablesTabControl.variable98Title.Text = splitArray[1].Trim() + " (98):";
                        break;
                    case "99":
                        this.PCVariablesTabControl.variable99Title.Text = splitArray[1].Trim() + " (99):";
                        break;
                    case "100":
                        this.PCVariablesTabControl.variable100Title.Text = splitArray[1].Trim() + " (100):";
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
