/*
 * Runs a WPF window that shows and edits the settings of one device object (myProIO) with eight
 * analog outputs, and gives it a text console. The constructor subscribes to the device object's
 * events (incoming text, value changes, variable data and titles, close-all) and to the
 * notifications of the tab user controls, and DeviceWindowClosing removes every one of those
 * subscriptions. Network, DMX, ease-in and baud-rate edits are checked and clamped when they
 * arrive, then held as ready-made command strings in deviceValueChangeQueue, keyed by setting,
 * until Save sends them and copies the text boxes into the device object. Analog min/max/slider
 * changes, DMX mapping on/off, factory reset and reboot skip the queue and go out at once through
 * SendMessage. Whenever the device object reports a change, UpdateDisplayedValues rewrites the
 * fields from its stored values and empties the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

//ProIO specific
using IxmeRio;
using Microsoft.Win32;

namespace Configurator2013
{
    /// <summary>
    /// Interaction logic for ProIOAnalog8.xaml
    /// </summary>
    public partial class ProIOAnalog8 : Window 
    {
        /// <summary>
        /// The device object this window displays and edits; every handler reads or writes its
        /// properties or calls SendMessage on it. Only the one-argument constructor sets it, so it
        /// stays null in a window built with the parameterless constructor.
        /// </summary>
        GalnolorProIOAnalog myProIO;
        /// <summary>
        /// Every non-empty command sent from the console, oldest first, duplicates included; it
        /// lives as long as the window and is never trimmed.
        /// </summary>
        List<string> commandHistory = new List<string>();
        /// <summary>
        /// Cursor into commandHistory for the Up and Down keys. It starts at 0, and after each
        /// non-empty send it is set to commandHistory.Count, one past the last entry, so the next
        /// Up lands on the newest command.
        /// </summary>
        int commandHistoryCount;

        /// <summary>
        /// Pending setting changes, keyed by a fixed name per setting (for example "PortOne"), each
        /// value holding the full command text. One key per setting means a later edit replaces an
        /// earlier one, so Save sends only the latest text for each setting. Some handlers remove
        /// their entry when the field returns to the device's value, and UpdateDisplayedValues
        /// empties the whole dictionary.
        /// </summary>
        Dictionary<string, string> deviceValueChangeQueue = new Dictionary<string, string>();

        /// <summary>
        /// Builds only the XAML content: myProIO stays null and no handler is subscribed, so any
        /// code path that reads myProIO needs the one-argument constructor instead.
        /// </summary>
        public ProIOAnalog8()
        {
            InitializeComponent();
            
        }
        /// <summary>
        /// This class is a window object for each ProIOAnalog8
        /// </summary>
        /// <param name="aProIO">GalnolorProIOAnalog8 object</param>
        public ProIOAnalog8(GalnolorProIOAnalog aProIO)
        {
            // InitializeComponent has to run before anything else because it creates the named tab
            // controls used below; subscribing to their notifications earlier would dereference
            // null fields.
            InitializeComponent();
            // The window keeps this reference for its whole life and never replaces it, so one
            // window always edits the same device object.
            myProIO = aProIO;

            // Serial devices are titled by their port name and have the firmware update button
            // disabled; any other device is titled by its IP address text.
            if (myProIO.IsSerial)
            {
                this.Title = myProIO.DeviceSerialPort.PortName;
                // Only the button's IsEnabled is changed; FirmwareUpdateClicked itself does not
                // check IsSerial.
                this.ProIOHardwareNetworkTabControl.FirmwareUpdateButton.IsEnabled = false;
            }
            else
            {
                // DeviceIPAddress is read once here; a later address change saved through this
                // window does not retitle it.
                this.Title = myProIO.DeviceIPAddress;
            }
           
            //EVENT HANDLERS

            //Base Classes            
            myProIO.NewMessageReceived += new GalnolorDevice.NewMessageReceivedHandler(DisplayReceivedMessage);
            // An event source holds a reference to each subscriber, so each of these device
            // subscriptions must be undone in DeviceWindowClosing; one left in place keeps the
            // closed window reachable from myProIO and its handlers still being called.
            myProIO.DeviceValueChanged += new GalnolorDevice.DeviceValueChangedHandler(UpdateDisplayedValues);
            myProIO.NewVariableInfoArray += new GalnolorDevice.NewVariableInfoArrayHandler(ProcessReceivedVariableArray);
            myProIO.NewVariableTitle += new GalnolorDevice.NewVariableTitleHandler(ProcessReceivedVariableTitle);
            
            //Window Specific
            ProIOHardwareNetworkTabControl.IPAddressLostFocusNotify += new ProIOHardwareNetworkTabControl.IPAddressLostFocusNotifyHandler(IPAddressLostFocus);
            // The tab user controls raise their own notifications rather than routed events; the
            // lost-focus ones carry no arguments, so each handler reads the current text straight
            // from the tab control's text box.
            ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotify += new ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotifyHandler(SubnetMaskLostFocus);
            ProIOHardwareNetworkTabControl.Port1LostFocusNotify += new ProIOHardwareNetworkTabControl.Port1LostFocusNotifyHandler(Port1LostFocus);
            ProIOHardwareNetworkTabControl.Port2LostFocusNotify += new ProIOHardwareNetworkTabControl.Port2LostFocusNotifyHandler(Port2LostFocus);
            ProIOHardwareNetworkTabControl.Port3LostFocusNotify += new ProIOHardwareNetworkTabControl.Port3LostFocusNotifyHandler(Port3LostFocus);
            ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotify += new ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotifyHandler(DaisyChainBaudRateChanged);
            ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotify += new ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotifyHandler(FirmwareUpdateClicked);
            ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotify += new ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotifyHandler(SubDeviceIDLostFocus);
            ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotify += new ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotifyHandler(FactoryDefaultsClicked);
            ProIOHardwareNetworkTabControl.RebootDeviceClickedNotify += new ProIOHardwareNetworkTabControl.RebootDeviceClickedNotifyHandler(RebootDeviceClicked);
            
            //Device Output Controls
            DeviceOutputTabControl.Output1SetMinClickedNotify += new AnalogOutputTabControl.Output1SetMinClickedNotifyHandler(SetAnalog1Min);
            // Each of the eight outputs gets three notifications wired the same way (min click,
            // max click, slider change), and every one of their handlers sends its command at once
            // instead of queuing it.
            DeviceOutputTabControl.Output1SetMaxClickedNotify += new AnalogOutputTabControl.Output1SetMaxClickedNotifyHandler(SetAnalog1Max);
            DeviceOutputTabControl.Output1SliderChangedNotify += new AnalogOutputTabControl.Output1SliderChangedNotifyHandler(SetAnalog1Value);

            DeviceOutputTabControl.Output2SetMinClickedNotify += new AnalogOutputTabControl.Output2SetMinClickedNotifyHandler(SetAnalog2Min);
            DeviceOutputTabControl.Output2SetMaxClickedNotify += new AnalogOutputTabControl.Output2SetMaxClickedNotifyHandler(SetAnalog2Max);
            DeviceOutputTabControl.Output2SliderChangedNotify += new AnalogOutputTabControl.Output2SliderChangedNotifyHandler(SetAnalog2Value);

            DeviceOutputTabControl.Output3SetMinClickedNotify += new AnalogOutputTabControl.Output3SetMinClickedNotifyHandler(SetAnalog3Min);
            DeviceOutputTabControl.Output3SetMaxClickedNotify += new AnalogOutputTabControl.Output3SetMaxClickedNotifyHandler(SetAnalog3Max);
            DeviceOutputTabControl.Output3SliderChangedNotify += new AnalogOutputTabControl.Output3SliderChangedNotifyHandler(SetAnalog3Value);

            DeviceOutputTabControl.Output4SetMinClickedNotify += new AnalogOutputTabControl.Output4SetMinClickedNotifyHandler(SetAnalog4Min);
            DeviceOutputTabControl.Output4SetMaxClickedNotify += new AnalogOutputTabControl.Output4SetMaxClickedNotifyHandler(SetAnalog4Max);
            DeviceOutputTabControl.Output4SliderChangedNotify += new AnalogOutputTabControl.Output4SliderChangedNotifyHandler(SetAnalog4Value);

            DeviceOutputTabControl.Output5SetMinClickedNotify += new AnalogOutputTabControl.Output5SetMinClickedNotifyHandler(SetAnalog5Min);
            DeviceOutputTabControl.Output5SetMaxClickedNotify += new AnalogOutputTabControl.Output5SetMaxClickedNotifyHandler(SetAnalog5Max);
            DeviceOutputTabControl.Output5SliderChangedNotify += new AnalogOutputTabControl.Output5SliderChangedNotifyHandler(SetAnalog5Value);

            DeviceOutputTabControl.Output6SetMinClickedNotify += new AnalogOutputTabControl.Output6SetMinClickedNotifyHandler(SetAnalog6Min);
            DeviceOutputTabControl.Output6SetMaxClickedNotify += new AnalogOutputTabControl.Output6SetMaxClickedNotifyHandler(SetAnalog6Max);
            DeviceOutputTabControl.Output6SliderChangedNotify += new AnalogOutputTabControl.Output6SliderChangedNotifyHandler(SetAnalog6Value);

            DeviceOutputTabControl.Output7SetMinClickedNotify += new AnalogOutputTabControl.Output7SetMinClickedNotifyHandler(SetAnalog7Min);
            DeviceOutputTabControl.Output7SetMaxClickedNotify += new AnalogOutputTabControl.Output7SetMaxClickedNotifyHandler(SetAnalog7Max);
            DeviceOutputTabControl.Output7SliderChangedNotify += new AnalogOutputTabControl.Output7SliderChangedNotifyHandler(SetAnalog7Value);

            DeviceOutputTabControl.Output8SetMinClickedNotify += new AnalogOutputTabControl.Output8SetMinClickedNotifyHandler(SetAnalog8Min);
            DeviceOutputTabControl.Output8SetMaxClickedNotify += new AnalogOutputTabControl.Output8SetMaxClickedNotifyHandler(SetAnalog8Max);
            DeviceOutputTabControl.Output8SliderChangedNotify += new AnalogOutputTabControl.Output8SliderChangedNotifyHandler(SetAnalog8Value);

            // Ease-in time is the only field on the outputs tab that goes through
            // deviceValueChangeQueue rather than being sent at once.
            DeviceOutputTabControl.EaseInTimeLostFocusNotify += new AnalogOutputTabControl.EaseInTimeLostFocusNotifyHandler(EaseInTimeLostFocus);

            // On the DMX tab, merge mode and the mapping checkbox arrive as change and checked
            // events, while the channel and timing fields arrive as lost-focus events whose
            // handlers validate, clamp and queue.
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

            // Baud-rate changes arrive with the new rate as a string and are queued, not sent,
            // until Save.
            PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify += new PCSerialPortsTabControl.SerialPort1BaudRateChangedNotifyHandler(SerialPort1BaudRateChanged);
            PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify += new PCSerialPortsTabControl.SerialPort2BaudRateChangedNotifyHandler(SerialPort2BaudRateChanged);
            PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify += new PCSerialPortsTabControl.SerialPort3BaudRateChangedNotifyHandler(SerialPort3BaudRateChanged);

            // Both variable-tab notifications carry no arguments; their handlers read IsChecked
            // from the tab control's check boxes themselves.
            PCVariablesTabControl.MonitorVariablesCheckedNotify += new PCVariablesTabControl.MonitorVariablesCheckedNotifyHandler(MonitorVariablesChanged);
            PCVariablesTabControl.LoadVariableTitlesCheckedNotify += new PCVariablesTabControl.LoadVariableTitlesCheckedNotifyHandler(VariableTitlesChecked);
            // Subscribed last; it lets the device object close this window through
            // CloseThisWindow, and that runs the normal Closing handler with all its
            // unsubscribing.
            myProIO.CloseAllWindows += new GalnolorDevice.CloseAllWindowsHandler(CloseThisWindow);
        }

        //fills the window with the device values once it is loaded
        private void DeviceWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Merge mode and mapping state are filled before the general refresh because
            // UpdateDisplayedValues touches neither the merge combo box nor the mapping checkbox,
            // so these two calls are the only place they are taken from the device. If setting the
            // combo box from code raises the merge-mode notification, the entry it queues is
            // cleared by UpdateDisplayedValues, which runs next.
            DetermineDMXMergeMode();
            CheckDMXMappingEnabled();
            UpdateDisplayedValues();
            // Runs after every field has been filled from code, so whatever the tab controls'
            // ClearAllRedChanges resets is reset before the user starts editing.
            ClearAllRedChanges();
            // The log starts as a single space rather than empty text.
            ConsoleLogBox.Text = " ";
        }

        //detaches all event handlers and stops variable monitoring when the window closes
        private void DeviceWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Tells the device object that no window is open for it before any handler is
            // detached.
            myProIO.DeviceWindowOpen = false;

            // Removing a newly created delegate works because delegates compare equal when their
            // target and method match, so each line removes exactly the handler the constructor
            // added.
            myProIO.NewMessageReceived -= new GalnolorDevice.NewMessageReceivedHandler(DisplayReceivedMessage);
            myProIO.NewVariableInfoArray -= new GalnolorDevice.NewVariableInfoArrayHandler(ProcessReceivedVariableArray);
            myProIO.NewVariableTitle -= new GalnolorDevice.NewVariableTitleHandler(ProcessReceivedVariableTitle);
            myProIO.DeviceValueChanged -= new GalnolorDevice.DeviceValueChangedHandler(UpdateDisplayedValues);
            myProIO.CloseAllWindows -= new GalnolorDevice.CloseAllWindowsHandler(CloseThisWindow);

            // The tab-control subscriptions from the constructor are mirrored here in the same
            // groups. A handler added there without a matching removal here stays attached after
            // the window closes.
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

            DeviceOutputTabControl.Output1SetMinClickedNotify -= new AnalogOutputTabControl.Output1SetMinClickedNotifyHandler(SetAnalog1Min);
            DeviceOutputTabControl.Output1SetMaxClickedNotify -= new AnalogOutputTabControl.Output1SetMaxClickedNotifyHandler(SetAnalog1Max);
            DeviceOutputTabControl.Output1SliderChangedNotify -= new AnalogOutputTabControl.Output1SliderChangedNotifyHandler(SetAnalog1Value);

            DeviceOutputTabControl.Output2SetMinClickedNotify -= new AnalogOutputTabControl.Output2SetMinClickedNotifyHandler(SetAnalog2Min);
            DeviceOutputTabControl.Output2SetMaxClickedNotify -= new AnalogOutputTabControl.Output2SetMaxClickedNotifyHandler(SetAnalog2Max);
            DeviceOutputTabControl.Output2SliderChangedNotify -= new AnalogOutputTabControl.Output2SliderChangedNotifyHandler(SetAnalog2Value);

            DeviceOutputTabControl.Output3SetMinClickedNotify -= new AnalogOutputTabControl.Output3SetMinClickedNotifyHandler(SetAnalog3Min);
            DeviceOutputTabControl.Output3SetMaxClickedNotify -= new AnalogOutputTabControl.Output3SetMaxClickedNotifyHandler(SetAnalog3Max);
            DeviceOutputTabControl.Output3SliderChangedNotify -= new AnalogOutputTabControl.Output3SliderChangedNotifyHandler(SetAnalog3Value);

            DeviceOutputTabControl.Output4SetMinClickedNotify -= new AnalogOutputTabControl.Output4SetMinClickedNotifyHandler(SetAnalog4Min);
            DeviceOutputTabControl.Output4SetMaxClickedNotify -= new AnalogOutputTabControl.Output4SetMaxClickedNotifyHandler(SetAnalog4Max);
            DeviceOutputTabControl.Output4SliderChangedNotify -= new AnalogOutputTabControl.Output4SliderChangedNotifyHandler(SetAnalog4Value);

            DeviceOutputTabControl.Output5SetMinClickedNotify -= new AnalogOutputTabControl.Output5SetMinClickedNotifyHandler(SetAnalog5Min);
            DeviceOutputTabControl.Output5SetMaxClickedNotify -= new AnalogOutputTabControl.Output5SetMaxClickedNotifyHandler(SetAnalog5Max);
            DeviceOutputTabControl.Output5SliderChangedNotify -= new AnalogOutputTabControl.Output5SliderChangedNotifyHandler(SetAnalog5Value);

            DeviceOutputTabControl.Output6SetMinClickedNotify -= new AnalogOutputTabControl.Output6SetMinClickedNotifyHandler(SetAnalog6Min);
            DeviceOutputTabControl.Output6SetMaxClickedNotify -= new AnalogOutputTabControl.Output6SetMaxClickedNotifyHandler(SetAnalog6Max);
            DeviceOutputTabControl.Output6SliderChangedNotify -= new AnalogOutputTabControl.Output6SliderChangedNotifyHandler(SetAnalog6Value);

            DeviceOutputTabControl.Output7SetMinClickedNotify -= new AnalogOutputTabControl.Output7SetMinClickedNotifyHandler(SetAnalog7Min);
            DeviceOutputTabControl.Output7SetMaxClickedNotify -= new AnalogOutputTabControl.Output7SetMaxClickedNotifyHandler(SetAnalog7Max);
            DeviceOutputTabControl.Output7SliderChangedNotify -= new AnalogOutputTabControl.Output7SliderChangedNotifyHandler(SetAnalog7Value);

            DeviceOutputTabControl.Output8SetMinClickedNotify -= new AnalogOutputTabControl.Output8SetMinClickedNotifyHandler(SetAnalog8Min);
            DeviceOutputTabControl.Output8SetMaxClickedNotify -= new AnalogOutputTabControl.Output8SetMaxClickedNotifyHandler(SetAnalog8Max);
            DeviceOutputTabControl.Output8SliderChangedNotify -= new AnalogOutputTabControl.Output8SliderChangedNotifyHandler(SetAnalog8Value);

            DeviceOutputTabControl.EaseInTimeLostFocusNotify -= new AnalogOutputTabControl.EaseInTimeLostFocusNotifyHandler(EaseInTimeLostFocus);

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

            PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify -= new PCSerialPortsTabControl.SerialPort1BaudRateChangedNotifyHandler(SerialPort1BaudRateChanged);
            PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify -= new PCSerialPortsTabControl.SerialPort2BaudRateChangedNotifyHandler(SerialPort2BaudRateChanged);
            PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify -= new PCSerialPortsTabControl.SerialPort3BaudRateChangedNotifyHandler(SerialPort3BaudRateChanged);

            //stop variable monitoring before detaching its handler
            PCVariablesTabControl.MonitorVariablesCheckBox.IsChecked = false;
            // Called directly so the stop branch runs whether or not unchecking from code raises
            // MonitorVariablesCheckedNotify. With IsChecked now false it takes the else branch,
            // stopping the device's variable timer and clearing variableScanEnabled even if
            // monitoring was never turned on.
            MonitorVariablesChanged();
            PCVariablesTabControl.MonitorVariablesCheckedNotify -= new PCVariablesTabControl.MonitorVariablesCheckedNotifyHandler(MonitorVariablesChanged);
            PCVariablesTabControl.LoadVariableTitlesCheckedNotify -= new PCVariablesTabControl.LoadVariableTitlesCheckedNotifyHandler(VariableTitlesChecked);
        }
        
        public void CloseThisWindow()
        {
            // Window.Close raises Closing, so closing through the device object also unsubscribes
            // everything and stops variable monitoring.
            Close();
        }

        /// <summary>
        /// Event Handler with call to update value in displayed window upon
        /// receiving an update notification from base device
        /// </summary>
        public void UpdateDisplayedValues()
        {
            //UPDATE HARDWARE AND NETWORK TAB
            ProIOHardwareNetworkTabControl.IPAddressTextBox.Text = myProIO.DeviceIPAddress;
            // Fields are copied from the device object's stored values, not read back from
            // hardware, and anything typed into these boxes but not yet saved is overwritten.
            ProIOHardwareNetworkTabControl.Port1TextBox.Text = myProIO.DevicePort1;
            ProIOHardwareNetworkTabControl.Port2TextBox.Text = myProIO.DevicePort2;
            ProIOHardwareNetworkTabControl.Port3TextBox.Text = myProIO.DevicePort3;
            ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text = myProIO.DeviceSubnetMask;
            // Version numbers go into TextBlocks, so they are display-only and no handler ever
            // queues them.
            ProIOHardwareNetworkTabControl.HardwareVersionTextBlock.Text = myProIO.DeviceHardwareVersion;
            ProIOHardwareNetworkTabControl.SoftwareVersionTextBlock.Text = myProIO.DeviceSoftwareVersion;
            ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = myProIO.SubDeviceID;

            //UPDATE DEVICE OUTPUTS TAB
            DeviceOutputTabControl.Analog1MaxButton.Content = myProIO.AnalogChannel1Max;
            // Min and max are shown as the content of the same buttons whose click notifications
            // call SetAnalogNMin and SetAnalogNMax.
            DeviceOutputTabControl.Analog1MinButton.Content = myProIO.AnalogChannel1Min;
            // For channel 1 the stored value text must be an integer, because Convert.ToInt32
            // throws FormatException on text such as "12.5" and the exception leaves this handler.
            DeviceOutputTabControl.Analog1Slider.Value = Convert.ToInt32(myProIO.AnalogChannel1Value);

            DeviceOutputTabControl.Analog2MaxButton.Content = myProIO.AnalogChannel2Max;
            DeviceOutputTabControl.Analog2MinButton.Content = myProIO.AnalogChannel2Min;
            DeviceOutputTabControl.Analog2Slider.Value = Convert.ToDouble(myProIO.AnalogChannel2Value);

            DeviceOutputTabControl.Analog3MaxButton.Content = myProIO.AnalogChannel3Max;
            DeviceOutputTabControl.Analog3MinButton.Content = myProIO.AnalogChannel3Min;
            DeviceOutputTabControl.Analog3Slider.Value = Convert.ToDouble(myProIO.AnalogChannel3Value);

            DeviceOutputTabControl.Analog4MaxButton.Content = myProIO.AnalogChannel4Max;
            DeviceOutputTabControl.Analog4MinButton.Content = myProIO.AnalogChannel4Min;
            DeviceOutputTabControl.Analog4Slider.Value = Convert.ToDouble(myProIO.AnalogChannel4Value);

            DeviceOutputTabControl.Analog5MaxButton.Content = myProIO.AnalogChannel5Max;
            DeviceOutputTabControl.Analog5MinButton.Content = myProIO.AnalogChannel5Min;
            DeviceOutputTabControl.Analog5Slider.Value = Convert.ToDouble(myProIO.AnalogChannel5Value);

            DeviceOutputTabControl.Analog6MaxButton.Content = myProIO.AnalogChannel6Max;
            DeviceOutputTabControl.Analog6MinButton.Content = myProIO.AnalogChannel6Min;
            DeviceOutputTabControl.Analog6Slider.Value = Convert.ToDouble(myProIO.AnalogChannel6Value);

            DeviceOutputTabControl.Analog7MaxButton.Content = myProIO.AnalogChannel7Max;
            DeviceOutputTabControl.Analog7MinButton.Content = myProIO.AnalogChannel7Min;
            DeviceOutputTabControl.Analog7Slider.Value = Convert.ToDouble(myProIO.AnalogChannel7Value);

            DeviceOutputTabControl.Analog8MaxButton.Content = myProIO.AnalogChannel8Max;
            DeviceOutputTabControl.Analog8MinButton.Content = myProIO.AnalogChannel8Min;
            DeviceOutputTabControl.Analog8Slider.Value = Convert.ToDouble(myProIO.AnalogChannel8Value);

            // Ease-in time is shown as plain text; its 0 to 60000 range is enforced only in
            // EaseInTimeLostFocus.
            DeviceOutputTabControl.EaseInTimeTextBox.Text = myProIO.DeviceEaseInTime;

            //UPDATE DMX CONTROLS TAB
            DMXControlsTabControl.DMXStartChannelTextBox.Text = myProIO.DeviceDMXStartChannel;
            DMXControlsTabControl.DMXEndChannelTextBox.Text = myProIO.DeviceDMXEndChannel;
            DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = myProIO.DeviceDMXEaseInTriggerChannel;
            DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = myProIO.DeviceDMXAnalogStartChannel;
            DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = myProIO.DeviceDMXDigitalStartChannel;
            DMXControlsTabControl.DMXInTimeoutTextBox.Text = myProIO.DeviceDMXInTimeout;
            DMXControlsTabControl.DMXFrameRateTextBox.Text = myProIO.DeviceDMXFrameRate;
            DMXControlsTabControl.DMXByteDelayTextBox.Text = myProIO.DeviceDMXByteDelay;

            //UPDATE PC SERIAL PORTS TAB
            PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex = myProIO.SerialPort1BaudRateIndex;
            PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex = myProIO.SerialPort2BaudRateIndex;
            PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex = myProIO.SerialPort3BaudRateIndex;

            // The boxes now hold device values, so the queue is emptied to match them: a pending
            // command for a value no longer shown is dropped rather than sent by the next Save.
            // This also runs at the end of SaveChangesClicked, after the queue has been sent.
            deviceValueChangeQueue.Clear(); //no changes are in queue
        }

        /// <summary>
        /// Receives an answer from the base device to any device query and inserts it into the
        /// console log box.
        /// </summary>
        /// <param name="aMessage"></param>
        public void DisplayReceivedMessage(string aMessage)
        {
          // Appends with no separator, so line breaks in the log come only from the device's own
          // text or from the echo lines the console handlers add.
          ConsoleLogBox.Text += aMessage;
           
        }

        #region Console Code

        //COMMAND CONSOLE: parses the command in the box and sends it to the device to be written.
        private void ConsoleMessageEnterPressed(object sender, KeyEventArgs e) 
        {
            // Only Return acts here; every other key passes through untouched.
            if (e.Key == Key.Return)
            {
                // The text is sent even when it is empty; only non-empty text enters the history.
                myProIO.SendMessage(ConsoleMessageBox.Text);
                
                if (ConsoleMessageBox.Text.Length > 0)
                {
                    commandHistory.Add(ConsoleMessageBox.Text); //make persistent
                    // Setting the cursor to Count, one past the end, makes the next Up show this
                    // command. Example: after sending a, b and c the cursor is 3, so Up shows c at
                    // index 2.
                    commandHistoryCount = commandHistory.Count; //resets to count to end of list
                }
                // The sent command is echoed on its own line after ">", so sent commands and the
                // device replies appended by DisplayReceivedMessage share one log in order.
                ConsoleLogBox.Text += "\n>" + ConsoleMessageBox.Text + "\n";
                ConsoleMessageBox.Text = "";
            }
        }

        /// <summary>
        /// Up and Down walk commandHistory and wrap at both ends. Example with history [a, b, c]
        /// and cursor 3 after a send: Up gives c (2), Up gives b (1), Up gives a (0), another Up
        /// reaches -1 and wraps to c (2); Down from 2 reaches 3, past the end, and wraps to a (0).
        /// With an empty history both keys do nothing and the cursor stays as it was.
        /// </summary>
        private void ConsoleMessageKeyPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                if (commandHistory.Count > 0)
                {
                    // Decrementing first means the cursor at Count lands on the last entry, and
                    // from 0 it reaches -1, where the else branch wraps to the last entry.
                    commandHistoryCount -= 1;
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
                    // Incrementing first means that from the last entry it reaches Count, and the
                    // else branch wraps to the first entry, so Down never lands on the empty slot
                    // after the list.
                    commandHistoryCount += 1;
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
        /// Does the same steps as pressing Return in the message box: send, record non-empty text
        /// in the history, echo it, clear the box.
        /// </summary>
        private void SendConsoleMessageClicked(object sender, RoutedEventArgs e)
        {
            myProIO.SendMessage(ConsoleMessageBox.Text);

            if (ConsoleMessageBox.Text.Length > 0)
            {
                commandHistory.Add(ConsoleMessageBox.Text); //make persistent
                commandHistoryCount = commandHistory.Count; //resets to count to end of list
            }
            ConsoleLogBox.Text += "\n>" + ConsoleMessageBox.Text + "\n";
            ConsoleMessageBox.Text = "";
        }

        //Simply clears out the contents of the console log
        private void ClearLogClicked(object sender, RoutedEventArgs e)
        {
            // Besides emptying the log this calls ClearAllRedChanges on the tab controls; queued
            // changes in deviceValueChangeQueue are left as they are and are still sent by Save.
            ConsoleLogBox.Text = "";
            ClearAllRedChanges();
        }

        //Information Request Button - asks device for info
        private void InfoButtonClicked(object sender, RoutedEventArgs e)
        {
            // Sends a fixed query at once; the device's answer, if any, arrives through
            // DisplayReceivedMessage.
            myProIO.SendMessage("!?#");
        }

        //Scroll to bottom of Console Log when text is added
        private void KeepConsoleLogScrolledToBottom(object sender, TextChangedEventArgs e)
        {
            // Scrolls to the last line (LineCount - 1, because lines are counted from 0) after
            // every text change, so appends and resets alike keep the end in view.
            ConsoleLogBox.ScrollToLine(ConsoleLogBox.LineCount - 1);
        }
       
        #endregion

        #region Main Window Functions
        //Writes commands that are saved in the queue dictionary
        //Also clears the queue after changes are made
        private void SaveChangesClicked(object sender, RoutedEventArgs e)
        {
            // Sends the queued commands in the Dictionary's enumeration order, which the type does
            // not promise to match insertion order, so no queued command may depend on another
            // being sent first. An empty queue sends nothing, but the copying below still runs.
            foreach (KeyValuePair<string, string> deviceValueChangeCommand in deviceValueChangeQueue)
            {
                myProIO.SendMessage(deviceValueChangeCommand.Value);
                // Each command is echoed with no trailing newline; the single "\n" appended after
                // the copying ends the block.
                ConsoleLogBox.Text += "\n>" + deviceValueChangeCommand.Value;
            }

            //keepin the code the way it was
            myProIO.DeviceIPAddress = ProIOHardwareNetworkTabControl.IPAddressTextBox.Text;
            // The text boxes are copied into the device object whether or not they were queued, so
            // afterwards the device object holds what the window shows. The lost-focus handlers
            // compare against these same properties, so once saved, a box matching its new value
            // counts as unchanged.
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
            myProIO.DeviceEaseInTime = DeviceOutputTabControl.EaseInTimeTextBox.Text;
            myProIO.SerialPort1BaudRateIndex = PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex;
            myProIO.SerialPort2BaudRateIndex = PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex;
            myProIO.SerialPort3BaudRateIndex = PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex;

            // Closes the echoed command block before the refresh.
            ConsoleLogBox.Text += "\n";
            // Rewrites every field from the values just stored and empties the queue, so a second
            // Save does not resend the same commands.
            UpdateDisplayedValues();
            ClearAllRedChanges();
           
        }

        /// <summary>
        /// Calls ClearAllRedChanges on the hardware/network, DMX and outputs tabs only; the serial
        /// ports and variables tabs are not touched.
        /// </summary>
        private void ClearAllRedChanges()
        {
            ProIOHardwareNetworkTabControl.ClearAllRedChanges();
            DMXControlsTabControl.ClearAllRedChanges();
            DeviceOutputTabControl.ClearAllRedChanges();
        }
        #endregion

        #region Firmware Update
        /// <summary>
        /// This function is a notification sent to the device window from the base device
        /// object during processing of the firmware file.  Each string message is displayed
        /// in the console for updates.
        /// </summary>
        /// <param name="aMessage">Progress update message</param>
        public void FirmwareUpdateReadLine(string aMessage)
        {
            // Replaces the whole log instead of appending, so only the latest progress message
            // stays visible.
            ConsoleLogBox.Text = aMessage;
        }



        public void UpdateFirmware()
        {
            //open file browser dialog for firmware file selection
            OpenFileDialog dlg = new OpenFileDialog();
            // The picker opens at the root of drive C; cancelling it, or closing it so that
            // ShowDialog returns false or null, does nothing.
            dlg.InitialDirectory = "c:\\";
            if (dlg.ShowDialog() == true)
            {
                // The dialog object itself is handed to the device object, not just a file name,
                // so the device reads whatever the dialog selected.
                myProIO.InitiateFirmwareUpdate(dlg); 
            }
        }

        #endregion Firmware Update
        #region HardwareNetworkTabEvents
        
        /// <summary>
        /// Evaluates the text in the IP Address box once it loses focus. If it is 
        /// different from the current device IP address AND it contains a valid
        /// IP address, the change is queued for saving. If 
        /// it is an invalid IP address, it is reset to the current device IP address. 
        /// </summary>
        private void IPAddressLostFocus()
        {
            try
            {
                // Three outcomes: an unchanged address drops any queued entry; a changed text that
                // IsIPv4 accepts queues "!sip" followed by the text and "#"; a changed text that
                // IsIPv4 rejects is reset to the device's address and its queued entry is removed.
                // Any exception thrown in these steps is caught and ignored, leaving the queue in
                // whatever state it had reached.
                if (ProIOHardwareNetworkTabControl.IPAddressTextBox.Text != myProIO.DeviceIPAddress)
                {
                    if (myProIO.IsIPv4(ProIOHardwareNetworkTabControl.IPAddressTextBox.Text))
                    {
                        // Replacing an existing entry keeps one entry per setting; Dictionary.Add
                        // would throw on a second edit of the same field.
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
                        //reset the text box
                        ProIOHardwareNetworkTabControl.IPAddressTextBox.Text = myProIO.DeviceIPAddress;
                        if (deviceValueChangeQueue.ContainsKey("IPAddress"))
                        {
                            deviceValueChangeQueue.Remove("IPAddress");

                        }

                        //don't turn on the save yet because it's still not valid
                    }
                }
                else
                {
                    // Remove on a missing key only returns false, so no ContainsKey check is
                    // needed before it.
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
                // Same flow as IPAddressLostFocus, with key "SubnetMask" and prefix "!ssm", except
                // that each queue change is also echoed to the console log, and ">cleared" is
                // logged only when an entry actually existed.
                if (ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text != myProIO.DeviceSubnetMask)
                {
                    if (myProIO.IsIPv4(ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text))
                    {
                        if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                        {
                            deviceValueChangeQueue["SubnetMask"] = "!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#";
                            ConsoleLogBox.Text += "\n>" + "!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#";
                        }
                        else
                        {

                            deviceValueChangeQueue.Add("SubnetMask", "!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#");
                            ConsoleLogBox.Text += "\n>" + "!ssm" + ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#";
                        }
                    }
                    else
                    {
                        //reset the text box
                        ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text = myProIO.DeviceSubnetMask;
                        if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                        {
                            deviceValueChangeQueue.Remove("SubnetMask");
                            ConsoleLogBox.Text += "\n>cleared";
                        }

                        //don't turn on the save yet because it's still not valid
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

        private void Port1LostFocus()
        {
            // The parsed number is used only for the range check; text within range stays exactly
            // as typed. Examples: "70000" becomes "65534", "-5" becomes "0", "8080" stays, and
            // "abc" or a number too large for Int32 fails TryParse and is replaced by the device's
            // stored port.
            int portValue;
            //check for number at all
            if (Int32.TryParse(ProIOHardwareNetworkTabControl.Port1TextBox.Text, out portValue))
            {
                if (portValue > 65534)
                {
                    ProIOHardwareNetworkTabControl.Port1TextBox.Text = "65534";
                }
                else if (portValue < 0)
                {
                    ProIOHardwareNetworkTabControl.Port1TextBox.Text = "0";
                }
            }
            else
            {
                //reset textbox -they put something that's definitely not a number.
                ProIOHardwareNetworkTabControl.Port1TextBox.Text = myProIO.DevicePort1;
            }

            // Queued only when the text differs from the stored port. A value reverted to the
            // device value drops any queued entry.
            if (ProIOHardwareNetworkTabControl.Port1TextBox.Text != myProIO.DevicePort1)
            {

                // Invalid input was reset above to the device value, so it ends up in the removal
                // branch. Example with DevicePort1 "80": typing "8080" queues "!spo18080#" (the
                // port digit and the value run together), and typing "80" again removes the entry.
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

        private void Port2LostFocus()
        {
            // Same clamp-and-queue steps as Port1LostFocus with key "PortTwo" and prefix "!spo2":
            // values are held to 0..65534 and non-numbers reset to DevicePort2.
            int portValue;
            //check for number at all
            if (Int32.TryParse(ProIOHardwareNetworkTabControl.Port2TextBox.Text, out portValue))
            {
                if (portValue > 65534)
                {
                    ProIOHardwareNetworkTabControl.Port2TextBox.Text = "65534";
                }
                else if (portValue < 0)
                {
                    ProIOHardwareNetworkTabControl.Port2TextBox.Text = "0";
                }
            }
            else
            {
                //reset textbox -they put something that's definitely not a number.
                ProIOHardwareNetworkTabControl.Port2TextBox.Text = myProIO.DevicePort2;

            }

            // Compared as strings against DevicePort2; equal text removes any queued "PortTwo"
            // entry.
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

        private void Port3LostFocus()
        {
            // Same steps again for the third port, with key "PortThree" and prefix "!spo3";
            // "99999" becomes "65534" and queues "!spo365534#" unless that is already the stored
            // port.
            int portValue;
            //check for number at all
            if (Int32.TryParse(ProIOHardwareNetworkTabControl.Port3TextBox.Text, out portValue))
            {
                if (portValue > 65534)
                {
                    ProIOHardwareNetworkTabControl.Port3TextBox.Text = "65534";
                }
                else if (portValue < 0)
                {
                    ProIOHardwareNetworkTabControl.Port3TextBox.Text = "0";
                }
            }
            else
            {
                //reset textbox -they put something that's definitely not a number.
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

        private void SubDeviceIDLostFocus()
        {
            // Same clamp-and-queue steps with a 0..127 range and key "SubDeviceID". Example: with
            // a stored ID of "5", typing "200" becomes "127" and queues "!ssi127#".
            int portValue;
            //check for number at all
            if (Int32.TryParse(ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text, out portValue))
            {
                if (portValue > 127)
                {
                    ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = "127";
                }
                else if (portValue < 0)
                {
                    ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = "0";
                }
            }
            else
            {
                //reset textbox -they put something that's definitely not a number.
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
        /// Queues on every call with no comparison to the device's current rate, and logs whether
        /// it added or replaced the entry. Example: "9600" gives "!sdb1:9600#".
        /// </summary>
        private void DaisyChainBaudRateChanged(string newBaudRate)
        {
            //store the changed value in the queue
            if (deviceValueChangeQueue.ContainsKey("DaisyChainBaudRate"))
            {
                deviceValueChangeQueue["DaisyChainBaudRate"] = "!sdb1:" + newBaudRate + "#";
                ConsoleLogBox.Text += "\n>" + "Changed: " + "!sdb1:" + newBaudRate + "#";
            }
            else
            {

                deviceValueChangeQueue.Add("DaisyChainBaudRate", "!sdb1:" + newBaudRate + "#");
                ConsoleLogBox.Text += "\n>" + "Added: " + "!sdb1:" + newBaudRate + "#";
            }
        }

        private void FirmwareUpdateClicked()
        {
            //open select firmware window
            SelectFirmwareWindow firmwareWindow = new SelectFirmwareWindow("ProIO");
            // The selection window must return true before anything else happens; cancelling it
            // ends here with no message.
            if (firmwareWindow.ShowDialog() == true)
            {

                // The selection window's OpenFileDialog is passed on, together with myProIO, to
                // the update window.
                OpenFileDialog firmwareUpdateFileDialog = firmwareWindow.firmwareUpdateFileDialog;

                //open firmware update window
                FirmwareUpdateWindow updateWindow = new FirmwareUpdateWindow(firmwareUpdateFileDialog, myProIO);

                // Only a DialogResult of true counts as success; false and null both lead to the
                // cancel-or-fail message.
                if (updateWindow.ShowDialog() == true)
                {
                    MessageBox.Show("Firmware update complete!");
                }
                else
                {
                 
                    MessageBox.Show("Firmware update canceled or failed.");
                   
                }
            }
        }

        //Sends the command to change to factory defaults
        private void FactoryDefaultsClicked()
        {
            // Asks first and, on OK, sends the reset command at once, bypassing the queue; the
            // window's fields are not refreshed here.
            System.Windows.MessageBoxResult result = MessageBox.Show(
                "Restore Device to Factory Defaults?",
                "Restore Defaults?",
                MessageBoxButton.OKCancel);

            if (result == MessageBoxResult.OK)
            {
                myProIO.SendMessage("!sfactory#");
            }
        }

        //Sends the command to reboot the controller

        private void RebootDeviceClicked()
        {
            // Same confirm-then-send pattern as FactoryDefaultsClicked; Cancel, or closing the
            // box, which returns Cancel for OKCancel, sends nothing.
            System.Windows.MessageBoxResult result = MessageBox.Show(
                "Reboot Device?",
                "Reboot?",
                MessageBoxButton.OKCancel);

            if (result == MessageBoxResult.OK)
            {
                myProIO.SendMessage("!sreboot#");
            }
        }

        #endregion


        #region Device Outputs Tab Events

        //sends the new output value to the device and stores it
        private void SetAnalog1Min(string newValue)
        {
            
            // Min, max and value changes skip the queue: the command goes out at once and the
            // stored value is then updated, so Save never resends them. Example: a min of "10"
            // sends "!san1=10#".
            myProIO.SendMessage("!san1=" + newValue + "#");
            myProIO.AnalogChannel1Min = newValue;
        }

        private void SetAnalog1Max(string newValue)
        {
            
           // Same pattern with prefix "!sax1="; a max of "250" sends "!sax1=250#" and stores "250"
           // in AnalogChannel1Max.
           myProIO.SendMessage("!sax1=" + newValue + "#");
           myProIO.AnalogChannel1Max = newValue;
        }

        private void SetAnalog1Value(string newValue)
        {
          // newValue must be integer text: Convert.ToInt32 throws FormatException on "12.5" before
          // anything is sent, and a null string converts to 0. The number is sent but the original
          // text is stored, so "42" sends "!esl1%42#" and stores "42".
          int convertedValue = Convert.ToInt32(newValue);

            myProIO.SendMessage("!esl1%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel1Value = newValue;
        }


        private void SetAnalog2Min(string newValue)
        {

            // Channel 2 version of SetAnalog1Min: "!san2=" plus the text, then stored in
            // AnalogChannel2Min.
            myProIO.SendMessage("!san2=" + newValue + "#");
            myProIO.AnalogChannel2Min = newValue;
        }

        private void SetAnalog2Max(string newValue)
        {
           
            // Channel 2 max: "!sax2=" plus the text, stored afterwards in AnalogChannel2Max.
            myProIO.SendMessage("!sax2=" + newValue + "#");
            myProIO.AnalogChannel2Max = newValue;
        }

        private void SetAnalog2Value(string newValue)
        {
            // Integer text only, as for channel 1; "0" sends "!esl2%0#".
            int convertedValue = Convert.ToInt32(newValue);

            myProIO.SendMessage("!esl2%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel2Value = newValue;
        }


        private void SetAnalog3Min(string newValue)
        {
            
            // Channel 3 min, sent at once with prefix "!san3=".
            myProIO.SendMessage("!san3=" + newValue + "#");
            myProIO.AnalogChannel3Min = newValue;
        }

        private void SetAnalog3Max(string newValue)
        {
           
            // Channel 3 max, sent at once with prefix "!sax3=".
            myProIO.SendMessage("!sax3=" + newValue + "#");
            myProIO.AnalogChannel3Max = newValue;
        }

        private void SetAnalog3Value(string newValue)
        {
            // Integer text only; "100" sends "!esl3%100#" and stores "100".
            int convertedValue = Convert.ToInt32(newValue);

            myProIO.SendMessage("!esl3%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel3Value = newValue;
        }


        private void SetAnalog4Min(string newValue)
        {

            // Channel 4 min, prefix "!san4=", stored afterwards in AnalogChannel4Min.
            myProIO.SendMessage("!san4=" + newValue + "#");
            myProIO.AnalogChannel4Min = newValue;
        }

        private void SetAnalog4Max(string newValue)
        {

            // Channel 4 max, prefix "!sax4=", stored afterwards in AnalogChannel4Max.
            myProIO.SendMessage("!sax4=" + newValue + "#");
            myProIO.AnalogChannel4Max = newValue;
        }

        private void SetAnalog4Value(string newValue)
        {
            // Integer text only; a FormatException here means nothing was sent and
            // AnalogChannel4Value is unchanged.
            int convertedValue = Convert.ToInt32(newValue);

            myProIO.SendMessage("!esl4%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel4Value = newValue;
        }


        private void SetAnalog5Min(string newValue)
        {

            // Channel 5 min, prefix "!san5=".
            myProIO.SendMessage("!san5=" + newValue + "#");
            myProIO.AnalogChannel5Min = newValue;
        }

        private void SetAnalog5Max(string newValue)
        {

            // Channel 5 max, prefix "!sax5=".
            myProIO.SendMessage("!sax5=" + newValue + "#");
            myProIO.AnalogChannel5Max = newValue;
        }

        private void SetAnalog5Value(string newValue)
        {
            // Integer text only; "7" sends "!esl5%7#".
            int convertedValue = Convert.ToInt32(newValue);

            myProIO.SendMessage("!esl5%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel5Value = newValue;
        }


        private void SetAnalog6Min(string newValue)
        {

            // Channel 6 min, prefix "!san6=".
            myProIO.SendMessage("!san6=" + newValue + "#");
            myProIO.AnalogChannel6Min = newValue;
        }

        private void SetAnalog6Max(string newValue)
        {

            // Channel 6 max, prefix "!sax6=".
            myProIO.SendMessage("!sax6=" + newValue + "#");
            myProIO.AnalogChannel6Max = newValue;
        }

        private void SetAnalog6Value(string newValue)
        {
            // Integer text only; the stored text, not the converted number, is what
            // UpdateDisplayedValues later turns back into the slider position.
            int convertedValue = Convert.ToInt32(newValue);

            myProIO.SendMessage("!esl6%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel6Value = newValue;
        }


        private void SetAnalog7Min(string newValue)
        {

            // Channel 7 min, prefix "!san7=".
            myProIO.SendMessage("!san7=" + newValue + "#");
            myProIO.AnalogChannel7Min = newValue;
        }

        private void SetAnalog7Max(string newValue)
        {

            // Channel 7 max, prefix "!sax7=".
            myProIO.SendMessage("!sax7=" + newValue + "#");
            myProIO.AnalogChannel7Max = newValue;
        }

        private void SetAnalog7Value(string newValue)
        {
            // Integer text only; "55" sends "!esl7%55#".
            int convertedValue = Convert.ToInt32(newValue);

            myProIO.SendMessage("!esl7%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel7Value = newValue;
        }


        private void SetAnalog8Min(string newValue)
        {

            // Channel 8 min, prefix "!san8=".
            myProIO.SendMessage("!san8=" + newValue + "#");
            myProIO.AnalogChannel8Min = newValue;
        }

        private void SetAnalog8Max(string newValue)
        {

            // Channel 8 max, prefix "!sax8=".
            myProIO.SendMessage("!sax8=" + newValue + "#");
            myProIO.AnalogChannel8Max = newValue;
        }

        private void SetAnalog8Value(string newValue)
        {
            // Integer text only, as for the other seven channels; the command goes out before
            // AnalogChannel8Value is stored.
            int convertedValue = Convert.ToInt32(newValue);

            myProIO.SendMessage("!esl8%" + convertedValue.ToString() + "#");
            myProIO.AnalogChannel8Value = newValue;
        }
        
        private void EaseInTimeLostFocus()
        {
         // Clamped to 0..60000, then queued with no comparison to DeviceEaseInTime, so even an
         // unchanged value, or one just reset from invalid text, puts "!sei" plus the text into
         // the queue. Example: "75000" becomes "60000" and queues "!sei60000#".
         int portValue;
            //check for number at all
            if (Int32.TryParse(DeviceOutputTabControl.EaseInTimeTextBox.Text, out portValue))
            {
                if (portValue > 60000)
                {
                    DeviceOutputTabControl.EaseInTimeTextBox.Text = "60000";
                }
                else if (portValue < 0)
                {
                    DeviceOutputTabControl.EaseInTimeTextBox.Text = "0";
                }
            }
            else
            {
                //reset textbox -they put something that's definitely not a number.
                DeviceOutputTabControl.EaseInTimeTextBox.Text = myProIO.DeviceEaseInTime;
            }

            if (deviceValueChangeQueue.ContainsKey("DeviceEaseInTime"))
            {
                deviceValueChangeQueue["DeviceEaseInTime"] = "!sei" + DeviceOutputTabControl.EaseInTimeTextBox.Text + "#";
            }
            else
            {

                deviceValueChangeQueue.Add("DeviceEaseInTime", "!sei" + DeviceOutputTabControl.EaseInTimeTextBox.Text + "#");
            }
        }

        #endregion
        #region DMX Controls Tab Events

        private void DMXStartChannelLostFocus()
        {
            // Clamped to 0..512 and, like EaseInTimeLostFocus, queued without comparing to the
            // stored value, under key "DMXStartChannel" with prefix "!sds". Example: "600" becomes
            // "512" and queues "!sds512#".
            int portValue;
            //check for number at all
            if (Int32.TryParse(DMXControlsTabControl.DMXStartChannelTextBox.Text, out portValue))
            {
                if (portValue > 512)
                {
                    DMXControlsTabControl.DMXStartChannelTextBox.Text = "512";
                }
                else if (portValue < 0)
                {
                    DMXControlsTabControl.DMXStartChannelTextBox.Text = "0";
                }
            }
            else
            {
                //reset textbox -they put something that's definitely not a number.
                DMXControlsTabControl.DMXStartChannelTextBox.Text = myProIO.DeviceDMXStartChannel;

            }

            if (deviceValueChangeQueue.ContainsKey("DMXStartChannel"))
            {
                deviceValueChangeQueue["DMXStartChannel"] = "!sds" + DMXControlsTabControl.DMXStartChannelTextBox.Text + "#";
            }
            else
            {

                deviceValueChangeQueue.Add("DMXStartChannel", "!sds" + DMXControlsTabControl.DMXStartChannelTextBox.Text + "#");
            }
        }

        private void DMXEndChannelLostFocus()
        {
            // Same steps as DMXStartChannelLostFocus with key "DMXEndChannel" and prefix "!sde";
            // "-3" becomes "0" and queues "!sde0#".
            int portValue;
            //check for number at all
            if (Int32.TryParse(DMXControlsTabControl.DMXEndChannelTextBox.Text, out portValue))
            {
                if (portValue > 512)
                {
                    DMXControlsTabControl.DMXEndChannelTextBox.Text = "512";
                }
                else if (portValue < 0)
                {
                    DMXControlsTabControl.DMXEndChannelTextBox.Text = "0";
                }
            }
            else
            {
                //reset textbox -they put something that's definitely not a number.
                DMXControlsTabControl.DMXEndChannelTextBox.Text = myProIO.DeviceDMXEndChannel;

            }

            if (deviceValueChangeQueue.ContainsKey("DMXEndChannel"))
            {
                deviceValueChangeQueue["DMXEndChannel"] = "!sde" + DMXControlsTabControl.DMXEndChannelTextBox.Text + "#";
            }
            else
            {

                deviceValueChangeQueue.Add("DMXEndChannel", "!sde" + DMXControlsTabControl.DMXEndChannelTextBox.Text + "#");
            }
        }

        private void CheckDMXMappingEnabled()
        {
            // Mapping counts as on when any of the three mapping channels holds text other than
            // "OFF"; only all three equal to "OFF" turn it off. The comparison is exact and
            // case-sensitive, so "off" or an empty string counts as on.
            if ((myProIO.DeviceDMXAnalogStartChannel != "OFF") || (myProIO.DeviceDMXDigitalStartChannel != "OFF") || (myProIO.DeviceDMXEaseInTriggerChannel != "OFF"))
            {
                // The device flag, the checkbox and the enabled state of the four mapping fields
                // are set together so they never disagree after loading.
                myProIO.DeviceDMXMappingEnabled = true;
                DMXControlsTabControl.EnableDMXMappingCB.IsChecked = true;
                DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = true;
                DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = true;
                DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = true;
                DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = true;
            }
            else
            {
                // With all three at "OFF" the four fields are disabled but keep their text.
                myProIO.DeviceDMXMappingEnabled = false;
                DMXControlsTabControl.EnableDMXMappingCB.IsChecked = false;
                DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = false;
                DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = false;
                DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = false;
                DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = false;
            }
        }

        private void DetermineDMXMergeMode()
        {
            
                // Maps the seven merge-mode names to combo box indexes 0 to 6 in this order; any
                // other text, including a different letter case, leaves the current selection
                // unchanged. DMXMergeModeChanged sends the index back, so the combo box items have
                // to follow this same order.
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

        private void DMXMergeModeChanged()
        {

            // The selected index is sent, not the mode name: index 2 queues "!sdm2#". With nothing
            // selected SelectedIndex is -1 and the text becomes "!sdm-1#". Each call logs whether
            // it added or replaced the entry.
            if (deviceValueChangeQueue.ContainsKey("DMXMergeMode"))
            {
                deviceValueChangeQueue["DMXMergeMode"] = "!sdm" + DMXControlsTabControl.MergeModeComboBox.SelectedIndex.ToString() + "#";
                ConsoleLogBox.Text += "\n>" + "Changed: " + "!sdm" + DMXControlsTabControl.MergeModeComboBox.SelectedIndex.ToString() + "#";
            }
            else
            {

                deviceValueChangeQueue.Add("DMXMergeMode", "!sdm" + DMXControlsTabControl.MergeModeComboBox.SelectedIndex.ToString() + "#");
                ConsoleLogBox.Text += "\n>" + "Added: " + "!sdm" + DMXControlsTabControl.MergeModeComboBox.SelectedIndex.ToString() + "#";
            }
        }

        private void EaseInTriggerChannelLostFocus()
        {
            // Clamped to 0..512; non-integer text such as "OFF" is replaced by the device's stored
            // value, so this handler only ever queues integer text, as "!ssd" plus the text. When
            // the result equals the stored value nothing is added, and an entry queued earlier is
            // left in place.
            int portValue;
            //check for number at all
            if (Int32.TryParse(DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text, out portValue))
            {
                if (portValue > 512)
                {
                    DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = "512";
                }
                else if (portValue < 0)
                {
                    DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = "0";
                }
            }
            else
            {
                //reset textbox -they put something that's definitely not a number.
                DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = myProIO.DeviceDMXEaseInTriggerChannel;

            }

            if (DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text != myProIO.DeviceDMXEaseInTriggerChannel)
            {
                if (deviceValueChangeQueue.ContainsKey("EaseInTriggerChannel"))
                {
                    deviceValueChangeQueue["EaseInTriggerChannel"] = "!ssd" + DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text + "#";
                }
                else
                {

                    deviceValueChangeQueue.Add("EaseInTriggerChannel", "!ssd" + DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text + "#");
                }
            }
        }

        private void AnalogStartChannelLostFocus()
        {
            // Same steps for the analog start channel, with key "DMXAnalogStartChannel" and prefix
            // "!sda"; "513" becomes "512" and queues "!sda512#" unless the stored value is "512".
            int portValue;
            //check for number at all
            if (Int32.TryParse(DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text, out portValue))
            {
                if (portValue > 512)
                {
                    DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = "512";
                }
                else if (portValue < 0)
                {
                    DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = "0";
                }
            }
            else
            {
                //reset textbox -they put something that's definitely not a number.
                DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = myProIO.DeviceDMXAnalogStartChannel;

            }

            if (DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text != myProIO.DeviceDMXAnalogStartChannel)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXAnalogStartChannel"))
                {
                    deviceValueChangeQueue["DMXAnalogStartChannel"] = "!sda" + DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text + "#";
                }
                else
                {

                    deviceValueChangeQueue.Add("DMXAnalogStartChannel", "!sda" + DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text + "#");
                }
            }
        }

        private void DigitalStartChannelLostFocus()
        {
            // Same steps for the digital start channel, with key "DMXDigitalStartChannel" and
            // prefix "!sdd".
            int portValue;
            //check for number at all
            if (Int32.TryParse(DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text, out portValue))
            {
                if (portValue > 512)
                {
                    DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = "512";
                }
                else if (portValue < 0)
                {
                    DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = "0";
                }
            }
            else
            {
                //reset textbox -they put something that's definitely not a number.
                DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = myProIO.DeviceDMXDigitalStartChannel;

            }

            if (DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text != myProIO.DeviceDMXDigitalStartChannel)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXDigitalStartChannel"))
                {
                    deviceValueChangeQueue["DMXDigitalStartChannel"] = "!sdd" + DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text + "#";
                }
                else
                {

                    deviceValueChangeQueue.Add("DMXDigitalStartChannel", "!sdd" + DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text + "#");
                }
            }
        }

        private void DMXMappingTimeoutLostFocus()
        {
            // Range 0..250 with key "DMXMappingTimeout" and prefix "!sdt"; "300" becomes "250" and
            // queues "!sdt250#" when that differs from DeviceDMXInTimeout.
            int portValue;
            //check for number at all
            if (Int32.TryParse(DMXControlsTabControl.DMXInTimeoutTextBox.Text, out portValue))
            {
                if (portValue > 250)
                {
                    DMXControlsTabControl.DMXInTimeoutTextBox.Text = "250";
                }
                else if (portValue < 0)
                {
                    DMXControlsTabControl.DMXInTimeoutTextBox.Text = "0";
                }
            }
            else
            {
                //reset textbox -they put something that's definitely not a number.
                DMXControlsTabControl.DMXInTimeoutTextBox.Text = myProIO.DeviceDMXInTimeout;

            }

            if (DMXControlsTabControl.DMXInTimeoutTextBox.Text != myProIO.DeviceDMXInTimeout)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXMappingTimeout"))
                {
                    deviceValueChangeQueue["DMXMappingTimeout"] = "!sdt" + DMXControlsTabControl.DMXInTimeoutTextBox.Text + "#";
                }
                else
                {

                    deviceValueChangeQueue.Add("DMXMappingTimeout", "!sdt" + DMXControlsTabControl.DMXInTimeoutTextBox.Text + "#");
                }
            }
        }

        private void DMXFrameRateLostFocus()
        {
            // The lower bound here is 10, not 0: "5" becomes "10" and "60" becomes "44", each
            // queued as "!sdf" plus the text when it differs from DeviceDMXFrameRate.
            int portValue;
            //check for number at all
            if (Int32.TryParse(DMXControlsTabControl.DMXFrameRateTextBox.Text, out portValue))
            {
                if (portValue > 44)
                {
                    DMXControlsTabControl.DMXFrameRateTextBox.Text = "44";
                }
                else if (portValue < 10)
                {
                    DMXControlsTabControl.DMXFrameRateTextBox.Text = "10";
                }
            }
            else
            {
                //reset textbox -they put something that's definitely not a number.
                DMXControlsTabControl.DMXFrameRateTextBox.Text = myProIO.DeviceDMXFrameRate;

            }


            if (DMXControlsTabControl.DMXFrameRateTextBox.Text != myProIO.DeviceDMXFrameRate)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXFrameRate"))
                {
                    deviceValueChangeQueue["DMXFrameRate"] = "!sdf" + DMXControlsTabControl.DMXFrameRateTextBox.Text + "#";
                }
                else
                {

                    deviceValueChangeQueue.Add("DMXFrameRate", "!sdf" + DMXControlsTabControl.DMXFrameRateTextBox.Text + "#");
                }
            }
        }

        private void DMXByteDelayLostFocus()
        {
            // Range 0..250 with key "DMXByteDelay" and prefix "!sbd"; "abc" is reset to
            // DeviceDMXByteDelay and therefore queues nothing.
            int portValue;
            //check for number at all
            if (Int32.TryParse(DMXControlsTabControl.DMXByteDelayTextBox.Text, out portValue))
            {
                if (portValue > 250)
                {
                    DMXControlsTabControl.DMXByteDelayTextBox.Text = "250";
                }
                else if (portValue < 0)
                {
                    DMXControlsTabControl.DMXByteDelayTextBox.Text = "0";
                }
            }
            else
            {
                //reset textbox -they put something that's definitely not a number.
                DMXControlsTabControl.DMXByteDelayTextBox.Text = myProIO.DeviceDMXByteDelay;

            }

            
            if (DMXControlsTabControl.DMXByteDelayTextBox.Text != myProIO.DeviceDMXByteDelay)
            {
                if (deviceValueChangeQueue.ContainsKey("DMXByteDelay"))
                {
                    deviceValueChangeQueue["DMXByteDelay"] = "!sbd" + DMXControlsTabControl.DMXByteDelayTextBox.Text + "#";
                }
                else
                {

                    deviceValueChangeQueue.Add("DMXByteDelay", "!sbd" + DMXControlsTabControl.DMXByteDelayTextBox.Text + "#");
                }
            }
        }

        private void EnableDMXMappingCBChecked()
        {
          
                // Checking sends "!sdr1#" at once instead of queuing it and enables the four
                // mapping fields; their values are not changed.
                myProIO.DeviceDMXMappingEnabled = true;
                myProIO.SendMessage("!sdr1#");
                DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = true;
                DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = true;
                DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = true;
                DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = true;
            
        }

        private void EnableDMXMappingCBUnchecked()
        {
            
                // Unchecking sends "!sdr0#" at once, disables the four fields and then calls
                // ClearAllRedChanges; entries already queued for those fields are not removed and
                // are still sent by Save.
                myProIO.DeviceDMXMappingEnabled = false;
                myProIO.SendMessage("!sdr0#");
                DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = false;
                DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = false;
                DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = false;
                DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = false;
            ClearAllRedChanges();
            
        }
        #endregion

        #region PC Ports Tab

        private void SerialPort1BaudRateChanged(string newBaudRate)
        {
            // Queued on every call with no comparison to SerialPort1BaudRateIndex, with ",8N1"
            // appended after the rate: "19200" gives "!scc1=19200,8N1#". Each call logs whether it
            // added or replaced the entry.
            if (deviceValueChangeQueue.ContainsKey("SerialPort1BaudRate"))
            {
                deviceValueChangeQueue["SerialPort1BaudRate"] = "!scc1=" + newBaudRate + ",8N1#";
                ConsoleLogBox.Text += "\n>" + "Changed: " + "!scc1=" + newBaudRate + ",8N1#";
            }
            else
            {

                deviceValueChangeQueue.Add("SerialPort1BaudRate", "!scc1=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += "\n>" + "Added: " + "!scc1=" + newBaudRate + ",8N1#";
            }
        }

        private void SerialPort2BaudRateChanged(string newBaudRate)
        {
            // Second port: same pattern with key "SerialPort2BaudRate" and prefix "!scc2=".
            if (deviceValueChangeQueue.ContainsKey("SerialPort2BaudRate"))
            {
                deviceValueChangeQueue["SerialPort2BaudRate"] = "!scc2=" + newBaudRate + ",8N1#";
                ConsoleLogBox.Text += "\n>" + "Changed: " + "!scc2=" + newBaudRate + ",8N1#";
            }
            else
            {

                deviceValueChangeQueue.Add("SerialPort2BaudRate", "!scc2=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += "\n>" + "Added: " + "!scc2=" + newBaudRate + ",8N1#";
            }
        }

        private void SerialPort3BaudRateChanged(string newBaudRate)
        {
            // Third port: same pattern with key "SerialPort3BaudRate" and prefix "!scc3=".
            if (deviceValueChangeQueue.ContainsKey("SerialPort3BaudRate"))
            {
                deviceValueChangeQueue["SerialPort3BaudRate"] = "!scc3=" + newBaudRate + ",8N1#";
                ConsoleLogBox.Text += "\n>" + "Changed: " + "!scc3=" + newBaudRate + ",8N1#";
            }
            else
            {

                deviceValueChangeQueue.Add("SerialPort3BaudRate", "!scc3=" + newBaudRate + ",8N1#");
                ConsoleLogBox.Text += "\n>" + "Added: " + "!scc3=" + newBaudRate + ",8N1#";
            }
        }

        #endregion

        #region PC Variables Tab
        //kicks off the variable scanning process by calling the baseclass version
        private void MonitorVariablesChanged()
        {
            // IsChecked is a bool?, so the == true test treats both false and null as off.
            if (PCVariablesTabControl.MonitorVariablesCheckBox.IsChecked == true)
            {
                // Turning on only calls the device object's start method; whatever it sends back
                // arrives through ProcessReceivedVariableArray.
                myProIO.DeviceVariableInfoStartListening();
                
            }
            else
            {
                //stops the variable scanning timer
                myProIO.variableStatusTimer.Stop();
                // Turning off stops variableStatusTimer and clears variableScanEnabled directly on
                // the device object; DeviceWindowClosing also reaches this branch.
                myProIO.variableScanEnabled = false;

            }

          
        }

        //updates the textblocks in the grid with received values
        //this is an event handler for the new info notification.
        public void ProcessReceivedVariableArray(string[] aVariableArray)
        {
            // Starts at 1 because the grid names are 1-based: element 0 goes to
            // "Variable1TextBlock". Example: ["5", "7"] shows 5 in Variable1TextBlock and 7 in
            // Variable2TextBlock, and text blocks past the end of the array keep their previous
            // text. Value blocks use the capitalised "Variable{n}TextBlock" pattern, title labels
            // the lowercase "variable{n}Title" pattern.
            int variableArrayIndex = 1;

            foreach (string variable in aVariableArray)
            {
                TextBlock variableValueTextBlock = (TextBlock)PCVariablesTabControl.VariableGrid.FindName("Variable" + variableArrayIndex + "TextBlock");
                // FindName returns null for a name the grid lacks, so array elements beyond the
                // grid's text blocks are skipped; an element with that name but of another type
                // would make the cast throw InvalidCastException.
                if (variableValueTextBlock != null)
                {
                    variableValueTextBlock.Text = variable;
                }

                variableArrayIndex++;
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
                // The flag is set on the device object before the title request goes out.
                myProIO.variableTitlesEnabled = true;
                myProIO.SendGetVariableTitlesCommand();
            }
            else
            {
                myProIO.variableTitlesEnabled = false;
                // Relies on all 100 labels "variable1Title" to "variable100Title" existing in the
                // grid: FindName returns null for a missing name, and setting Text on it would
                // throw NullReferenceException. Example: i = 7 restores "Variable 7:".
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
            // The Contains check guarantees Split returns at least two parts, so splitMessage[1]
            // always exists.
            if (aVariableTitleMessage.Contains(","))
            {
                // Split breaks at every comma but only the first two parts are used, so
                // "7,Door,Open" sets label 7 to "Door (7):". The number part is used as it is, so
                // " 7" with a leading space matches no label.
                string[] splitMessage = aVariableTitleMessage.Split(',');
                TextBlock titleTextBlock = PCVariablesTabControl.VariableGrid.FindName("variable" + splitMessage[0] + "Title") as TextBlock;
                if (titleTextBlock != null)
                {
                    // Only the title part is trimmed; the number is written back exactly as
                    // received.
                    titleTextBlock.Text = splitMessage[1].Trim() + " (" + splitMessage[0] + "):";
                }
            }
        }


        #endregion

    }

}
