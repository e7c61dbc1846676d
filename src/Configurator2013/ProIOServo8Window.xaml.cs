/*
 * A WPF window that shows and edits the settings of one GalnolorProIOServo8 device object and
 * offers a text console to it. The constructor subscribes to the device's message, value-change,
 * variable and close events and to notify events raised by five tab controls; DeviceWindowClosing
 * removes them again. Network, DMX, ease-in and baud-rate edits are checked or clamped in
 * lost-focus and change handlers, then stored as one command string per setting in
 * deviceValueChangeQueue. SaveChangesClicked sends those commands, copies the box values into the
 * device object and reloads the display, which empties the queue. Analog output min, max and
 * slider changes, DMX mapping on or off, factory reset and reboot skip the queue and are sent at
 * once. Commands built here are framed by "!" and "#", and text received from the device is
 * appended to the console log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxmeRio;
using Microsoft.Win32;

namespace Configurator2013
{
    public partial class ProIOServo8Window : Window
    {
        /// <summary>
        /// Device model that every handler reads from and writes to; only the one-argument
        /// constructor assigns it, and queued commands, console sends and property copies all go
        /// through it.
        /// </summary>
        GalnolorProIOServo8 myProIO;

        /// <summary>
        /// Console commands in the order they were sent; only non-empty text is added and repeats
        /// are kept, so the same command can appear several times.
        /// </summary>
        List<string> commandHistory = new List<string>();
        /// <summary>
        /// After each send it equals Count, one past the newest entry; the arrow-key handler wraps
        /// it back into 0..Count-1 before reading an entry.
        /// </summary>
        int commandHistoryCount; //this tracks what indexof commandHistory to display
        /// <summary>
        /// Pending device settings keyed by a fixed name per setting (for example "PortOne" or
        /// "DMXFrameRate"), with the full command string as the value. Because each setting has one
        /// key, a second edit overwrites the first instead of sending both. SaveChangesClicked
        /// sends every value and UpdateDisplayedValues empties the dictionary, so a device
        /// value-change event discards edits that were not yet saved.
        /// </summary>
        Dictionary<string, string> deviceValueChangeQueue = new Dictionary<string, string>();

        /// <summary>
        /// Builds only the XAML content; the device field stays unset and no events are subscribed,
        /// so the handlers in this class have no device to act on in a window created this way.
        /// </summary>
        public ProIOServo8Window()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Binds the window to one device: sets the title, then subscribes to four device events,
        /// to every notify event of the network, output, DMX, serial-port and variables tabs, and
        /// to the device's close request. DeviceWindowClosing removes each of these subscriptions,
        /// so a handler added here needs a matching removal there, or the device will keep calling
        /// into the closed window.
        /// </summary>
        public ProIOServo8Window(GalnolorProIOServo8 aProIO)
        {
            this.InitializeComponent();
            myProIO = aProIO;
            // Serial connections are titled by port name and have the firmware update button
            // disabled; network connections are titled by IP address and keep the button enabled.
            if (myProIO.IsSerial)
            {
                this.Title = myProIO.DeviceSerialPort.PortName;
                this.ProIOHardwareNetworkTabControl.FirmwareUpdateButton.IsEnabled = false;
            }
            else { 
                this.Title = myProIO.DeviceIPAddress;
            }

            // DeviceValueChanged leads to UpdateDisplayedValues, which rewrites every box and also
            // clears the pending-change queue.
            myProIO.NewMessageReceived += new GalnolorDevice.NewMessageReceivedHandler(DisplayReceivedMessage);
            myProIO.DeviceValueChanged += new GalnolorDevice.DeviceValueChangedHandler(UpdateDisplayedValues);
            myProIO.NewVariableInfoArray += new GalnolorDevice.NewVariableInfoArrayHandler(ProcessReceivedVariableArray);
            myProIO.NewVariableTitle += new GalnolorDevice.NewVariableTitleHandler(ProcessReceivedVariableTitle);

            // Each tab control raises plain notify events; the matching private methods below turn
            // them into queued commands or immediate sends.
            this.ProIOHardwareNetworkTabControl.IPAddressLostFocusNotify += new ProIOHardwareNetworkTabControl.IPAddressLostFocusNotifyHandler(IPAddressLostFocus);
            this.ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotify += new ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotifyHandler(SubnetMaskLostFocus);
            this.ProIOHardwareNetworkTabControl.Port1LostFocusNotify += new ProIOHardwareNetworkTabControl.Port1LostFocusNotifyHandler(Port1LostFocus);
            this.ProIOHardwareNetworkTabControl.Port2LostFocusNotify += new ProIOHardwareNetworkTabControl.Port2LostFocusNotifyHandler(Port2LostFocus);
            this.ProIOHardwareNetworkTabControl.Port3LostFocusNotify += new ProIOHardwareNetworkTabControl.Port3LostFocusNotifyHandler(Port3LostFocus);
            this.ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotify += new ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotifyHandler(DaisyChainBaudRateChanged);
            this.ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotify += new ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotifyHandler(FirmwareUpdateClicked);
            this.ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotify += new ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotifyHandler(SubDeviceIDLostFocus);
            this.ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotify += new ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotifyHandler(FactoryDefaultsClicked);
            this.ProIOHardwareNetworkTabControl.RebootDeviceClickedNotify += new ProIOHardwareNetworkTabControl.RebootDeviceClickedNotifyHandler(RebootDeviceClicked);

            // Each of the eight outputs raises set-min, set-max and slider events; those handlers
            // send at once and do not use the queue.
            this.DeviceOutputTabControl.Output1SetMinClickedNotify += new AnalogOutputTabControl.Output1SetMinClickedNotifyHandler(SetAnalog1Min);
            this.DeviceOutputTabControl.Output1SetMaxClickedNotify += new AnalogOutputTabControl.Output1SetMaxClickedNotifyHandler(SetAnalog1Max);
            this.DeviceOutputTabControl.Output1SliderChangedNotify += new AnalogOutputTabControl.Output1SliderChangedNotifyHandler(SetAnalog1Value);
            this.DeviceOutputTabControl.Output2SetMinClickedNotify += new AnalogOutputTabControl.Output2SetMinClickedNotifyHandler(SetAnalog2Min);
            this.DeviceOutputTabControl.Output2SetMaxClickedNotify += new AnalogOutputTabControl.Output2SetMaxClickedNotifyHandler(SetAnalog2Max);
            this.DeviceOutputTabControl.Output2SliderChangedNotify += new AnalogOutputTabControl.Output2SliderChangedNotifyHandler(SetAnalog2Value);
            this.DeviceOutputTabControl.Output3SetMinClickedNotify += new AnalogOutputTabControl.Output3SetMinClickedNotifyHandler(SetAnalog3Min);
            this.DeviceOutputTabControl.Output3SetMaxClickedNotify += new AnalogOutputTabControl.Output3SetMaxClickedNotifyHandler(SetAnalog3Max);
            this.DeviceOutputTabControl.Output3SliderChangedNotify += new AnalogOutputTabControl.Output3SliderChangedNotifyHandler(SetAnalog3Value);
            this.DeviceOutputTabControl.Output4SetMinClickedNotify += new AnalogOutputTabControl.Output4SetMinClickedNotifyHandler(SetAnalog4Min);
            this.DeviceOutputTabControl.Output4SetMaxClickedNotify += new AnalogOutputTabControl.Output4SetMaxClickedNotifyHandler(SetAnalog4Max);
            this.DeviceOutputTabControl.Output4SliderChangedNotify += new AnalogOutputTabControl.Output4SliderChangedNotifyHandler(SetAnalog4Value);
            this.DeviceOutputTabControl.Output5SetMinClickedNotify += new AnalogOutputTabControl.Output5SetMinClickedNotifyHandler(SetAnalog5Min);
            this.DeviceOutputTabControl.Output5SetMaxClickedNotify += new AnalogOutputTabControl.Output5SetMaxClickedNotifyHandler(SetAnalog5Max);
            this.DeviceOutputTabControl.Output5SliderChangedNotify += new AnalogOutputTabControl.Output5SliderChangedNotifyHandler(SetAnalog5Value);
            this.DeviceOutputTabControl.Output6SetMinClickedNotify += new AnalogOutputTabControl.Output6SetMinClickedNotifyHandler(SetAnalog6Min);
            this.DeviceOutputTabControl.Output6SetMaxClickedNotify += new AnalogOutputTabControl.Output6SetMaxClickedNotifyHandler(SetAnalog6Max);
            this.DeviceOutputTabControl.Output6SliderChangedNotify += new AnalogOutputTabControl.Output6SliderChangedNotifyHandler(SetAnalog6Value);
            this.DeviceOutputTabControl.Output7SetMinClickedNotify += new AnalogOutputTabControl.Output7SetMinClickedNotifyHandler(SetAnalog7Min);
            this.DeviceOutputTabControl.Output7SetMaxClickedNotify += new AnalogOutputTabControl.Output7SetMaxClickedNotifyHandler(SetAnalog7Max);
            this.DeviceOutputTabControl.Output7SliderChangedNotify += new AnalogOutputTabControl.Output7SliderChangedNotifyHandler(SetAnalog7Value);
            this.DeviceOutputTabControl.Output8SetMinClickedNotify += new AnalogOutputTabControl.Output8SetMinClickedNotifyHandler(SetAnalog8Min);
            this.DeviceOutputTabControl.Output8SetMaxClickedNotify += new AnalogOutputTabControl.Output8SetMaxClickedNotifyHandler(SetAnalog8Max);
            this.DeviceOutputTabControl.Output8SliderChangedNotify += new AnalogOutputTabControl.Output8SliderChangedNotifyHandler(SetAnalog8Value);
            this.DeviceOutputTabControl.EaseInTimeLostFocusNotify += new AnalogOutputTabControl.EaseInTimeLostFocusNotifyHandler(EaseInTimeLostFocus);

            // Merge mode and the numeric DMX boxes go through the queue, while the mapping
            // checkbox handlers send immediately.
            this.DMXControlsTabControl.DMXMergeModeChangedNotify += new DMXControlsTabControl.DMXMergeModeChangedNotifyHandler(DMXMergeModeChanged);
            this.DMXControlsTabControl.DMXStartChannelLostFocusNotify += new DMXControlsTabControl.DMXStartChannelLostFocusNotifyHandler(DMXStartChannelLostFocus);
            this.DMXControlsTabControl.DMXEndChannelLostFocusNotify += new DMXControlsTabControl.DMXEndChannelLostFocusNotifyHandler(DMXEndChannelLostFocus);
            this.DMXControlsTabControl.EnableDMXMappingCBCheckedNotify += new DMXControlsTabControl.EnableDMXMappingCBCheckedNotifyHandler(EnableDMXMappingCBChecked);
            this.DMXControlsTabControl.EnableDMXMappingCBUncheckedNotify += new DMXControlsTabControl.EnableDMXMappingCBUncheckedNotifyHandler(EnableDMXMappingCBUnchecked);
            this.DMXControlsTabControl.EaseInTriggerChannelLostFocusNotify += new DMXControlsTabControl.EaseInTriggerChannelLostFocusNotifyHandler(EaseInTriggerChannelLostFocus);
            this.DMXControlsTabControl.AnalogStartChannelLostFocusNotify += new DMXControlsTabControl.AnalogStartChannelLostFocusNotifyHandler(AnalogStartChannelLostFocus);
            this.DMXControlsTabControl.DigitalStartChannelLostFocusNotify += new DMXControlsTabControl.DigitalStartChannelLostFocusNotifyHandler(DigitalStartChannelLostFocus);
            this.DMXControlsTabControl.DMXMappingTimeoutLostFocusNotify += new DMXControlsTabControl.DMXMappingTimeoutLostFocusNotifyHandler(DMXMappingTimeoutLostFocus);
            this.DMXControlsTabControl.DMXFrameRateLostFocusNotify += new DMXControlsTabControl.DMXFrameRateLostFocusNotifyHandler(DMXFrameRateLostFocus);
            this.DMXControlsTabControl.DMXByteDelayLostFocusNotify += new DMXControlsTabControl.DMXByteDelayLostFocusNotifyHandler(DMXByteDelayLostFocus);
            
            // Baud-rate changes for the three serial ports arrive as the selected rate text and
            // are queued.
            this.PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify += new PCSerialPortsTabControl.SerialPort1BaudRateChangedNotifyHandler(SerialPort1BaudRateChanged);
            this.PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify += new PCSerialPortsTabControl.SerialPort2BaudRateChangedNotifyHandler(SerialPort2BaudRateChanged);
            this.PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify += new PCSerialPortsTabControl.SerialPort3BaudRateChangedNotifyHandler(SerialPort3BaudRateChanged);

            this.PCVariablesTabControl.MonitorVariablesCheckedNotify += new PCVariablesTabControl.MonitorVariablesCheckedNotifyHandler(MonitorVariablesChanged);
            this.PCVariablesTabControl.LoadVariableTitlesCheckedNotify += new PCVariablesTabControl.LoadVariableTitlesCheckedNotifyHandler(VariableTitlesChecked);

            //if the "layout" or "host" disappears, close our own window.
            myProIO.CloseAllWindows += new GalnolorDevice.CloseAllWindowsHandler(CloseThisWindow);

        }
        /// <summary>
        /// Fills the controls once the window has loaded. The merge-mode combo and the mapping
        /// checkbox are set first, then UpdateDisplayedValues copies every other value and empties
        /// the queue, so any entry queued while those controls were being filled in is gone before
        /// the user edits anything. ClearAllRedChanges then resets the tabs' change markers so the
        /// freshly loaded values start unmarked.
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
        /// Undoes every subscription made in the constructor and stops variable monitoring, so the
        /// device object no longer holds references to this window's handlers.
        /// </summary>
        private void DeviceWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            myProIO.DeviceWindowOpen = false;
            // Removing with a newly created delegate works because delegates are equal when they
            // wrap the same method on the same instance.
            myProIO.NewMessageReceived -= new GalnolorDevice.NewMessageReceivedHandler(DisplayReceivedMessage);
            myProIO.NewVariableInfoArray -= new GalnolorDevice.NewVariableInfoArrayHandler(ProcessReceivedVariableArray);
            myProIO.NewVariableTitle -= new GalnolorDevice.NewVariableTitleHandler(ProcessReceivedVariableTitle);
            myProIO.DeviceValueChanged -= new GalnolorDevice.DeviceValueChangedHandler(UpdateDisplayedValues);
            myProIO.CloseAllWindows -= new GalnolorDevice.CloseAllWindowsHandler(CloseThisWindow);

            this.ProIOHardwareNetworkTabControl.IPAddressLostFocusNotify -= new ProIOHardwareNetworkTabControl.IPAddressLostFocusNotifyHandler(IPAddressLostFocus);
            this.ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotify -= new ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotifyHandler(SubnetMaskLostFocus);
            this.ProIOHardwareNetworkTabControl.Port1LostFocusNotify -= new ProIOHardwareNetworkTabControl.Port1LostFocusNotifyHandler(Port1LostFocus);
            this.ProIOHardwareNetworkTabControl.Port2LostFocusNotify -= new ProIOHardwareNetworkTabControl.Port2LostFocusNotifyHandler(Port2LostFocus);
            this.ProIOHardwareNetworkTabControl.Port3LostFocusNotify -= new ProIOHardwareNetworkTabControl.Port3LostFocusNotifyHandler(Port3LostFocus);
            this.ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotify -= new ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotifyHandler(DaisyChainBaudRateChanged);
            this.ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotify -= new ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotifyHandler(FirmwareUpdateClicked);
            this.ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotify -= new ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotifyHandler(SubDeviceIDLostFocus);
            this.ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotify -= new ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotifyHandler(FactoryDefaultsClicked);
            this.ProIOHardwareNetworkTabControl.RebootDeviceClickedNotify -= new ProIOHardwareNetworkTabControl.RebootDeviceClickedNotifyHandler(RebootDeviceClicked);

            this.DeviceOutputTabControl.Output1SetMinClickedNotify -= new AnalogOutputTabControl.Output1SetMinClickedNotifyHandler(SetAnalog1Min);
            this.DeviceOutputTabControl.Output1SetMaxClickedNotify -= new AnalogOutputTabControl.Output1SetMaxClickedNotifyHandler(SetAnalog1Max);
            this.DeviceOutputTabControl.Output1SliderChangedNotify -= new AnalogOutputTabControl.Output1SliderChangedNotifyHandler(SetAnalog1Value);
            this.DeviceOutputTabControl.Output2SetMinClickedNotify -= new AnalogOutputTabControl.Output2SetMinClickedNotifyHandler(SetAnalog2Min);
            this.DeviceOutputTabControl.Output2SetMaxClickedNotify -= new AnalogOutputTabControl.Output2SetMaxClickedNotifyHandler(SetAnalog2Max);
            this.DeviceOutputTabControl.Output2SliderChangedNotify -= new AnalogOutputTabControl.Output2SliderChangedNotifyHandler(SetAnalog2Value);
            this.DeviceOutputTabControl.Output3SetMinClickedNotify -= new AnalogOutputTabControl.Output3SetMinClickedNotifyHandler(SetAnalog3Min);
            this.DeviceOutputTabControl.Output3SetMaxClickedNotify -= new AnalogOutputTabControl.Output3SetMaxClickedNotifyHandler(SetAnalog3Max);
            this.DeviceOutputTabControl.Output3SliderChangedNotify -= new AnalogOutputTabControl.Output3SliderChangedNotifyHandler(SetAnalog3Value);
            this.DeviceOutputTabControl.Output4SetMinClickedNotify -= new AnalogOutputTabControl.Output4SetMinClickedNotifyHandler(SetAnalog4Min);
            this.DeviceOutputTabControl.Output4SetMaxClickedNotify -= new AnalogOutputTabControl.Output4SetMaxClickedNotifyHandler(SetAnalog4Max);
            this.DeviceOutputTabControl.Output4SliderChangedNotify -= new AnalogOutputTabControl.Output4SliderChangedNotifyHandler(SetAnalog4Value);
            this.DeviceOutputTabControl.Output5SetMinClickedNotify -= new AnalogOutputTabControl.Output5SetMinClickedNotifyHandler(SetAnalog5Min);
            this.DeviceOutputTabControl.Output5SetMaxClickedNotify -= new AnalogOutputTabControl.Output5SetMaxClickedNotifyHandler(SetAnalog5Max);
            this.DeviceOutputTabControl.Output5SliderChangedNotify -= new AnalogOutputTabControl.Output5SliderChangedNotifyHandler(SetAnalog5Value);
            this.DeviceOutputTabControl.Output6SetMinClickedNotify -= new AnalogOutputTabControl.Output6SetMinClickedNotifyHandler(SetAnalog6Min);
            this.DeviceOutputTabControl.Output6SetMaxClickedNotify -= new AnalogOutputTabControl.Output6SetMaxClickedNotifyHandler(SetAnalog6Max);
            this.DeviceOutputTabControl.Output6SliderChangedNotify -= new AnalogOutputTabControl.Output6SliderChangedNotifyHandler(SetAnalog6Value);
            this.DeviceOutputTabControl.Output7SetMinClickedNotify -= new AnalogOutputTabControl.Output7SetMinClickedNotifyHandler(SetAnalog7Min);
            this.DeviceOutputTabControl.Output7SetMaxClickedNotify -= new AnalogOutputTabControl.Output7SetMaxClickedNotifyHandler(SetAnalog7Max);
            this.DeviceOutputTabControl.Output7SliderChangedNotify -= new AnalogOutputTabControl.Output7SliderChangedNotifyHandler(SetAnalog7Value);
            this.DeviceOutputTabControl.Output8SetMinClickedNotify -= new AnalogOutputTabControl.Output8SetMinClickedNotifyHandler(SetAnalog8Min);
            this.DeviceOutputTabControl.Output8SetMaxClickedNotify -= new AnalogOutputTabControl.Output8SetMaxClickedNotifyHandler(SetAnalog8Max);
            this.DeviceOutputTabControl.Output8SliderChangedNotify -= new AnalogOutputTabControl.Output8SliderChangedNotifyHandler(SetAnalog8Value);
            this.DeviceOutputTabControl.EaseInTimeLostFocusNotify -= new AnalogOutputTabControl.EaseInTimeLostFocusNotifyHandler(EaseInTimeLostFocus);

            this.DMXControlsTabControl.DMXMergeModeChangedNotify -= new DMXControlsTabControl.DMXMergeModeChangedNotifyHandler(DMXMergeModeChanged);
            this.DMXControlsTabControl.DMXStartChannelLostFocusNotify -= new DMXControlsTabControl.DMXStartChannelLostFocusNotifyHandler(DMXStartChannelLostFocus);
            this.DMXControlsTabControl.DMXEndChannelLostFocusNotify -= new DMXControlsTabControl.DMXEndChannelLostFocusNotifyHandler(DMXEndChannelLostFocus);
            this.DMXControlsTabControl.EnableDMXMappingCBCheckedNotify -= new DMXControlsTabControl.EnableDMXMappingCBCheckedNotifyHandler(EnableDMXMappingCBChecked);
            this.DMXControlsTabControl.EnableDMXMappingCBUncheckedNotify -= new DMXControlsTabControl.EnableDMXMappingCBUncheckedNotifyHandler(EnableDMXMappingCBUnchecked);
            this.DMXControlsTabControl.EaseInTriggerChannelLostFocusNotify -= new DMXControlsTabControl.EaseInTriggerChannelLostFocusNotifyHandler(EaseInTriggerChannelLostFocus);
            this.DMXControlsTabControl.AnalogStartChannelLostFocusNotify -= new DMXControlsTabControl.AnalogStartChannelLostFocusNotifyHandler(AnalogStartChannelLostFocus);
            this.DMXControlsTabControl.DigitalStartChannelLostFocusNotify -= new DMXControlsTabControl.DigitalStartChannelLostFocusNotifyHandler(DigitalStartChannelLostFocus);
            this.DMXControlsTabControl.DMXMappingTimeoutLostFocusNotify -= new DMXControlsTabControl.DMXMappingTimeoutLostFocusNotifyHandler(DMXMappingTimeoutLostFocus);
            this.DMXControlsTabControl.DMXFrameRateLostFocusNotify -= new DMXControlsTabControl.DMXFrameRateLostFocusNotifyHandler(DMXFrameRateLostFocus);
            this.DMXControlsTabControl.DMXByteDelayLostFocusNotify -= new DMXControlsTabControl.DMXByteDelayLostFocusNotifyHandler(DMXByteDelayLostFocus);

            this.PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify -= new PCSerialPortsTabControl.SerialPort1BaudRateChangedNotifyHandler(SerialPort1BaudRateChanged);
            this.PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify -= new PCSerialPortsTabControl.SerialPort2BaudRateChangedNotifyHandler(SerialPort2BaudRateChanged);
            this.PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify -= new PCSerialPortsTabControl.SerialPort3BaudRateChangedNotifyHandler(SerialPort3BaudRateChanged);
            // Unchecking the box and then calling MonitorVariablesChanged directly stops the
            // device's variable timer even if the checkbox change raises no notification; the
            // handler is removed only after that call.
            this.PCVariablesTabControl.MonitorVariablesCheckBox.IsChecked = false;
            MonitorVariablesChanged();
            this.PCVariablesTabControl.MonitorVariablesCheckedNotify -= new PCVariablesTabControl.MonitorVariablesCheckedNotifyHandler(MonitorVariablesChanged);
            this.PCVariablesTabControl.LoadVariableTitlesCheckedNotify -= new PCVariablesTabControl.LoadVariableTitlesCheckedNotifyHandler(VariableTitlesChecked);
        }

        /// <summary>
        /// Handler for the device's CloseAllWindows event; Close raises the Closing event, so
        /// DeviceWindowClosing runs and unsubscribes this window as usual.
        /// </summary>
        public void CloseThisWindow()
        {
            this.Close();
        }
        
        /// <summary>
        /// Copies every stored device value into the controls: text boxes, min and max button
        /// captions, slider positions and baud combo indices. The merge-mode combo and the mapping
        /// checkbox are not touched here; DetermineDMXMergeMode and CheckDMXMappingEnabled set
        /// those. Runs on load, after each save and whenever the device raises DeviceValueChanged.
        /// </summary>
        public void UpdateDisplayedValues()
        {
            this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text = myProIO.DeviceIPAddress;
            this.ProIOHardwareNetworkTabControl.Port1TextBox.Text = myProIO.DevicePort1;
            this.ProIOHardwareNetworkTabControl.Port2TextBox.Text = myProIO.DevicePort2;
            this.ProIOHardwareNetworkTabControl.Port3TextBox.Text = myProIO.DevicePort3;
            this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text = myProIO.DeviceSubnetMask;
            this.ProIOHardwareNetworkTabControl.HardwareVersionTextBlock.Text = myProIO.DeviceHardwareVersion;
            this.ProIOHardwareNetworkTabControl.SoftwareVersionTextBlock.Text = myProIO.DeviceSoftwareVersion;
            this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = myProIO.SubDeviceID;
            this.DeviceOutputTabControl.Analog1MaxButton.Content = myProIO.AnalogChannel1Max;
            this.DeviceOutputTabControl.Analog1MinButton.Content = myProIO.AnalogChannel1Min;
            this.DeviceOutputTabControl.Analog1Slider.Value = Convert.ToInt32(myProIO.AnalogChannel1Value);
            this.DeviceOutputTabControl.Analog2MaxButton.Content = myProIO.AnalogChannel2Max;
            this.DeviceOutputTabControl.Analog2MinButton.Content = myProIO.AnalogChannel2Min;
            this.DeviceOutputTabControl.Analog2Slider.Value = Convert.ToDouble(myProIO.AnalogChannel2Value);
            this.DeviceOutputTabControl.Analog3MaxButton.Content = myProIO.AnalogChannel3Max;
            this.DeviceOutputTabControl.Analog3MinButton.Content = myProIO.AnalogChannel3Min;
            this.DeviceOutputTabControl.Analog3Slider.Value = Convert.ToDouble(myProIO.AnalogChannel3Value);
            this.DeviceOutputTabControl.Analog4MaxButton.Content = myProIO.AnalogChannel4Max;
            this.DeviceOutputTabControl.Analog4MinButton.Content = myProIO.AnalogChannel4Min;
            this.DeviceOutputTabControl.Analog4Slider.Value = Convert.ToDouble(myProIO.AnalogChannel4Value);
            this.DeviceOutputTabControl.Analog5MaxButton.Content = myProIO.AnalogChannel5Max;
            this.DeviceOutputTabControl.Analog5MinButton.Content = myProIO.AnalogChannel5Min;
            this.DeviceOutputTabControl.Analog5Slider.Value = Convert.ToDouble(myProIO.AnalogChannel5Value);
            this.DeviceOutputTabControl.Analog6MaxButton.Content = myProIO.AnalogChannel6Max;
            this.DeviceOutputTabControl.Analog6MinButton.Content = myProIO.AnalogChannel6Min;
            this.DeviceOutputTabControl.Analog6Slider.Value = Convert.ToDouble(myProIO.AnalogChannel6Value);
            this.DeviceOutputTabControl.Analog7MaxButton.Content = myProIO.AnalogChannel7Max;
            this.DeviceOutputTabControl.Analog7MinButton.Content = myProIO.AnalogChannel7Min;
            this.DeviceOutputTabControl.Analog7Slider.Value = Convert.ToDouble(myProIO.AnalogChannel7Value);
            this.DeviceOutputTabControl.Analog8MaxButton.Content = myProIO.AnalogChannel8Max;
            this.DeviceOutputTabControl.Analog8MinButton.Content = myProIO.AnalogChannel8Min;
            this.DeviceOutputTabControl.Analog8Slider.Value = Convert.ToDouble(myProIO.AnalogChannel8Value);
            this.DeviceOutputTabControl.EaseInTimeTextBox.Text = myProIO.DeviceEaseInTime;
            this.DMXControlsTabControl.DMXStartChannelTextBox.Text = myProIO.DeviceDMXStartChannel;
            this.DMXControlsTabControl.DMXEndChannelTextBox.Text = myProIO.DeviceDMXEndChannel;
            this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = myProIO.DeviceDMXEaseInTriggerChannel;
            this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = myProIO.DeviceDMXAnalogStartChannel;
            this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = myProIO.DeviceDMXDigitalStartChannel;
            this.DMXControlsTabControl.DMXInTimeoutTextBox.Text = myProIO.DeviceDMXInTimeout;
            this.DMXControlsTabControl.DMXFrameRateTextBox.Text = myProIO.DeviceDMXFrameRate;
            this.DMXControlsTabControl.DMXByteDelayTextBox.Text = myProIO.DeviceDMXByteDelay;
            // Baud rates are kept on the device object as combo positions rather than rates, so
            // the combo's item order decides which rate each stored index shows.
            this.PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex = myProIO.SerialPort1BaudRateIndex;
            this.PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex = myProIO.SerialPort2BaudRateIndex;
            this.PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex = myProIO.SerialPort3BaudRateIndex;

            // Emptying the queue here means pending edits are dropped whenever the display is
            // reloaded, including on a device value-change event, and the commands just sent by
            // SaveChangesClicked are not sent again on the next save.
            deviceValueChangeQueue.Clear();
        }

        /// <summary>
        /// Appends device output exactly as received, with no added line break;
        /// KeepConsoleLogScrolledToBottom keeps the newest text in view.
        /// </summary>
        public void DisplayReceivedMessage(string aMessage)
        {
            ConsoleLogBox.Text += aMessage;
        }

        /// <summary>
        /// Enter in the console box sends its text, records it in history if non-empty and echoes
        /// it to the log prefixed with "&gt;". Empty text is still sent and echoed as a bare "&gt;"
        /// line. SendConsoleMessageClicked repeats the same steps for the button.
        /// </summary>
        private void ConsoleMessageEnterPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                myProIO.SendMessage(ConsoleMessageBox.Text);
                if (ConsoleMessageBox.Text.Length > 0)
                {
                    commandHistory.Add(ConsoleMessageBox.Text);
                    // Resetting to Count puts the history cursor one past the newest entry, so the
                    // next Up shows the command just sent.
                    commandHistoryCount = commandHistory.Count;
                }
                ConsoleLogBox.Text += ("\n>" + ConsoleMessageBox.Text + "\n");
                ConsoleMessageBox.Text = ""; //clear the message
            }
        }

        /// <summary>
        /// Walks the command history with the arrow keys and wraps at both ends. Example with
        /// history a, b, c and the cursor at 3 after sending: Up gives c (2), b (1), a (0), then -1
        /// wraps to 2 and shows c again. Down from 3 goes to 4, which is past the end, so it wraps
        /// to 0 and shows a. With an empty history both keys do nothing.
        /// </summary>
        private void ConsoleMessageKeyPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                if (commandHistory.Count > 0)
                {
                    commandHistoryCount--;
                    if (commandHistoryCount < 0)
                    {
                        commandHistoryCount = commandHistory.Count - 1;
                        ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                    else { ConsoleMessageBox.Text = commandHistory[commandHistoryCount]; }
                }
            }
            else if (e.Key == Key.Down)
            {
                if (commandHistory.Count > 0)
                {
                    commandHistoryCount++;
                    if (commandHistoryCount < commandHistory.Count) { ConsoleMessageBox.Text = commandHistory[commandHistoryCount]; }
                    else { commandHistoryCount = 0; ConsoleMessageBox.Text = commandHistory[commandHistoryCount]; }
                }
            }
        }

        /// <summary>
        /// Button version of the Enter path: sends the text, stores non-empty text in history,
        /// resets the cursor and echoes it to the log.
        /// </summary>
        private void SendConsoleMessageClicked(object sender, RoutedEventArgs e)
        {
            myProIO.SendMessage(ConsoleMessageBox.Text);
            if (ConsoleMessageBox.Text.Length > 0) { 
                commandHistory.Add(ConsoleMessageBox.Text);
                commandHistoryCount = commandHistory.Count;
            }
            ConsoleLogBox.Text += ("\n>" + ConsoleMessageBox.Text + "\n");
            ConsoleMessageBox.Text = ""; //clear the message
        }

        /// <summary>
        /// Empties the log and the tabs' change markers. The queue is left untouched, so edits
        /// already queued are still sent by the next save even though their markers are gone.
        /// </summary>
        private void ClearLogClicked(object sender, RoutedEventArgs e)
        {
            ConsoleLogBox.Text = "";
            ClearAllRedChanges();
        }

        /// <summary>
        /// ScrollToLine takes a zero-based index, so LineCount - 1 is the last line.
        /// </summary>
        private void KeepConsoleLogScrolledToBottom(object sender, TextChangedEventArgs e)
        {
            // Scroll the console to the bottom whenever there is new text displayed...
            ConsoleLogBox.ScrollToLine(ConsoleLogBox.LineCount - 1);
        }

        /// <summary>
        /// Sends each queued command and echoes it to the log, then copies the values shown in the
        /// boxes and combos into the device object whether or not they were queued, refreshes the
        /// display and clears the markers. The device object is updated from the boxes without
        /// waiting for any reply, so it reflects what was typed, not what the device confirmed.
        /// Dictionary enumeration order is not defined, so the commands go out in no guaranteed
        /// order.
        /// </summary>
        private void SaveChangesClicked(object sender, RoutedEventArgs e)
        {
            foreach (KeyValuePair<string, string> kvp in deviceValueChangeQueue)
            {
                myProIO.SendMessage(kvp.Value);
                ConsoleLogBox.Text += ("\n>" + kvp.Value);
            }

            // Only network, DMX, ease-in and baud values are copied here; analog min, max and
            // slider values were stored when they were sent, and merge mode exists only as the
            // queued command.
            myProIO.DeviceIPAddress = this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text;
            myProIO.DeviceSubnetMask = this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text;
            myProIO.DevicePort1 = this.ProIOHardwareNetworkTabControl.Port1TextBox.Text;
            myProIO.DevicePort2 = this.ProIOHardwareNetworkTabControl.Port2TextBox.Text;
            myProIO.DevicePort3 = this.ProIOHardwareNetworkTabControl.Port3TextBox.Text;
            myProIO.SubDeviceID = this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text;
            
            myProIO.DeviceDMXStartChannel = this.DMXControlsTabControl.DMXStartChannelTextBox.Text;
            myProIO.DeviceDMXEndChannel = this.DMXControlsTabControl.DMXEndChannelTextBox.Text;
            myProIO.DeviceDMXEaseInTriggerChannel = this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text;
            myProIO.DeviceDMXAnalogStartChannel = this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text;
            myProIO.DeviceDMXDigitalStartChannel = this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text;
            myProIO.DeviceDMXInTimeout = this.DMXControlsTabControl.DMXInTimeoutTextBox.Text;
            myProIO.DeviceDMXFrameRate = this.DMXControlsTabControl.DMXFrameRateTextBox.Text;
            myProIO.DeviceDMXByteDelay = this.DMXControlsTabControl.DMXByteDelayTextBox.Text;
            myProIO.DeviceEaseInTime = this.DeviceOutputTabControl.EaseInTimeTextBox.Text;
            myProIO.SerialPort1BaudRateIndex = this.PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex;
            myProIO.SerialPort2BaudRateIndex = this.PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex;
            myProIO.SerialPort3BaudRateIndex = this.PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex;
            ConsoleLogBox.Text += ("\n");
            
            // Re-reading from the device object shows whatever its setters stored and, through
            // UpdateDisplayedValues, empties the queue so the same commands are not resent.
            UpdateDisplayedValues();
            ClearAllRedChanges();
        }

        /// <summary>
        /// Resets change markers on the network, DMX and output tabs; the serial-port and variables
        /// tabs are not included.
        /// </summary>
        private void ClearAllRedChanges()
        {
            this.ProIOHardwareNetworkTabControl.ClearAllRedChanges();
            this.DMXControlsTabControl.ClearAllRedChanges();
            this.DeviceOutputTabControl.ClearAllRedChanges();
        }

        /// <summary>
        /// Requests device information; any reply arrives through NewMessageReceived and is
        /// appended to the log.
        /// </summary>
        private void InfoButtonClicked(object sender, RoutedEventArgs e)
        {
            myProIO.SendMessage("!?#");
        }

        /// <summary>
        /// Replaces the whole log with the given text instead of appending, so each call shows only
        /// the latest line.
        /// </summary>
        public void FirmwareUpdateReadLine(string aMessage)
        {
            ConsoleLogBox.Text = aMessage;
        }

        /// <summary>
        /// Asks for a firmware file starting in C:\ and hands the dialog, with its chosen file, to
        /// the device only when the user confirms; ShowDialog returns a nullable bool, and both
        /// false and null leave the device untouched.
        /// </summary>
        public void UpdateFirmware()
        {
            //this starts the process we use to listen to the incoming bytestream for the firmware handshake, then send the update.
            OpenFileDialog firmwareUpdateFileDialog = new OpenFileDialog();
            firmwareUpdateFileDialog.InitialDirectory = @"c:\";
            Nullable<bool> dialogResult = firmwareUpdateFileDialog.ShowDialog();
            if (dialogResult == true)
            {
                myProIO.InitiateFirmwareUpdate(firmwareUpdateFileDialog); 
            }
        }

        private void IPAddressLostFocus()
        {
            try {
                if (this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text != myProIO.DeviceIPAddress)
                {
                    if (myProIO.IsIPv4(ProIOHardwareNetworkTabControl.IPAddressTextBox.Text))
                    {
                        if (deviceValueChangeQueue.ContainsKey("IPAddress")) { deviceValueChangeQueue["IPAddress"] = "!sip" + ProIOHardwareNetworkTabControl.IPAddressTextBox.Text + "#"; }
                        else { deviceValueChangeQueue.Add("IPAddress", "!sip" + ProIOHardwareNetworkTabControl.IPAddressTextBox.Text + "#"); }
                    }
                    else //invalid IP address format - set it back to the correct value and remove it from the queue if it was there
                    {
                        ProIOHardwareNetworkTabControl.IPAddressTextBox.Text = myProIO.DeviceIPAddress;
                        if (deviceValueChangeQueue.ContainsKey("IPAddress")) { deviceValueChangeQueue.Remove("IPAddress"); }
                    }
                }
                else
                {
                    // Dictionary.Remove returns false rather than throwing when the key is absent,
                    // so no ContainsKey check is needed here.
                    deviceValueChangeQueue.Remove("IPAddress");
                }
            }
            catch { }
        }

        private void SubnetMaskLostFocus()
        {
            try {
                if (ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text != myProIO.DeviceSubnetMask) {
                    if (myProIO.IsIPv4(ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text))
                    {
                        if (deviceValueChangeQueue.ContainsKey("SubnetMask")) { deviceValueChangeQueue["SubnetMask"] = "!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#"; ConsoleLogBox.Text += "\n>!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#"; }
                        else { deviceValueChangeQueue.Add("SubnetMask", "!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#"); ConsoleLogBox.Text += "\n>!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#"; }
                    }
                    else //invalid subnet mask format - set it back to the correct value and remove it from the queue if it was there
                    {
                        ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text = myProIO.DeviceSubnetMask;
                        if (deviceValueChangeQueue.ContainsKey("SubnetMask")) { deviceValueChangeQueue.Remove("SubnetMask"); ConsoleLogBox.Text += "\n>cleared"; }
                    }
                } else if (deviceValueChangeQueue.ContainsKey("SubnetMask")) { deviceValueChangeQueue.Remove("SubnetMask"); ConsoleLogBox.Text += "\n>cleared"; }
            }
            catch { }
        }

        /// <summary>
        /// Parses the port, clamps it to 0..65534 and reverts text that is not an integer to the
        /// stored port, then queues "!spo1&lt;port&gt;#" or removes the entry. Example: "70000"
        /// becomes "65534" and queues "!spo165534#". Text beyond the int range, such as
        /// "99999999999", fails TryParse and is reverted rather than clamped. TryParse also accepts
        /// surrounding spaces, so " 80" passes unchanged and, differing from a stored "80", is
        /// queued with its space.
        /// </summary>
        private void Port1LostFocus()
        {
            int port;
            bool isInt = int.TryParse(ProIOHardwareNetworkTabControl.Port1TextBox.Text, out port);
            if (isInt == true)
            {
                if (port > 65534) { ProIOHardwareNetworkTabControl.Port1TextBox.Text = "65534"; }
                else if (port < 0) { ProIOHardwareNetworkTabControl.Port1TextBox.Text = "0"; }
            }
            else
            {
                ProIOHardwareNetworkTabControl.Port1TextBox.Text = myProIO.DevicePort1;
            }
            // The comparison runs after clamping or reverting, so a value put back to the model's
            // text is not queued, and an existing entry is removed.
            if (ProIOHardwareNetworkTabControl.Port1TextBox.Text != myProIO.DevicePort1)
            {
                if (deviceValueChangeQueue.ContainsKey("PortOne")) { deviceValueChangeQueue["PortOne"] = "!spo1" + ProIOHardwareNetworkTabControl.Port1TextBox.Text + "#"; }
                else { deviceValueChangeQueue.Add("PortOne", "!spo1" + ProIOHardwareNetworkTabControl.Port1TextBox.Text + "#"); }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortOne");
            }
        }

        /// <summary>
        /// Port 2 version of Port1LostFocus: same 0..65534 clamp and revert, key "PortTwo", prefix
        /// "!spo2".
        /// </summary>
        private void Port2LostFocus()
        {
            int port;
            bool isInt = int.TryParse(ProIOHardwareNetworkTabControl.Port2TextBox.Text, out port);
            if (isInt == true)
            {
                if (port > 65534) { ProIOHardwareNetworkTabControl.Port2TextBox.Text = "65534"; }
                else if (port < 0) { ProIOHardwareNetworkTabControl.Port2TextBox.Text = "0"; }
            }
            else
            {
                ProIOHardwareNetworkTabControl.Port2TextBox.Text = myProIO.DevicePort2;
            }
            if (ProIOHardwareNetworkTabControl.Port2TextBox.Text != myProIO.DevicePort2)
            {
                if (deviceValueChangeQueue.ContainsKey("PortTwo")) { deviceValueChangeQueue["PortTwo"] = "!spo2" + ProIOHardwareNetworkTabControl.Port2TextBox.Text + "#"; }
                else { deviceValueChangeQueue.Add("PortTwo", "!spo2" + ProIOHardwareNetworkTabControl.Port2TextBox.Text + "#"); }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortTwo");
            }
        }

        /// <summary>
        /// Port 3 version: same steps, key "PortThree", prefix "!spo3".
        /// </summary>
        private void Port3LostFocus()
        {
            int port;
            bool isInt = int.TryParse(ProIOHardwareNetworkTabControl.Port3TextBox.Text, out port);
            if (isInt == true)
            {
                if (port > 65534) { ProIOHardwareNetworkTabControl.Port3TextBox.Text = "65534"; }
                else if (port < 0) { ProIOHardwareNetworkTabControl.Port3TextBox.Text = "0"; }
            }
            else
            {
                ProIOHardwareNetworkTabControl.Port3TextBox.Text = myProIO.DevicePort3;
            }

            if (ProIOHardwareNetworkTabControl.Port3TextBox.Text != myProIO.DevicePort3)
            {
                if (deviceValueChangeQueue.ContainsKey("PortThree")) { deviceValueChangeQueue["PortThree"] = "!spo3" + ProIOHardwareNetworkTabControl.Port3TextBox.Text + "#"; }
                else { deviceValueChangeQueue.Add("PortThree", "!spo3" + ProIOHardwareNetworkTabControl.Port3TextBox.Text + "#"); }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortThree");
            }
        }

        /// <summary>
        /// Same parse, clamp, revert and compare steps as the port handlers, with key "SubDeviceID"
        /// and prefix "!ssi"; non-numeric text goes back to the stored ID, which then matches and
        /// removes any queued entry.
        /// </summary>
        private void SubDeviceIDLostFocus()
        {
            int subDeviceID;
            bool isInt = int.TryParse(ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text, out subDeviceID);
            if (isInt == true)
            {
                // Sub-device ID is clamped to 0..127.
                // Example: "200" becomes "127" and queues "!ssi127#".
                if (subDeviceID > 127) { ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = "127"; }
                else if (subDeviceID < 0) { ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = "0"; }
            }
            else
            {
                ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = myProIO.SubDeviceID;
            }

            if (ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text != myProIO.SubDeviceID)
            {
                if (deviceValueChangeQueue.ContainsKey("SubDeviceID")) { deviceValueChangeQueue["SubDeviceID"] = "!ssi" + ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text + "#"; }
                else { deviceValueChangeQueue.Add("SubDeviceID", "!ssi" + ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text + "#"); }
            }
            else
            {
                deviceValueChangeQueue.Remove("SubDeviceID");
            }
        }

        /// <summary>
        /// Queues "!sdb1:&lt;rate&gt;#" under "DaisyChainBaudRate", for example "115200" gives
        /// "!sdb1:115200#", and logs whether the entry was added or replaced. The rate is not
        /// compared with any stored value, so re-selecting the current rate still queues a command.
        /// </summary>
        private void DaisyChainBaudRateChanged(string newBaudRate)
        {
            if (deviceValueChangeQueue.ContainsKey("DaisyChainBaudRate"))
            {
                deviceValueChangeQueue["DaisyChainBaudRate"] = "!sdb1:" + newBaudRate + "#";
                ConsoleLogBox.Text += ("\n>Changed: !sdb1:" + newBaudRate + "#");
            }
            else
            {
                deviceValueChangeQueue.Add("DaisyChainBaudRate", "!sdb1:" + newBaudRate + "#");
                ConsoleLogBox.Text += ("\n>Added: !sdb1:" + newBaudRate + "#");
            }
        }

        /// <summary>
        /// Runs two modal dialogs in turn: SelectFirmwareWindow, given "ProIO", supplies the chosen
        /// file dialog, and FirmwareUpdateWindow performs the update with that file and this
        /// device. Success is reported only when the second dialog returns true; false or null
        /// gives the cancel-or-fail message. If the first dialog is not confirmed, nothing further
        /// happens.
        /// </summary>
        private void FirmwareUpdateClicked()
        {
            SelectFirmwareWindow selectFirmwareWindow = new SelectFirmwareWindow("ProIO");
            if (selectFirmwareWindow.ShowDialog() == true)
            {
                OpenFileDialog firmwareUpdateFileDialog = selectFirmwareWindow.firmwareUpdateFileDialog;
                FirmwareUpdateWindow FirmwareUpdateWindow = new FirmwareUpdateWindow(firmwareUpdateFileDialog, myProIO);
                if (FirmwareUpdateWindow.ShowDialog() == true)
                {
                    MessageBox.Show("Firmware update complete!");
                }
                else { MessageBox.Show("Firmware update canceled or failed."); }
            }

        }

        //sends a message to the device to set all parameters to their factory defaults
        private void FactoryDefaultsClicked()
        {
            // Only OK sends "!sfactory#"; Cancel or closing the box sends nothing. The command
            // goes out at once, not through the queue, and the displayed values are not refreshed
            // here.
            MessageBoxResult mbResult = MessageBox.Show("Restore Device to Factory Defaults?", "Restore Defaults?", MessageBoxButton.OKCancel);
            if (mbResult == MessageBoxResult.OK) { myProIO.SendMessage("!sfactory#"); }
        }

        //reboots the device
        private void RebootDeviceClicked()
        {
            // Only OK sends "!sreboot#", immediately and outside the queue; queued edits are
            // neither sent nor cleared by this.
            MessageBoxResult mbResult = MessageBox.Show("Reboot Device?", "Reboot?", MessageBoxButton.OKCancel);
            if (mbResult == MessageBoxResult.OK) { myProIO.SendMessage("!sreboot#"); }
        }

        /// <summary>
        /// Min, max and slider handlers bypass the queue: the command is sent first and then the
        /// string is stored on the device object. For channel 1, a min of "100" sends "!san1=100#".
        /// No range check is done here.
        /// </summary>
        private void SetAnalog1Min(string newValue)
        {
            myProIO.SendMessage("!san1=" + newValue + "#");
            myProIO.AnalogChannel1Min = newValue;
        }

        /// <summary>
        /// Max uses "!sax&lt;n&gt;=" where min uses "!san&lt;n&gt;=", so a max of "900" sends
        /// "!sax1=900#".
        /// </summary>
        private void SetAnalog1Max(string newValue)
        {
            myProIO.SendMessage("!sax1=" + newValue + "#");
            myProIO.AnalogChannel1Max = newValue;
        }

        /// <summary>
        /// The slider text is converted to Int32 and back, so "042" is sent as "!esl1%42#"; text
        /// that is not a whole number, such as "12.5", throws FormatException before anything is
        /// sent. The device object stores the original text, not the converted one.
        /// </summary>
        private void SetAnalog1Value(string newValue)
        {
            Int32 convertedValue = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl1%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel1Value = newValue;
        }

        /// <summary>
        /// Channels 2 to 8 repeat channel 1 with their own number in the command, so a channel 2
        /// min of "100" sends "!san2=100#".
        /// </summary>
        private void SetAnalog2Min(string newValue)
        {
            myProIO.SendMessage("!san2=" + newValue + "#");
            myProIO.AnalogChannel2Min = newValue;
        }

        private void SetAnalog2Max(string newValue)
        {
            myProIO.SendMessage("!sax2=" + newValue + "#");
            myProIO.AnalogChannel2Max = newValue;
        }

        /// <summary>
        /// Same conversion as channel 1; a channel 2 slider value of "50" sends "!esl2%50#".
        /// </summary>
        private void SetAnalog2Value(string newValue)
        {
            Int32 convertedValue = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl2%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel2Value = newValue;
        }

        private void SetAnalog3Min(string newValue)
        {
            myProIO.SendMessage("!san3=" + newValue + "#");
            myProIO.AnalogChannel3Min = newValue;
        }

        private void SetAnalog3Max(string newValue)
        {
            myProIO.SendMessage("!sax3=" + newValue + "#");
            myProIO.AnalogChannel3Max = newValue;
        }

        private void SetAnalog3Value(string newValue)
        {
            Int32 convertedValue = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl3%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel3Value = newValue;
        }

        private void SetAnalog4Min(string newValue)
        {
            myProIO.SendMessage("!san4=" + newValue + "#");
            myProIO.AnalogChannel4Min = newValue;
        }

        private void SetAnalog4Max(string newValue)
        {
            myProIO.SendMessage("!sax4=" + newValue + "#");
            myProIO.AnalogChannel4Max = newValue;
        }

        private void SetAnalog4Value(string newValue)
        {
            Int32 convertedValue = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl4%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel4Value = newValue;
        }

        private void SetAnalog5Min(string newValue)
        {
            myProIO.SendMessage("!san5=" + newValue + "#");
            myProIO.AnalogChannel5Min = newValue;
        }

        private void SetAnalog5Max(string newValue)
        {
            myProIO.SendMessage("!sax5=" + newValue + "#");
            myProIO.AnalogChannel5Max = newValue;
        }

        /// <summary>
        /// Channel 5 slider: "!esl5%" plus the whole-number value; a non-integer string throws
        /// before the send and the stored value is left unchanged.
        /// </summary>
        private void SetAnalog5Value(string newValue)
        {
            Int32 convertedValue = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl5%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel5Value = newValue;
        }

        private void SetAnalog6Min(string newValue)
        {
            myProIO.SendMessage("!san6=" + newValue + "#");
            myProIO.AnalogChannel6Min = newValue;
        }

        private void SetAnalog6Max(string newValue)
        {
            myProIO.SendMessage("!sax6=" + newValue + "#");
            myProIO.AnalogChannel6Max = newValue;
        }

        private void SetAnalog6Value(string newValue)
        {
            Int32 convertedValue = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl6%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel6Value = newValue;
        }

        private void SetAnalog7Min(string newValue)
        {
            myProIO.SendMessage("!san7=" + newValue + "#");
            myProIO.AnalogChannel7Min = newValue;
        }

        private void SetAnalog7Max(string newValue)
        {
            myProIO.SendMessage("!sax7=" + newValue + "#");
            myProIO.AnalogChannel7Max = newValue;
        }

        private void SetAnalog7Value(string newValue)
        {
            Int32 convertedValue = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl7%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel7Value = newValue;
        }

        private void SetAnalog8Min(string newValue)
        {
            myProIO.SendMessage("!san8=" + newValue + "#");
            myProIO.AnalogChannel8Min = newValue;
        }

        private void SetAnalog8Max(string newValue)
        {
            myProIO.SendMessage("!sax8=" + newValue + "#");
            myProIO.AnalogChannel8Max = newValue;
        }

        /// <summary>
        /// Last output channel; "!esl8%" plus the converted value, with the original text stored
        /// afterwards.
        /// </summary>
        private void SetAnalog8Value(string newValue)
        {
            Int32 convertedValue = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl8%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel8Value = newValue;
        }

        /// <summary>
        /// Clamps the ease-in time to 0..60000 and reverts non-integer text to the stored value,
        /// then always queues "!sei&lt;time&gt;#" under "DeviceEaseInTime". Unlike the port
        /// handlers there is no comparison with the stored value, so leaving the box unchanged
        /// still queues a command. Example: "75000" becomes "60000" and queues "!sei60000#".
        /// </summary>
        private void EaseInTimeLostFocus()
        {
            int newTime;
            bool isInt = int.TryParse(this.DeviceOutputTabControl.EaseInTimeTextBox.Text, out newTime);
            if (isInt == true)
            {
                if (newTime > 60000) { this.DeviceOutputTabControl.EaseInTimeTextBox.Text = "60000"; }
                else if (newTime < 0) { this.DeviceOutputTabControl.EaseInTimeTextBox.Text = "0"; }
            }
            else
            {
                DeviceOutputTabControl.EaseInTimeTextBox.Text = myProIO.DeviceEaseInTime;
            }
            if (deviceValueChangeQueue.ContainsKey("DeviceEaseInTime")) { deviceValueChangeQueue["DeviceEaseInTime"] = "!sei" + this.DeviceOutputTabControl.EaseInTimeTextBox.Text + "#"; }
            else { deviceValueChangeQueue.Add("DeviceEaseInTime", "!sei" + this.DeviceOutputTabControl.EaseInTimeTextBox.Text + "#"); }
           
        }

        /// <summary>
        /// Queues "!scc1=&lt;rate&gt;,8N1#", for example "9600" gives "!scc1=9600,8N1#"; the fixed
        /// ",8N1" suffix is the usual notation for 8 data bits, no parity and one stop bit. Nothing
        /// is compared with the stored index, and the log records whether the entry was added or
        /// replaced.
        /// </summary>
        private void SerialPort1BaudRateChanged(string newBaudRate)
        {
            if (deviceValueChangeQueue.ContainsKey("SerialPort1BaudRate"))
            {
                deviceValueChangeQueue["SerialPort1BaudRate"] = "!scc1=" + newBaudRate + ",8N1#";
                ConsoleLogBox.Text += ("\n>Changed: !scc1=" + newBaudRate + ",8N1#");
            }
            else
            {
                deviceValueChangeQueue.Add("SerialPort1BaudRate", "!scc1=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += ("\n>Added: !scc1=" + newBaudRate + ",8N1#");
            }
        }

        /// <summary>
        /// Serial port 2: key "SerialPort2BaudRate", prefix "!scc2=", same fixed suffix.
        /// </summary>
        private void SerialPort2BaudRateChanged(string newBaudRate)
        {
            if (deviceValueChangeQueue.ContainsKey("SerialPort2BaudRate"))
            {
                deviceValueChangeQueue["SerialPort2BaudRate"] = "!scc2=" + newBaudRate + ",8N1#";
                ConsoleLogBox.Text += ("\n>Changed: !scc2=" + newBaudRate + ",8N1#");
            }
            else
            {
                deviceValueChangeQueue.Add("SerialPort2BaudRate", "!scc2=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += ("\n>Added: !scc2=" + newBaudRate + ",8N1#");
            }
        }

        /// <summary>
        /// Serial port 3: key "SerialPort3BaudRate", prefix "!scc3=", same fixed suffix.
        /// </summary>
        private void SerialPort3BaudRateChanged(string newBaudRate)
        {
            if (deviceValueChangeQueue.ContainsKey("SerialPort3BaudRate"))
            {
                deviceValueChangeQueue["SerialPort3BaudRate"] = "!scc3=" + newBaudRate + ",8N1#";
                ConsoleLogBox.Text += ("\n>Changed: !scc3=" + newBaudRate + ",8N1#");
            }
            else
            {
                deviceValueChangeQueue.Add("SerialPort3BaudRate", "!scc3=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += ("\n>Added: !scc3=" + newBaudRate + ",8N1#");
            }
        }
        #region DMX Controls Subform Event Handlers
        /// <summary>
        /// Clamps to 0..512, reverts non-integer text to the stored start channel and always queues
        /// "!sds&lt;channel&gt;#", even when unchanged. Example: "600" becomes "512" and queues
        /// "!sds512#". Start and end channels are not checked against each other.
        /// </summary>
        private void DMXStartChannelLostFocus()
        {
            int startChannel;
            bool isInt = int.TryParse(this.DMXControlsTabControl.DMXStartChannelTextBox.Text, out startChannel);
            if (isInt == true)
            {
                if (startChannel > 512) { this.DMXControlsTabControl.DMXStartChannelTextBox.Text = "512"; }
                else if (startChannel < 0) { this.DMXControlsTabControl.DMXStartChannelTextBox.Text = "0"; }
            }
            else
            {
                this.DMXControlsTabControl.DMXStartChannelTextBox.Text = myProIO.DeviceDMXStartChannel;
            }
            if (deviceValueChangeQueue.ContainsKey("DMXStartChannel")) { deviceValueChangeQueue["DMXStartChannel"] = "!sds" + this.DMXControlsTabControl.DMXStartChannelTextBox.Text + "#"; }
            else { deviceValueChangeQueue.Add("DMXStartChannel", "!sds" + this.DMXControlsTabControl.DMXStartChannelTextBox.Text + "#"); }

        }

        /// <summary>
        /// Same as the start channel with key "DMXEndChannel" and prefix "!sde"; "-3" becomes "0"
        /// and queues "!sde0#".
        /// </summary>
        private void DMXEndChannelLostFocus()
        {
            int endChannel;
            bool isInt = int.TryParse(this.DMXControlsTabControl.DMXEndChannelTextBox.Text, out endChannel);
            if (isInt == true)
            {
                if (endChannel > 512) { this.DMXControlsTabControl.DMXEndChannelTextBox.Text = "512"; }
                else if (endChannel < 0) { this.DMXControlsTabControl.DMXEndChannelTextBox.Text = "0"; }
            }
            else
            {
                this.DMXControlsTabControl.DMXEndChannelTextBox.Text = myProIO.DeviceDMXEndChannel;
            }
            if (deviceValueChangeQueue.ContainsKey("DMXEndChannel")) { deviceValueChangeQueue["DMXEndChannel"] = "!sde" + this.DMXControlsTabControl.DMXEndChannelTextBox.Text + "#"; }
            else { deviceValueChangeQueue.Add("DMXEndChannel", "!sde" + this.DMXControlsTabControl.DMXEndChannelTextBox.Text + "#"); }
           
        }

        /// <summary>
        /// Derives the mapping state from the three stored channel strings: mapping is on when any
        /// of them is anything other than exactly "OFF", and the comparison is case-sensitive, so
        /// "off" counts as on. The result sets the device flag, the checkbox and whether the four
        /// mapping boxes can be edited. Example: analog "OFF", digital "OFF", trigger "5" turns
        /// mapping on.
        /// </summary>
        private void CheckDMXMappingEnabled()
        {
            if (myProIO.DeviceDMXAnalogStartChannel != "OFF" ||
                myProIO.DeviceDMXDigitalStartChannel != "OFF" ||
                myProIO.DeviceDMXEaseInTriggerChannel != "OFF")
            {
                myProIO.DeviceDMXMappingEnabled = true;
                this.DMXControlsTabControl.EnableDMXMappingCB.IsChecked = true;
                this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = true;
                this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = true;
                this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = true;
                this.DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = true;
            }
            else
            {
                myProIO.DeviceDMXMappingEnabled = false;
                this.DMXControlsTabControl.EnableDMXMappingCB.IsChecked = false;
                this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = false;
                this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = false;
                this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = false;
                this.DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = false;
            }

        }

        /// <summary>
        /// Maps the stored merge-mode name to a combo position 0..6. A name outside these seven
        /// leaves the combo's current selection unchanged. DMXMergeModeChanged sends the position
        /// itself, so both this mapping and that command depend on the combo's item order.
        /// </summary>
        private void DetermineDMXMergeMode()
        {
            if (myProIO.DeviceDMXMergeMode == "DMX-Merge-None") { this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 0; }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-LTP") { this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 1; }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-HTP") { this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 2; }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-Change") { this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 3; }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-Add") { this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 4; }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-Combine") { this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 5; }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-ShowPty") { this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 6; }
        }

        /// <summary>
        /// Queues "!sdm&lt;index&gt;#" from the combo's selected position, for example LTP at index
        /// 1 gives "!sdm1#", and logs whether the entry was added or replaced.
        /// </summary>
        private void DMXMergeModeChanged()
        {
            if (deviceValueChangeQueue.ContainsKey("DMXMergeMode"))
            {
                deviceValueChangeQueue["DMXMergeMode"] = "!sdm" + this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex + "#";
                ConsoleLogBox.Text += ("\n>Changed: !sdm" + this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex + "#");
            }
            else
            {
                deviceValueChangeQueue.Add("DMXMergeMode", "!sdm" + this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex + "#");
                ConsoleLogBox.Text += ("\n>Added: !sdm" + this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex + "#");
            }
        }

        /// <summary>
        /// Clamps to 0..512, reverts non-integer text to the stored trigger channel and queues
        /// "!ssd&lt;channel&gt;#" only when the result differs from the stored text. A stored "OFF"
        /// survives: typing "OFF" fails TryParse, reverts to "OFF", matches and queues nothing.
        /// When the text ends up matching again, an entry queued earlier is not removed here and
        /// stays until a save or a display refresh.
        /// </summary>
        private void EaseInTriggerChannelLostFocus()
        {
            int newChannel;
            bool isInt = int.TryParse(this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text, out newChannel);

            if (isInt == true)
            {
                if (newChannel > 512) { this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = "512"; }
                else if (newChannel < 0) { this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = "0"; }
            }
            else
            {
                this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = myProIO.DeviceDMXEaseInTriggerChannel;
            }
            if (this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text != myProIO.DeviceDMXEaseInTriggerChannel)
            {
                if (deviceValueChangeQueue.ContainsKey("EaseInTriggerChannel")) { deviceValueChangeQueue["EaseInTriggerChannel"] = "!ssd" + this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text + "#"; }
                else { deviceValueChangeQueue.Add("EaseInTriggerChannel", "!ssd" + this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text + "#"); }
            }
        }

        /// <summary>
        /// Analog start channel: same steps as the trigger channel, key "DMXAnalogStartChannel",
        /// prefix "!sda"; "513" becomes "512" and, if that differs from the stored value, queues
        /// "!sda512#".
        /// </summary>
        private void AnalogStartChannelLostFocus()
        {
            int newChannel;
            bool isInt = int.TryParse(this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text, out newChannel);
            if (isInt == true)
            {
                if (newChannel > 512) { this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = "512"; }
                else if (newChannel < 0) { this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = "0"; }
            }
            else
            {
                this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = myProIO.DeviceDMXAnalogStartChannel;
            }
            if (this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text != myProIO.DeviceDMXAnalogStartChannel)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXAnalogStartChannel")) { deviceValueChangeQueue["DMXAnalogStartChannel"] = "!sda" + this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text + "#"; }
                else { deviceValueChangeQueue.Add("DMXAnalogStartChannel", "!sda" + this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text + "#"); }
            }
        }

        /// <summary>
        /// Digital start channel: same steps, key "DMXDigitalStartChannel", prefix "!sdd", range
        /// 0..512.
        /// </summary>
        private void DigitalStartChannelLostFocus()
        {
            int newChannel;
            bool isInt = int.TryParse(this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text, out newChannel);
            if (isInt == true)
            {
                if (newChannel > 512) { this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = "512"; }
                else if (newChannel < 0) { this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = "0"; }
            }
            else
            {
                this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = myProIO.DeviceDMXDigitalStartChannel;
            }
            if (this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text != myProIO.DeviceDMXDigitalStartChannel)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXDigitalStartChannel")) { deviceValueChangeQueue["DMXDigitalStartChannel"] = "!sdd" + this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text + "#"; }
                else { deviceValueChangeQueue.Add("DMXDigitalStartChannel", "!sdd" + this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text + "#"); }
            }
        }

        /// <summary>
        /// Timeout box range is 0..250, key "DMXMappingTimeout", prefix "!sdt". Example: "300"
        /// becomes "250" and queues "!sdt250#" if the stored value differs.
        /// </summary>
        private void DMXMappingTimeoutLostFocus()
        {
            int newTimeout;
            bool isInt = int.TryParse(this.DMXControlsTabControl.DMXInTimeoutTextBox.Text, out newTimeout);
            if (isInt == true)
            {
                if (newTimeout > 250) { this.DMXControlsTabControl.DMXInTimeoutTextBox.Text = "250"; }
                else if (newTimeout < 0) { this.DMXControlsTabControl.DMXInTimeoutTextBox.Text = "0"; }
            }
            else
            {
                this.DMXControlsTabControl.DMXInTimeoutTextBox.Text = myProIO.DeviceDMXInTimeout;
            }
            if (this.DMXControlsTabControl.DMXInTimeoutTextBox.Text != myProIO.DeviceDMXInTimeout)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXMappingTimeout")) { deviceValueChangeQueue["DMXMappingTimeout"] = "!sdt" + this.DMXControlsTabControl.DMXInTimeoutTextBox.Text + "#"; }
                else { deviceValueChangeQueue.Add("DMXMappingTimeout", "!sdt" + this.DMXControlsTabControl.DMXInTimeoutTextBox.Text + "#"); }
            }
        }

        /// <summary>
        /// Frame rate is clamped to 10..44, the only range here with a lower bound above zero: "5"
        /// becomes "10" and "60" becomes "44", queued as "!sdf&lt;rate&gt;#" when it differs from
        /// the stored rate.
        /// </summary>
        private void DMXFrameRateLostFocus()
        {
            int newFrameRate;
            bool isInt = int.TryParse(this.DMXControlsTabControl.DMXFrameRateTextBox.Text, out newFrameRate);
            if (isInt == true)
            {
                if (newFrameRate > 44) { this.DMXControlsTabControl.DMXFrameRateTextBox.Text = "44"; }
                else if (newFrameRate < 10) { this.DMXControlsTabControl.DMXFrameRateTextBox.Text = "10"; }
            }
            else
            {
                this.DMXControlsTabControl.DMXFrameRateTextBox.Text = myProIO.DeviceDMXFrameRate;
            }
            if (this.DMXControlsTabControl.DMXFrameRateTextBox.Text != myProIO.DeviceDMXFrameRate)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXFrameRate")) { deviceValueChangeQueue["DMXFrameRate"] = "!sdf" + this.DMXControlsTabControl.DMXFrameRateTextBox.Text + "#"; }
                else { deviceValueChangeQueue.Add("DMXFrameRate", "!sdf" + this.DMXControlsTabControl.DMXFrameRateTextBox.Text + "#"); }
            }
        }

        /// <summary>
        /// Byte delay range is 0..250, key "DMXByteDelay", prefix "!sbd"; only a value that differs
        /// from the stored one is queued.
        /// </summary>
        private void DMXByteDelayLostFocus()
        {
            int newByteDelay;
            bool isInt = int.TryParse(this.DMXControlsTabControl.DMXByteDelayTextBox.Text, out newByteDelay);
            if (isInt == true)
            {
                if (newByteDelay > 250) { this.DMXControlsTabControl.DMXByteDelayTextBox.Text = "250"; }
                else if (newByteDelay < 0) { this.DMXControlsTabControl.DMXByteDelayTextBox.Text = "0"; }
            }
            else
            {
                this.DMXControlsTabControl.DMXByteDelayTextBox.Text = myProIO.DeviceDMXByteDelay;
            }
            if (this.DMXControlsTabControl.DMXByteDelayTextBox.Text != myProIO.DeviceDMXByteDelay)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXByteDelay")) { deviceValueChangeQueue["DMXByteDelay"] = "!sbd" + this.DMXControlsTabControl.DMXByteDelayTextBox.Text + "#"; }
                else { deviceValueChangeQueue.Add("DMXByteDelay", "!sbd" + this.DMXControlsTabControl.DMXByteDelayTextBox.Text + "#"); }
            }
        }
        
        /// <summary>
        /// Turning mapping on sends "!sdr1#" at once rather than through the queue, sets the device
        /// flag and enables the four mapping boxes.
        /// </summary>
        private void EnableDMXMappingCBChecked()
        {
            myProIO.DeviceDMXMappingEnabled = true;
            myProIO.SendMessage("!sdr1#");
            this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = true;
            this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = true;
            this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = true;
            this.DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = true;
        }

        /// <summary>
        /// Turning mapping off sends "!sdr0#" at once, disables the four mapping boxes and clears
        /// the change markers; entries already queued for those boxes remain and are sent on the
        /// next save.
        /// </summary>
        private void EnableDMXMappingCBUnchecked()
        {
            myProIO.DeviceDMXMappingEnabled = false;
            myProIO.SendMessage("!sdr0#");
            this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = false;
            this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = false;
            this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = false;
            this.DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = false; 
            this.ClearAllRedChanges();
        }
        #endregion

        /// <summary>
        /// Checked starts the device's variable listening; unchecked stops its status timer and
        /// clears the scan flag directly on the device object. DeviceWindowClosing also calls this
        /// after unchecking the box, so closing the window stops monitoring.
        /// </summary>
        private void MonitorVariablesChanged()
        {
            if (this.PCVariablesTabControl.MonitorVariablesCheckBox.IsChecked == true)
            {
                myProIO.DeviceVariableInfoStartListening();  
            }
            else
            {
                myProIO.variableStatusTimer.Stop();
                myProIO.variableScanEnabled = false;
            }
        }

        /// <summary>
        /// Writes element k of the array into the block named "Variable&lt;k+1&gt;TextBlock", so
        /// the first element goes to Variable1TextBlock. Names with no matching element return null
        /// and are skipped, so extra array entries are ignored and blocks past the array's length
        /// keep their old text. These blocks use a capital "Variable" prefix, unlike the lowercase
        /// title blocks below.
        /// </summary>
        public void ProcessReceivedVariableArray(string[] aVariableArray) //puts everything into the right textbox.
        {
            int i = 1;
            TextBlock textBlockToChange;
            foreach (var name in aVariableArray) 
            {
                textBlockToChange = (TextBlock)this.PCVariablesTabControl.VariableGrid.FindName("Variable" + i + "TextBlock");
                if (textBlockToChange != null) { textBlockToChange.Text = name; }
                i++;
            }
        }

        /// <summary>
        /// Checking asks the device for its titles, which arrive through ProcessReceivedVariableTitle.
        /// Unchecking puts all 100 labels back to their default "Variable n:" text.
        /// </summary>
        private void VariableTitlesChecked()
        {
            // Checking sets the device's titles flag and asks it for titles; replies come back
            // through the NewVariableTitle event.
            if (PCVariablesTabControl.LoadVariableTitlesCheckBox.IsChecked == true)
            {
                myProIO.variableTitlesEnabled = true;
                myProIO.SendGetVariableTitlesCommand();
            }
            else
            {
                myProIO.variableTitlesEnabled = false;
                // Each name from variable1Title to variable100Title must resolve to a TextBlock,
                // since the result is cast without a null check.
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
                // Split cuts at every comma and only the first two parts are used, so "7, Door,
                // Open" sets label 7 to "Door (7):". The number part is not trimmed: " 7,Door"
                // looks up "variable 7Title", finds nothing and changes nothing.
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
