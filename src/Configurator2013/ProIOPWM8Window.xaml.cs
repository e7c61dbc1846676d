/*
 * Drives a WPF window that shows and edits the settings of one ProIO PWM8 device held in myProIO,
 * and sends the device text commands of the form "!...#" through SendMessage. The constructor
 * connects device events and the tab controls' notify events to handlers here, and
 * DeviceWindowClosing removes the same set. Analog min/max/slider moves, factory reset, reboot and
 * the DMX mapping checkbox send their commands at once. Text-box and combo edits are validated,
 * clamped and held in deviceValueChangeQueue until Save Changes sends them and copies the GUI
 * values into myProIO. UpdateDisplayedValues refills every box from myProIO and empties the queue;
 * it runs on load, after saving and on every device value change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO.Ports;
using IxmeRio;
using System.Windows.Threading;


namespace Configurator2013
 {
	public partial class ProIOPWM8Window : Window
	{
		/// <summary>
		/// Device model behind the window. Nearly every handler reads or writes its properties, so
		/// it has to be supplied by the constructor that takes a device.
		/// </summary>
		GalnolorProIOPWM8 myProIO;
        /// <summary>
        /// Recall cursor into commandHistory for the Up and Down keys. After each stored command it
        /// is set to Count, one past the newest entry, so the next Up shows the newest command.
        /// </summary>
        int commandHistoryCount;
        /// <summary>
        /// Non-empty commands typed into the console box, oldest first; repeated commands are
        /// stored again rather than merged.
        /// </summary>
        List<string> commandHistory = new List<string>();
        /// <summary>
        /// Pending setting changes keyed by setting name, each value a complete command string.
        /// Keying by name means a second edit of the same setting replaces its command instead of
        /// adding another, so Save Changes sends at most one command per setting.
        /// SaveChangesClicked sends the values and UpdateDisplayedValues empties it.
        /// </summary>
        Dictionary<string, string> deviceValueChangeQueue = new Dictionary<string, string>(); 

		#region Constructors
		/// <summary>
		/// Builds only the XAML content; myProIO stays null, so any handler here that touches the
		/// device throws until a device is supplied through the other constructor.
		/// </summary>
		public ProIOPWM8Window()
		{
			this.InitializeComponent();
		}
		public ProIOPWM8Window(GalnolorProIOPWM8 aProIO)
		{
			this.InitializeComponent();
            myProIO = aProIO;
            // Serial-connected devices are titled by their port name and have the firmware update
            // button disabled; network devices are titled by their IP address.
            if (myProIO.IsSerial == true)
            {
                this.Title = myProIO.DeviceSerialPort.PortName;
                this.ProIOHardwareNetworkTabControl.FirmwareUpdateButton.IsEnabled = false;
            }
            else
            {
                this.Title = myProIO.DeviceIPAddress;
            }

            // Device-side events feed the console log, refresh the displayed values, and deliver
            // variable values and variable titles. Each subscription in this constructor has a
            // matching removal in DeviceWindowClosing; a new subscription added here needs one
            // there too, or the device keeps a reference to the closed window and keeps calling
            // into it.
            myProIO.NewMessageReceived += DisplayReceivedMessage;
            myProIO.DeviceValueChanged += UpdateDisplayedValues;
            myProIO.NewVariableInfoArray += ProcessReceivedVariableArray;
            myProIO.NewVariableTitle += ProcessReceivedVariableTitle;

            //ProIO Hardware/Network Tab event subscriptions.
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

            //Analog Output Tab event subscriptions.
            DeviceOutputTabControl.Output1SetMinClickedNotify += SetAnalog1Min;
            // Each output n has three notifications (min button, max button, slider), routed to
            // SetAnalognMin, SetAnalognMax and SetAnalognValue, which send their commands straight
            // away instead of queueing them.
            DeviceOutputTabControl.Output1SetMaxClickedNotify += SetAnalog1Max;
            DeviceOutputTabControl.Output1SliderChangedNotify += SetAnalog1Value;
            DeviceOutputTabControl.Output2SetMinClickedNotify += SetAnalog2Min;
            DeviceOutputTabControl.Output2SetMaxClickedNotify += SetAnalog2Max;
            DeviceOutputTabControl.Output2SliderChangedNotify += SetAnalog2Value;
            DeviceOutputTabControl.Output3SetMinClickedNotify += SetAnalog3Min;
            DeviceOutputTabControl.Output3SetMaxClickedNotify += SetAnalog3Max;
            DeviceOutputTabControl.Output3SliderChangedNotify += SetAnalog3Value;
            DeviceOutputTabControl.Output4SetMinClickedNotify += SetAnalog4Min;
            DeviceOutputTabControl.Output4SetMaxClickedNotify += SetAnalog4Max;
            DeviceOutputTabControl.Output4SliderChangedNotify += SetAnalog4Value;
            DeviceOutputTabControl.Output5SetMinClickedNotify += SetAnalog5Min;
            DeviceOutputTabControl.Output5SetMaxClickedNotify += SetAnalog5Max;
            DeviceOutputTabControl.Output5SliderChangedNotify += SetAnalog5Value;
            DeviceOutputTabControl.Output6SetMinClickedNotify += SetAnalog6Min;
            DeviceOutputTabControl.Output6SetMaxClickedNotify += SetAnalog6Max;
            DeviceOutputTabControl.Output6SliderChangedNotify += SetAnalog6Value;
            DeviceOutputTabControl.Output7SetMinClickedNotify += SetAnalog7Min;
            DeviceOutputTabControl.Output7SetMaxClickedNotify += SetAnalog7Max;
            DeviceOutputTabControl.Output7SliderChangedNotify += SetAnalog7Value;
            DeviceOutputTabControl.Output8SetMinClickedNotify += SetAnalog8Min;
            DeviceOutputTabControl.Output8SetMaxClickedNotify += SetAnalog8Max;
            DeviceOutputTabControl.Output8SliderChangedNotify += SetAnalog8Value;
            DeviceOutputTabControl.EaseInTimeLostFocusNotify += EaseInTimeLostFocus;

            //DMX Controls Tab event subscriptions.
            this.DMXControlsTabControl.DMXMergeModeChangedNotify += DMXMergeModeChanged;
            this.DMXControlsTabControl.DMXStartChannelLostFocusNotify += DMXStartChannelLostFocus;
            this.DMXControlsTabControl.DMXEndChannelLostFocusNotify += DMXEndChannelLostFocus;
            this.DMXControlsTabControl.EnableDMXMappingCBCheckedNotify += EnableDMXMappingCBChecked;
            this.DMXControlsTabControl.EnableDMXMappingCBUncheckedNotify += EnableDMXMappingCBUnchecked;
            this.DMXControlsTabControl.EaseInTriggerChannelLostFocusNotify += EaseInTriggerChannelLostFocus;
            this.DMXControlsTabControl.AnalogStartChannelLostFocusNotify += AnalogStartChannelLostFocus;
            this.DMXControlsTabControl.DigitalStartChannelLostFocusNotify += DigitalStartChannelLostFocus;
            this.DMXControlsTabControl.DMXMappingTimeoutLostFocusNotify += DMXMappingTimeoutLostFocus;
            this.DMXControlsTabControl.DMXFrameRateLostFocusNotify += DMXFrameRateLostFocus;
            this.DMXControlsTabControl.DMXByteDelayLostFocusNotify += DMXByteDelayLostFocus;

            //PC Serial Ports Tab event subscriptions.
            this.PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify += SerialPort1BaudRateChanged;
            this.PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify += SerialPort2BaudRateChanged;
            this.PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify += SerialPort3BaudRateChanged;

            //PC Variables Tab event subscriptions.
            this.PCVariablesTabControl.MonitorVariablesCheckedNotify += MonitorVariablesChanged;
            this.PCVariablesTabControl.LoadVariableTitlesCheckedNotify += VariableTitlesChecked;

            //Device Events
            myProIO.CloseAllWindows += CloseThisWindow;
		}
		#endregion Constructors


		#region Window events
		/// <summary>
		/// Restores the merge-mode combo and the DMX mapping checkbox from the device model first,
		/// then fills every other control. After that it clears red highlighting so the window
		/// opens with none, and it replaces the log with a single space.
		/// </summary>
		void DeviceWindowLoaded(object sender, System.Windows.RoutedEventArgs e)
		{
            DetermineDMXMergeMode();
            CheckDMXMappingEnabled();

            UpdateDisplayedValues();

            this.ClearAllRedChanges();
            this.ConsoleLogBox.Text = " ";
        }

        /// <summary>
        /// Marks the device as having no open window, removes every handler the constructor added,
        /// and stops variable monitoring before its notify handler is detached.
        /// </summary>
        void DeviceWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //Indicate to the device that this device window is no longer opened.
            myProIO.DeviceWindowOpen = false;

            //Unsubsecribe from events.
            myProIO.NewMessageReceived -= DisplayReceivedMessage;
            myProIO.NewVariableInfoArray -= ProcessReceivedVariableArray;
            myProIO.NewVariableTitle -= ProcessReceivedVariableTitle;
            myProIO.DeviceValueChanged -= UpdateDisplayedValues;
            myProIO.CloseAllWindows -= CloseThisWindow;
            //ProIO Hardware/Network Tab event subscriptions.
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

            //Analog Output Tab event subscriptions.
            DeviceOutputTabControl.Output1SetMinClickedNotify -= SetAnalog1Min;
            DeviceOutputTabControl.Output1SetMaxClickedNotify -= SetAnalog1Max;
            DeviceOutputTabControl.Output1SliderChangedNotify -= SetAnalog1Value;
            DeviceOutputTabControl.Output2SetMinClickedNotify -= SetAnalog2Min;
            DeviceOutputTabControl.Output2SetMaxClickedNotify -= SetAnalog2Max;
            DeviceOutputTabControl.Output2SliderChangedNotify -= SetAnalog2Value;
            DeviceOutputTabControl.Output3SetMinClickedNotify -= SetAnalog3Min;
            DeviceOutputTabControl.Output3SetMaxClickedNotify -= SetAnalog3Max;
            DeviceOutputTabControl.Output3SliderChangedNotify -= SetAnalog3Value;
            DeviceOutputTabControl.Output4SetMinClickedNotify -= SetAnalog4Min;
            DeviceOutputTabControl.Output4SetMaxClickedNotify -= SetAnalog4Max;
            DeviceOutputTabControl.Output4SliderChangedNotify -= SetAnalog4Value;
            DeviceOutputTabControl.Output5SetMinClickedNotify -= SetAnalog5Min;
            DeviceOutputTabControl.Output5SetMaxClickedNotify -= SetAnalog5Max;
            DeviceOutputTabControl.Output5SliderChangedNotify -= SetAnalog5Value;
            DeviceOutputTabControl.Output6SetMinClickedNotify -= SetAnalog6Min;
            DeviceOutputTabControl.Output6SetMaxClickedNotify -= SetAnalog6Max;
            DeviceOutputTabControl.Output6SliderChangedNotify -= SetAnalog6Value;
            DeviceOutputTabControl.Output7SetMinClickedNotify -= SetAnalog7Min;
            DeviceOutputTabControl.Output7SetMaxClickedNotify -= SetAnalog7Max;
            DeviceOutputTabControl.Output7SliderChangedNotify -= SetAnalog7Value;
            DeviceOutputTabControl.Output8SetMinClickedNotify -= SetAnalog8Min;
            DeviceOutputTabControl.Output8SetMaxClickedNotify -= SetAnalog8Max;
            DeviceOutputTabControl.Output8SliderChangedNotify -= SetAnalog8Value;
            DeviceOutputTabControl.EaseInTimeLostFocusNotify -= EaseInTimeLostFocus;

            //DMX Controls Tab event subscriptions.
            this.DMXControlsTabControl.DMXMergeModeChangedNotify -= DMXMergeModeChanged;
            this.DMXControlsTabControl.DMXStartChannelLostFocusNotify -= DMXStartChannelLostFocus;
            this.DMXControlsTabControl.DMXEndChannelLostFocusNotify -= DMXEndChannelLostFocus;
            this.DMXControlsTabControl.EnableDMXMappingCBCheckedNotify -= EnableDMXMappingCBChecked;
            this.DMXControlsTabControl.EnableDMXMappingCBUncheckedNotify -= EnableDMXMappingCBUnchecked;
            this.DMXControlsTabControl.EaseInTriggerChannelLostFocusNotify -= EaseInTriggerChannelLostFocus;
            this.DMXControlsTabControl.AnalogStartChannelLostFocusNotify -= AnalogStartChannelLostFocus;
            this.DMXControlsTabControl.DigitalStartChannelLostFocusNotify -= DigitalStartChannelLostFocus;
            this.DMXControlsTabControl.DMXMappingTimeoutLostFocusNotify -= DMXMappingTimeoutLostFocus;
            this.DMXControlsTabControl.DMXFrameRateLostFocusNotify -= DMXFrameRateLostFocus;
            this.DMXControlsTabControl.DMXByteDelayLostFocusNotify -= DMXByteDelayLostFocus;

            //PC Serial Ports Tab event subscriptions.
            this.PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify -= SerialPort1BaudRateChanged;
            this.PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify -= SerialPort2BaudRateChanged;
            this.PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify -= SerialPort3BaudRateChanged;

            //PC Variables Tab event subscription. We need to make sure the variable monitor is stopped unless
            //the window is open.
            this.PCVariablesTabControl.MonitorVariablesCheckBox.IsChecked = false;
            MonitorVariablesChanged();
            this.PCVariablesTabControl.MonitorVariablesCheckedNotify -= MonitorVariablesChanged;
            this.PCVariablesTabControl.LoadVariableTitlesCheckedNotify -= VariableTitlesChecked;
        }
        #endregion Window events


        #region General methods
        /// <summary>
        /// Handler for the device's CloseAllWindows event.
        /// </summary>
        public void CloseThisWindow()
		{
			this.Close();
		}

        /// <summary>
        /// Copies every displayed setting from myProIO into the controls. It is the
        /// DeviceValueChanged handler and also runs on load and after saving. Because it ends by
        /// emptying deviceValueChangeQueue, a refresh from the device overwrites the edited boxes
        /// and drops any edits that have not been saved yet.
        /// </summary>
        public void UpdateDisplayedValues()
        {
            //Hardware/Network Tab.
            this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text = myProIO.DeviceIPAddress;
            this.ProIOHardwareNetworkTabControl.Port1TextBox.Text = myProIO.DevicePort1;
            this.ProIOHardwareNetworkTabControl.Port2TextBox.Text = myProIO.DevicePort2;
            this.ProIOHardwareNetworkTabControl.Port3TextBox.Text = myProIO.DevicePort3;
            this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text = myProIO.DeviceSubnetMask;
            this.ProIOHardwareNetworkTabControl.HardwareVersionTextBlock.Text = myProIO.DeviceHardwareVersion;
            this.ProIOHardwareNetworkTabControl.SoftwareVersionTextBlock.Text = myProIO.DeviceSoftwareVersion;
            this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = myProIO.SubDeviceID;

            //Analog Outputs Tab.
            DeviceOutputTabControl.Analog1MaxButton.Content = myProIO.AnalogChannel1Max;
            DeviceOutputTabControl.Analog1MinButton.Content = myProIO.AnalogChannel1Min;
            // Slider values are stored on the model as strings and are parsed back to numbers here
            // and on the lines below; a null string converts to 0.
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
            DeviceOutputTabControl.EaseInTimeTextBox.Text = myProIO.DeviceEaseInTime;

            //DMX Controls Tab.
            //MergeModeComboBox is set in DetermineDMXMergeMode, which is run ONLY when this window is loaded.
            this.DMXControlsTabControl.DMXStartChannelTextBox.Text = myProIO.DeviceDMXStartChannel;
            this.DMXControlsTabControl.DMXEndChannelTextBox.Text = myProIO.DeviceDMXEndChannel;
            this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = myProIO.DeviceDMXEaseInTriggerChannel;
            this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = myProIO.DeviceDMXAnalogStartChannel;
            this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = myProIO.DeviceDMXDigitalStartChannel;
            this.DMXControlsTabControl.DMXInTimeoutTextBox.Text = myProIO.DeviceDMXInTimeout;
            this.DMXControlsTabControl.DMXFrameRateTextBox.Text = myProIO.DeviceDMXFrameRate;
            this.DMXControlsTabControl.DMXByteDelayTextBox.Text = myProIO.DeviceDMXByteDelay;


            //PC Serial Ports Tab.
            this.PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex = myProIO.SerialPort1BaudRateIndex;
            this.PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex = myProIO.SerialPort2BaudRateIndex;
            this.PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex = myProIO.SerialPort3BaudRateIndex;


            //Clear the list of queued changes requests so they don't get repeated if the user does Save Changes again.
            deviceValueChangeQueue.Clear();
        }
        #endregion General methods


        #region Console command box and log
        /// <summary>
        /// Appends device text to the log exactly as received, with no line break added.
        /// </summary>
        public void DisplayReceivedMessage(string aMessage)
		{
            ConsoleLogBox.Text += aMessage;
        }


        /// <summary>
        /// On Return it sends the box text, even when the text is empty. Only non-empty text is
        /// added to the history, and adding it resets the recall cursor to one past the newest
        /// entry. The log echoes the command as a new line starting with "&gt;".
        /// </summary>
        void ConsoleMessageEnterPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                myProIO.SendMessage(ConsoleMessageBox.Text);
                //Manage the command history.
                if (ConsoleMessageBox.Text.Length > 0)
                {
                    commandHistory.Add(ConsoleMessageBox.Text);
                    commandHistoryCount = commandHistory.Count;
                }
                ConsoleLogBox.Text += ("\n>" + ConsoleMessageBox.Text + "\n");

                ConsoleMessageBox.Text = ("");
            }
        }


        /// <summary>
        /// Up moves toward older entries and Down toward newer ones, and both wrap at the ends.
        /// With three entries the cursor starts at 3: Up shows entry 2, then 1, then 0, and a
        /// fourth Up makes it -1, which wraps to 2. Down from 3 makes it 4, which wraps to entry 0,
        /// the oldest. Nothing happens while the history is empty.
        /// </summary>
        void ConsoleMessageKeyPressed(object sender, KeyEventArgs e)
        {
            //Cycle through the command history, allow it to wrap around.
            if (e.Key == Key.Up)
            {
                if (commandHistory.Count > 0)
                {
                    commandHistoryCount--;
                    if (commandHistoryCount >= 0)
                    {
                        this.ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                    else
                    {
                        commandHistoryCount = (commandHistory.Count - 1);
                        this.ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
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
                        this.ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                    else
                    {
                        commandHistoryCount = 0;
                        this.ConsoleMessageBox.Text = commandHistory[commandHistoryCount];
                    }
                }
            }
        }


        /// <summary>
        /// Performs the same send, history and echo steps as ConsoleMessageEnterPressed, but for
        /// the Send button. A change to either method should be copied to the other so both keep
        /// the same behaviour.
        /// </summary>
        void SendConsoleMessageClicked(object sender, RoutedEventArgs e)
        {
            myProIO.SendMessage(ConsoleMessageBox.Text);
            //Manage the command history.
            if (ConsoleMessageBox.Text.Length > 0)
            {
                commandHistory.Add(ConsoleMessageBox.Text);
                commandHistoryCount = commandHistory.Count;
            }
            ConsoleLogBox.Text += ("\n>" + ConsoleMessageBox.Text + "\n");

            ConsoleMessageBox.Text = ("");
        }


        /// <summary>
        /// Clears the log and the red highlighting but leaves deviceValueChangeQueue untouched, so
        /// queued edits are still sent on the next save.
        /// </summary>
        void ClearLogClicked(object sender, RoutedEventArgs e)
        {
            this.ConsoleLogBox.Text = ("");
            this.ClearAllRedChanges();
        }


        /// <summary>
        /// Sends a fixed query command straight to the device, bypassing the change queue.
        /// </summary>
        void InfoButtonClicked(object sender, RoutedEventArgs e)
        {
            myProIO.SendMessage("!?#");
        }


        /// <summary>
        /// TextChanged handler for the log; it scrolls to the last line after every change so new
        /// output stays in view.
        /// </summary>
        void KeepConsoleLogScrolledToBottom(object sender, TextChangedEventArgs e)
        {
            ConsoleLogBox.ScrollToLine(ConsoleLogBox.LineCount -1);
        }
        #endregion Console command box and log


        #region Save changes
        /// <summary>
        /// Sends each queued command and echoes it to the log. It then copies the GUI values into
        /// myProIO without waiting for any reply from the device. UpdateDisplayedValues then
        /// refills the boxes from those values and empties the queue, and red highlighting is
        /// cleared. Analog min, max and slider values are not copied here, because their handlers
        /// already write them to myProIO as they are sent.
        /// </summary>
        void SaveChangesClicked(object sender, RoutedEventArgs e)
        {
            //Send all the queued changes to the device, one after another in the order that they were added.
            foreach (KeyValuePair<string, string> pair in deviceValueChangeQueue)
            {
                // Each queue value is already a complete command, so it is sent and logged
                // unchanged.
                myProIO.SendMessage(pair.Value);
                ConsoleLogBox.Text += "\n>" + pair.Value;
            }

            //Copy to be the same as the GUI (we don't need to send the GUI values to the device that the device itself already has).
            //Hardware/Network Tab.
            myProIO.DeviceIPAddress = this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text;
            myProIO.DeviceSubnetMask = this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text;
            myProIO.DevicePort1 = this.ProIOHardwareNetworkTabControl.Port1TextBox.Text;
            myProIO.DevicePort2 = this.ProIOHardwareNetworkTabControl.Port2TextBox.Text;
            myProIO.DevicePort3 = this.ProIOHardwareNetworkTabControl.Port3TextBox.Text;
            //HardwareVersion and SoftwareVersion are read only.
            myProIO.SubDeviceID = this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text;

            //DMX Controls Tab.
            myProIO.DeviceDMXStartChannel = this.DMXControlsTabControl.DMXStartChannelTextBox.Text;
            myProIO.DeviceDMXEndChannel = this.DMXControlsTabControl.DMXEndChannelTextBox.Text;
            myProIO.DeviceDMXEaseInTriggerChannel = this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text;
            myProIO.DeviceDMXAnalogStartChannel = this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text;
            myProIO.DeviceDMXDigitalStartChannel = this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text;
            myProIO.DeviceDMXInTimeout = this.DMXControlsTabControl.DMXInTimeoutTextBox.Text;
            myProIO.DeviceDMXFrameRate = this.DMXControlsTabControl.DMXFrameRateTextBox.Text;
            myProIO.DeviceDMXByteDelay = this.DMXControlsTabControl.DMXByteDelayTextBox.Text;

            //Analog Outputs Tab.
            myProIO.DeviceEaseInTime = this.DeviceOutputTabControl.EaseInTimeTextBox.Text;

            //PC Serial Ports Tab.
            myProIO.SerialPort1BaudRateIndex = this.PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex;
            myProIO.SerialPort2BaudRateIndex = this.PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex;
            myProIO.SerialPort3BaudRateIndex = this.PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex;


            ConsoleLogBox.Text += "\n";
            UpdateDisplayedValues();
            this.ClearAllRedChanges();
        }


        /// <summary>
        /// Delegates to the three tab controls that show red highlighting.
        /// </summary>
        private void ClearAllRedChanges ()
        {
            //Undo all the red text color from the different tab controls
            this.ProIOHardwareNetworkTabControl.ClearAllRedChanges();
            this.DMXControlsTabControl.ClearAllRedChanges();
            this.DeviceOutputTabControl.ClearAllRedChanges();
            //PC tab controls don't have any red changes. 
        }
        #endregion Save changes


        #region Firmware update
        /// <summary>
        /// Replaces the whole log with the given line rather than appending to it, so only the
        /// latest line stays visible.
        /// </summary>
        public void FirmwareUpdateReadLine(string aMessage)
        {
            ConsoleLogBox.Text = aMessage;
        }


        /// <summary>
        /// Lets the user pick a file, starting at the root of the C drive, and passes the dialog to
        /// myProIO to start the update. The Hardware/Network firmware button does not use this
        /// method; it goes through FirmwareUpdateClicked.
        /// </summary>
        public void UpdateFirmware()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.InitialDirectory = ("c:\\");

            Nullable<bool> rslt = dlg.ShowDialog();
            // ShowDialog yields true only when a file was chosen, so a cancelled dialog starts
            // nothing.
            if ((rslt == true) && (rslt.HasValue == true))
            {
                myProIO.InitiateFirmwareUpdate(dlg);
            }
        }
        #endregion Firmware update


        #region Hardware/Network Tab (lost focus events)
        /// <summary>
        /// An unchanged address drops any existing queue entry. An invalid address
        /// restores the device value and drops the queued entry. Any exception is swallowed and
        /// nothing further is done.
        /// </summary>
        private void IPAddressLostFocus()
        {
            try
            {
                if (this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text != myProIO.DeviceIPAddress)
                {
                    // Validity is decided by myProIO.IsIPv4. A valid, changed address is queued as
                    // "!sip" followed by the box text and "#".
                    if (myProIO.IsIPv4(this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text) == true)
                    {
                        //If the queue already contains a change for IPAddress (from a previous lost focus event), just edit the command in the list
                        // rather than adding a new item.
                        if (deviceValueChangeQueue.ContainsKey("IPAddress"))
                        {
                            deviceValueChangeQueue["IPAddress"] = ("!sip" + this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text + "#");
                        }
                        else
                        {
                            deviceValueChangeQueue.Add("IPAddress", ("!sip" + this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text + "#"));
                        }
                    }
                    else
                    {
                        this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text = myProIO.DeviceIPAddress;
                        //Remove this change request from the queue if for some reason it was previously added and
                        //then the user changed it back to an incorrect value.
                        if (deviceValueChangeQueue.ContainsKey("IPAddress"))
                        {
                            deviceValueChangeQueue.Remove("IPAddress");
                        }
                    }
                }
                else
                {
                    // Dictionary.Remove returns false for a missing key instead of throwing, so
                    // this needs no ContainsKey guard.
                    deviceValueChangeQueue.Remove("IPAddress");
                }
            }
            catch
            {
                //Treat as invalid.
            }
        }


        /// <summary>
        /// Applies the same change, validity and restore rules as IPAddressLostFocus to the subnet
        /// mask, queued as "!ssm" + text + "#". It also writes each queued command to the log, and
        /// writes "&gt;cleared" when an earlier entry is dropped. Any exception is swallowed.
        /// </summary>
        private void SubnetMaskLostFocus()
        {
            try
            {
                if (this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text != myProIO.DeviceSubnetMask)
                {
                    if (myProIO.IsIPv4(this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text) == true)
                    {
                        if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                        {
                            deviceValueChangeQueue["SubnetMask"] = ("!ssm" + this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#");
                            this.ConsoleLogBox.Text += ("\n>!ssm" + this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#");
                        }
                        else
                        {
                            deviceValueChangeQueue.Add("SubnetMask", ("!ssm" + this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#"));
                            this.ConsoleLogBox.Text += ("\n>!ssm" + this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#");
                        }
                    }
                    else
                    {
                        this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text = myProIO.DeviceSubnetMask;
                        //Remove this change request from the queue if for some reason it was previously added and
                        //then the user changed it back to an incorrect value.
                        if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                        {
                            deviceValueChangeQueue.Remove("SubnetMask");
                            this.ConsoleLogBox.Text += ("\n>cleared");
                        }
                    }
                }
                else if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
                {
                    deviceValueChangeQueue.Remove("SubnetMask");
                    this.ConsoleLogBox.Text += ("\n>cleared");
                }
            }
            catch
            {
                //Treat as invalid.
            }
        }

        /// <summary>
        /// Clamps a numeric entry to the range 0 to 65534. Text that does not parse is replaced
        /// with the device value, and that includes numbers beyond Int32 range. For example,
        /// "70000" becomes "65534" and "-5" becomes "0". "abc" becomes DevicePort1, which then
        /// matches and removes any "PortOne" entry. In-range text is left as typed, so "080"
        /// against a device value of "80" differs and queues "!spo1080#".
        /// </summary>
        private void Port1LostFocus()
        {
            int aNumber = 0;
            if (Int32.TryParse(this.ProIOHardwareNetworkTabControl.Port1TextBox.Text, out aNumber))
            {
                if (aNumber > 65534)
                {
                    this.ProIOHardwareNetworkTabControl.Port1TextBox.Text = "65534";
                }
                else if (aNumber < 0)
                {
                    this.ProIOHardwareNetworkTabControl.Port1TextBox.Text = "0";
                }
            }
            else
            {
                this.ProIOHardwareNetworkTabControl.Port1TextBox.Text = myProIO.DevicePort1;
            }

            // The comparison runs on the clamped text. A value equal to the device's is not
            // queued, and an entry queued earlier for this port is removed.
            if (this.ProIOHardwareNetworkTabControl.Port1TextBox.Text != myProIO.DevicePort1)
            {
                if (deviceValueChangeQueue.ContainsKey("PortOne"))
                {
                    deviceValueChangeQueue["PortOne"] = ("!spo1" + this.ProIOHardwareNetworkTabControl.Port1TextBox.Text + "#");
                }
                else
                {
                    deviceValueChangeQueue.Add("PortOne", ("!spo1" + this.ProIOHardwareNetworkTabControl.Port1TextBox.Text + "#"));
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortOne");
            }
        }


        /// <summary>
        /// Follows the same clamp, restore and queue rules as Port1LostFocus, for port 2 under the
        /// key "PortTwo" with the command "!spo2" + text + "#".
        /// </summary>
        private void Port2LostFocus()
        {
            int aNumber = 0;
            if (Int32.TryParse(this.ProIOHardwareNetworkTabControl.Port2TextBox.Text, out aNumber))
            {
                if (aNumber > 65534)
                {
                    this.ProIOHardwareNetworkTabControl.Port2TextBox.Text = "65534";
                }
                else if (aNumber < 0)
                {
                    this.ProIOHardwareNetworkTabControl.Port2TextBox.Text = "0";
                }
            }
            else
            {
                this.ProIOHardwareNetworkTabControl.Port2TextBox.Text = myProIO.DevicePort2;
            }

            if (this.ProIOHardwareNetworkTabControl.Port2TextBox.Text != myProIO.DevicePort2)
            {
                if (deviceValueChangeQueue.ContainsKey("PortTwo"))
                {
                    deviceValueChangeQueue["PortTwo"] = ("!spo2" + this.ProIOHardwareNetworkTabControl.Port2TextBox.Text + "#");
                }
                else
                {
                    deviceValueChangeQueue.Add("PortTwo", ("!spo2" + this.ProIOHardwareNetworkTabControl.Port2TextBox.Text + "#"));
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortTwo");
            }
        }


        /// <summary>
        /// Follows the same clamp, restore and queue rules as Port1LostFocus, for port 3 under the
        /// key "PortThree" with the command "!spo3" + text + "#".
        /// </summary>
        private void Port3LostFocus()
        {
            int aNumber = 0;
            if (Int32.TryParse(this.ProIOHardwareNetworkTabControl.Port3TextBox.Text, out aNumber))
            {
                if (aNumber > 65534)
                {
                    this.ProIOHardwareNetworkTabControl.Port3TextBox.Text = "65534";
                }
                else if (aNumber < 0)
                {
                    this.ProIOHardwareNetworkTabControl.Port3TextBox.Text = "0";
                }
            }
            else
            {
                this.ProIOHardwareNetworkTabControl.Port3TextBox.Text = myProIO.DevicePort3;
            }

            if (this.ProIOHardwareNetworkTabControl.Port3TextBox.Text != myProIO.DevicePort3)
            {
                if (deviceValueChangeQueue.ContainsKey("PortThree"))
                {
                    deviceValueChangeQueue["PortThree"] = ("!spo3" + this.ProIOHardwareNetworkTabControl.Port3TextBox.Text + "#");
                }
                else
                {
                    deviceValueChangeQueue.Add("PortThree", ("!spo3" + this.ProIOHardwareNetworkTabControl.Port3TextBox.Text + "#"));
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("PortThree");
            }
        }


        /// <summary>
        /// Clamps the sub-device ID to the range 0 to 127; for example, "200" becomes "127". Text
        /// that does not parse is replaced with the device value. A changed value is queued as
        /// "!ssi" + text + "#", and an unchanged value removes any earlier entry.
        /// </summary>
        private void SubDeviceIDLostFocus()
        {
            int aNumber = 0;
            if (Int32.TryParse(this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text, out aNumber))
            {
                if (aNumber > 127)
                {
                    this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = "127";
                }
                else if (aNumber < 0)
                {
                    this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = "0";
                }
            }
            else
            {
                this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = myProIO.SubDeviceID;
            }

            if (this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text != myProIO.SubDeviceID)
            {
                if (deviceValueChangeQueue.ContainsKey("SubDeviceID"))
                {
                    deviceValueChangeQueue["SubDeviceID"] = ("!ssi" + this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text + "#");
                }
                else
                {
                    deviceValueChangeQueue.Add("SubDeviceID", ("!ssi" + this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text + "#"));
                }
            }
            else
            {
                deviceValueChangeQueue.Remove("SubDeviceID");
            }
        }


        /// <summary>
        /// Queues every selection as "!sdb1:" + rate + "#", so "9600" gives "!sdb1:9600#", and logs
        /// whether the entry was added or replaced. There is no comparison with the device.
        /// UpdateDisplayedValues does not set this combo, and SaveChangesClicked copies no model
        /// property for it.
        /// </summary>
        private void DaisyChainBaudRateChanged(string newBaudRate)
        {
            if (this.deviceValueChangeQueue.ContainsKey("DaisyChainBaudRate"))
            {
                this.deviceValueChangeQueue["DaisyChainBaudRate"] = ("!sdb1:" + newBaudRate + "#");
                this.ConsoleLogBox.Text += ("\n>Changed: !sdb1:" + newBaudRate + "#");
            }
            else
            {
                this.deviceValueChangeQueue.Add("DaisyChainBaudRate", ("!sdb1:" + newBaudRate + "#"));
                this.ConsoleLogBox.Text += ("\n>Added: !sdb1:" + newBaudRate + "#");
            }
        }


        /// <summary>
        /// Runs two modal windows in turn. SelectFirmwareWindow supplies a file dialog, then
        /// FirmwareUpdateWindow runs the update against the device, and its dialog result picks
        /// which message box is shown. Cancelling the first window shows no message. The
        /// constructor disables this button for serial devices.
        /// </summary>
        private void FirmwareUpdateClicked()
        {
            SelectFirmwareWindow selectFirmwareWindow = new SelectFirmwareWindow("ProIO");
            if (selectFirmwareWindow.ShowDialog() == true)
            {
                Microsoft.Win32.OpenFileDialog dlg = selectFirmwareWindow.firmwareUpdateFileDialog;
                FirmwareUpdateWindow firmwareUpdateWindow = new FirmwareUpdateWindow(dlg, (GalnolorDevice) myProIO);
                if (firmwareUpdateWindow.ShowDialog() == true)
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
        /// Asks for confirmation, then sends the reset command at once, bypassing the queue; the
        /// queue and the boxes are not touched here.
        /// </summary>
        private void FactoryDefaultsClicked()
        {
            MessageBoxResult rslt = MessageBox.Show("Restore Device to Factory Defaults?", "Restore Defaults?", MessageBoxButton.OKCancel);
            if (rslt == MessageBoxResult.OK)
            {
                myProIO.SendMessage("!sfactory#");
            }
        }


        /// <summary>
        /// Asks for confirmation, then sends the reboot command at once; queued edits stay in
        /// deviceValueChangeQueue.
        /// </summary>
        private void RebootDeviceClicked()
        {
            MessageBoxResult rslt = MessageBox.Show("Reboot Device?", "Reboot?", MessageBoxButton.OKCancel);
            if (rslt == MessageBoxResult.OK)
            {
                myProIO.SendMessage("!sreboot#");
            }
        }
        #endregion Hardware/Network Tab (lost focus events)


        #region Analog Output Tab (set min/max and slider events)
        /// <summary>
        /// Sends the new minimum as "!san1=" + value + "#" at once, bypassing the queue. It then
        /// stores the value in the model, so a later UpdateDisplayedValues keeps showing it on the
        /// button.
        /// </summary>
        private void SetAnalog1Min(string newValue)
        {
            myProIO.SendMessage("!san1=" + newValue + "#");
            myProIO.AnalogChannel1Min = newValue;
        }

        /// <summary>
        /// The maximum follows the same send-then-store order, using "!sax1=".
        /// </summary>
        private void SetAnalog1Max(string newValue)
        {
            myProIO.SendMessage("!sax1=" + newValue + "#");
            myProIO.AnalogChannel1Max = newValue;
        }

        /// <summary>
        /// The string has to hold a whole number, because Convert.ToInt32 throws FormatException on
        /// text such as "12.5". "37" is sent as "!esl137#" with "%" between the channel and value
        /// ("!esl1%37#"). The model keeps the original string.
        /// </summary>
        private void SetAnalog1Value(string newValue)
        {
            //Slider positions are sent as integers.
            int aNumber = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl1%" + aNumber.ToString() + "#");
            myProIO.AnalogChannel1Value = newValue;
        }

        /// <summary>
        /// Channels 2 to 8 repeat the channel 1 pattern, changing only the digit after "!san",
        /// "!sax" and "!esl" and the model property written.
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
        /// The integer rule and the send-then-store order are the same as for SetAnalog1Value.
        /// </summary>
        private void SetAnalog2Value(string newValue)
        {
            //Slider positions are sent as integers.
            int aNumber = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl2%" + aNumber.ToString() + "#");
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

        /// <summary>
        /// The value is sent as "!esl3%" + integer + "#" before the model is updated.
        /// </summary>
        private void SetAnalog3Value(string newValue)
        {
            //Slider positions are sent as integers.
            int aNumber = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl3%" + aNumber.ToString() + "#");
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

        /// <summary>
        /// The value is sent as "!esl4%" + integer + "#"; a non-integer string throws before
        /// anything is sent.
        /// </summary>
        private void SetAnalog4Value(string newValue)
        {
            //Slider positions are sent as integers.
            int aNumber = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl4%" + aNumber.ToString() + "#");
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
        /// The value is sent as "!esl5%" + integer + "#" and the original string is stored.
        /// </summary>
        private void SetAnalog5Value(string newValue)
        {
            //Slider positions are sent as integers.
            int aNumber = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl5%" + aNumber.ToString() + "#");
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

        /// <summary>
        /// The value is sent as "!esl6%" + integer + "#" and the original string is stored.
        /// </summary>
        private void SetAnalog6Value(string newValue)
        {
            //Slider positions are sent as integers.
            int aNumber = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl6%" + aNumber.ToString() + "#");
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

        /// <summary>
        /// The value is sent as "!esl7%" + integer + "#" and the original string is stored.
        /// </summary>
        private void SetAnalog7Value(string newValue)
        {
            //Slider positions are sent as integers.
            int aNumber = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl7%" + aNumber.ToString() + "#");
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
        /// The value is sent as "!esl8%" + integer + "#" and the original string is stored.
        /// </summary>
        private void SetAnalog8Value(string newValue)
        {
            //Slider positions are sent as integers.
            int aNumber = Convert.ToInt32(newValue);
            myProIO.SendMessage("!esl8%" + aNumber.ToString() + "#");
            myProIO.AnalogChannel8Value = newValue;
        }

        /// <summary>
        /// Clamps the ease-in time to the range 0 to 60000; for example, "90000" becomes "60000".
        /// Text that does not parse is replaced with the device value. The result is always queued
        /// as "!sei" + text + "#" without comparing it to the device value, so even an unchanged
        /// value is resent on save.
        /// </summary>
        private void EaseInTimeLostFocus()
        {
            int aNumber = 0;
            if (Int32.TryParse(this.DeviceOutputTabControl.EaseInTimeTextBox.Text, out aNumber))
            {
                if (aNumber > 60000)
                {
                    this.DeviceOutputTabControl.EaseInTimeTextBox.Text = "60000";
                }
                else if (aNumber < 0)
                {
                    this.DeviceOutputTabControl.EaseInTimeTextBox.Text = "0";
                }
            }
            else
            {
                this.DeviceOutputTabControl.EaseInTimeTextBox.Text = myProIO.DeviceEaseInTime;
            }

            if (this.deviceValueChangeQueue.ContainsKey("DeviceEaseInTime"))
            {
                this.deviceValueChangeQueue["DeviceEaseInTime"] = ("!sei" + this.DeviceOutputTabControl.EaseInTimeTextBox.Text + "#");
            }
            else
            {
                this.deviceValueChangeQueue.Add("DeviceEaseInTime", ("!sei" + this.DeviceOutputTabControl.EaseInTimeTextBox.Text + "#"));
            }
        }
        #endregion Analog Output Tab (set min/max and slider events)


        #region PC Serial Ports Tab
        /// <summary>
        /// Queues "!scc1=" + rate + ",8N1#", so "19200" gives "!scc1=19200,8N1#", and logs whether
        /// the entry was added or changed. On save, the combo's index rather than the rate text is
        /// stored in SerialPort1BaudRateIndex.
        /// </summary>
        private void SerialPort1BaudRateChanged(string newBaudRate)
        {
            if (this.deviceValueChangeQueue.ContainsKey("SerialPort1BaudRate"))
            {
                //Send command for serial port baud rate change to match IS's current setting.
                this.deviceValueChangeQueue["SerialPort1BaudRate"] = ("!scc1=" + newBaudRate + ",8N1#");
                this.ConsoleLogBox.Text += ("\n>Changed: !scc1=" + newBaudRate + ",8N1#");
            }
            else
            {
                this.deviceValueChangeQueue.Add("SerialPort1BaudRate", ("!scc1=" + newBaudRate + ",8N1#"));
                this.ConsoleLogBox.Text += ("\n>Added: !scc1=" + newBaudRate + ",8N1#");
            }
        }


        /// <summary>
        /// Applies the same queueing and logging as SerialPort1BaudRateChanged, for port 2 with
        /// "!scc2=".
        /// </summary>
        private void SerialPort2BaudRateChanged(string newBaudRate)
        {
            if (this.deviceValueChangeQueue.ContainsKey("SerialPort2BaudRate"))
            {
                //Send command for serial port baud rate change to match IS's current setting.
                this.deviceValueChangeQueue["SerialPort2BaudRate"] = ("!scc2=" + newBaudRate + ",8N1#");
                this.ConsoleLogBox.Text += ("\n>Changed: !scc2=" + newBaudRate + ",8N1#");
            }
            else
            {
                this.deviceValueChangeQueue.Add("SerialPort2BaudRate", ("!scc2=" + newBaudRate + ",8N1#"));
                this.ConsoleLogBox.Text += ("\n>Added: !scc2=" + newBaudRate + ",8N1#");
            }
        }

        /// <summary>
        /// Applies the same queueing and logging as SerialPort1BaudRateChanged, for port 3 with
        /// "!scc3=".
        /// </summary>
        private void SerialPort3BaudRateChanged(string newBaudRate)
        {
            if (this.deviceValueChangeQueue.ContainsKey("SerialPort3BaudRate"))
            {
                //Send command for serial port baud rate change to match IS's current setting.
                this.deviceValueChangeQueue["SerialPort3BaudRate"] = ("!scc3=" + newBaudRate + ",8N1#");
                this.ConsoleLogBox.Text += ("\n>Changed: !scc3=" + newBaudRate + ",8N1#");
            }
            else
            {
                this.deviceValueChangeQueue.Add("SerialPort3BaudRate", ("!scc3=" + newBaudRate + ",8N1#"));
                this.ConsoleLogBox.Text += ("\n>Added: !scc3=" + newBaudRate + ",8N1#");
            }
        }
        #endregion PC Serial Ports Tab


        #region DMX Controls Tab
        /// <summary>
        /// Clamps the value to the range 0 to 512; for example, "600" becomes "512" and queues
        /// "!sds512#". Text that does not parse is replaced with the device value. The value is
        /// queued every time focus leaves, even when it equals the device value.
        /// </summary>
        private void DMXStartChannelLostFocus()
        {
            int aNumber = 0;
            if (Int32.TryParse(this.DMXControlsTabControl.DMXStartChannelTextBox.Text, out aNumber))
            {
                if (aNumber > 512)
                {
                    this.DMXControlsTabControl.DMXStartChannelTextBox.Text = "512";
                }
                else if (aNumber < 0)
                {
                    this.DMXControlsTabControl.DMXStartChannelTextBox.Text = "0";
                }
            }
            else
            {
                this.DMXControlsTabControl.DMXStartChannelTextBox.Text = myProIO.DeviceDMXStartChannel;
            }

            if (this.deviceValueChangeQueue.ContainsKey("DMXStartChannel"))
            {
                this.deviceValueChangeQueue["DMXStartChannel"] = ("!sds" + this.DMXControlsTabControl.DMXStartChannelTextBox.Text + "#");
            }
            else
            {
                this.deviceValueChangeQueue.Add("DMXStartChannel", ("!sds" + this.DMXControlsTabControl.DMXStartChannelTextBox.Text + "#"));
            }
        }


        /// <summary>
        /// Applies the same clamp and unconditional queueing as DMXStartChannelLostFocus, with the
        /// command "!sde" + text + "#".
        /// </summary>
        private void DMXEndChannelLostFocus()
        {
            int aNumber = 0;
            if (Int32.TryParse(this.DMXControlsTabControl.DMXEndChannelTextBox.Text, out aNumber))
            {
                if (aNumber > 512)
                {
                    this.DMXControlsTabControl.DMXEndChannelTextBox.Text = "512";
                }
                else if (aNumber < 0)
                {
                    this.DMXControlsTabControl.DMXEndChannelTextBox.Text = "0";
                }
            }
            else
            {
                this.DMXControlsTabControl.DMXEndChannelTextBox.Text = myProIO.DeviceDMXEndChannel;
            }

            if (this.deviceValueChangeQueue.ContainsKey("DMXEndChannel"))
            {
                this.deviceValueChangeQueue["DMXEndChannel"] = ("!sde" + this.DMXControlsTabControl.DMXEndChannelTextBox.Text + "#");
            }
            else
            {
                this.deviceValueChangeQueue.Add("DMXEndChannel", ("!sde" + this.DMXControlsTabControl.DMXEndChannelTextBox.Text + "#"));
            }
        }


        /// <summary>
        /// Mapping counts as enabled when any of the three input channels holds something other
        /// than "OFF". The model flag, the checkbox and the four input boxes are then switched on
        /// or off together. It is called only on load, so later channel edits do not re-evaluate
        /// it.
        /// </summary>
        private void CheckDMXMappingEnabled()
        {
            //If at least one of the input addresses is set then DMX mapping is enabled.
            if ((myProIO.DeviceDMXAnalogStartChannel != "OFF") ||
                (myProIO.DeviceDMXDigitalStartChannel != "OFF") ||
                (myProIO.DeviceDMXEaseInTriggerChannel != "OFF"))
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
        /// Maps the merge-mode text to a combo index from 0 to 6; text that matches none of them
        /// leaves the current selection unchanged. DMXMergeModeChanged sends that same index to the
        /// device, so the combo's item order has to stay aligned with both this mapping and the
        /// device's numbering.
        /// </summary>
        private void DetermineDMXMergeMode()
        {
            if (myProIO.DeviceDMXMergeMode == "DMX-Merge-None")
            {
                this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 0;
            }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-LTP")
            {
                this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 1;
            }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-HTP")
            {
                this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 2;
            }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-Change")
            {
                this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 3;
            }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-Add")
            {
                this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 4;
            }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-Combine")
            {
                this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 5;
            }
            else if (myProIO.DeviceDMXMergeMode == "DMX-Merge-ShowPty")
            {
                this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex = 6;
            }
        }


        /// <summary>
        /// Queues "!sdm" + SelectedIndex + "#", so the HTP entry at index 2 gives "!sdm2#", and
        /// logs whether the entry was added or changed. There is no comparison with the device
        /// value.
        /// </summary>
        private void DMXMergeModeChanged()
        {
            if (this.deviceValueChangeQueue.ContainsKey("DMXMergeMode"))
            {
                this.deviceValueChangeQueue["DMXMergeMode"] = "!sdm" + this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex +"#";
                this.ConsoleLogBox.Text += "\n>Changed: !sdm" + this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex + "#";
            }
            else
            {
                this.deviceValueChangeQueue.Add("DMXMergeMode", "!sdm" + this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex + "#");
                this.ConsoleLogBox.Text += "\n>Added: !sdm" + this.DMXControlsTabControl.MergeModeComboBox.SelectedIndex + "#";
            }
        }


        /// <summary>
        /// Clamps the value to the range 0 to 512 and queues "!ssd" + text + "#" only when it
        /// differs from the device value. An entry queued earlier stays if the text later returns
        /// to the device value. Non-numeric text, including "OFF", is replaced with the device
        /// value.
        /// </summary>
        private void EaseInTriggerChannelLostFocus()
        {
            int aNumber = 0;
            if (Int32.TryParse(this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text, out aNumber))
            {
                if (aNumber > 512)
                {
                    this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = "512";
                }
                else if (aNumber < 0)
                {
                    this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = "0";
                }
            }
            else
            {
                this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text = myProIO.DeviceDMXEaseInTriggerChannel;
            }

            if (this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text != myProIO.DeviceDMXEaseInTriggerChannel)
            {
                if (this.deviceValueChangeQueue.ContainsKey("EaseInTriggerChannel"))
                {
                    this.deviceValueChangeQueue["EaseInTriggerChannel"] = ("!ssd" + this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text + "#");
                }
                else
                {
                    this.deviceValueChangeQueue.Add("EaseInTriggerChannel", ("!ssd" + this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.Text + "#"));
                }
            }
        }


        /// <summary>
        /// Applies the same clamp, comparison and kept-entry rules as
        /// EaseInTriggerChannelLostFocus, with the command "!sda" + text + "#".
        /// </summary>
        private void AnalogStartChannelLostFocus()
        {
            int aNumber = 0;
            if (Int32.TryParse(this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text, out aNumber))
            {
                if (aNumber > 512)
                {
                    this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = "512";
                }
                else if (aNumber < 0)
                {
                    this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = "0";
                }
            }
            else
            {
                this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text = myProIO.DeviceDMXAnalogStartChannel;
            }

            if (this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text != myProIO.DeviceDMXAnalogStartChannel)
            {
                if (this.deviceValueChangeQueue.ContainsKey("DMXAnalogStartChannel"))
                {
                    this.deviceValueChangeQueue["DMXAnalogStartChannel"] = ("!sda" + this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text + "#");
                }
                else
                {
                    this.deviceValueChangeQueue.Add("DMXAnalogStartChannel", ("!sda" + this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.Text + "#"));
                }
            }
        }


        /// <summary>
        /// Applies the same clamp, comparison and kept-entry rules as
        /// EaseInTriggerChannelLostFocus, with the command "!sdd" + text + "#".
        /// </summary>
        private void DigitalStartChannelLostFocus()
        {
            int aNumber = 0;
            if (Int32.TryParse(this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text, out aNumber))
            {
                if (aNumber > 512)
                {
                    this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = "512";
                }
                else if (aNumber < 0)
                {
                    this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = "0";
                }
            }
            else
            {
                this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text = myProIO.DeviceDMXDigitalStartChannel;
            }

            if (this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text != myProIO.DeviceDMXDigitalStartChannel)
            {
                if (this.deviceValueChangeQueue.ContainsKey("DMXDigitalStartChannel"))
                {
                    this.deviceValueChangeQueue["DMXDigitalStartChannel"] = ("!sdd" + this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text + "#");
                }
                else
                {
                    this.deviceValueChangeQueue.Add("DMXDigitalStartChannel", ("!sdd" + this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.Text + "#"));
                }
            }
        }


        /// <summary>
        /// Clamps the timeout to the range 0 to 250 and queues "!sdt" + text + "#" only when it
        /// differs from the device value; for example, "300" becomes "250".
        /// </summary>
        private void DMXMappingTimeoutLostFocus()
        {
            int aNumber = 0;
            if (Int32.TryParse(this.DMXControlsTabControl.DMXInTimeoutTextBox.Text, out aNumber))
            {
                if (aNumber > 250)
                {
                    this.DMXControlsTabControl.DMXInTimeoutTextBox.Text = "250";
                }
                else if (aNumber < 0)
                {
                    this.DMXControlsTabControl.DMXInTimeoutTextBox.Text = "0";
                }
            }
            else
            {
                this.DMXControlsTabControl.DMXInTimeoutTextBox.Text = myProIO.DeviceDMXInTimeout;
            }

            if (this.DMXControlsTabControl.DMXInTimeoutTextBox.Text != myProIO.DeviceDMXInTimeout)
            {
                if (this.deviceValueChangeQueue.ContainsKey("DMXMappingTimeout"))
                {
                    this.deviceValueChangeQueue["DMXMappingTimeout"] = ("!sdt" + this.DMXControlsTabControl.DMXInTimeoutTextBox.Text + "#");
                }
                else
                {
                    this.deviceValueChangeQueue.Add("DMXMappingTimeout", ("!sdt" + this.DMXControlsTabControl.DMXInTimeoutTextBox.Text + "#"));
                }
            }
        }


        /// <summary>
        /// Clamps the frame rate to the range 10 to 44, so "5" becomes "10" and "50" becomes "44".
        /// It queues "!sdf" + text + "#" only when the value differs from the device value.
        /// </summary>
        private void DMXFrameRateLostFocus()
        {
            int aNumber = 0;
            if (Int32.TryParse(this.DMXControlsTabControl.DMXFrameRateTextBox.Text, out aNumber))
            {
                if (aNumber > 44)
                {
                    this.DMXControlsTabControl.DMXFrameRateTextBox.Text = "44";
                }
                else if (aNumber < 10)
                {
                    this.DMXControlsTabControl.DMXFrameRateTextBox.Text = "10";
                }
            }
            else
            {
                this.DMXControlsTabControl.DMXFrameRateTextBox.Text = myProIO.DeviceDMXFrameRate;
            }

            if (this.DMXControlsTabControl.DMXFrameRateTextBox.Text != myProIO.DeviceDMXFrameRate)
            {
                if (this.deviceValueChangeQueue.ContainsKey("DMXFrameRate"))
                {
                    this.deviceValueChangeQueue["DMXFrameRate"] = ("!sdf" + this.DMXControlsTabControl.DMXFrameRateTextBox.Text + "#");
                }
                else
                {
                    this.deviceValueChangeQueue.Add("DMXFrameRate", ("!sdf" + this.DMXControlsTabControl.DMXFrameRateTextBox.Text + "#"));
                }
            }
        }


        /// <summary>
        /// Clamps the byte delay to the range 0 to 250 and queues "!sbd" + text + "#" only when it
        /// differs from the device value.
        /// </summary>
        private void DMXByteDelayLostFocus()
        {
            int aNumber = 0;
            if (Int32.TryParse(this.DMXControlsTabControl.DMXByteDelayTextBox.Text, out aNumber))
            {
                if (aNumber > 250)
                {
                    this.DMXControlsTabControl.DMXByteDelayTextBox.Text = "250";
                }
                else if (aNumber < 0)
                {
                    this.DMXControlsTabControl.DMXByteDelayTextBox.Text = "0";
                }
            }
            else
            {
                this.DMXControlsTabControl.DMXByteDelayTextBox.Text = myProIO.DeviceDMXByteDelay;
            }

            if (this.DMXControlsTabControl.DMXByteDelayTextBox.Text != myProIO.DeviceDMXByteDelay)
            {
                if (this.deviceValueChangeQueue.ContainsKey("DMXByteDelay"))
                {
                    this.deviceValueChangeQueue["DMXByteDelay"] = ("!sbd" + this.DMXControlsTabControl.DMXByteDelayTextBox.Text + "#");
                }
                else
                {
                    this.deviceValueChangeQueue.Add("DMXByteDelay", ("!sbd" + this.DMXControlsTabControl.DMXByteDelayTextBox.Text + "#"));
                }
            }
        }


        /// <summary>
        /// Sends "!sdr1#" at once rather than queueing it, and enables the four mapping input
        /// boxes.
        /// </summary>
        private void EnableDMXMappingCBChecked()
        {
            this.myProIO.DeviceDMXMappingEnabled = true;
            myProIO.SendMessage("!sdr1#");
            this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = true;
            this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = true;
            this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = true;
            this.DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = true;
        }


        /// <summary>
        /// Sends "!sdr0#" at once and disables the four mapping input boxes.
        /// </summary>
        private void EnableDMXMappingCBUnchecked()
        {
            this.myProIO.DeviceDMXMappingEnabled = false;
            myProIO.SendMessage("!sdr0#");
            this.DMXControlsTabControl.DMXEaseInTriggerChannelTextBox.IsEnabled = false;
            this.DMXControlsTabControl.DMXAnalogStartChannelTextBox.IsEnabled = false;
            this.DMXControlsTabControl.DMXDigitalStartChannelTextBox.IsEnabled = false;
            this.DMXControlsTabControl.DMXInTimeoutTextBox.IsEnabled = false;

            //Clear all the red displayed changes.
            this.ClearAllRedChanges();
            //Do not clear the queued changes; they are sent the next time the user hits Save Changes.
        }
        #endregion DMX Controls Tab


        #region PC Variables Tab
        /// <summary>
        /// When checked it starts the device's variable polling. When unchecked it stops the status
        /// timer and clears the scan flag directly on myProIO. DeviceWindowClosing also calls it
        /// after forcing the box off.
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
        /// Element i of the array goes to the TextBlock named "Variable{i+1}TextBlock", looked up
        /// through the grid's name scope. Names that do not exist give null and are skipped, so an
        /// array longer than the set of labels is harmless. For example, ["12","0"] sets
        /// Variable1TextBlock to "12" and Variable2TextBlock to "0".
        /// </summary>
        public void ProcessReceivedVariableArray(String[] aVariableArray)
        {
            int count = 1;
            TextBlock temp;

            foreach (string str in aVariableArray)
            {
                // A missing name gives null, which the check below skips; a name that belongs to
                // an element other than a TextBlock makes this cast throw.
                temp = ((TextBlock)this.PCVariablesTabControl.VariableGrid.FindName("Variable" + count + "TextBlock"));
                if (temp != null)
                {
                    temp.Text = str;
                }
                count++;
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
                // Title labels use a lowercase "variable" prefix, unlike the value TextBlocks. The
                // cast expects every label from variable1Title to variable100Title to exist.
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
                // Only the first two comma-separated parts are used, so "7,Door,Open" labels
                // variable 7 as "Door". The number part is used untrimmed, so " 7" finds no label.
                string[] splitMessage = aVariableTitleMessage.Split(',');
                // "as" yields null instead of throwing when the name is missing or belongs to
                // something other than a TextBlock, and the check below covers both cases.
                TextBlock titleTextBlock = PCVariablesTabControl.VariableGrid.FindName("variable" + splitMessage[0] + "Title") as TextBlock;
                if (titleTextBlock != null)
                {
                    titleTextBlock.Text = splitMessage[1].Trim() + " (" + splitMessage[0] + "):";
                }
            }
        }
        #endregion PC Variables Tab
    }
}
