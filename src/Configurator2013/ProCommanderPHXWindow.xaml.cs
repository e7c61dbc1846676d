/*
 * Backs a WPF window that shows, edits and monitors one GalnolorProCommanderPHX device through
 * several tab controls and a text console. The constructor attaches handlers to the device model's
 * events and to notifications from the tab controls, and DeviceWindowClosing detaches them all.
 * Edited values are checked and clamped when a box loses focus or a slider or combo changes, then
 * stored as command strings in deviceValueChangeQueue, one entry per setting key, so a later edit
 * replaces an earlier one. Save Changes sends the queued commands, copies the controls' values
 * into the model and refreshes the display, which empties the queue. Console input, outputs, show
 * control, DMX test sliders, mapping on/off, timecode on/off, reboot and factory reset are sent to
 * the device at once instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel;
using IxmeRio;
using Microsoft.Win32;

namespace Configurator2013
{
    public partial class ProCommanderPHXWindow : Window
    {
        /// <summary>
        /// The device model this window edits, set only by the second constructor. Its Device*
        /// properties hold the last known device values; the lost-focus handlers compare against
        /// them and fall back to them when typed text does not parse.
        /// </summary>
        GalnolorProCommanderPHX myProCommander;
        /// <summary>
        /// Non-empty console commands in the order they were sent, for Up/Down recall. Duplicates
        /// are kept, and the list only grows while the window is open.
        /// </summary>
        List<string> commandHistory = new List<string>();
        /// <summary>
        /// Recall position into commandHistory. Sending a command sets it to Count, one past the
        /// newest entry, so the first Up press shows the newest command.
        /// </summary>
        int commandHistoryCount;
        /// <summary>
        /// Pending device commands keyed by setting name, for example "PortOne" holding
        /// "!spo18080#". One entry per key means repeated edits replace the command instead of
        /// adding another. SaveChangesClicked sends the values, and UpdateDisplayedValues empties
        /// the dictionary.
        /// </summary>
        Dictionary<string, string> deviceValueChangeQueue = new Dictionary<string, string>();
        /// <summary>
        /// Maps input numbers "1" to "16" to their status check boxes. InitializeInputs and
        /// InputMonitorMessageReceived find boxes through these keys.
        /// </summary>
        Dictionary<string, CheckBox> deviceInputBoxesDictionary = new Dictionary<string, CheckBox>();
        /// <summary>
        /// Maps output numbers "1" to "8" to their status check boxes; filled in
        /// PopulateIODictionaries alongside the inputs.
        /// </summary>
        Dictionary<string, CheckBox> deviceOutputBoxesDictionary = new Dictionary<string, CheckBox>();

        /// <summary>
        /// Builds the controls only: myProCommander stays null, no model or tab handlers are
        /// attached and both I/O dictionaries stay empty.
        /// </summary>
        public ProCommanderPHXWindow()
        {
            this.InitializeComponent();        
        }

        /// <summary>
        /// Wires the window to aProCommander. The I/O dictionaries are filled before the
        /// input-monitor handlers are attached, because those handlers index into them. Serial
        /// devices get the firmware button and the show control and timecode tabs disabled before
        /// any event handler is attached.
        /// </summary>
        public ProCommanderPHXWindow(GalnolorProCommanderPHX aProCommander)
        {
            this.InitializeComponent();
            myProCommander = aProCommander;
            // A serial device is titled by its port name, a network device by its IP address.
            if (myProCommander.IsSerial)
            {
                this.Title = myProCommander.DeviceSerialPort.PortName;
            }
            else
            {
                this.Title = myProCommander.DeviceIPAddress;
            }
            PopulateIODictionaries();
            // The enabled state is set once here, from whether targetSystemWindow exists at
            // construction; nothing later in this window changes it.
            TargetSystemButton.IsEnabled = myProCommander.targetSystemWindow != null;

            if (myProCommander.IsSerial)
            {
                // For serial connections these three controls are disabled; input monitoring is
                // requested only in the else branch, for network connections.
                HardwareNetworkTabControl.FirmwareUpdateButton.IsEnabled = false;
                PCShowControlTabControl.IsEnabled = false;
                TimecodeTabControl.IsEnabled = false;
            }
            else
            {
                // Requests input monitoring from the model. InitializeInputs and
                // InputMonitorMessageReceived, attached below, apply the input-monitor events to
                // the check boxes.
                myProCommander.SendInputMonitorCommands();
            }

            // Model events: raw console text, variable values and titles, refreshed settings, show
            // status and list items, input states and timecode. Each one is detached again in
            // DeviceWindowClosing.
            myProCommander.NewMessageReceived += DisplayReceivedMessage;
            myProCommander.NewVariableInfoArray += ProcessReceivedVariableArray;
            myProCommander.NewVariableTitle += ProcessReceivedVariableTitle;
            myProCommander.DeviceValueChanged += UpdateDisplayedValues;
            myProCommander.NewShowStatusMessageReceived += UpdateShowStatus;
            myProCommander.NewShowInfoReceived += NewShowListItemReceived;
            // InitializeInputs takes a full snapshot of all sixteen inputs,
            // InputMonitorMessageReceived one input at a time; both look boxes up in
            // deviceInputBoxesDictionary.
            myProCommander.NewInputMonitorInitializeMessageReceived += InitializeInputs;
            myProCommander.NewInputMonitorMessageReceived += InputMonitorMessageReceived;
            myProCommander.NewTimecodeMessageReceived += TimecodeMessageReceived;
            // Tab control notifications: text-box handlers validate and queue on lost focus,
            // slider and combo handlers queue on change, and several button handlers send commands
            // straight away.
            HardwareNetworkTabControl.IPAddressLostFocusNotify += IPAddressLostFocus;
            HardwareNetworkTabControl.SubnetMaskLostFocusNotify += SubnetMaskLostFocus;
            HardwareNetworkTabControl.Port1LostFocusNotify += Port1LostFocus;
            HardwareNetworkTabControl.Port2LostFocusNotify += Port2LostFocus;
            HardwareNetworkTabControl.Port3LostFocusNotify += Port3LostFocus;
            HardwareNetworkTabControl.FirmwareUpdateClickedNotify += FirmwareUpdateClicked;
            HardwareNetworkTabControl.DaisyChainModeChangedNotify += DaisyChainModeChanged;
            HardwareNetworkTabControl.DaisyChainBaudRateChangedNotify += DaisyChainBaudRateChanged;
            HardwareNetworkTabControl.FactoryDefaultsClickedNotify += FactoryDefaultsClicked;
            HardwareNetworkTabControl.RebootDeviceClickedNotify += RebootDeviceClicked;
            DMXControlsTabControl.DMXMergeModeChangedNotify += DMXMergeModeChanged;
            DMXControlsTabControl.DMXStartChannelLostFocusNotify += DMXStartChannelLostFocus;
            DMXControlsTabControl.DMXEndChannelLostFocusNotify += DMXEndChannelLostFocus;
            DMXControlsTabControl.EnableDMXMappingCBCheckedNotify += EnableDMXMappingCBChecked;
            DMXControlsTabControl.EnableDMXMappingCBUncheckedNotify += EnableDMXMappingCBUnchecked;
            DMXControlsTabControl.EaseInTriggerChannelLostFocusNotify += EaseInTriggerChannelLostFocus;
            DMXControlsTabControl.AnalogStartChannelLostFocusNotify += AnalogStartChannelLostFocus;
            DMXControlsTabControl.DigitalStartChannelLostFocusNotify += DigitalStartChannelLostFocus;
            DMXControlsTabControl.DMXMappingTimeoutLostFocusNotify += DMXMappingTimeoutLostFocus;
            DMXControlsTabControl.DMXFrameRateLostFocusNotify += DMXFrameRateLostFocus;
            DMXControlsTabControl.DMXByteDelayLostFocusNotify += DMXByteDelayLostFocus;
            DMXControlsTabControl.DMXTestSlider1ChangedNotify += DMXTestSlider1Changed;
            DMXControlsTabControl.DMXTestSlider2ChangedNotify += DMXTestSlider2Changed;
            PCPHXAudioTabControl.MasterVolumeSliderChangedNotify += MasterVolumeSliderChanged;
            PCPHXAudioTabControl.MasterBassSliderChangedNotify += MasterBassSliderChanged;
            PCPHXAudioTabControl.MasterTrebleSliderChangedNotify += MasterTrebleSliderChanged;
            PCPHXAudioTabControl.MasterVolumeLostFocusNotify += MasterVolumeLostFocus;
            PCPHXAudioTabControl.MasterBassLostFocusNotify += MasterBassLostFocus;
            PCPHXAudioTabControl.MasterTrebleLostFocusNotify += MasterTrebleLostFocus;
            PCPHXAudioTabControl.AmplifierGainChangedNotify += AmplifierGainChanged;
            PCPHXAudioTabControl.VolumeSliderChanged1Notify += VolumeSliderChanged1;
            PCPHXAudioTabControl.BassSliderChanged1Notify += BassSliderChanged1;
            PCPHXAudioTabControl.TrebleSliderChanged1Notify += TrebleSliderChanged1;
            PCPHXAudioTabControl.VolumeLostFocus1Notify += VolumeLostFocus1;
            PCPHXAudioTabControl.BassLostFocus1Notify += BassLostFocus1;
            PCPHXAudioTabControl.TrebleLostFocus1Notify += TrebleLostFocus1;
            PCPHXAudioTabControl.VolumeSliderChanged2Notify += VolumeSliderChanged2;
            PCPHXAudioTabControl.BassSliderChanged2Notify += BassSliderChanged2;
            PCPHXAudioTabControl.TrebleSliderChanged2Notify += TrebleSliderChanged2;
            PCPHXAudioTabControl.VolumeLostFocus2Notify += VolumeLostFocus2;
            PCPHXAudioTabControl.BassLostFocus2Notify += BassLostFocus2;
            PCPHXAudioTabControl.TrebleLostFocus2Notify += TrebleLostFocus2;
            // The Output0/1/2 radio buttons of the audio tab stay unsubscribed: no device command
            // or reply exists for them.
            PCLTCInOutTabControl.Output1ClickedNotify += Output1Clicked;
            PCLTCInOutTabControl.Output2ClickedNotify += Output2Clicked;
            PCLTCInOutTabControl.Output3ClickedNotify += Output3Clicked;
            PCLTCInOutTabControl.Output4ClickedNotify += Output4Clicked;
            PCLTCInOutTabControl.Output5ClickedNotify += Output5Clicked;
            PCLTCInOutTabControl.Output6ClickedNotify += Output6Clicked;
            PCLTCInOutTabControl.Output7ClickedNotify += Output7Clicked;
            PCLTCInOutTabControl.Output8ClickedNotify += Output8Clicked;
            // Show control buttons send their commands at once. NewShowListItemReceived and
            // UpdateShowStatus, attached above, write the show list and status text.
            PCShowControlTabControl.GetShowListClickedNotify += GetShowListClicked;
            PCShowControlTabControl.StopShowButtonClickedNotify += StopShowButtonClicked;
            PCShowControlTabControl.StartShowButtonClickedNotify += StartShowButtonClicked;
            PCShowControlTabControl.GetShowStatusClickedNotify += GetShowStatusClicked;
            TimecodeTabControl.TimecodeTimeoutLostFocusNotify += TimecodeTimeoutLostFocus;
            TimecodeTabControl.EnableTimecodeCBClickedNotify += EnableTimecodeCBClicked;
            PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify += SerialPort1BaudRateChanged;
            PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify += SerialPort2BaudRateChanged;
            PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify += SerialPort3BaudRateChanged;
            // Variable monitoring and title loading switch model flags and timers. The values and
            // titles come in through ProcessReceivedVariableArray and
            // ProcessReceivedVariableTitle.
            PCVariablesTabControl.MonitorVariablesCheckedNotify += MonitorVariablesChanged;
            PCVariablesTabControl.LoadVariableTitlesCheckedNotify += VariableTitlesChecked;
            // Lets the model close this window; attached last, after every other handler.
            myProCommander.CloseAllWindows += CloseThisWindow;
        }

        /// <summary>
        /// Closes the target system window, if there is one, then this window. closeMe is set on
        /// that window before its Close call. Closing this window runs DeviceWindowClosing, which
        /// detaches every handler the constructor attached.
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

        public void DisplayReceivedMessage(string aMessage)
        {
            // Appends device text exactly as received, with no newline added; the log keeps
            // growing until ClearLogClicked empties it.
            ConsoleLogBox.Text += aMessage;
        }

        /// <summary>
        /// Copies the model's values into the controls: network boxes and version labels, audio
        /// boxes and sliders, DMX and timecode boxes, and serial baud combo indices. It runs on
        /// each DeviceValueChanged, after Save Changes and on load, and ends by emptying the change
        /// queue.
        /// </summary>
        public void UpdateDisplayedValues()
        {
            // Network values are written as the model's text, with no validation at this step.
            HardwareNetworkTabControl.IPAddressTextBox.Text = myProCommander.DeviceIPAddress;
            HardwareNetworkTabControl.Port1TextBox.Text = myProCommander.DevicePort1;
            HardwareNetworkTabControl.Port2TextBox.Text = myProCommander.DevicePort2;
            HardwareNetworkTabControl.Port3TextBox.Text = myProCommander.DevicePort3;
            HardwareNetworkTabControl.SubnetMaskTextBox.Text = myProCommander.DeviceSubnetMask;
            HardwareNetworkTabControl.HardwareVersionTextBlock.Text = myProCommander.DeviceHardwareVersion;
            HardwareNetworkTabControl.SoftwareVersionTextBlock.Text = myProCommander.DeviceSoftwareVersion;
            // The audio text boxes are not bound to their sliders, so each box is set as well as its
            // slider; a slider already at the device value raises no change to fill the box.
            // Convert.ToInt32 on the model strings requires the audio values to be integer text. A
            // non-numeric value throws here and stops the refresh partway through.
            PCPHXAudioTabControl.MasterVolumeTextBox.Text = myProCommander.DeviceMasterVolume;
            PCPHXAudioTabControl.MasterVolumeSlider.Value = Convert.ToInt32(myProCommander.DeviceMasterVolume);
            PCPHXAudioTabControl.MasterBassTextBox.Text = myProCommander.DeviceMasterBass;
            PCPHXAudioTabControl.MasterBassSlider.Value = Convert.ToInt32(myProCommander.DeviceMasterBass);
            PCPHXAudioTabControl.MasterTrebleTextBox.Text = myProCommander.DeviceMasterTreble;
            PCPHXAudioTabControl.MasterTrebleSlider.Value = Convert.ToInt32(myProCommander.DeviceMasterTreble);
            PCPHXAudioTabControl.Chan1VolumeTextBox.Text = myProCommander.DeviceVolume1;
            PCPHXAudioTabControl.Chan1VolumeSlider.Value = Convert.ToInt32(myProCommander.DeviceVolume1);
            PCPHXAudioTabControl.Chan1BassTextBox.Text = myProCommander.DeviceBass1;
            PCPHXAudioTabControl.Chan1BassSlider.Value = Convert.ToInt32(myProCommander.DeviceBass1);
            PCPHXAudioTabControl.Chan1TrebleTextBox.Text = myProCommander.DeviceTreble1;
            PCPHXAudioTabControl.Chan1TrebleSlider.Value = Convert.ToInt32(myProCommander.DeviceTreble1);
            PCPHXAudioTabControl.Chan2VolumeTextBox.Text = myProCommander.DeviceVolume2;
            PCPHXAudioTabControl.Chan2VolumeSlider.Value = Convert.ToInt32(myProCommander.DeviceVolume2);
            PCPHXAudioTabControl.Chan2BassTextBox.Text = myProCommander.DeviceBass2;
            PCPHXAudioTabControl.Chan2BassSlider.Value = Convert.ToInt32(myProCommander.DeviceBass2);
            PCPHXAudioTabControl.Chan2TrebleTextBox.Text = myProCommander.DeviceTreble2;
            PCPHXAudioTabControl.Chan2TrebleSlider.Value = Convert.ToInt32(myProCommander.DeviceTreble2);
            // DMX and timecode fields are shown as the model's text, so a value such as "OFF"
            // appears unchanged; nothing is parsed here.
            DMXControlsTabControl.DMXStartChannelTextBox.Text = myProCommander.DeviceDMXStartChannel;
            DMXControlsTabControl.DMXEndChannelTextBox.Text = myProCommander.DeviceDMXEndChannel;
            DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = myProCommander.DeviceDMXEaseInTriggerChannel;
            DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = myProCommander.DeviceDMXAnalogStartChannel;
            DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = myProCommander.DeviceDMXDigitalStartChannel;
            DMXControlsTabControl.DMXInTimeoutTextBox.Text = myProCommander.DeviceDMXInTimeout;
            DMXControlsTabControl.DMXFrameRateTextBox.Text = myProCommander.DeviceDMXFrameRate;
            DMXControlsTabControl.DMXByteDelayTextBox.Text = myProCommander.DeviceDMXByteDelay;
            TimecodeTabControl.TimecodeTimeoutTextBox.Text = myProCommander.TimecodeTimeout;
            // Baud rates travel as combo indices, not as rates; SaveChangesClicked writes the same
            // indices back into the model.
            PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex = myProCommander.SerialPort1BaudRateIndex;
            PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex = myProCommander.SerialPort2BaudRateIndex;
            PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex = myProCommander.SerialPort3BaudRateIndex;
            // Emptying the queue here means a refresh from the model discards edits that were not
            // yet saved, including anything queued while the controls above were being set.
            deviceValueChangeQueue.Clear();
        }

        /// <summary>
        /// Sends the box text even when it is empty, but stores only non-empty text in the history.
        /// Resetting commandHistoryCount to Count puts the recall position past the newest entry.
        /// </summary>
        private void SendConsoleMessageClicked(object sender, RoutedEventArgs e)
        {
            myProCommander.SendMessage(ConsoleMessageBox.Text);
            if (ConsoleMessageBox.Text.Length > 0)
            {
                commandHistory.Add(ConsoleMessageBox.Text);
                commandHistoryCount = commandHistory.Count;
            }
            // The sent command is echoed to the log after a newline and '>', then the input box is
            // cleared for the next command.
            ConsoleLogBox.Text += "\n>" + ConsoleMessageBox.Text + "\n";
            ConsoleMessageBox.Text = "";
        }

        private void ClearLogClicked(object sender, RoutedEventArgs e)
        {
            ConsoleLogBox.Text = "";
            // Clearing the log also resets the change markers on the five tabs that
            // ClearAllRedChanges covers; the change queue itself is left as it is.
            ClearAllRedChanges();
        }
        
        private void InfoButtonClicked(object sender, RoutedEventArgs e)
        {
           // Sent at once, bypassing deviceValueChangeQueue and Save Changes.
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
        /// Return sends the message with the same steps as SendConsoleMessageClicked: send, record
        /// non-empty text in the history, echo to the log and clear the box. Other keys are ignored
        /// here.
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
        /// Up and Down step through commandHistory and wrap at both ends. With history
        /// ["a","b","c"] and the index at 3 after sending, Up gives 2 ("c"), then 1 ("b"), 0 ("a"),
        /// and then -1 wraps to 2 ("c"). Down from 3 gives 4, which wraps to 0 ("a"). With an empty
        /// history both keys do nothing.
        /// </summary>
        private void ConsoleMessageKeyPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                if (commandHistory.Count > 0)
                {
                    commandHistoryCount--;
                    // Stepping below the first entry wraps to the newest one.
                    if (commandHistoryCount < 0)
                    {
                        commandHistoryCount = commandHistory.Count - 1;
                        ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                    else
                    {
                        ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                if (commandHistory.Count > 0)
                {
                    commandHistoryCount++;
                    // Stepping past the newest entry wraps to the oldest, at index 0.
                    if (commandHistoryCount >= commandHistory.Count)
                    {
                        commandHistoryCount = 0;
                        ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                    else
                    {
                        ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                }
            }
        }

        private void KeepConsoleLogScrolledToBottom(object sender, TextChangedEventArgs e)
        {
            // LineCount - 1 is the zero-based index of the last line, so the view follows the
            // newest log text.
            ConsoleLogBox.ScrollToLine(ConsoleLogBox.LineCount - 1);
        }

        /// <summary>
        /// Runs as the window closes. It marks the window closed in the model and detaches every
        /// handler the constructor attached, so model events no longer reach this window or its
        /// controls. Variable monitoring is stopped before its own notifications are detached.
        /// </summary>
        private void DeviceWindowClosing(object sender, CancelEventArgs e)
        {
            myProCommander.DeviceWindowOpen = false;
            myProCommander.NewMessageReceived -= DisplayReceivedMessage;
            myProCommander.NewVariableInfoArray -= ProcessReceivedVariableArray;
            myProCommander.NewVariableTitle -= ProcessReceivedVariableTitle;
            myProCommander.NewShowStatusMessageReceived -= UpdateShowStatus;

            myProCommander.NewShowInfoReceived -= NewShowListItemReceived;
            myProCommander.DeviceValueChanged -= UpdateDisplayedValues;
            myProCommander.CloseAllWindows -= CloseThisWindow;
            myProCommander.NewInputMonitorMessageReceived -= InputMonitorMessageReceived;
            myProCommander.NewInputMonitorInitializeMessageReceived -= InitializeInputs;
            myProCommander.NewTimecodeMessageReceived -= TimecodeMessageReceived;
            HardwareNetworkTabControl.IPAddressLostFocusNotify -= IPAddressLostFocus;
            HardwareNetworkTabControl.SubnetMaskLostFocusNotify -= SubnetMaskLostFocus;
            HardwareNetworkTabControl.Port1LostFocusNotify -= Port1LostFocus;
            HardwareNetworkTabControl.Port2LostFocusNotify -= Port2LostFocus;
            HardwareNetworkTabControl.Port3LostFocusNotify -= Port3LostFocus;
            HardwareNetworkTabControl.FirmwareUpdateClickedNotify -= FirmwareUpdateClicked;
            HardwareNetworkTabControl.DaisyChainModeChangedNotify -= DaisyChainModeChanged;
            HardwareNetworkTabControl.DaisyChainBaudRateChangedNotify -= DaisyChainBaudRateChanged;
            HardwareNetworkTabControl.FactoryDefaultsClickedNotify -= FactoryDefaultsClicked;
            HardwareNetworkTabControl.RebootDeviceClickedNotify -= RebootDeviceClicked;
            DMXControlsTabControl.DMXMergeModeChangedNotify -= DMXMergeModeChanged;
            DMXControlsTabControl.DMXStartChannelLostFocusNotify -= DMXStartChannelLostFocus;
            DMXControlsTabControl.DMXEndChannelLostFocusNotify -= DMXEndChannelLostFocus;
            DMXControlsTabControl.EnableDMXMappingCBCheckedNotify -= EnableDMXMappingCBChecked;
            DMXControlsTabControl.EnableDMXMappingCBUncheckedNotify -= EnableDMXMappingCBUnchecked;
            DMXControlsTabControl.EaseInTriggerChannelLostFocusNotify -= EaseInTriggerChannelLostFocus;
            DMXControlsTabControl.AnalogStartChannelLostFocusNotify -= AnalogStartChannelLostFocus;
            DMXControlsTabControl.DigitalStartChannelLostFocusNotify -= DigitalStartChannelLostFocus;
            DMXControlsTabControl.DMXMappingTimeoutLostFocusNotify -= DMXMappingTimeoutLostFocus;
            DMXControlsTabControl.DMXFrameRateLostFocusNotify -= DMXFrameRateLostFocus;
            DMXControlsTabControl.DMXByteDelayLostFocusNotify -= DMXByteDelayLostFocus;
            DMXControlsTabControl.DMXTestSlider1ChangedNotify -= DMXTestSlider1Changed;
            DMXControlsTabControl.DMXTestSlider2ChangedNotify -= DMXTestSlider2Changed;
            PCPHXAudioTabControl.MasterVolumeSliderChangedNotify -= MasterVolumeSliderChanged;
            PCPHXAudioTabControl.MasterBassSliderChangedNotify -= MasterBassSliderChanged;
            PCPHXAudioTabControl.MasterTrebleSliderChangedNotify -= MasterTrebleSliderChanged;
            PCPHXAudioTabControl.MasterVolumeLostFocusNotify -= MasterVolumeLostFocus;
            PCPHXAudioTabControl.MasterBassLostFocusNotify -= MasterBassLostFocus;
            PCPHXAudioTabControl.MasterTrebleLostFocusNotify -= MasterTrebleLostFocus;
            PCPHXAudioTabControl.AmplifierGainChangedNotify -= AmplifierGainChanged;
            PCPHXAudioTabControl.VolumeSliderChanged1Notify -= VolumeSliderChanged1;
            PCPHXAudioTabControl.BassSliderChanged1Notify -= BassSliderChanged1;
            PCPHXAudioTabControl.TrebleSliderChanged1Notify -= TrebleSliderChanged1;
            PCPHXAudioTabControl.VolumeLostFocus1Notify -= VolumeLostFocus1;
            PCPHXAudioTabControl.BassLostFocus1Notify -= BassLostFocus1;
            PCPHXAudioTabControl.TrebleLostFocus1Notify -= TrebleLostFocus1;
            PCPHXAudioTabControl.VolumeSliderChanged2Notify -= VolumeSliderChanged2;
            PCPHXAudioTabControl.BassSliderChanged2Notify -= BassSliderChanged2;
            PCPHXAudioTabControl.TrebleSliderChanged2Notify -= TrebleSliderChanged2;
            PCPHXAudioTabControl.VolumeLostFocus2Notify -= VolumeLostFocus2;
            PCPHXAudioTabControl.BassLostFocus2Notify -= BassLostFocus2;
            PCPHXAudioTabControl.TrebleLostFocus2Notify -= TrebleLostFocus2;
            PCLTCInOutTabControl.Output1ClickedNotify -= Output1Clicked;
            PCLTCInOutTabControl.Output2ClickedNotify -= Output2Clicked;
            PCLTCInOutTabControl.Output3ClickedNotify -= Output3Clicked;
            PCLTCInOutTabControl.Output4ClickedNotify -= Output4Clicked;
            PCLTCInOutTabControl.Output5ClickedNotify -= Output5Clicked;
            PCLTCInOutTabControl.Output6ClickedNotify -= Output6Clicked;
            PCLTCInOutTabControl.Output7ClickedNotify -= Output7Clicked;
            PCLTCInOutTabControl.Output8ClickedNotify -= Output8Clicked;
            PCShowControlTabControl.GetShowListClickedNotify -= GetShowListClicked;
            PCShowControlTabControl.StopShowButtonClickedNotify -= StopShowButtonClicked;
            PCShowControlTabControl.StartShowButtonClickedNotify -= StartShowButtonClicked;
            PCShowControlTabControl.GetShowStatusClickedNotify -= GetShowStatusClicked;
            PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify -= SerialPort1BaudRateChanged;
            PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify -= SerialPort2BaudRateChanged;
            PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify -= SerialPort3BaudRateChanged;
            TimecodeTabControl.TimecodeTimeoutLostFocusNotify -= TimecodeTimeoutLostFocus;
            TimecodeTabControl.EnableTimecodeCBClickedNotify -= EnableTimecodeCBClicked;

            // Unchecking the box and then calling MonitorVariablesChanged directly stops the
            // variable timer and scan whether or not setting IsChecked raises the notification.
            // The notifications are detached only afterwards.
            PCVariablesTabControl.MonitorVariablesCheckBox.IsChecked = false;
            MonitorVariablesChanged();
            PCVariablesTabControl.MonitorVariablesCheckedNotify -= MonitorVariablesChanged;
            PCVariablesTabControl.LoadVariableTitlesCheckedNotify -= VariableTitlesChecked;
        }

        /// <summary>
        /// Applies pending edits. Each queued command is sent and echoed to the log. Every edited
        /// control value is then written into the model, and the display is refreshed from the
        /// model, which also empties the queue.
        /// </summary>
        private void SaveChangesClicked(object sender, RoutedEventArgs e)
        {
            // Commands go out in the dictionary's enumeration order, not in a fixed order per
            // setting. Only settings with an entry in the queue are sent.
            foreach (KeyValuePair<string, string> changedValue in deviceValueChangeQueue)
            {
                myProCommander.SendMessage(changedValue.Value);
                ConsoleLogBox.Text += "\n>" + changedValue.Value;
            }
            // The model takes its values straight from the controls, not from a device reply, and
            // it does so for every field whether or not that field was queued. Slider values
            // become text through double.ToString, so a slider at 12 stores "12".
            myProCommander.DeviceIPAddress = HardwareNetworkTabControl.IPAddressTextBox.Text;
            myProCommander.DeviceSubnetMask = HardwareNetworkTabControl.SubnetMaskTextBox.Text;
            myProCommander.DevicePort1 = HardwareNetworkTabControl.Port1TextBox.Text;
            myProCommander.DevicePort2 = HardwareNetworkTabControl.Port2TextBox.Text;
            myProCommander.DevicePort3 = HardwareNetworkTabControl.Port3TextBox.Text;
            myProCommander.DeviceMasterVolume = PCPHXAudioTabControl.MasterVolumeSlider.Value.ToString();
            myProCommander.DeviceMasterBass = PCPHXAudioTabControl.MasterBassSlider.Value.ToString();
            myProCommander.DeviceMasterTreble = PCPHXAudioTabControl.MasterTrebleSlider.Value.ToString();
            myProCommander.DeviceVolume1 = PCPHXAudioTabControl.Chan1VolumeSlider.Value.ToString();
            myProCommander.DeviceBass1 = PCPHXAudioTabControl.Chan1BassSlider.Value.ToString();
            myProCommander.DeviceTreble1 = PCPHXAudioTabControl.Chan1TrebleSlider.Value.ToString();
            myProCommander.DeviceVolume2 = PCPHXAudioTabControl.Chan2VolumeSlider.Value.ToString();
            myProCommander.DeviceBass2 = PCPHXAudioTabControl.Chan2BassSlider.Value.ToString();
            myProCommander.DeviceTreble2 = PCPHXAudioTabControl.Chan2TrebleSlider.Value.ToString();
            myProCommander.DeviceDMXStartChannel = DMXControlsTabControl.DMXStartChannelTextBox.Text;
            myProCommander.DeviceDMXEndChannel = DMXControlsTabControl.DMXEndChannelTextBox.Text;
            myProCommander.DeviceDMXEaseInTriggerChannel = DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text;
            myProCommander.DeviceDMXAnalogStartChannel = DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text;
            myProCommander.DeviceDMXDigitalStartChannel = DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text;
            myProCommander.DeviceDMXInTimeout = DMXControlsTabControl.DMXInTimeoutTextBox.Text;
            myProCommander.DeviceDMXFrameRate = DMXControlsTabControl.DMXFrameRateTextBox.Text;
            myProCommander.DeviceDMXByteDelay = DMXControlsTabControl.DMXByteDelayTextBox.Text;
            myProCommander.TimecodeTimeout = TimecodeTabControl.TimecodeTimeoutTextBox.Text;
            myProCommander.SerialPort1BaudRateIndex = PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex;
            myProCommander.SerialPort2BaudRateIndex = PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex;
            myProCommander.SerialPort3BaudRateIndex = PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex;
            
            // UpdateDisplayedValues then rewrites the controls from the model values just set and
            // clears the queue. ClearAllRedChanges runs last, so the tab markers are reset after
            // those writes.
            ConsoleLogBox.Text += "\n";
            UpdateDisplayedValues();
            ClearAllRedChanges();
        }

        /// <summary>
        /// On load, merge mode and mapping state are set from the model first, then all other
        /// values. ClearAllRedChanges runs after all of these programmatic writes. The log starts
        /// out holding a single space.
        /// </summary>
        private void DeviceWindowLoaded(object sender, RoutedEventArgs e)
        {
            DetermineDMXMergeMode();
            CheckDMXMappingEnabled();
            UpdateDisplayedValues();
            ClearAllRedChanges();
            ConsoleLogBox.Text = " ";
        }

        /// <summary>
        /// Calls ClearAllRedChanges on five of the tab controls; the show control, serial ports and
        /// variables tabs are not included.
        /// </summary>
        private void ClearAllRedChanges()
        {
            HardwareNetworkTabControl.ClearAllRedChanges();
            DMXControlsTabControl.ClearAllRedChanges();
            PCPHXAudioTabControl.ClearAllRedChanges();
            PCLTCInOutTabControl.ClearAllRedChanges();
            TimecodeTabControl.ClearAllRedChanges();
        }

        /// <summary>
        /// SelectionChanged is a routed event that also bubbles up from combo boxes and lists
        /// inside the tabs. Checking e.Source keeps those from switching the timer. The model's
        /// showStatusTimer runs only while the Show Control tab is selected.
        /// </summary>
        private void TabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source is TabControl)
            {
                if (ShowControlTab.IsSelected)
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
        /// Runs in two modal steps: SelectFirmwareWindow picks a file for "ProCommanderPHX", then
        /// FirmwareUpdateWindow runs the update with that file dialog and the model. Comparing
        /// ShowDialog to true treats both false and null as not confirmed. Cancelling the first
        /// dialog ends without any message.
        /// </summary>
        private void FirmwareUpdateClicked()
        {
            SelectFirmwareWindow aFWWindow = new SelectFirmwareWindow("ProCommanderPHX");
            if (aFWWindow.ShowDialog() == true)
            {
                OpenFileDialog aFwFile = aFWWindow.firmwareUpdateFileDialog;
                FirmwareUpdateWindow aFirmwareUpdateWindow = new FirmwareUpdateWindow(aFwFile, myProCommander);
                if (aFirmwareUpdateWindow.ShowDialog() == true)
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
        /// Asks for OK first, then sends the factory reset at once, outside the change queue;
        /// Cancel sends nothing.
        /// </summary>
        private void FactoryDefaultsClicked()
        {
            MessageBoxResult result = MessageBox.Show("Restore Device to Factory Defaults?", "Restore Defaults?", MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                myProCommander.SendMessage("!sfactory#");
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Uses the same confirmation as FactoryDefaultsClicked; OK sends the reboot command
        /// immediately.
        /// </summary>
        private void RebootDeviceClicked()
        {
            MessageBoxResult result = MessageBox.Show("Reboot Device?", "Reboot?", MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                myProCommander.SendMessage("!sreboot#");
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Checks Port1TextBox and updates the "PortOne" queue entry. Parsed values are clamped to
        /// 0..65534, so "70000" becomes "65534" and "-5" becomes "0". Text that does not parse,
        /// such as "abc" or an empty box, reverts to DevicePort1.
        /// </summary>
        private void Port1LostFocus()
        {
            int testInt;
            if (int.TryParse(HardwareNetworkTabControl.Port1TextBox.Text, out testInt))
            {
                // In-range numbers keep their text as typed, so "080" stays "080" and is compared
                // and queued as that text, giving "!spo1080#".
                if (testInt > 65534)
                {
                    HardwareNetworkTabControl.Port1TextBox.Text = "65534";
                }
                else if (testInt < 0)
                {
                    HardwareNetworkTabControl.Port1TextBox.Text = "0";
                }
            }
            else
            {
                HardwareNetworkTabControl.Port1TextBox.Text = myProCommander.DevicePort1;
            }

            // The comparison is on text. A value equal to DevicePort1 removes any pending entry,
            // so typing a change and then the old value again cancels it. Remove on a missing key
            // does nothing.
            if (HardwareNetworkTabControl.Port1TextBox.Text != myProCommander.DevicePort1)
            {
                if (deviceValueChangeQueue.ContainsKey("PortOne"))
                {
                    deviceValueChangeQueue["PortOne"] = "!spo1" + HardwareNetworkTabControl.Port1TextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("PortOne", "!spo1" + HardwareNetworkTabControl.Port1TextBox.Text + "#");
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortOne");
            }
            
        }

        /// <summary>
        /// Same checks as Port1LostFocus for Port2TextBox, against DevicePort2, under key "PortTwo"
        /// with prefix "!spo2"; 8080 queues "!spo28080#".
        /// </summary>
        private void Port2LostFocus()
        {
            int testInt;

            if (int.TryParse(HardwareNetworkTabControl.Port2TextBox.Text, out testInt))
            {
                if (testInt > 65534)
                {
                    HardwareNetworkTabControl.Port2TextBox.Text = "65534";
                }
                else if (testInt < 0)
                {
                    HardwareNetworkTabControl.Port2TextBox.Text = "0";
                }
            }
            else
            {
                HardwareNetworkTabControl.Port2TextBox.Text = myProCommander.DevicePort2;
            }

            if (HardwareNetworkTabControl.Port2TextBox.Text != myProCommander.DevicePort2)
            {
                if (deviceValueChangeQueue.ContainsKey("PortTwo"))
                {
                    deviceValueChangeQueue["PortTwo"] = "!spo2" + HardwareNetworkTabControl.Port2TextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("PortTwo", "!spo2" + HardwareNetworkTabControl.Port2TextBox.Text + "#");
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortTwo");
            }
        }

        /// <summary>
        /// Same checks as Port1LostFocus for Port3TextBox, against DevicePort3, under key
        /// "PortThree"; 5000 queues "!spo35000#".
        /// </summary>
        private void Port3LostFocus()
        {
            int testInt;

            if (int.TryParse(HardwareNetworkTabControl.Port3TextBox.Text, out testInt))
            {
                if (testInt > 65534)
                {
                    HardwareNetworkTabControl.Port3TextBox.Text = "65534";
                }
                else if (testInt < 0)
                {
                    HardwareNetworkTabControl.Port3TextBox.Text = "0";
                }
            }
            else
            {
                HardwareNetworkTabControl.Port3TextBox.Text = myProCommander.DevicePort3;
            }

            if (HardwareNetworkTabControl.Port3TextBox.Text != myProCommander.DevicePort3)
            {
                if (deviceValueChangeQueue.ContainsKey("PortThree"))
                {
                    deviceValueChangeQueue["PortThree"] = "!spo3" + HardwareNetworkTabControl.Port3TextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("PortThree", "!spo3" + HardwareNetworkTabControl.Port3TextBox.Text + "#");
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortThree");
            }
        }

        /// <summary>
        /// Text equal to the device value drops any pending IP entry. Text that passes IsIPv4 is
        /// queued as "!sip&lt;address&gt;#". Anything else is replaced by the device value, and any
        /// pending IP entry is removed so an earlier valid edit is not sent.
        /// </summary>
        private void IPAddressLostFocus()
        {
            // Any exception thrown inside, such as one from IsIPv4, is caught and ignored, and the
            // box and queue keep whatever state they had reached by then.
            try
            {
                if (HardwareNetworkTabControl.IPAddressTextBox.Text != myProCommander.DeviceIPAddress)
                {
                    if (myProCommander.IsIPv4(HardwareNetworkTabControl.IPAddressTextBox.Text))
                    {
                        if (deviceValueChangeQueue.ContainsKey("IPAddress"))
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

        private void SubnetMaskLostFocus()
        {
            try
            {
                if (HardwareNetworkTabControl.SubnetMaskTextBox.Text != myProCommander.DeviceSubnetMask)
                {
                    if (myProCommander.IsIPv4(HardwareNetworkTabControl.SubnetMaskTextBox.Text))
                    {
                        if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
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
                        if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                        {
                            deviceValueChangeQueue.Remove("SubnetMask");
                            ConsoleLogBox.Text += "\n>cleared";
                        }
                    }
                }
                else if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                {
                    // The ">cleared" line appears only when an entry was actually pending; going
                    // back to the device value with nothing queued logs nothing.
                    deviceValueChangeQueue.Remove("SubnetMask");
                    ConsoleLogBox.Text += "\n>cleared";
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Mode and baud rate share the single key "DaisyChainBaudRate", so changing either one
        /// replaces the one pending command. The arguments arrive as (baud, mode) but the command
        /// puts the mode first: mode "1" with baud "9600" queues "!sdb1:9600#". The log shows
        /// "Added:" for a new entry and "Changed:" for a replacement.
        /// </summary>
        private void DaisyChainModeChanged(String newBaudRate, String newDCMode)
        {
            if (deviceValueChangeQueue.ContainsKey("DaisyChainBaudRate"))
            {
                deviceValueChangeQueue["DaisyChainBaudRate"] = "!sdb" + newDCMode + ":"
                   + newBaudRate + "#";
                ConsoleLogBox.Text += "\n>Changed: !sdb" + newDCMode + ":"
                   + newBaudRate + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("DaisyChainBaudRate", "!sdb" + newDCMode + ":"
                    + newBaudRate + "#");
                ConsoleLogBox.Text += "\n>Added: !sdb" + newDCMode + ":"
                    + newBaudRate + "#";
            }
        }

        /// <summary>
        /// Identical to DaisyChainModeChanged. Both handlers write the same key, so whichever runs
        /// last decides the queued "!sdb" command.
        /// </summary>
        private void DaisyChainBaudRateChanged(String newBaudRate, String newDCMode)
        {
            if (deviceValueChangeQueue.ContainsKey("DaisyChainBaudRate"))
            {
                deviceValueChangeQueue["DaisyChainBaudRate"] = "!sdb" + newDCMode + ":"
                   + newBaudRate + "#";
                ConsoleLogBox.Text += "\n>Changed: !sdb" + newDCMode + ":"
                    + newBaudRate + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("DaisyChainBaudRate", "!sdb" + newDCMode + ":"
                    + newBaudRate + "#");
                ConsoleLogBox.Text += "\n>Added: !sdb" + newDCMode + ":"
                    + newBaudRate + "#";
            }
        }

        /// <summary>
        /// Mirrors the slider into MasterVolumeTextBox and queues "!smv" with that text, so a
        /// slider at 20 gives "!smv20#". Moving the slider away and back to the device value still
        /// leaves that entry pending.
        /// </summary>
        private void MasterVolumeSliderChanged()
        {
            PCPHXAudioTabControl.MasterVolumeTextBox.Text = PCPHXAudioTabControl.MasterVolumeSlider.Value.ToString();
            if (deviceValueChangeQueue.ContainsKey("MasterVolume"))
            {
                deviceValueChangeQueue["MasterVolume"] = "!smv" + PCPHXAudioTabControl.MasterVolumeTextBox.Text + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("MasterVolume", "!smv" + PCPHXAudioTabControl.MasterVolumeTextBox.Text + "#");
            }
        }

        /// <summary>
        /// Bass counterpart with key "MasterBass" and prefix "!smb"; a slider at 7 queues "!smb7#".
        /// </summary>
        private void MasterBassSliderChanged()
        {
            PCPHXAudioTabControl.MasterBassTextBox.Text = PCPHXAudioTabControl.MasterBassSlider.Value.ToString();
            if (deviceValueChangeQueue.ContainsKey("MasterBass"))
            {
                deviceValueChangeQueue["MasterBass"] = "!smb" + PCPHXAudioTabControl.MasterBassTextBox.Text + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("MasterBass", "!smb" + PCPHXAudioTabControl.MasterBassTextBox.Text + "#");
            }
        }

        /// <summary>
        /// Treble counterpart with key "MasterTreble" and prefix "!smt"; a slider at 9 queues
        /// "!smt9#".
        /// </summary>
        private void MasterTrebleSliderChanged()
        {
            PCPHXAudioTabControl.MasterTrebleTextBox.Text = PCPHXAudioTabControl.MasterTrebleSlider.Value.ToString();
            if (deviceValueChangeQueue.ContainsKey("MasterTreble"))
            {
                deviceValueChangeQueue["MasterTreble"] = "!smt" + PCPHXAudioTabControl.MasterTrebleTextBox.Text + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("MasterTreble", "!smt" + PCPHXAudioTabControl.MasterTrebleTextBox.Text + "#");
            }
        }

        /// <summary>
        /// Clamps typed master volume to 0..31, reverting unparseable text to DeviceMasterVolume.
        /// It queues "!smv" only when the text differs from the device value, then moves the slider
        /// to match. For example "45" becomes "31" and queues "!smv31#".
        /// </summary>
        private void MasterVolumeLostFocus()
        {
            int testInt;

            if (int.TryParse(PCPHXAudioTabControl.MasterVolumeTextBox.Text, out testInt))
            {
                if (testInt > 31)
                {
                    PCPHXAudioTabControl.MasterVolumeTextBox.Text = "31";
                }
                else if (testInt < 0)
                {
                    PCPHXAudioTabControl.MasterVolumeTextBox.Text = "0";
                }
            }
            else
            {
                PCPHXAudioTabControl.MasterVolumeTextBox.Text = myProCommander.DeviceMasterVolume;
            }

            // Unlike the port handlers, an equal value does not remove an existing "MasterVolume"
            // entry, so one queued earlier by the slider stays pending.
            if (PCPHXAudioTabControl.MasterVolumeTextBox.Text != myProCommander.DeviceMasterVolume)
            {
                if (deviceValueChangeQueue.ContainsKey("MasterVolume"))
                {
                    deviceValueChangeQueue["MasterVolume"] = "!smv" + PCPHXAudioTabControl.MasterVolumeTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("MasterVolume", "!smv" + PCPHXAudioTabControl.MasterVolumeTextBox.Text + "#");
                }
            }

            // At this point the text is either an in-range number or the device value. When the
            // typed text did not parse, Convert.ToInt32 relies on the device value being integer
            // text.
            PCPHXAudioTabControl.MasterVolumeSlider.Value = Convert.ToInt32(PCPHXAudioTabControl.MasterVolumeTextBox.Text);
        }
        
        /// <summary>
        /// Same steps for master bass with range 0..15: "20" becomes "15" and queues "!smb15#" when
        /// the device value differs.
        /// </summary>
        private void MasterBassLostFocus()
        {
            int testInt;

            if (int.TryParse(PCPHXAudioTabControl.MasterBassTextBox.Text, out testInt))
            {
                if (testInt > 15)
                {
                    PCPHXAudioTabControl.MasterBassTextBox.Text = "15";
                }
                else if (testInt < 0)
                {
                    PCPHXAudioTabControl.MasterBassTextBox.Text = "0";
                }
            }
            else
            {
                PCPHXAudioTabControl.MasterBassTextBox.Text = myProCommander.DeviceMasterBass;
            }

            if (PCPHXAudioTabControl.MasterBassTextBox.Text != myProCommander.DeviceMasterBass)
            {
                if (deviceValueChangeQueue.ContainsKey("MasterBass"))
                {
                    deviceValueChangeQueue["MasterBass"] = "!smb" + PCPHXAudioTabControl.MasterBassTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("MasterBass", "!smb" + PCPHXAudioTabControl.MasterBassTextBox.Text + "#");
                }
            }

            PCPHXAudioTabControl.MasterBassSlider.Value = Convert.ToInt32(PCPHXAudioTabControl.MasterBassTextBox.Text);
        }

        /// <summary>
        /// Same steps for master treble, range 0..15, key "MasterTreble", prefix "!smt". "-3"
        /// becomes "0" and queues "!smt0#" unless DeviceMasterTreble is "0".
        /// </summary>
        private void MasterTrebleLostFocus()
        {
            int testInt;

            if (int.TryParse(PCPHXAudioTabControl.MasterTrebleTextBox.Text, out testInt))
            {
                if (testInt > 15)
                {
                    PCPHXAudioTabControl.MasterTrebleTextBox.Text = "15";
                }
                else if (testInt < 0)
                {
                    PCPHXAudioTabControl.MasterTrebleTextBox.Text = "0";
                }
            }
            else
            {
                PCPHXAudioTabControl.MasterTrebleTextBox.Text = myProCommander.DeviceMasterTreble;
            }

            if (PCPHXAudioTabControl.MasterTrebleTextBox.Text != myProCommander.DeviceMasterTreble)
            {
                if (deviceValueChangeQueue.ContainsKey("MasterTreble"))
                {
                    deviceValueChangeQueue["MasterTreble"] = "!smt" + PCPHXAudioTabControl.MasterTrebleTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("MasterTreble", "!smt" + PCPHXAudioTabControl.MasterTrebleTextBox.Text + "#");
                }
            }

            PCPHXAudioTabControl.MasterTrebleSlider.Value = Convert.ToInt32(PCPHXAudioTabControl.MasterTrebleTextBox.Text);
        }
        
        /// <summary>
        /// Queues the gain as the combo index plus one: index 0 gives "!sag1#", index 2 gives
        /// "!sag3#", and with no selection (-1) the command becomes "!sag0#". The log shows the
        /// command with "Added:" or "Changed:".
        /// </summary>
        private void AmplifierGainChanged()
        {
            if (deviceValueChangeQueue.ContainsKey("AmpGainChanged"))
            {
                deviceValueChangeQueue["AmpGainChanged"] = "!sag" 
                    + (PCPHXAudioTabControl.AmpGainComboBox.SelectedIndex + 1) + "#";
                ConsoleLogBox.Text += "\n>Changed: !sag"
                + (PCPHXAudioTabControl.AmpGainComboBox.SelectedIndex + 1) + "#";
            } 
            else
            {
                deviceValueChangeQueue.Add("AmpGainChanged", "!sag" 
                    + (PCPHXAudioTabControl.AmpGainComboBox.SelectedIndex + 1)  + "#");
                ConsoleLogBox.Text += "\n>Added: !sag"
                    + (PCPHXAudioTabControl.AmpGainComboBox.SelectedIndex + 1) + "#";
            }
        }

        /// <summary>
        /// Channel sliders follow the master pattern: the text box is set from the slider, and the
        /// command built from that text is queued without comparing it to the device value. The
        /// channel number goes before '=', so channel 1 at 12 queues "!svv1=12#" under "Volume1".
        /// </summary>
        private void VolumeSliderChanged1()
        {
            PCPHXAudioTabControl.Chan1VolumeTextBox.Text = PCPHXAudioTabControl.Chan1VolumeSlider.Value.ToString();
            if (deviceValueChangeQueue.ContainsKey("Volume1"))
            {
                deviceValueChangeQueue["Volume1"] = "!svv1=" + PCPHXAudioTabControl.Chan1VolumeTextBox.Text + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("Volume1", "!svv1=" + PCPHXAudioTabControl.Chan1VolumeTextBox.Text + "#");
            }
        }

        /// <summary>
        /// Range 0 to 31, as master volume. Text that does not parse reverts to DeviceVolume1; the
        /// command is queued only when the text differs from it, and the slider is then set from
        /// the text.
        /// </summary>
        private void VolumeLostFocus1()
        {
            int testInt;

            if (int.TryParse(PCPHXAudioTabControl.Chan1VolumeTextBox.Text, out testInt))
            {
                if (testInt > 31)
                {
                    PCPHXAudioTabControl.Chan1VolumeTextBox.Text = "31";
                }
                else if (testInt < 0)
                {
                    PCPHXAudioTabControl.Chan1VolumeTextBox.Text = "0";
                }
            }
            else
            {
                PCPHXAudioTabControl.Chan1VolumeTextBox.Text = myProCommander.DeviceVolume1;
            }

            if (PCPHXAudioTabControl.Chan1VolumeTextBox.Text != myProCommander.DeviceVolume1)
            {
                if (deviceValueChangeQueue.ContainsKey("Volume1"))
                {
                    deviceValueChangeQueue["Volume1"] = "!svv1=" + PCPHXAudioTabControl.Chan1VolumeTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("Volume1", "!svv1=" + PCPHXAudioTabControl.Chan1VolumeTextBox.Text + "#");
                }
            }

            PCPHXAudioTabControl.Chan1VolumeSlider.Value = Convert.ToInt32(PCPHXAudioTabControl.Chan1VolumeTextBox.Text);
        }

        /// <summary>
        /// Bass for channel 1 under key "Bass1": a slider at 6 sets Chan1BassTextBox to "6" and
        /// queues "!svb1=6#".
        /// </summary>
        private void BassSliderChanged1()
        {
            PCPHXAudioTabControl.Chan1BassTextBox.Text = PCPHXAudioTabControl.Chan1BassSlider.Value.ToString();
            if (deviceValueChangeQueue.ContainsKey("Bass1"))
            {
                deviceValueChangeQueue["Bass1"] = "!svb1=" + PCPHXAudioTabControl.Chan1BassTextBox.Text + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("Bass1", "!svb1=" + PCPHXAudioTabControl.Chan1BassTextBox.Text + "#");
            }
        }

        /// <summary>
        /// Range 0 to 15, as master bass. Treble uses the same range, key "TrebleN" and "!svt".
        /// </summary>
        private void BassLostFocus1()
        {
            int testInt;

            if (int.TryParse(PCPHXAudioTabControl.Chan1BassTextBox.Text, out testInt))
            {
                if (testInt > 15)
                {
                    PCPHXAudioTabControl.Chan1BassTextBox.Text = "15";
                }
                else if (testInt < 0)
                {
                    PCPHXAudioTabControl.Chan1BassTextBox.Text = "0";
                }
            }
            else
            {
                PCPHXAudioTabControl.Chan1BassTextBox.Text = myProCommander.DeviceBass1;
            }

            if (PCPHXAudioTabControl.Chan1BassTextBox.Text != myProCommander.DeviceBass1)
            {
                if (deviceValueChangeQueue.ContainsKey("Bass1"))
                {
                    deviceValueChangeQueue["Bass1"] = "!svb1=" + PCPHXAudioTabControl.Chan1BassTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("Bass1", "!svb1=" + PCPHXAudioTabControl.Chan1BassTextBox.Text + "#");
                }
            }

            PCPHXAudioTabControl.Chan1BassSlider.Value = Convert.ToInt32(PCPHXAudioTabControl.Chan1BassTextBox.Text);
        }

        /// <summary>
        /// Treble for channel 1 under key "Treble1": a slider at 11 queues "!svt1=11#".
        /// </summary>
        private void TrebleSliderChanged1()
        {
            PCPHXAudioTabControl.Chan1TrebleTextBox.Text = PCPHXAudioTabControl.Chan1TrebleSlider.Value.ToString();
            if (deviceValueChangeQueue.ContainsKey("Treble1"))
            {
                deviceValueChangeQueue["Treble1"] = "!svt1=" + PCPHXAudioTabControl.Chan1TrebleTextBox.Text + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("Treble1", "!svt1=" + PCPHXAudioTabControl.Chan1TrebleTextBox.Text + "#");
            }
        }

        /// <summary>
        /// Clamps Chan1TrebleTextBox to 0..15 or reverts it to DeviceTreble1. It queues "!svt1="
        /// only if the text differs from that value, then sets the slider; "99" ends up as "15".
        /// </summary>
        private void TrebleLostFocus1()
        {
            int testInt;

            if (int.TryParse(PCPHXAudioTabControl.Chan1TrebleTextBox.Text, out testInt))
            {
                if (testInt > 15)
                {
                    PCPHXAudioTabControl.Chan1TrebleTextBox.Text = "15";
                }
                else if (testInt < 0)
                {
                    PCPHXAudioTabControl.Chan1TrebleTextBox.Text = "0";
                }
            }
            else
            {
                PCPHXAudioTabControl.Chan1TrebleTextBox.Text = myProCommander.DeviceTreble1;
            }

            if (PCPHXAudioTabControl.Chan1TrebleTextBox.Text != myProCommander.DeviceTreble1)
            {
                if (deviceValueChangeQueue.ContainsKey("Treble1"))
                {
                    deviceValueChangeQueue["Treble1"] = "!svt1=" + PCPHXAudioTabControl.Chan1TrebleTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("Treble1", "!svt1=" + PCPHXAudioTabControl.Chan1TrebleTextBox.Text + "#");
                }
            }

            PCPHXAudioTabControl.Chan1TrebleSlider.Value = Convert.ToInt32(PCPHXAudioTabControl.Chan1TrebleTextBox.Text);
        }

        /// <summary>
        /// Channel 2 mirrors channel 1, with keys "Volume2", "Bass2", "Treble2" and channel number 2.
        /// </summary>
        private void VolumeSliderChanged2()
        {
            PCPHXAudioTabControl.Chan2VolumeTextBox.Text = PCPHXAudioTabControl.Chan2VolumeSlider.Value.ToString();
            if (deviceValueChangeQueue.ContainsKey("Volume2"))
            {
                deviceValueChangeQueue["Volume2"] = "!svv2=" + PCPHXAudioTabControl.Chan2VolumeTextBox.Text + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("Volume2", "!svv2=" + PCPHXAudioTabControl.Chan2VolumeTextBox.Text + "#");
            }
        }

        /// <summary>
        /// Typed channel 2 volume is clamped to 0..31 or reverted to DeviceVolume2, so "40" queues
        /// "!svv2=31#" if the device value is not "31". The slider then follows the text.
        /// </summary>
        private void VolumeLostFocus2()
        {
            int testInt;

            if (int.TryParse(PCPHXAudioTabControl.Chan2VolumeTextBox.Text, out testInt))
            {
                if (testInt > 31)
                {
                    PCPHXAudioTabControl.Chan2VolumeTextBox.Text = "31";
                }
                else if (testInt < 0)
                {
                    PCPHXAudioTabControl.Chan2VolumeTextBox.Text = "0";
                }
            }
            else
            {
                PCPHXAudioTabControl.Chan2VolumeTextBox.Text = myProCommander.DeviceVolume2;
            }

            if (PCPHXAudioTabControl.Chan2VolumeTextBox.Text != myProCommander.DeviceVolume2)
            {
                if (deviceValueChangeQueue.ContainsKey("Volume2"))
                {
                    deviceValueChangeQueue["Volume2"] = "!svv2=" + PCPHXAudioTabControl.Chan2VolumeTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("Volume2", "!svv2=" + PCPHXAudioTabControl.Chan2VolumeTextBox.Text + "#");
                }
            }

            PCPHXAudioTabControl.Chan2VolumeSlider.Value = Convert.ToInt32(PCPHXAudioTabControl.Chan2VolumeTextBox.Text);
        }

        /// <summary>
        /// A channel 2 bass slider at 4 queues "!svb2=4#" under "Bass2".
        /// </summary>
        private void BassSliderChanged2()
        {
            PCPHXAudioTabControl.Chan2BassTextBox.Text = PCPHXAudioTabControl.Chan2BassSlider.Value.ToString();
            if (deviceValueChangeQueue.ContainsKey("Bass2"))
            {
                deviceValueChangeQueue["Bass2"] = "!svb2=" + PCPHXAudioTabControl.Chan2BassTextBox.Text + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("Bass2", "!svb2=" + PCPHXAudioTabControl.Chan2BassTextBox.Text + "#");
            }
        }

        /// <summary>
        /// Typed channel 2 bass, range 0..15. "abc" reverts to DeviceBass2 and, being equal to it,
        /// adds nothing; an entry already queued stays.
        /// </summary>
        private void BassLostFocus2()
        {
            int testInt;

            if (int.TryParse(PCPHXAudioTabControl.Chan2BassTextBox.Text, out testInt))
            {
                if (testInt > 15)
                {
                    PCPHXAudioTabControl.Chan2BassTextBox.Text = "15";
                }
                else if (testInt < 0)
                {
                    PCPHXAudioTabControl.Chan2BassTextBox.Text = "0";
                }
            }
            else
            {
                PCPHXAudioTabControl.Chan2BassTextBox.Text = myProCommander.DeviceBass2;
            }

            if (PCPHXAudioTabControl.Chan2BassTextBox.Text != myProCommander.DeviceBass2)
            {
                if (deviceValueChangeQueue.ContainsKey("Bass2"))
                {
                    deviceValueChangeQueue["Bass2"] = "!svb2=" + PCPHXAudioTabControl.Chan2BassTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("Bass2", "!svb2=" + PCPHXAudioTabControl.Chan2BassTextBox.Text + "#");
                }
            }

            PCPHXAudioTabControl.Chan2BassSlider.Value = Convert.ToInt32(PCPHXAudioTabControl.Chan2BassTextBox.Text);
        }

        /// <summary>
        /// A channel 2 treble slider at 13 queues "!svt2=13#" under "Treble2".
        /// </summary>
        private void TrebleSliderChanged2()
        {
            PCPHXAudioTabControl.Chan2TrebleTextBox.Text = PCPHXAudioTabControl.Chan2TrebleSlider.Value.ToString();
            if (deviceValueChangeQueue.ContainsKey("Treble2"))
            {
                deviceValueChangeQueue["Treble2"] = "!svt2=" + PCPHXAudioTabControl.Chan2TrebleTextBox.Text + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("Treble2", "!svt2=" + PCPHXAudioTabControl.Chan2TrebleTextBox.Text + "#");
            }
        }

        /// <summary>
        /// Typed channel 2 treble, range 0..15, compared against DeviceTreble2 before "!svt2=" is
        /// queued; "-1" ends up as "0".
        /// </summary>
        private void TrebleLostFocus2()
        {
            int testInt;

            if (int.TryParse(PCPHXAudioTabControl.Chan2TrebleTextBox.Text, out testInt))
            {
                if (testInt > 15)
                {
                    PCPHXAudioTabControl.Chan2TrebleTextBox.Text = "15";
                }
                else if (testInt < 0)
                {
                    PCPHXAudioTabControl.Chan2TrebleTextBox.Text = "0";
                }
            }
            else
            {
                PCPHXAudioTabControl.Chan2TrebleTextBox.Text = myProCommander.DeviceTreble2;
            }

            if (PCPHXAudioTabControl.Chan2TrebleTextBox.Text != myProCommander.DeviceTreble2)
            {
                if (deviceValueChangeQueue.ContainsKey("Treble2"))
                {
                    deviceValueChangeQueue["Treble2"] = "!svt2=" + PCPHXAudioTabControl.Chan2TrebleTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("Treble2", "!svt2=" + PCPHXAudioTabControl.Chan2TrebleTextBox.Text + "#");
                }
            }

            PCPHXAudioTabControl.Chan2TrebleSlider.Value = Convert.ToInt32(PCPHXAudioTabControl.Chan2TrebleTextBox.Text);
        }

        /// <summary>
        /// Clamps the DMX start channel to 0..512, reverting unparseable text to
        /// DeviceDMXStartChannel, and queues "!sds" with the result. Unlike the other DMX fields
        /// there is no comparison with the device value, so every lost focus leaves an entry, even
        /// when the text is unchanged. "600" queues "!sds512#".
        /// </summary>
        private void DMXStartChannelLostFocus()
        {
            int testInt;

            if (int.TryParse(DMXControlsTabControl.DMXStartChannelTextBox.Text, out testInt))
            {
                if (testInt > 512)
                {
                    DMXControlsTabControl.DMXStartChannelTextBox.Text = "512";
                }
                else if (testInt < 0)
                {
                    DMXControlsTabControl.DMXStartChannelTextBox.Text = "0";
                }
            }
            else
            {
                DMXControlsTabControl.DMXStartChannelTextBox.Text = myProCommander.DeviceDMXStartChannel;
            }

            if (deviceValueChangeQueue.ContainsKey("DMXStartChannel"))
            {
                deviceValueChangeQueue["DMXStartChannel"] = "!sds" +
                    DMXControlsTabControl.DMXStartChannelTextBox.Text + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("DMXStartChannel", "!sds" +
                    DMXControlsTabControl.DMXStartChannelTextBox.Text + "#");
            }
        }
        
        /// <summary>
        /// Same steps as the start channel for the end channel, with key "DMXEndChannel", prefix
        /// "!sde" and range 0..512. It is also queued on every lost focus; "12" queues "!sde12#".
        /// </summary>
        private void DMXEndChannelLostFocus()
        {
            int testInt;

            if (int.TryParse(DMXControlsTabControl.DMXEndChannelTextBox.Text, out testInt))
            {
                if (testInt > 512)
                {
                    DMXControlsTabControl.DMXEndChannelTextBox.Text = "512";
                }
                else if (testInt < 0)
                {
                    DMXControlsTabControl.DMXEndChannelTextBox.Text = "0";
                }
            }
            else
            {
                DMXControlsTabControl.DMXEndChannelTextBox.Text = myProCommander.DeviceDMXEndChannel;
            }

            if (deviceValueChangeQueue.ContainsKey("DMXEndChannel"))
            {
                deviceValueChangeQueue["DMXEndChannel"] = "!sde" +
                    DMXControlsTabControl.DMXEndChannelTextBox.Text + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("DMXEndChannel", "!sde" +
                    DMXControlsTabControl.DMXEndChannelTextBox.Text + "#");
            }
        }
        
        /// <summary>
        /// Mapping counts as enabled when the analog start, the digital start or the ease-in
        /// trigger channel holds anything other than the exact text "OFF". Only all three being
        /// "OFF" disables it. The four mapping boxes are enabled or disabled to match.
        /// </summary>
        private void CheckDMXMappingEnabled()
        {
            if (myProCommander.DeviceDMXAnalogStartChannel != "OFF" || myProCommander.DeviceDMXDigitalStartChannel != "OFF" ||
                myProCommander.DeviceDMXEaseInTriggerChannel != "OFF")
            {
                myProCommander.DeviceDMXMappingEnabled = true;
                DMXControlsTabControl.EnableDMXMappingCB.IsChecked = true;
                DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = true;
                DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = true;
                DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = true;
                DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = true;
            }
            else
            {
                myProCommander.DeviceDMXMappingEnabled = false;
                DMXControlsTabControl.EnableDMXMappingCB.IsChecked = false;
                DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = false;
                DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = false;
                DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = false;
                DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = false;
            }
        }
        
        /// <summary>
        /// Selects the merge mode combo item from the model's text, from "DMX-Merge-None" at index
        /// 0 to "DMX-Merge-ShowPty" at index 6, in branch order. Any other text leaves the current
        /// selection as it is.
        /// </summary>
        private void DetermineDMXMergeMode()
        {
            if (myProCommander.DeviceDMXMergeMode == "DMX-Merge-None")
            {
                DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 0;
            }
            else if (myProCommander.DeviceDMXMergeMode == "DMX-Merge-LTP")
            {
                DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 1;
            }
            else if (myProCommander.DeviceDMXMergeMode == "DMX-Merge-HTP")
            {
                DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 2;
            }
            else if (myProCommander.DeviceDMXMergeMode == "DMX-Merge-Change")
            {
                DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 3;
            }
            else if (myProCommander.DeviceDMXMergeMode == "DMX-Merge-Add")
            {
                DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 4;
            }
            else if (myProCommander.DeviceDMXMergeMode == "DMX-Merge-Combine")
            {
                DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 5;
            }
            else if (myProCommander.DeviceDMXMergeMode == "DMX-Merge-ShowPty")
            {
                DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 6;
            }
        }
        
        /// <summary>
        /// Queues the raw combo index. The item at index 2, which DetermineDMXMergeMode uses for
        /// "DMX-Merge-HTP", queues "!sdm2#". The log shows the command with "Added:" or "Changed:".
        /// </summary>
        private void DMXMergeModeChanged()
        {
            if (deviceValueChangeQueue.ContainsKey("DMXMergeMode"))
            {
                deviceValueChangeQueue["DMXMergeMode"] = "!sdm" + (DMXControlsTabControl.MergeModeComboBox.SelectedIndex) + "#";
                ConsoleLogBox.Text += "\n>Changed: !sdm" +(DMXControlsTabControl.MergeModeComboBox.SelectedIndex) + "#";
            }
            else
            {
                deviceValueChangeQueue.Add("DMXMergeMode", "!sdm" + (DMXControlsTabControl.MergeModeComboBox.SelectedIndex) + "#");
                ConsoleLogBox.Text += "\n>Added: !sdm" + (DMXControlsTabControl.MergeModeComboBox.SelectedIndex) + "#";
            }
        }
        
        /// <summary>
        /// Ease-in trigger channel: clamped to 0..512, reverted to DeviceDMXEaseInTriggerChannel if
        /// unparseable, and queued as "!ssd" only when it differs. Typed "OFF" does not parse, so
        /// it is replaced by the device value.
        /// </summary>
        private void EaseInTriggerChannelLostFocus()
        {
            int testInt;

            if (int.TryParse(DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text, out testInt))
            {
                if (testInt > 512)
                {
                    DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = "512";
                }
                else if (testInt < 0)
                {
                    DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = "0";
                }
            }
            else
            {
                DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = myProCommander.DeviceDMXEaseInTriggerChannel;
            }

            // An equal value leaves any existing entry in place instead of removing it.
            if (DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text != myProCommander.DeviceDMXEaseInTriggerChannel)
            {
                if (deviceValueChangeQueue.ContainsKey("EaseInTriggerChannel"))
                {
                    deviceValueChangeQueue["EaseInTriggerChannel"] = "!ssd" +
                        DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("EaseInTriggerChannel", "!ssd" +
                        DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text + "#");
                }
            }
        }
        
        /// <summary>
        /// Analog start channel, same steps with key "DMXAnalogStartChannel" and prefix "!sda";
        /// "100" queues "!sda100#" when the device value differs.
        /// </summary>
        private void AnalogStartChannelLostFocus()
        {
            int testInt;

            if (int.TryParse(DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text, out testInt))
            {
                if (testInt > 512)
                {
                    DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = "512";
                }
                else if (testInt < 0)
                {
                    DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = "0";
                }
            }
            else
            {
                DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = myProCommander.DeviceDMXAnalogStartChannel;
            }

            if (DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text != myProCommander.DeviceDMXAnalogStartChannel)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXAnalogStartChannel"))
                {
                    deviceValueChangeQueue["DMXAnalogStartChannel"] = "!sda" +
                        DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("DMXAnalogStartChannel", "!sda" +
                        DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text + "#");
                }
            }
        }
        
        /// <summary>
        /// Digital start channel, same steps with key "DMXDigitalStartChannel" and prefix "!sdd";
        /// "513" ends up as "512" and queues "!sdd512#".
        /// </summary>
        private void DigitalStartChannelLostFocus()
        {
            int testInt;

            if (int.TryParse(DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text, out testInt))
            {
                if (testInt > 512)
                {
                    DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = "512";
                }
                else if (testInt < 0)
                {
                    DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = "0";
                }
            }
            else
            {
                DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = myProCommander.DeviceDMXDigitalStartChannel;
            }

            if (DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text != myProCommander.DeviceDMXDigitalStartChannel)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXDigitalStartChannel"))
                {
                    deviceValueChangeQueue["DMXDigitalStartChannel"] = "!sdd" +
                        DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("DMXDigitalStartChannel", "!sdd" +
                        DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text + "#");
                }
            }
        }
        
        /// <summary>
        /// Mapping timeout in DMXInTimeoutTextBox, clamped to 0..250 and compared with
        /// DeviceDMXInTimeout; "300" queues "!sdt250#".
        /// </summary>
        private void DMXMappingTimeoutLostFocus()
        {
            int testInt;

            if (int.TryParse(DMXControlsTabControl.DMXInTimeoutTextBox.Text, out testInt))
            {
                if (testInt > 250)
                {
                    DMXControlsTabControl.DMXInTimeoutTextBox.Text = "250";
                }
                else if (testInt < 0)
                {
                    DMXControlsTabControl.DMXInTimeoutTextBox.Text = "0";
                }
            }
            else
            {
                DMXControlsTabControl.DMXInTimeoutTextBox.Text = myProCommander.DeviceDMXInTimeout;
            }

            if (DMXControlsTabControl.DMXInTimeoutTextBox.Text != myProCommander.DeviceDMXInTimeout)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXMappingTimeout"))
                {
                    deviceValueChangeQueue["DMXMappingTimeout"] = "!sdt" +
                        DMXControlsTabControl.DMXInTimeoutTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("DMXMappingTimeout", "!sdt" +
                        DMXControlsTabControl.DMXInTimeoutTextBox.Text + "#");
                }
            }
        }
        
        /// <summary>
        /// Checking the box sends "!sdr1#" at once instead of queuing it, sets the model flag and
        /// enables the four mapping boxes.
        /// </summary>
        private void EnableDMXMappingCBChecked()
        {
            myProCommander.DeviceDMXMappingEnabled = true;
            myProCommander.SendMessage("!sdr1#");
            DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = true;
            DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = true;
            DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = true;
            DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = true;
        }
        
        /// <summary>
        /// Unchecking sends "!sdr0#" at once and disables the mapping boxes. ClearAllRedChanges
        /// then runs over all five covered tabs, not only the DMX tab; queued entries for the
        /// mapping fields are not removed.
        /// </summary>
        private void EnableDMXMappingCBUnchecked()
        {
            myProCommander.DeviceDMXMappingEnabled = false;
            myProCommander.SendMessage("!sdr0#");
            DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = false;
            DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = false;
            DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = false;
            DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = false;
            ClearAllRedChanges();
        }
        
        /// <summary>
        /// Frame rate has a lower bound of 10 instead of 0: "5" becomes "10" and "60" becomes "44".
        /// "!sdf" is then queued when the text differs from DeviceDMXFrameRate.
        /// </summary>
        private void DMXFrameRateLostFocus()
        {
            int testInt;

            if (int.TryParse(DMXControlsTabControl.DMXFrameRateTextBox.Text, out testInt))
            {
                if (testInt > 44)
                {
                    DMXControlsTabControl.DMXFrameRateTextBox.Text = "44";
                }
                else if (testInt < 10)
                {
                    DMXControlsTabControl.DMXFrameRateTextBox.Text = "10";
                }
            }
            else
            {
                DMXControlsTabControl.DMXFrameRateTextBox.Text = myProCommander.DeviceDMXFrameRate;
            }

            if (DMXControlsTabControl.DMXFrameRateTextBox.Text != myProCommander.DeviceDMXFrameRate)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXFrameRate"))
                {
                    deviceValueChangeQueue["DMXFrameRate"] = "!sdf" +
                        DMXControlsTabControl.DMXFrameRateTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("DMXFrameRate", "!sdf" +
                        DMXControlsTabControl.DMXFrameRateTextBox.Text + "#");
                }
            }
        }
        
        /// <summary>
        /// Byte delay, clamped to 0..250 and queued as "!sbd" when it differs from
        /// DeviceDMXByteDelay; "251" gives "!sbd250#".
        /// </summary>
        private void DMXByteDelayLostFocus()
        {
            int testInt;

            if (int.TryParse(DMXControlsTabControl.DMXByteDelayTextBox.Text, out testInt))
            {
                if (testInt > 250)
                {
                    DMXControlsTabControl.DMXByteDelayTextBox.Text = "250";
                }
                else if (testInt < 0)
                {
                    DMXControlsTabControl.DMXByteDelayTextBox.Text = "0";
                }
            }
            else
            {
                DMXControlsTabControl.DMXByteDelayTextBox.Text = myProCommander.DeviceDMXByteDelay;
            }

            if (DMXControlsTabControl.DMXByteDelayTextBox.Text != myProCommander.DeviceDMXByteDelay)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXByteDelay"))
                {
                    deviceValueChangeQueue["DMXByteDelay"] = "!sbd" +
                        DMXControlsTabControl.DMXByteDelayTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("DMXByteDelay", "!sbd" +
                        DMXControlsTabControl.DMXByteDelayTextBox.Text + "#");
                }
            }
        }
        
        /// <summary>
        /// Test sliders send at once, not through the queue: channel "12" at value "255" sends
        /// "!eds12:255#". The channel and value text come from the notification as given.
        /// </summary>
        private void DMXTestSlider1Changed(String dmxChannel, String dmxValue)
        {
            myProCommander.SendMessage("!eds" + dmxChannel + ":" + dmxValue + "#");
        }
        
        /// <summary>
        /// Second test slider, with the same command shape as DMXTestSlider1Changed.
        /// </summary>
        private void DMXTestSlider2Changed(String dmxChannel, String dmxValue)
        {
            myProCommander.SendMessage("!eds" + dmxChannel + ":" + dmxValue + "#");
        }

        /// <summary>
        /// Reads the first 16 characters of initMessage, one per input: '1' checks input i+1, '0'
        /// unchecks it, and any other character leaves that box alone. "1000000000000001" checks
        /// inputs 1 and 16 and clears the rest. A message shorter than 16 characters throws
        /// IndexOutOfRangeException partway through, after the inputs before it are updated;
        /// characters after the 16th are ignored.
        /// </summary>
        private void InitializeInputs(String initMessage)
        {
            for (int i = 0; i < 16; i++)
            {
                // Input keys are 1-based text, so index 0 reads the box under "1".
                string key = (i + 1).ToString();

                switch (initMessage[i])
                {
                    case '0':
                        deviceInputBoxesDictionary[key].IsChecked = false;
                        break;
                    case '1':
                        deviceInputBoxesDictionary[key].IsChecked = true;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Updates one input from a change message: "H" checks it, "L" unchecks it, and any other
        /// value is ignored. inputNum must be one of the keys "1" to "16"; an unknown key throws
        /// KeyNotFoundException.
        /// </summary>
        private void InputMonitorMessageReceived(String inputNum, String inputValue)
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
        /// Fills the lookup tables, called once from the constructor; a second call would throw on
        /// the duplicate keys. Keys are decimal text without padding, matching how InitializeInputs
        /// builds them.
        /// </summary>
        private void PopulateIODictionaries()
        {
            deviceInputBoxesDictionary.Add("1", PCLTCInOutTabControl.DeviceInput1StatusBox);
            deviceInputBoxesDictionary.Add("2", PCLTCInOutTabControl.DeviceInput2StatusBox);
            deviceInputBoxesDictionary.Add("3", PCLTCInOutTabControl.DeviceInput3StatusBox);
            deviceInputBoxesDictionary.Add("4", PCLTCInOutTabControl.DeviceInput4StatusBox);
            deviceInputBoxesDictionary.Add("5", PCLTCInOutTabControl.DeviceInput5StatusBox);
            deviceInputBoxesDictionary.Add("6", PCLTCInOutTabControl.DeviceInput6StatusBox);
            deviceInputBoxesDictionary.Add("7", PCLTCInOutTabControl.DeviceInput7StatusBox);
            deviceInputBoxesDictionary.Add("8", PCLTCInOutTabControl.DeviceInput8StatusBox);
            deviceInputBoxesDictionary.Add("9", PCLTCInOutTabControl.DeviceInput9StatusBox);
            deviceInputBoxesDictionary.Add("10", PCLTCInOutTabControl.DeviceInput10StatusBox);
            deviceInputBoxesDictionary.Add("11", PCLTCInOutTabControl.DeviceInput11StatusBox);
            deviceInputBoxesDictionary.Add("12", PCLTCInOutTabControl.DeviceInput12StatusBox);
            deviceInputBoxesDictionary.Add("13", PCLTCInOutTabControl.DeviceInput13StatusBox);
            deviceInputBoxesDictionary.Add("14", PCLTCInOutTabControl.DeviceInput14StatusBox);
            deviceInputBoxesDictionary.Add("15", PCLTCInOutTabControl.DeviceInput15StatusBox);
            deviceInputBoxesDictionary.Add("16", PCLTCInOutTabControl.DeviceInput16StatusBox);

            deviceOutputBoxesDictionary.Add("1", PCLTCInOutTabControl.DeviceOutput1StatusBox);
            deviceOutputBoxesDictionary.Add("2", PCLTCInOutTabControl.DeviceOutput2StatusBox);
            deviceOutputBoxesDictionary.Add("3", PCLTCInOutTabControl.DeviceOutput3StatusBox);
            deviceOutputBoxesDictionary.Add("4", PCLTCInOutTabControl.DeviceOutput4StatusBox);
            deviceOutputBoxesDictionary.Add("5", PCLTCInOutTabControl.DeviceOutput5StatusBox);
            deviceOutputBoxesDictionary.Add("6", PCLTCInOutTabControl.DeviceOutput6StatusBox);
            deviceOutputBoxesDictionary.Add("7", PCLTCInOutTabControl.DeviceOutput7StatusBox);
            deviceOutputBoxesDictionary.Add("8", PCLTCInOutTabControl.DeviceOutput8StatusBox);
        }

        /// <summary>
        /// Sends the output's new state at once: checked sends "!eos", unchecked sends "!eas", each
        /// followed by the output's digit pattern and '#'. Output 1 uses "1".
        /// </summary>
        private void Output1Clicked()
        {
            if (PCLTCInOutTabControl.DeviceOutput1StatusBox.IsChecked == true)
            {
                myProCommander.SendMessage("!eos1#");
            }
            else
            {
                myProCommander.SendMessage("!eas1#");
            }
        }

        /// <summary>
        /// Output N's digit pattern is N-1 zeros followed by a 1, so output 2 uses "01" and output
        /// 8 uses "00000001".
        /// </summary>
        private void Output2Clicked()
        {
            if (PCLTCInOutTabControl.DeviceOutput2StatusBox.IsChecked == true)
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
            if (PCLTCInOutTabControl.DeviceOutput3StatusBox.IsChecked == true)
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
            if (PCLTCInOutTabControl.DeviceOutput4StatusBox.IsChecked == true)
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
            if (PCLTCInOutTabControl.DeviceOutput5StatusBox.IsChecked == true)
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
            if (PCLTCInOutTabControl.DeviceOutput6StatusBox.IsChecked == true)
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
            if (PCLTCInOutTabControl.DeviceOutput7StatusBox.IsChecked == true)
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
            if (PCLTCInOutTabControl.DeviceOutput8StatusBox.IsChecked == true)
            {
                myProCommander.SendMessage("!eos00000001#");
            }
            else
            {
                myProCommander.SendMessage("!eas00000001#");
            }
        }

        /// <summary>
        /// Replaces the shown status with each new message instead of appending.
        /// </summary>
        public void UpdateShowStatus(String statusMessage)
        {
            PCShowControlTabControl.CurrentShowPlayingTextBlock.Text = statusMessage;
        }
        
        /// <summary>
        /// Stop is sent immediately, outside the change queue.
        /// </summary>
        private void StopShowButtonClicked()
        {
            myProCommander.SendMessage("!rse0#");
        }
        
        /// <summary>
        /// The show number text goes between "!rst" and '#', so show "3" sends "!rst3#". It is sent
        /// as given, with no check here.
        /// </summary>
        private void StartShowButtonClicked(String showNumber)
        {
            myProCommander.SendMessage("!rst" + showNumber + "#");
        }

        /// <summary>
        /// Empties the list box before the request, so the items NewShowListItemReceived appends
        /// make a fresh list.
        /// </summary>
        private void GetShowListClicked()
        {
            PCShowControlTabControl.ShowListTextBox.Text = "";
            myProCommander.SendGetShowListCommand();
        }
        
        /// <summary>
        /// Appends each show entry without adding a separator; any line break has to be part of
        /// newShow.
        /// </summary>
        private void NewShowListItemReceived(String newShow)
        {
            PCShowControlTabControl.ShowListTextBox.Text += newShow;
        }

        /// <summary>
        /// Status request sent at once; UpdateShowStatus writes the status text. The
        /// showStatusTimer that TabSelectionChanged switches runs separately from this button.
        /// </summary>
        private void GetShowStatusClicked()
        {
            myProCommander.SendMessage("!gss#");
        }

        /// <summary>
        /// The frame format is fixed at 8N1, and only the baud rate comes from the control. Port 2
        /// at "19200" queues "!scc2=19200,8N1#". Each port has its own key, so the three ports queue
        /// independently. Save Changes writes the combo index into SerialPortNBaudRateIndex.
        /// </summary>
        private void SerialPort1BaudRateChanged(String newBaudRate)
        {
            if (deviceValueChangeQueue.ContainsKey("SerialPort1BaudRate"))
            {
                deviceValueChangeQueue["SerialPort1BaudRate"] = "!scc1=" + newBaudRate + ",8N1#";
                ConsoleLogBox.Text += "\n>Changed: !scc1=" + newBaudRate + ",8N1#";
            }
            else
            {
                deviceValueChangeQueue.Add("SerialPort1BaudRate", "!scc1=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += "\n>Added: !scc1=" + newBaudRate + ",8N1#";
            }
        }

        /// <summary>
        /// Port 2 under its own key; the log line repeats the queued command with "Added:" or
        /// "Changed:".
        /// </summary>
        private void SerialPort2BaudRateChanged(String newBaudRate)
        {
            if (deviceValueChangeQueue.ContainsKey("SerialPort2BaudRate"))
            {
                deviceValueChangeQueue["SerialPort2BaudRate"] = "!scc2=" + newBaudRate + ",8N1#";
                ConsoleLogBox.Text += "\n>Changed: !scc2=" + newBaudRate + ",8N1#";
            }
            else
            {
                deviceValueChangeQueue.Add("SerialPort2BaudRate", "!scc2=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += "\n>Added: !scc2=" + newBaudRate + ",8N1#";
            }
        }

        /// <summary>
        /// Port 3: "115200" queues "!scc3=115200,8N1#".
        /// </summary>
        private void SerialPort3BaudRateChanged(String newBaudRate)
        {
            if (deviceValueChangeQueue.ContainsKey("SerialPort3BaudRate"))
            {
                deviceValueChangeQueue["SerialPort3BaudRate"] = "!scc3=" + newBaudRate + ",8N1#";
                ConsoleLogBox.Text += "\n>Changed: !scc3=" + newBaudRate + ",8N1#";
            }
            else
            {
                deviceValueChangeQueue.Add("SerialPort3BaudRate", "!scc3=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += "\n>Added: !scc3=" + newBaudRate + ",8N1#";
            }
        }

        private void TimecodeMessageReceived(String message)
        {
            // Replaces the shown timecode with each message as it arrives.
            TimecodeTabControl.CurrentTimecodeText.Text = message;
        }
        
        /// <summary>
        /// Timecode timeout, clamped to 0..2500, reverted to the model's TimecodeTimeout if
        /// unparseable, and queued as "!stt" only when it differs; "3000" gives "!stt2500#".
        /// </summary>
        private void TimecodeTimeoutLostFocus()
        {
            int testInt;

            if (int.TryParse(TimecodeTabControl.TimecodeTimeoutTextBox.Text, out testInt))
            {
                if (testInt > 2500)
                {
                    TimecodeTabControl.TimecodeTimeoutTextBox.Text = "2500";
                }
                else if (testInt < 0)
                {
                    TimecodeTabControl.TimecodeTimeoutTextBox.Text = "0";
                }
            }
            else
            {
                TimecodeTabControl.TimecodeTimeoutTextBox.Text = myProCommander.TimecodeTimeout;
            }

            if (TimecodeTabControl.TimecodeTimeoutTextBox.Text != myProCommander.TimecodeTimeout)
            {
                if (deviceValueChangeQueue.ContainsKey("TimecodeTimeout"))
                {
                    deviceValueChangeQueue["TimecodeTimeout"] = "!stt" +
                        TimecodeTabControl.TimecodeTimeoutTextBox.Text + "#";
                }
                else
                {
                    deviceValueChangeQueue.Add("TimecodeTimeout", "!stt" +
                        TimecodeTabControl.TimecodeTimeoutTextBox.Text + "#");
                }
            }
        }

        /// <summary>
        /// Uses two separate checks, so an indeterminate (null) IsChecked does neither. Checking
        /// sets the model flag, starts listening and sends the two "0" commands. Clearing turns off
        /// the flag and the model's TimecodeCheckTimer, sends the two "1" commands and shows
        /// "--:--:--". Both pairs are sent at once, not through the queue.
        /// </summary>
        private void EnableTimecodeCBClicked()
        {
            if (TimecodeTabControl.EnableTimecodeCB.IsChecked == true)
            {
                myProCommander.TimecodeEnabled = true;
                myProCommander.DeviceTimecodeStartListening();
                myProCommander.SendMessage("!nst0#");
                myProCommander.SendMessage("!rtc0#");
            }
            if (TimecodeTabControl.EnableTimecodeCB.IsChecked == false)
            {
                myProCommander.TimecodeEnabled = false;
                myProCommander.TimecodeCheckTimer.Enabled = false;
                myProCommander.SendMessage("!nst1#");
                myProCommander.SendMessage("!rtc1#");
                TimecodeTabControl.CurrentTimecodeText.Text = "--:--:--";
            }
        }

        /// <summary>
        /// Checked starts the model's variable listening; unchecked stops variableStatusTimer and
        /// clears variableScanEnabled. DeviceWindowClosing also calls this after unchecking the
        /// box.
        /// </summary>
        private void MonitorVariablesChanged()
        {
            if (PCVariablesTabControl.MonitorVariablesCheckBox.IsChecked == true)
            {
                myProCommander.DeviceVariableInfoStartListening();
            } else
            {
                myProCommander.variableStatusTimer.Stop();
                myProCommander.variableScanEnabled = false;
            }
        }
        
        /// <summary>
        /// Array element k goes to the TextBlock named "Variable{k+1}TextBlock", found through
        /// VariableGrid's name scope, so element 0 fills Variable1TextBlock. Names that do not
        /// resolve are skipped, so elements beyond the defined blocks are dropped. A found element
        /// that is not a TextBlock would make the cast throw.
        /// </summary>
        public void ProcessReceivedVariableArray(String[] aVariableArray)
        {
            int i = 1;
            TextBlock tempTextBlock;
            foreach (String variable in aVariableArray)
            {
                tempTextBlock = (TextBlock)PCVariablesTabControl.VariableGrid.FindName("Variable" + i + "TextBlock");
                if (tempTextBlock != null)
                {
                    tempTextBlock.Text = variable;
                }
                i++;
            }
        }

        /// <summary>
        /// Checked sets the model flag and requests titles, which ProcessReceivedVariableTitle
        /// applies. Unchecked clears the flag and restores each of the 100 labels to "Variable N:".
        /// </summary>
        private void VariableTitlesChecked()
        {
            if (PCVariablesTabControl.LoadVariableTitlesCheckBox.IsChecked == true)
            {
                myProCommander.variableTitlesEnabled = true;
                myProCommander.SendGetVariableTitlesCommand();
            }
            else
            {
                myProCommander.variableTitlesEnabled = false;
                PCVariablesTabControl.variable1Title.Text = "Variable 1:";
                PCVariablesTabControl.variable2Title.Text = "Variable 2:";
                PCVariablesTabControl.variable3Title.Text = "Variable 3:";
                PCVariablesTabControl.variable4Title.Text = "Variable 4:";
                PCVariablesTabControl.variable5Title.Text = "Variable 5:";
                PCVariablesTabControl.variable6Title.Text = "Variable 6:";
                PCVariablesTabControl.variable7Title.Text = "Variable 7:";
                PCVariablesTabControl.variable8Title.Text = "Variable 8:";
                PCVariablesTabControl.variable9Title.Text = "Variable 9:";
                PCVariablesTabControl.variable10Title.Text = "Variable 10:";
                PCVariablesTabControl.variable11Title.Text = "Variable 11:";
                PCVariablesTabControl.variable12Title.Text = "Variable 12:";
                PCVariablesTabControl.variable13Title.Text = "Variable 13:";
                PCVariablesTabControl.variable14Title.Text = "Variable 14:";
                PCVariablesTabControl.variable15Title.Text = "Variable 15:";
                PCVariablesTabControl.variable16Title.Text = "Variable 16:";
                PCVariablesTabControl.variable17Title.Text = "Variable 17:";
                PCVariablesTabControl.variable18Title.Text = "Variable 18:";
                PCVariablesTabControl.variable19Title.Text = "Variable 19:";
                PCVariablesTabControl.variable20Title.Text = "Variable 20:";
                PCVariablesTabControl.variable21Title.Text = "Variable 21:";
                PCVariablesTabControl.variable22Title.Text = "Variable 22:";
                PCVariablesTabControl.variable23Title.Text = "Variable 23:";
                PCVariablesTabControl.variable24Title.Text = "Variable 24:";
                PCVariablesTabControl.variable25Title.Text = "Variable 25:";
                PCVariablesTabControl.variable26Title.Text = "Variable 26:";
                PCVariablesTabControl.variable27Title.Text = "Variable 27:";
                PCVariablesTabControl.variable28Title.Text = "Variable 28:";
                PCVariablesTabControl.variable29Title.Text = "Variable 29:";
                PCVariablesTabControl.variable30Title.Text = "Variable 30:";
                PCVariablesTabControl.variable31Title.Text = "Variable 31:";
                PCVariablesTabControl.variable32Title.Text = "Variable 32:";
                PCVariablesTabControl.variable33Title.Text = "Variable 33:";
                PCVariablesTabControl.variable34Title.Text = "Variable 34:";
                PCVariablesTabControl.variable35Title.Text = "Variable 35:";
                PCVariablesTabControl.variable36Title.Text = "Variable 36:";
                PCVariablesTabControl.variable37Title.Text = "Variable 37:";
                PCVariablesTabControl.variable38Title.Text = "Variable 38:";
                PCVariablesTabControl.variable39Title.Text = "Variable 39:";
                PCVariablesTabControl.variable40Title.Text = "Variable 40:";
                PCVariablesTabControl.variable41Title.Text = "Variable 41:";
                PCVariablesTabControl.variable42Title.Text = "Variable 42:";
                PCVariablesTabControl.variable43Title.Text = "Variable 43:";
                PCVariablesTabControl.variable44Title.Text = "Variable 44:";
                PCVariablesTabControl.variable45Title.Text = "Variable 45:";
                PCVariablesTabControl.variable46Title.Text = "Variable 46:";
                PCVariablesTabControl.variable47Title.Text = "Variable 47:";
                PCVariablesTabControl.variable48Title.Text = "Variable 48:";
                PCVariablesTabControl.variable49Title.Text = "Variable 49:";
                PCVariablesTabControl.variable50Title.Text = "Variable 50:";
                PCVariablesTabControl.variable51Title.Text = "Variable 51:";
                PCVariablesTabControl.variable52Title.Text = "Variable 52:";
                PCVariablesTabControl.variable53Title.Text = "Variable 53:";
                PCVariablesTabControl.variable54Title.Text = "Variable 54:";
                PCVariablesTabControl.variable55Title.Text = "Variable 55:";
                PCVariablesTabControl.variable56Title.Text = "Variable 56:";
                PCVariablesTabControl.variable57Title.Text = "Variable 57:";
                PCVariablesTabControl.variable58Title.Text = "Variable 58:";
                PCVariablesTabControl.variable59Title.Text = "Variable 59:";
                PCVariablesTabControl.variable60Title.Text = "Variable 60:";
                PCVariablesTabControl.variable61Title.Text = "Variable 61:";
                PCVariablesTabControl.variable62Title.Text = "Variable 62:";
                PCVariablesTabControl.variable63Title.Text = "Variable 63:";
                PCVariablesTabControl.variable64Title.Text = "Variable 64:";
                PCVariablesTabControl.variable65Title.Text = "Variable 65:";
                PCVariablesTabControl.variable66Title.Text = "Variable 66:";
                PCVariablesTabControl.variable67Title.Text = "Variable 67:";
                PCVariablesTabControl.variable68Title.Text = "Variable 68:";
                PCVariablesTabControl.variable69Title.Text = "Variable 69:";
                PCVariablesTabControl.variable70Title.Text = "Variable 70:";
                PCVariablesTabControl.variable71Title.Text = "Variable 71:";
                PCVariablesTabControl.variable72Title.Text = "Variable 72:";
                PCVariablesTabControl.variable73Title.Text = "Variable 73:";
                PCVariablesTabControl.variable74Title.Text = "Variable 74:";
                PCVariablesTabControl.variable75Title.Text = "Variable 75:";
                PCVariablesTabControl.variable76Title.Text = "Variable 76:";
                PCVariablesTabControl.variable77Title.Text = "Variable 77:";
                PCVariablesTabControl.variable78Title.Text = "Variable 78:";
                PCVariablesTabControl.variable79Title.Text = "Variable 79:";
                PCVariablesTabControl.variable80Title.Text = "Variable 80:";
                PCVariablesTabControl.variable81Title.Text = "Variable 81:";
                PCVariablesTabControl.variable82Title.Text = "Variable 82:";
                PCVariablesTabControl.variable83Title.Text = "Variable 83:";
                PCVariablesTabControl.variable84Title.Text = "Variable 84:";
                PCVariablesTabControl.variable85Title.Text = "Variable 85:";
                PCVariablesTabControl.variable86Title.Text = "Variable 86:";
                PCVariablesTabControl.variable87Title.Text = "Variable 87:";
                PCVariablesTabControl.variable88Title.Text = "Variable 88:";
                PCVariablesTabControl.variable89Title.Text = "Variable 89:";
                PCVariablesTabControl.variable90Title.Text = "Variable 90:";
                PCVariablesTabControl.variable91Title.Text = "Variable 91:";
                PCVariablesTabControl.variable92Title.Text = "Variable 92:";
                PCVariablesTabControl.variable93Title.Text = "Variable 93:";
                PCVariablesTabControl.variable94Title.Text = "Variable 94:";
                PCVariablesTabControl.variable95Title.Text = "Variable 95:";
                PCVariablesTabControl.variable96Title.Text = "Variable 96:";
                PCVariablesTabControl.variable97Title.Text = "Variable 97:";
                PCVariablesTabControl.variable98Title.Text = "Variable 98:";
                PCVariablesTabControl.variable99Title.Text = "Variable 99:";
                PCVariablesTabControl.variable100Title.Text = "Variable 100:";
            }
        }

        /// <summary>
        /// Applies one "number,title" message: the part before the first comma selects label 1 to
        /// 100, and the next part, trimmed, becomes "title (N):". "5, Pump " sets variable5Title to
        /// "Pump (5):". Messages without a comma are ignored and text after a second comma is
        /// dropped. A number outside "1".."100", or one with spaces such as " 5", matches no case.
        /// </summary>
        public void ProcessReceivedVariableTitle(String aVariableTitleMessage)
        {
            if (aVariableTitleMessage.Contains(","))
            {
                var splitMessage = aVariableTitleMessage.Split(',');
                switch (splitMessage[0])
                {
                    case "1":
                        PCVariablesTabControl.variable1Title.Text = splitMessage[1].Trim() + " (1):";
                        break;
                    case "2":
                        PCVariablesTabControl.variable2Title.Text = splitMessage[1].Trim() + " (2):";
                        break;
                    case "3":
                        PCVariablesTabControl.variable3Title.Text = splitMessage[1].Trim() + " (3):";
                        break;
                    case "4":
                        PCVariablesTabControl.variable4Title.Text = splitMessage[1].Trim() + " (4):";
                        break;
                    case "5":
                        PCVariablesTabControl.variable5Title.Text = splitMessage[1].Trim() + " (5):";
                        break;
                    case "6":
                        PCVariablesTabControl.variable6Title.Text = splitMessage[1].Trim() + " (6):";
                        break;
                    case "7":
                        PCVariablesTabControl.variable7Title.Text = splitMessage[1].Trim() + " (7):";
                        break;
                    case "8":
                        PCVariablesTabControl.variable8Title.Text = splitMessage[1].Trim() + " (8):";
                        break;
                    case "9":
                        PCVariablesTabControl.variable9Title.Text = splitMessage[1].Trim() + " (9):";
                        break;
                    case "10":
                        PCVariablesTabControl.variable10Title.Text = splitMessage[1].Trim() + " (10):";
                        break;
                    case "11":
                        PCVariablesTabControl.variable11Title.Text = splitMessage[1].Trim() + " (11):";
                        break;
                    case "12":
                        PCVariablesTabControl.variable12Title.Text = splitMessage[1].Trim() + " (12):";
                        break;
                    case "13":
                        PCVariablesTabControl.variable13Title.Text = splitMessage[1].Trim() + " (13):";
                        break;
                    case "14":
                        PCVariablesTabControl.variable14Title.Text = splitMessage[1].Trim() + " (14):";
                        break;
                    case "15":
                        PCVariablesTabControl.variable15Title.Text = splitMessage[1].Trim() + " (15):";
                        break;
                    case "16":
                        PCVariablesTabControl.variable16Title.Text = splitMessage[1].Trim() + " (16):";
                        break;
                    case "17":
                        PCVariablesTabControl.variable17Title.Text = splitMessage[1].Trim() + " (17):";
                        break;
                    case "18":
                        PCVariablesTabControl.variable18Title.Text = splitMessage[1].Trim() + " (18):";
                        break;
                    case "19":
                        PCVariablesTabControl.variable19Title.Text = splitMessage[1].Trim() + " (19):";
                        break;
                    case "20":
                        PCVariablesTabControl.variable20Title.Text = splitMessage[1].Trim() + " (20):";
                        break;
                    case "21":
                        PCVariablesTabControl.variable21Title.Text = splitMessage[1].Trim() + " (21):";
                        break;
                    case "22":
                        PCVariablesTabControl.variable22Title.Text = splitMessage[1].Trim() + " (22):";
                        break;
                    case "23":
                        PCVariablesTabControl.variable23Title.Text = splitMessage[1].Trim() + " (23):";
                        break;
                    case "24":
                        PCVariablesTabControl.variable24Title.Text = splitMessage[1].Trim() + " (24):";
                        break;
                    case "25":
                        PCVariablesTabControl.variable25Title.Text = splitMessage[1].Trim() + " (25):";
                        break;
                    case "26":
                        PCVariablesTabControl.variable26Title.Text = splitMessage[1].Trim() + " (26):";
                        break;
                    case "27":
                        PCVariablesTabControl.variable27Title.Text = splitMessage[1].Trim() + " (27):";
                        break;
                    case "28":
                        PCVariablesTabControl.variable28Title.Text = splitMessage[1].Trim() + " (28):";
                        break;
                    case "29":
                        PCVariablesTabControl.variable29Title.Text = splitMessage[1].Trim() + " (29):";
                        break;
                    case "30":
                        PCVariablesTabControl.variable30Title.Text = splitMessage[1].Trim() + " (30):";
                        break;
                    case "31":
                        PCVariablesTabControl.variable31Title.Text = splitMessage[1].Trim() + " (31):";
                        break;
                    case "32":
                        PCVariablesTabControl.variable32Title.Text = splitMessage[1].Trim() + " (32):";
                        break;
                    case "33":
                        PCVariablesTabControl.variable33Title.Text = splitMessage[1].Trim() + " (33):";
                        break;
                    case "34":
                        PCVariablesTabControl.variable34Title.Text = splitMessage[1].Trim() + " (34):";
                        break;
                    case "35":
                        PCVariablesTabControl.variable35Title.Text = splitMessage[1].Trim() + " (35):";
                        break;
                    case "36":
                        PCVariablesTabControl.variable36Title.Text = splitMessage[1].Trim() + " (36):";
                        break;
                    case "37":
                        PCVariablesTabControl.variable37Title.Text = splitMessage[1].Trim() + " (37):";
                        break;
                    case "38":
                        PCVariablesTabControl.variable38Title.Text = splitMessage[1].Trim() + " (38):";
                        break;
                    case "39":
                        PCVariablesTabControl.variable39Title.Text = splitMessage[1].Trim() + " (39):";
                        break;
                    case "40":
                        PCVariablesTabControl.variable40Title.Text = splitMessage[1].Trim() + " (40):";
                        break;
                    case "41":
                        PCVariablesTabControl.variable41Title.Text = splitMessage[1].Trim() + " (41):";
                        break;
                    case "42":
                        PCVariablesTabControl.variable42Title.Text = splitMessage[1].Trim() + " (42):";
                        break;
                    case "43":
                        PCVariablesTabControl.variable43Title.Text = splitMessage[1].Trim() + " (43):";
                        break;
                    case "44":
                        PCVariablesTabControl.variable44Title.Text = splitMessage[1].Trim() + " (44):";
                        break;
                    case "45":
                        PCVariablesTabControl.variable45Title.Text = splitMessage[1].Trim() + " (45):";
                        break;
                    case "46":
                        PCVariablesTabControl.variable46Title.Text = splitMessage[1].Trim() + " (46):";
                        break;
                    case "47":
                        PCVariablesTabControl.variable47Title.Text = splitMessage[1].Trim() + " (47):";
                        break;
                    case "48":
                        PCVariablesTabControl.variable48Title.Text = splitMessage[1].Trim() + " (48):";
                        break;
                    case "49":
                        PCVariablesTabControl.variable49Title.Text = splitMessage[1].Trim() + " (49):";
                        break;
                    case "50":
                        PCVariablesTabControl.variable50Title.Text = splitMessage[1].Trim() + " (50):";
                        break;
                    case "51":
                        PCVariablesTabControl.variable51Title.Text = splitMessage[1].Trim() + " (51):";
                        break;
                    case "52":
                        PCVariablesTabControl.variable52Title.Text = splitMessage[1].Trim() + " (52):";
                        break;
                    case "53":
                        PCVariablesTabControl.variable53Title.Text = splitMessage[1].Trim() + " (53):";
                        break;
                    case "54":
                        PCVariablesTabControl.variable54Title.Text = splitMessage[1].Trim() + " (54):";
                        break;
                    case "55":
                        PCVariablesTabControl.variable55Title.Text = splitMessage[1].Trim() + " (55):";
                        break;
                    case "56":
                        PCVariablesTabControl.variable56Title.Text = splitMessage[1].Trim() + " (56):";
                        break;
                    case "57":
                        PCVariablesTabControl.variable57Title.Text = splitMessage[1].Trim() + " (57):";
                        break;
                    case "58":
                        PCVariablesTabControl.variable58Title.Text = splitMessage[1].Trim() + " (58):";
                        break;
                    case "59":
                        PCVariablesTabControl.variable59Title.Text = splitMessage[1].Trim() + " (59):";
                        break;
                    case "60":
                        PCVariablesTabControl.variable60Title.Text = splitMessage[1].Trim() + " (60):";
                        break;
                    case "61":
                        PCVariablesTabControl.variable61Title.Text = splitMessage[1].Trim() + " (61):";
                        break;
                    case "62":
                        PCVariablesTabControl.variable62Title.Text = splitMessage[1].Trim() + " (62):";
                        break;
                    case "63":
                        PCVariablesTabControl.variable63Title.Text = splitMessage[1].Trim() + " (63):";
                        break;
                    case "64":
                        PCVariablesTabControl.variable64Title.Text = splitMessage[1].Trim() + " (64):";
                        break;
                    case "65":
                        PCVariablesTabControl.variable65Title.Text = splitMessage[1].Trim() + " (65):";
                        break;
                    case "66":
                        PCVariablesTabControl.variable66Title.Text = splitMessage[1].Trim() + " (66):";
                        break;
                    case "67":
                        PCVariablesTabControl.variable67Title.Text = splitMessage[1].Trim() + " (67):";
                        break;
                    case "68":
                        PCVariablesTabControl.variable68Title.Text = splitMessage[1].Trim() + " (68):";
                        break;
                    case "69":
                        PCVariablesTabControl.variable69Title.Text = splitMessage[1].Trim() + " (69):";
                        break;
                    case "70":
                        PCVariablesTabControl.variable70Title.Text = splitMessage[1].Trim() + " (70):";
                        break;
                    case "71":
                        PCVariablesTabControl.variable71Title.Text = splitMessage[1].Trim() + " (71):";
                        break;
                    case "72":
                        PCVariablesTabControl.variable72Title.Text = splitMessage[1].Trim() + " (72):";
                        break;
                    case "73":
                        PCVariablesTabControl.variable73Title.Text = splitMessage[1].Trim() + " (73):";
                        break;
                    case "74":
                        PCVariablesTabControl.variable74Title.Text = splitMessage[1].Trim() + " (74):";
                        break;
                    case "75":
                        PCVariablesTabControl.variable75Title.Text = splitMessage[1].Trim() + " (75):";
                        break;
                    case "76":
                        PCVariablesTabControl.variable76Title.Text = splitMessage[1].Trim() + " (76):";
                        break;
                    case "77":
                        PCVariablesTabControl.variable77Title.Text = splitMessage[1].Trim() + " (77):";
                        break;
                    case "78":
                        PCVariablesTabControl.variable78Title.Text = splitMessage[1].Trim() + " (78):";
                        break;
                    case "79":
                        PCVariablesTabControl.variable79Title.Text = splitMessage[1].Trim() + " (79):";
                        break;
                    case "80":
                        PCVariablesTabControl.variable80Title.Text = splitMessage[1].Trim() + " (80):";
                        break;
                    case "81":
                        PCVariablesTabControl.variable81Title.Text = splitMessage[1].Trim() + " (81):";
                        break;
                    case "82":
                        PCVariablesTabControl.variable82Title.Text = splitMessage[1].Trim() + " (82):";
                        break;
                    case "83":
                        PCVariablesTabControl.variable83Title.Text = splitMessage[1].Trim() + " (83):";
                        break;
                    case "84":
                        PCVariablesTabControl.variable84Title.Text = splitMessage[1].Trim() + " (84):";
                        break;
                    case "85":
                        PCVariablesTabControl.variable85Title.Text = splitMessage[1].Trim() + " (85):";
                        break;
                    case "86":
                        PCVariablesTabControl.variable86Title.Text = splitMessage[1].Trim() + " (86):";
                        break;
                    case "87":
                        PCVariablesTabControl.variable87Title.Text = splitMessage[1].Trim() + " (87):";
                        break;
                    case "88":
                        PCVariablesTabControl.variable88Title.Text = splitMessage[1].Trim() + " (88):";
                        break;
                    case "89":
                        PCVariablesTabControl.variable89Title.Text = splitMessage[1].Trim() + " (89):";
                        break;
                    case "90":
                        PCVariablesTabControl.variable90Title.Text = splitMessage[1].Trim() + " (90):";
                        break;
                    case "91":
                        PCVariablesTabControl.variable91Title.Text = splitMessage[1].Trim() + " (91):";
                        break;
                    case "92":
                        PCVariablesTabControl.variable92Title.Text = splitMessage[1].Trim() + " (92):";
                        break;
                    case "93":
                        PCVariablesTabControl.variable93Title.Text = splitMessage[1].Trim() + " (93):";
                        break;
                    case "94":
                        PCVariablesTabControl.variable94Title.Text = splitMessage[1].Trim() + " (94):";
                        break;
                    case "95":
                        PCVariablesTabControl.variable95Title.Text = splitMessage[1].Trim() + " (95):";
                        break;
                    case "96":
                        PCVariablesTabControl.variable96Title.Text = splitMessage[1].Trim() + " (96):";
                        break;
                    case "97":
                        PCVariablesTabControl.variable97Title.Text = splitMessage[1].Trim() + " (97):";
                        break;
                    case "98":
                        PCVariablesTabControl.variable98Title.Text = splitMessage[1].Trim() + " (98):";
                        break;
                    case "99":
                        PCVariablesTabControl.variable99Title.Text = splitMessage[1].Trim() + " (99):";
                        break;
                    case "100":
                        PCVariablesTabControl.variable100Title.Text = splitMessage[1].Trim() + " (100):";
                        break;
                }
            }
        }
    }
}
