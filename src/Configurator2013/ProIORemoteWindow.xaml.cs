/*
 * A WPF window that drives one remote I/O device through a GalnolorProIORemote object, showing its
 * network, port and serial settings, a text console, sixteen input status boxes and 100 variable
 * labels. Settings edits are not sent at once: each lost-focus or selection handler checks the box
 * and stores a ready command string in deviceValueChangeQueue under a fixed key, so a later edit
 * of the same setting replaces the earlier one. SaveChangesClicked sends the queued strings,
 * copies the boxes into the device object, then UpdateDisplayedValues reloads the boxes and
 * empties the queue. Device events flow the other way, filling the console, the input checkboxes
 * and the variables tab. The constructor subscribes every device and tab-control notification, and
 * DeviceWindowClosing removes each one and stops variable scanning, so the two lists must be
 * changed together.
 */
#region Import Declarations

using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Threading;
using System.Management;
using Microsoft.Win32;
using System.IO.Ports;

using IxmeRio;
#endregion

namespace Configurator2013
{		
	/// <summary>
    /// Interaction logic for ProIORemoteWindow.xaml 
    /// </summary>
    public partial class ProIORemoteWindow : Window        
	{
		#region Private Variables
        /// <summary>
        /// The device this window edits and listens to. Only the parameterized constructor sets it,
        /// and nearly every handler reads its properties or calls its methods.
        /// </summary>
        private GalnolorProIORemote myProIO;
        /// <summary>
        /// Non-empty console commands in the order they were sent. Duplicates are kept, so sending
        /// the same command twice stores it twice, and nothing removes entries while the window is
        /// open.
        /// </summary>
        private List<string> commandHistory = new List<string>();
        /// <summary>
        /// Cursor into commandHistory for Up/Down recall. After each send it is set to Count, one
        /// past the last entry, so the first Up press lands on the newest command and the first
        /// Down press wraps to the oldest.
        /// </summary>
        private int commandHistoryCount;
        /// <summary>
        /// Pending setting changes keyed by setting name ("IPAddress", "PortOne",
        /// "SerialPort1BaudRate" and so on), each value being the complete command string to send.
        /// Because the key is per setting, there is at most one entry per setting and the last edit
        /// wins. SaveChangesClicked sends the entries, and UpdateDisplayedValues empties the queue.
        /// </summary>
        private Dictionary<string,string> deviceValueChangeQueue = new Dictionary<string,string>();
        /// <summary>
        /// Maps the input numbers "1" to "16", as strings, to their status checkboxes.
        /// PopulateIODictionaries fills it once, and the two input-monitor handlers look boxes up
        /// by these keys.
        /// </summary>
        private Dictionary<string, CheckBox> deviceInputBoxesDictionary = new Dictionary<string, CheckBox>();
		#endregion

		#region Public Constructors
		
        /// <summary>
        /// Builds only the XAML content. myProIO stays null and no device or tab-control
        /// notifications are subscribed.
        /// </summary>
        public ProIORemoteWindow()
		{	
			InitializeComponent();						
		}
		
		/// <summary>
		/// Binds the window to one device: it sets the title, fills the input-box map, then
		/// attaches the device's notifications and the tab controls' notifications.
		/// DeviceWindowClosing removes each subscription added here.
		/// </summary>
		public ProIORemoteWindow(GalnolorProIORemote aProIO)
		{		
			InitializeComponent();
            this.myProIO = aProIO;

            // A serial link titles the window with the port name and disables the firmware update
            // button. A network link titles it with the device IP address and calls
            // SendInputMonitorCommands on the device.
            if (myProIO.IsSerial == true)
            {
                this.Title = myProIO.DeviceSerialPort.PortName;
                this.ProIOHardwareNetworkTabControl.FirmwareUpdateButton.IsEnabled = false;
            }
            else
            {
                this.Title = myProIO.DeviceIPAddress;
                myProIO.SendInputMonitorCommands();
            }            

            // Runs before the input-monitor handlers are attached, so InitializeInputs and
            // InputMonitorMessageReceived find all sixteen keys once they can be called.
            PopulateIODictionaries();

			// Device-to-window path: console text, refreshed settings, variable values, variable
			// titles and input states each reach this window through one of these handlers.
			myProIO.NewMessageReceived								+= new GalnolorDevice.NewMessageReceivedHandler (DisplayReceivedMessage);
			myProIO.DeviceValueChanged 								+= new GalnolorDevice.DeviceValueChangedHandler (UpdateDisplayedValues);
			myProIO.NewVariableInfoArray							+= new GalnolorDevice.NewVariableInfoArrayHandler (ProcessReceivedVariableArray);
			myProIO.NewVariableTitle								+= new GalnolorDevice.NewVariableTitleHandler (ProcessReceivedVariableTitle);
			myProIO.NewInputMonitorInitializeMessageReceived		+= new GalnolorProIORemote.NewInputMonitorInitializeMessageReceivedHandler (InitializeInputs);
			myProIO.NewInputMonitorMessageReceived					+= new GalnolorProIORemote.NewInputMonitorMessageReceivedHandler (InputMonitorMessageReceived);			
			
			// Window-to-queue path. Each lost-focus or change notification from the hardware tab
			// checks one box and updates deviceValueChangeQueue. The firmware, factory-defaults
			// and reboot buttons act immediately instead of queuing.
			this.ProIOHardwareNetworkTabControl.IPAddressLostFocusNotify 		+= new ProIOHardwareNetworkTabControl.IPAddressLostFocusNotifyHandler (IPAddressLostFocus);
			this.ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotify 		+= new ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotifyHandler (SubnetMaskLostFocus);
			this.ProIOHardwareNetworkTabControl.Port1LostFocusNotify 			+= new ProIOHardwareNetworkTabControl.Port1LostFocusNotifyHandler (Port1LostFocus);
			this.ProIOHardwareNetworkTabControl.Port2LostFocusNotify 			+= new ProIOHardwareNetworkTabControl.Port2LostFocusNotifyHandler (Port2LostFocus);
			this.ProIOHardwareNetworkTabControl.Port3LostFocusNotify 			+= new ProIOHardwareNetworkTabControl.Port3LostFocusNotifyHandler (Port3LostFocus);
			this.ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotify 	+= new ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotifyHandler (DaisyChainBaudRateChanged);
			this.ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotify 		+= new ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotifyHandler 	(FirmwareUpdateClicked);			
			this.ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotify		+= new ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotifyHandler (SubDeviceIDLostFocus);
			this.ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotify 	+= new ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotifyHandler (FactoryDefaultsClicked);
			this.ProIOHardwareNetworkTabControl.RebootDeviceClickedNotify 		+= new ProIOHardwareNetworkTabControl.RebootDeviceClickedNotifyHandler (RebootDeviceClicked);
					
			// Baud rate choices for the three serial ports are queued the same way as the network
			// settings and sent only on Save.
			this.PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify			+= new PCSerialPortsTabControl.SerialPort1BaudRateChangedNotifyHandler (SerialPort1BaudRateChanged);
			this.PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify			+= new PCSerialPortsTabControl.SerialPort2BaudRateChangedNotifyHandler (SerialPort2BaudRateChanged);
			this.PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify			+= new PCSerialPortsTabControl.SerialPort3BaudRateChangedNotifyHandler (SerialPort3BaudRateChanged);					
		
			this.PCVariablesTabControl.MonitorVariablesCheckedNotify 				+= new PCVariablesTabControl.MonitorVariablesCheckedNotifyHandler (MonitorVariablesChanged);
			this.PCVariablesTabControl.LoadVariableTitlesCheckedNotify			+= new PCVariablesTabControl.LoadVariableTitlesCheckedNotifyHandler (VariableTitlesChecked);
			
			// Lets the device close this window through its CloseAllWindows event.
			myProIO.CloseAllWindows 							+= new GalnolorDevice.CloseAllWindowsHandler (CloseThisWindow);
		}

        #endregion

		#region Public Event Handlers

        /// <summary>
        /// On load the boxes are filled from the device object, which also empties the change
        /// queue. The red change markers are then cleared and the console is reset to a single
        /// space.
        /// </summary>
        private void DeviceWindowLoaded(object sender, RoutedEventArgs e)
        {

        	UpdateDisplayedValues();
        	ClearAllRedChanges();
			
			ConsoleLogBox.Text = " ";
        }

        /// <summary>
        /// Unhooks this window from the device and from the tab controls. Removing with a freshly
        /// created delegate works because C# delegates with the same target and method compare
        /// equal. DeviceWindowOpen is set to false before anything else.
        /// </summary>
        private void DeviceWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            myProIO.DeviceWindowOpen = false;
            myProIO.NewMessageReceived 								-= new GalnolorDevice.NewMessageReceivedHandler (DisplayReceivedMessage);
            myProIO.NewVariableInfoArray							-= new GalnolorDevice.NewVariableInfoArrayHandler (ProcessReceivedVariableArray);
            myProIO.NewVariableTitle								-= new GalnolorDevice.NewVariableTitleHandler (ProcessReceivedVariableTitle);
            myProIO.DeviceValueChanged 								-= new GalnolorDevice.DeviceValueChangedHandler (UpdateDisplayedValues);
            myProIO.CloseAllWindows 								-= new GalnolorDevice.CloseAllWindowsHandler (CloseThisWindow);
            myProIO.NewInputMonitorInitializeMessageReceived		-= new GalnolorProIORemote.NewInputMonitorInitializeMessageReceivedHandler (InitializeInputs);
			myProIO.NewInputMonitorMessageReceived					-= new GalnolorProIORemote.NewInputMonitorMessageReceivedHandler (InputMonitorMessageReceived);
			
			this.ProIOHardwareNetworkTabControl.IPAddressLostFocusNotify 			-= new ProIOHardwareNetworkTabControl.IPAddressLostFocusNotifyHandler (IPAddressLostFocus);
			this.ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotify 			-= new ProIOHardwareNetworkTabControl.SubnetMaskLostFocusNotifyHandler (SubnetMaskLostFocus);
			this.ProIOHardwareNetworkTabControl.Port1LostFocusNotify 				-= new ProIOHardwareNetworkTabControl.Port1LostFocusNotifyHandler (Port1LostFocus);
			this.ProIOHardwareNetworkTabControl.Port2LostFocusNotify 				-= new ProIOHardwareNetworkTabControl.Port2LostFocusNotifyHandler (Port2LostFocus);
			this.ProIOHardwareNetworkTabControl.Port3LostFocusNotify 				-= new ProIOHardwareNetworkTabControl.Port3LostFocusNotifyHandler (Port3LostFocus);
			this.ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotify 	-= new ProIOHardwareNetworkTabControl.DaisyChainBaudRateChangedNotifyHandler (DaisyChainBaudRateChanged);
			this.ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotify 		-= new ProIOHardwareNetworkTabControl.FirmwareUpdateClickedNotifyHandler (FirmwareUpdateClicked);			
			this.ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotify		-= new ProIOHardwareNetworkTabControl.SubDeviceIDLostFocusNotifyHandler (SubDeviceIDLostFocus);
			this.ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotify 		-= new ProIOHardwareNetworkTabControl.FactoryDefaultsClickedNotifyHandler (FactoryDefaultsClicked);
			this.ProIOHardwareNetworkTabControl.RebootDeviceClickedNotify 			-= new ProIOHardwareNetworkTabControl.RebootDeviceClickedNotifyHandler (RebootDeviceClicked);
					
			this.PCSerialPortsTabControl.SerialPort1BaudRateChangedNotify			-= new PCSerialPortsTabControl.SerialPort1BaudRateChangedNotifyHandler (SerialPort1BaudRateChanged);
			this.PCSerialPortsTabControl.SerialPort2BaudRateChangedNotify			-= new PCSerialPortsTabControl.SerialPort2BaudRateChangedNotifyHandler (SerialPort2BaudRateChanged);
			this.PCSerialPortsTabControl.SerialPort3BaudRateChangedNotify			-= new PCSerialPortsTabControl.SerialPort3BaudRateChangedNotifyHandler (SerialPort3BaudRateChanged);
			
			// MonitorVariablesChanged reads the checkbox, so the box must already be false for the
			// call to take its stop branch, which stops the device's variable timer and clears its
			// scan flag.
			this.PCVariablesTabControl.MonitorVariablesCheckBox.IsChecked = false; // make sure it is not checked before closing.
			MonitorVariablesChanged(); // send this so things get unchecked and cleaned up.
			this.PCVariablesTabControl.MonitorVariablesCheckedNotify 	-= new PCVariablesTabControl.MonitorVariablesCheckedNotifyHandler (MonitorVariablesChanged);
			this.PCVariablesTabControl.LoadVariableTitlesCheckedNotify	-= new PCVariablesTabControl.LoadVariableTitlesCheckedNotifyHandler (VariableTitlesChecked);
        }


        //
        // Close this window notification receiver.
        //

        public void CloseThisWindow()
        {
            // Window.Close raises the Closing event before the window goes away, and
            // DeviceWindowClosing has that event's signature.
            this.Close();
        }


        //
        // This sub will be used to repopulate the display boxes on the window with the most up to date device information.
        //

        public void UpdateDisplayedValues()
        {       	
			// Copies each displayed setting from the device object into its box, overwriting
			// anything typed but not yet saved. The baud rates are carried as combo-box indexes,
			// not rates, so the device object's index values must follow the order of the combo
			// items.
			this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text = myProIO.DeviceIPAddress; 
			this.ProIOHardwareNetworkTabControl.Port1TextBox.Text = myProIO.DevicePort1; 
			this.ProIOHardwareNetworkTabControl.Port2TextBox.Text = myProIO.DevicePort2; 
			this.ProIOHardwareNetworkTabControl.Port3TextBox.Text = myProIO.DevicePort3; 
			this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text = myProIO.DeviceSubnetMask; 
			this.ProIOHardwareNetworkTabControl.HardwareVersionTextBlock.Text = myProIO.DeviceHardwareVersion; 
			this.ProIOHardwareNetworkTabControl.SoftwareVersionTextBlock.Text = myProIO.DeviceSoftwareVersion; 
			this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = myProIO.SubDeviceID; 
			this.PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex = myProIO.SerialPort1BaudRateIndex; 
			this.PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex = myProIO.SerialPort2BaudRateIndex; 
			this.PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex = myProIO.SerialPort3BaudRateIndex; 
			// Emptying the queue here keeps it matched to the boxes: once the boxes show the
			// device values, no queued command differs from them. As a result, any
			// DeviceValueChanged event also discards edits that were queued but not saved.
			deviceValueChangeQueue.Clear();
        }


        //
        // This sub takes a message and adds it to the console log text box on the screen.  When new messages are added 
        // the scroll bar is forced to the bottom. 
        //

        public void DisplayReceivedMessage(string aMessage)
        {            
			// Appends the text exactly as received, with no newline added. Line breaks come only
			// from the device text or from the echo lines written by the send handlers.
			ConsoleLogBox.Text = ConsoleLogBox.Text + aMessage;
        }
        

        /// <summary>
        /// Enter sends the typed line as is, including an empty line, but only non-empty lines go
        /// into history. The sent line is echoed to the log after a newline and '&gt;', and then
        /// the input box is cleared.
        /// </summary>
        private void ConsoleMessageEnterPressed(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                myProIO.SendMessage(ConsoleMessageBox.Text);
                if (ConsoleMessageBox.Text.Length > 0)
                {
                	commandHistory.Add(ConsoleMessageBox.Text);
					commandHistoryCount = commandHistory.Count;
                }
                    
                // The echo is written even for an empty line, leaving a bare '>' line in the log.
                ConsoleLogBox.Text = ConsoleLogBox.Text + "\n>" + ConsoleMessageBox.Text + "\n";
                ConsoleMessageBox.Text = "";                
            }
        }
        
        private void ConsoleMessageKeyPressed(object sender, System.Windows.Input.KeyEventArgs e)
        { 
        	// Up walks back through history and wraps around. With history [a, b, c] and the
        	// cursor at 3 after a send, successive Up presses show c (2), b (1) and a (0). The
        	// next press shows c again, because -1 wraps to Count - 1.
        	if (e.Key == System.Windows.Input.Key.Up)
        	{
        		if (commandHistory.Count > 0)
        		{
        			commandHistoryCount--;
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
        	else if(e.Key == System.Windows.Input.Key.Down)
        	{
        		if (commandHistory.Count > 0)
        		{
        			commandHistoryCount++;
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

        /// <summary>
        /// Performs the same send, history and echo steps as pressing Enter in the message box.
        /// </summary>
        private void SendConsoleMessageClicked(object sender, RoutedEventArgs e)
        {
            myProIO.SendMessage(ConsoleMessageBox.Text);
			if (ConsoleMessageBox.Text.Length > 0)
            {
                commandHistory.Add(ConsoleMessageBox.Text);
				commandHistoryCount = commandHistory.Count;
            }

            ConsoleLogBox.Text = ConsoleLogBox.Text + "\n>" + ConsoleMessageBox.Text + "\n";
            ConsoleMessageBox.Text = "";
        }

        /// <summary>
        /// Clears the console and the red change markers. Queued changes stay queued and are still
        /// sent by Save.
        /// </summary>
        private void ClearLogClicked(object sender, RoutedEventArgs e)
        {
            ConsoleLogBox.Text = "";
            ClearAllRedChanges();
        }

        /// <summary>
        /// Sends the fixed command "!?#". Any reply arrives through NewMessageReceived like other
        /// device text.
        /// </summary>
        private void InfoButtonClicked(object sender, RoutedEventArgs e)
        {
            myProIO.SendMessage("!?#");
        }

        /// <summary>
        /// Runs on each text change of the log and scrolls to its last line, which keeps newly
        /// appended messages in view.
        /// </summary>
        private void KeepConsoleLogScrolledToBottom(object sender, TextChangedEventArgs e)
        {
            ConsoleLogBox.ScrollToLine(ConsoleLogBox.LineCount - 1);
        }


        //
        // This sub is called when the user clicks the Save Changes button.  It takes all of the newly entered values and
        // sends out the needed commands with any new parameters that the user has selected.      
        //

        private void SaveChangesClicked(object sender, RoutedEventArgs e)
        {
            // Sends each queued command and echoes it to the log. Dictionary enumeration order is
            // not specified, so the relative order of the commands sent here is not fixed by this
            // code.
            foreach (KeyValuePair<string,string> kvp in deviceValueChangeQueue)
            {
                myProIO.SendMessage(kvp.Value);
                ConsoleLogBox.Text += "\n>" + kvp.Value;
            }

            // The device object is updated from the boxes right after sending, without waiting for
            // any reply. Boxes that were never edited already hold the device values, so copying
            // them changes nothing.
            myProIO.DeviceIPAddress = this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text;
			myProIO.DeviceSubnetMask = this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text;
			myProIO.DevicePort1		=	this.ProIOHardwareNetworkTabControl.Port1TextBox.Text;
			myProIO.DevicePort2		=	this.ProIOHardwareNetworkTabControl.Port2TextBox.Text;
			myProIO.DevicePort3		=	this.ProIOHardwareNetworkTabControl.Port3TextBox.Text;
			myProIO.SubDeviceID		=	this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text;									
			myProIO.SerialPort1BaudRateIndex = this.PCSerialPortsTabControl.SerialPort1BaudRateComboBox.SelectedIndex;
			myProIO.SerialPort2BaudRateIndex = this.PCSerialPortsTabControl.SerialPort2BaudRateComboBox.SelectedIndex;
			myProIO.SerialPort3BaudRateIndex = this.PCSerialPortsTabControl.SerialPort3BaudRateComboBox.SelectedIndex;			
						
            // Ends the block of echoed commands with a newline, so later device text starts on its
            // own line.
            ConsoleLogBox.Text += "\n";

            // UpdateDisplayedValues then reloads the boxes from the just-updated object and
            // empties the queue, so each queued command is sent once.
            UpdateDisplayedValues();
            ClearAllRedChanges();
        }
        
        


		//
		// This sub is called when the user clicks the file send button on the window.  This is used to send a file to the device.
		//
		
        private void SendFileButtonClicked(object sender, RoutedEventArgs e)
        {
        	//THIS INITIAL SECTION DISABLES THE VARIABLE CHECKER IF IT IS OPEN!
        	StopVariablesMonitor();

            // The selection dialog must return true before the transfer window opens. Cancelling
            // it sends nothing and shows no message.
            SelectSendFileWindow sendFileWindow = new SelectSendFileWindow(); // send file selection box
            bool? result1 = sendFileWindow.ShowDialog(); // show the send file selection box

            if(result1 == true) // from results of that box
            {
                OpenFileDialog fileSendDialog = sendFileWindow.fileSendFileDialog;

                // The chosen file dialog and the device go to FileSendWindow, which performs the
                // transfer. A true dialog result counts as success, and false or null counts as
                // failure.
                FileSendWindow myFileSendWindow = new FileSendWindow(fileSendDialog, myProIO);

                bool? result = myFileSendWindow.ShowDialog(); // show the file send window

                if (result == true)
                {                    
                    MessageBox.Show("File sent successfully!");                    
                }
                else
                {
                    MessageBox.Show("File send failed.");
                }
            }
        }
        
        /// <summary>
        /// Delegates to the hardware tab, which holds the red change markers.
        /// </summary>
        private void ClearAllRedChanges()
        {
        	this.ProIOHardwareNetworkTabControl.ClearAllRedChanges();
        }
        #endregion
        
		#region Private Methods

        /// <summary>
        /// Replaces the console text with the given line instead of appending it.
        /// </summary>
        public void FirmwareUpdateReadLine(string aMessage)
        {
            ConsoleLogBox.Text = aMessage;
        }

        public void UpdateFirmware()
        {
			// Create OpenFileDialog 
			Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
			
			// The picker starts at the drive root. No filter is set, so any file can be chosen.
			openFileDialog.InitialDirectory = @"c:\";
			
			// Display OpenFileDialog by calling ShowDialog method 
			Nullable<bool> result = openFileDialog.ShowDialog();
			
			// Start the firmware update with the selected file 
			if (result == true)
			{
				// Passes the dialog object itself to the device, and only when the user confirmed
				// a file.
				myProIO.InitiateFirmwareUpdate(openFileDialog);
			}
        }
           
        
        /************************************************************
         ************************************************************
         * HARDWARE & NETWORK TAB Event Handlers - Lost Focus       *
         ************************************************************
         ***********************************************************/
        
        private void IPAddressLostFocus()
        {
			// Any exception inside the checks is caught and discarded, so this lost-focus handler
			// never passes an error on to its caller.
			try
			{
				// While the box holds the device value, any queued change is withdrawn. An address
				// rejected by IsIPv4 reverts the box and withdraws any queued change.
				if (this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text != myProIO.DeviceIPAddress)
				{
					// A valid address that differs from the device is queued as "!sip" + box text
					// + "#", replacing any earlier IPAddress entry.
					if (myProIO.IsIPv4(this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text) == true)
					{
						if (deviceValueChangeQueue.ContainsKey("IPAddress"))
						{
							deviceValueChangeQueue["IPAddress"] = "!sip" + this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text + "#";
						}
						else
						{
							deviceValueChangeQueue.Add("IPAddress", "!sip" + this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text + "#");
						}
					}
					else
					{
						this.ProIOHardwareNetworkTabControl.IPAddressTextBox.Text = myProIO.DeviceIPAddress;
						if (deviceValueChangeQueue.ContainsKey("IPAddress"))
						{
							deviceValueChangeQueue.Remove("IPAddress");
						}
					}
				}
				else
				{
					// Dictionary.Remove returns false for a missing key instead of throwing, so no
					// ContainsKey check is needed in this branch.
					deviceValueChangeQueue.Remove("IPAddress");
				}
			}
			catch {}
        }
        
        /// <summary>
        /// Follows the same rules as IPAddressLostFocus, using the key "SubnetMask" and the prefix
        /// "!ssm". It also echoes each queue change to the console log, writing "cleared" when an
        /// entry is withdrawn.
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
							deviceValueChangeQueue["SubnetMask"] = "!ssm" + this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#";
							ConsoleLogBox.Text = ConsoleLogBox.Text + "\n>" + "!ssm" + this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#";
						}
						else
						{
							deviceValueChangeQueue.Add("SubnetMask", "!ssm" + this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#");
							ConsoleLogBox.Text = ConsoleLogBox.Text + "\n>" + "!ssm" + this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text + "#";
						}
					}
					else
					{
						this.ProIOHardwareNetworkTabControl.SubnetMaskTextBox.Text = myProIO.DeviceSubnetMask;
						if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
						{
							deviceValueChangeQueue.Remove("SubnetMask");
							ConsoleLogBox.Text = ConsoleLogBox.Text + "\n>cleared";
						}
					}
				}
				else if (deviceValueChangeQueue.ContainsKey("SubnetMask"))
				{
					deviceValueChangeQueue.Remove("SubnetMask");
					ConsoleLogBox.Text = ConsoleLogBox.Text + "\n>cleared";
				}
			}
			catch {}        	
        }
        
        /// <summary>
        /// Clamps a whole number into 0..65534 and reverts unparseable text to the device value. It
        /// then queues "!spo1" + text + "#" if the text differs from the device value, or withdraws
        /// the entry if it matches. For example, "70000" becomes "65534" and "-3" becomes "0". A
        /// number too large for int, such as "99999999999", fails TryParse, reverts, and so clears
        /// the entry.
        /// </summary>
        private void Port1LostFocus()
        {
        	int inputedValue;
			// int.TryParse with its default style also accepts a leading sign and surrounding
			// white space, and text it accepts within range is left as typed.
			if (int.TryParse(this.ProIOHardwareNetworkTabControl.Port1TextBox.Text, out inputedValue) == true)
			{
				if (inputedValue > 65534)
				{
					this.ProIOHardwareNetworkTabControl.Port1TextBox.Text = "65534";
				}
				else if (inputedValue < 0)
				{
					this.ProIOHardwareNetworkTabControl.Port1TextBox.Text = "0";
				}
			}
			else
			{
				this.ProIOHardwareNetworkTabControl.Port1TextBox.Text = myProIO.DevicePort1;
			}

			// The comparison is on text, not on the parsed number, so a typed "0080" counts as
			// different from a device value of "80" and is queued as typed.
			if (this.ProIOHardwareNetworkTabControl.Port1TextBox.Text != myProIO.DevicePort1)
			{
				if (deviceValueChangeQueue.ContainsKey("PortOne"))
				{
					deviceValueChangeQueue["PortOne"] = "!spo1" + this.ProIOHardwareNetworkTabControl.Port1TextBox.Text + "#";
				}
				else
				{
					deviceValueChangeQueue.Add("PortOne", "!spo1" + this.ProIOHardwareNetworkTabControl.Port1TextBox.Text + "#");
				}
			}
			else
			{
				deviceValueChangeQueue.Remove("PortOne");
			}
        }
        
        /// <summary>
        /// Same steps as Port1LostFocus: clamp to 0..65534, revert unparseable text, then queue
        /// "!spo2" + text + "#" under "PortTwo" or withdraw it.
        /// </summary>
        private void Port2LostFocus()
        {
        	int inputedValue;
			if (int.TryParse(this.ProIOHardwareNetworkTabControl.Port2TextBox.Text, out inputedValue) == true)
			{
				if (inputedValue > 65534)
				{
					this.ProIOHardwareNetworkTabControl.Port2TextBox.Text = "65534";
				}
				else if (inputedValue < 0)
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
					deviceValueChangeQueue["PortTwo"] = "!spo2" + this.ProIOHardwareNetworkTabControl.Port2TextBox.Text + "#";
				}
				else
				{
					deviceValueChangeQueue.Add("PortTwo", "!spo2" + this.ProIOHardwareNetworkTabControl.Port2TextBox.Text + "#");
				}
			}
			else
			{
				deviceValueChangeQueue.Remove("PortTwo");
			}
        }
        
        /// <summary>
        /// Same steps as Port1LostFocus: clamp to 0..65534, revert unparseable text, then queue
        /// "!spo3" + text + "#" under "PortThree" or withdraw it.
        /// </summary>
        private void Port3LostFocus()
        {
        	int inputedValue;
			if (int.TryParse(this.ProIOHardwareNetworkTabControl.Port3TextBox.Text, out inputedValue) == true)
			{
				if (inputedValue > 65534)
				{
					this.ProIOHardwareNetworkTabControl.Port3TextBox.Text = "65534";
				}
				else if (inputedValue < 0)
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
					deviceValueChangeQueue["PortThree"] = "!spo3" + this.ProIOHardwareNetworkTabControl.Port3TextBox.Text + "#";
				}
				else
				{
					deviceValueChangeQueue.Add("PortThree", "!spo3" + this.ProIOHardwareNetworkTabControl.Port3TextBox.Text + "#");
				}
			}        	
			else
			{
				deviceValueChangeQueue.Remove("PortThree");
			}
        }
        
        /// <summary>
        /// Clamps the sub device ID into 0..127 and follows the same revert, queue and withdraw
        /// steps with the key "SubDeviceID" and the prefix "!ssi". For example, "200" becomes "127"
        /// and, unless the device already holds "127", queues "!ssi127#".
        /// </summary>
        private void SubDeviceIDLostFocus()
        {
        	int inputedValue;
			if (int.TryParse(this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text, out inputedValue) == true)
			{
				if (inputedValue > 127)
				{
					this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text = "127";
				}
				else if (inputedValue < 0)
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
					deviceValueChangeQueue["SubDeviceID"] = "!ssi" + this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text + "#";
				}
				else
				{
					deviceValueChangeQueue.Add("SubDeviceID", "!ssi" + this.ProIOHardwareNetworkTabControl.SubDeviceIDTextBox.Text + "#");
				}
			}         	
			else
			{
				deviceValueChangeQueue.Remove("SubDeviceID");
			}
        }
        
        /// <summary>
        /// Queues the daisy-chain rate as "!sdb1:" + rate + "#", so "9600" gives "!sdb1:9600#". It
        /// logs "Changed:" when replacing an entry and "Added:" when creating one. This handler
        /// never withdraws the entry; it goes only when the whole queue is cleared.
        /// </summary>
        private void DaisyChainBaudRateChanged(string newBaudRate)
        {
        	if (deviceValueChangeQueue.ContainsKey("DaisyChainBaudRate"))
			{
				deviceValueChangeQueue["DaisyChainBaudRate"] = "!sdb1:" + newBaudRate + "#";
				ConsoleLogBox.Text = ConsoleLogBox.Text + "\n>Changed: !sdb1:" + newBaudRate + "#";
			}
			else
			{
				deviceValueChangeQueue.Add("DaisyChainBaudRate", "!sdb1:" + newBaudRate + "#");
				ConsoleLogBox.Text = ConsoleLogBox.Text + "\n>Added: !sdb1:" + newBaudRate + "#";
			}
        }
        
        
        //
        // This sub is called when the user clicks the firmware update button on the window.  This is used to send a firmware update to the device.
        //

        private void FirmwareUpdateClicked()
        {
			// The selection window is given the string "ProIO". Only when it returns true does the
			// update window run, with the chosen file dialog and the device.
			SelectFirmwareWindow selectFirmwareWindow = new SelectFirmwareWindow("ProIO");

			bool? result1 = selectFirmwareWindow.ShowDialog();

			if(result1 == true)
			{
				OpenFileDialog firmwareUpdateDialog = selectFirmwareWindow.firmwareUpdateFileDialog;
				
				FirmwareUpdateWindow myFirmwareUpdateWindow = new FirmwareUpdateWindow(firmwareUpdateDialog, myProIO);
				
				// A true result shows the completion message. False or null shows the
				// cancelled-or-failed message.
				bool? result = myFirmwareUpdateWindow.ShowDialog(); //displays our window
				
				if (result == true)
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
        /// Factory defaults and reboot bypass the change queue. After OK in the confirmation box
        /// the command is sent at once, while Cancel or closing the box sends nothing.
        /// </summary>
        private void FactoryDefaultsClicked()
        {        	
        	MessageBoxResult result = MessageBox.Show("Restore Device to Factory Defaults?", "Restore Defaults?", MessageBoxButton.OKCancel);
			
			if (result == MessageBoxResult.OK)
			{
				myProIO.SendMessage("!sfactory#");
			}
        }
        
        /// <summary>
        /// Uses the same confirm-then-send pattern, with the command "!sreboot#".
        /// </summary>
        private void RebootDeviceClicked()
        {
        	MessageBoxResult result = MessageBox.Show("Reboot Device?", "Reboot?", MessageBoxButton.OKCancel);
			
			if (result == MessageBoxResult.OK)
			{
				myProIO.SendMessage("!sreboot#");
			}
        }
		 

        //
        // This section handles all of the input status checkboxes.
        //

        private void InitializeInputs(string initMessage)
        {
            // Reads the first 16 characters, with character i setting input i + 1. "0" unchecks
            // the box, "1" checks it, and any other character leaves it as it was. For example,
            // "1100000000000001" checks inputs 1, 2 and 16 and unchecks the rest. The message
            // needs at least 16 characters, because indexing past a shorter string throws
            // IndexOutOfRangeException.
            for (int loopHelper = 0; loopHelper < 16; loopHelper++)
            {
                string indexValue = (loopHelper + 1).ToString();
                switch (initMessage[loopHelper].ToString())
                {
                    case "0":
                        deviceInputBoxesDictionary[indexValue].IsChecked = false;
                        break;

                    case "1":
                        deviceInputBoxesDictionary[indexValue].IsChecked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// inputNum must be one of the keys "1" to "16"; any other value makes the dictionary
        /// lookup throw KeyNotFoundException. "H" checks the box, "L" unchecks it, and any other
        /// value changes nothing.
        /// </summary>
        private void InputMonitorMessageReceived(string inputNum, string inputValue)
        {
            switch (inputValue)
            {
                case "H":
                    deviceInputBoxesDictionary[inputNum].IsChecked = true;
                    break;

                case "L":
                    deviceInputBoxesDictionary[inputNum].IsChecked = false;
                    break;
            }
        }

        /// <summary>
        /// Called once, from the constructor. A second call would throw, because Dictionary.Add
        /// rejects duplicate keys.
        /// </summary>
        private void PopulateIODictionaries()
        {        
            this.deviceInputBoxesDictionary.Add("1", this.PIORemoteInputTabControl.DeviceInput1StatusBox);
            this.deviceInputBoxesDictionary.Add("2", this.PIORemoteInputTabControl.DeviceInput2StatusBox);
            this.deviceInputBoxesDictionary.Add("3", this.PIORemoteInputTabControl.DeviceInput3StatusBox);
            this.deviceInputBoxesDictionary.Add("4", this.PIORemoteInputTabControl.DeviceInput4StatusBox);
            this.deviceInputBoxesDictionary.Add("5", this.PIORemoteInputTabControl.DeviceInput5StatusBox);
            this.deviceInputBoxesDictionary.Add("6", this.PIORemoteInputTabControl.DeviceInput6StatusBox);
            this.deviceInputBoxesDictionary.Add("7", this.PIORemoteInputTabControl.DeviceInput7StatusBox);
            this.deviceInputBoxesDictionary.Add("8", this.PIORemoteInputTabControl.DeviceInput8StatusBox);
            this.deviceInputBoxesDictionary.Add("9", this.PIORemoteInputTabControl.DeviceInput9StatusBox);
            this.deviceInputBoxesDictionary.Add("10", this.PIORemoteInputTabControl.DeviceInput10StatusBox);
            this.deviceInputBoxesDictionary.Add("11", this.PIORemoteInputTabControl.DeviceInput11StatusBox);
            this.deviceInputBoxesDictionary.Add("12", this.PIORemoteInputTabControl.DeviceInput12StatusBox);
            this.deviceInputBoxesDictionary.Add("13", this.PIORemoteInputTabControl.DeviceInput13StatusBox);
            this.deviceInputBoxesDictionary.Add("14", this.PIORemoteInputTabControl.DeviceInput14StatusBox);
            this.deviceInputBoxesDictionary.Add("15", this.PIORemoteInputTabControl.DeviceInput15StatusBox);
            this.deviceInputBoxesDictionary.Add("16", this.PIORemoteInputTabControl.DeviceInput16StatusBox);
        }
        
        
        /// <summary>
        /// Queues serial port 1's rate as "!scc1=" + rate + ",8N1#", so "19200" gives
        /// "!scc1=19200,8N1#". It logs "Added:" or "Changed:" in the same way as
        /// DaisyChainBaudRateChanged, and its entry is likewise removed only when the whole queue
        /// is cleared.
        /// </summary>
        private void SerialPort1BaudRateChanged(string newBaudRate)
        {
        	if (deviceValueChangeQueue.ContainsKey("SerialPort1BaudRate"))
			{
				deviceValueChangeQueue["SerialPort1BaudRate"] = "!scc1=" + newBaudRate + ",8N1#";
				ConsoleLogBox.Text = ConsoleLogBox.Text + "\n>Changed: !scc1=" + newBaudRate + ",8N1#";
			}
			else
			{
				deviceValueChangeQueue.Add("SerialPort1BaudRate", "!scc1=" + newBaudRate + ",8N1#");
				ConsoleLogBox.Text = ConsoleLogBox.Text + "\n>Added: !scc1=" + newBaudRate + ",8N1#";
			}
        }
        
        /// <summary>
        /// Same as SerialPort1BaudRateChanged, with the key "SerialPort2BaudRate" and the prefix
        /// "!scc2=".
        /// </summary>
        private void SerialPort2BaudRateChanged(string newBaudRate)
        {
        	if (deviceValueChangeQueue.ContainsKey("SerialPort2BaudRate"))
			{
				deviceValueChangeQueue["SerialPort2BaudRate"] = "!scc2=" + newBaudRate + ",8N1#";
				ConsoleLogBox.Text = ConsoleLogBox.Text + "\n>Changed: !scc2=" + newBaudRate + ",8N1#";
			}
			else
			{
				deviceValueChangeQueue.Add("SerialPort2BaudRate", "!scc2=" + newBaudRate + ",8N1#");
				ConsoleLogBox.Text = ConsoleLogBox.Text + "\n>Added: !scc2=" + newBaudRate + ",8N1#";
			}
        }
        
        /// <summary>
        /// Same as SerialPort1BaudRateChanged, with the key "SerialPort3BaudRate" and the prefix
        /// "!scc3=".
        /// </summary>
        private void SerialPort3BaudRateChanged(string newBaudRate)
        {
        	if (deviceValueChangeQueue.ContainsKey("SerialPort3BaudRate"))
			{
				deviceValueChangeQueue["SerialPort3BaudRate"] = "!scc3=" + newBaudRate + ",8N1#";
				ConsoleLogBox.Text = ConsoleLogBox.Text + "\n>Changed: !scc3=" + newBaudRate + ",8N1#";
			}
			else
			{
				deviceValueChangeQueue.Add("SerialPort3BaudRate", "!scc3=" + newBaudRate + ",8N1#");
				ConsoleLogBox.Text = ConsoleLogBox.Text + "\n>Added: !scc3=" + newBaudRate + ",8N1#";
			}
        }
        
        
        
        //
        // This sub is called when the user clicks the Monitor Variables button on the window.
        //

        private void MonitorVariablesChanged()
        {
            // The checkbox state alone picks the branch. Checked starts the device's variable
            // listening. Unchecked stops its variableStatusTimer and clears variableScanEnabled.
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

        //
        // Handles disabling the scan of the variables.
        //
        
        public void StopVariablesMonitor()
		{
        	// Unchecks the box as well as stopping the scan, so the checkbox and the device flags
        	// agree afterwards. SendFileButtonClicked calls this before opening its dialogs.
        	this.PCVariablesTabControl.MonitorVariablesCheckBox.IsChecked = false;
            myProIO.variableStatusTimer.Stop();
            myProIO.variableScanEnabled = false;
		}
        
        /// <summary>
        /// Writes received variable values into the variables tab, matching array position to label
        /// number.
        /// </summary>
        public void ProcessReceivedVariableArray(string[] aVariableArray)
        {
        	int loopCounter = 1;
			TextBlock tempTextBlock;
            
            foreach (string tempString in aVariableArray)
            {            	            	
				// Element k, counting from 0, goes to the TextBlock named "Variable" + (k + 1) +
				// "TextBlock", found through the variable grid's name scope. Names that do not
				// resolve give null and are skipped, so elements beyond the existing blocks are
				// ignored.
				tempTextBlock = (TextBlock)this.PCVariablesTabControl.VariableGrid.FindName("Variable"+loopCounter+"TextBlock");

				if (tempTextBlock != null)
				{
                    // A block is written only when its text differs, so receiving an array of
                    // unchanged values leaves the screen untouched.
                    if (tempTextBlock.Text != tempString)
                    {
						tempTextBlock.Text = tempString;
                    }
				}
				// The counter advances for every element, found or not, which keeps array
				// positions and block names aligned.
				loopCounter++;
            }
            
        }

        //
        // This sub is called when the user clicks the Load Variable Titles button on the window.  This is used to enable
        // loading the variable titles from the device, or to restore the default titles.
        //

        private void VariableTitlesChecked()
        {
            // Checking sets variableTitlesEnabled and asks the device for titles, which arrive
            // later through NewVariableTitle and ProcessReceivedVariableTitle. Unchecking clears
            // the flag and restores all 100 default labels.
            if (this.PCVariablesTabControl.LoadVariableTitlesCheckBox.IsChecked == true)
            {
                myProIO.variableTitlesEnabled = true;
                myProIO.SendGetVariableTitlesCommand();
            }
            else
            {
				myProIO.variableTitlesEnabled = false;
				
				// The default text "Variable N:" pairs with the " (N):" suffix that
				// ProcessReceivedVariableTitle adds, so the label number stays visible in both
				// modes.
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
        /// Handles one title message of the form "number,title". A message with no comma is
        /// ignored.
        /// </summary>
        public void ProcessReceivedVariableTitle(string aVariableTitleMessage)
		{
			string[] tempVariableTitleArray;
			
			// Because a comma is present, Split yields at least two fields, so index 1 exists in
			// every case below.
			if (aVariableTitleMessage.Contains(",") == true)
			{
				tempVariableTitleArray = aVariableTitleMessage.Split(',');				
				
				// The first field must match "1" to "100" exactly, with no spaces and no leading
				// zeros, or the message changes nothing. Any text after a second comma is dropped,
				// so "7,A,B" sets label 7 to "A (7):".
				switch (tempVariableTitleArray[0])
				{
					case "1":
						// The title is trimmed and suffixed with its number, so "1, Speed" becomes
						// "Speed (1):".
						this.PCVariablesTabControl.variable1Title.Text = tempVariableTitleArray[1].Trim() + " (1):";
						break;
					case "2":						
						this.PCVariablesTabControl.variable2Title.Text = tempVariableTitleArray[1].Trim() + " (2):";
						break;
					case "3":
						this.PCVariablesTabControl.variable3Title.Text = tempVariableTitleArray[1].Trim() + " (3):";
						break;
					case "4":
						this.PCVariablesTabControl.variable4Title.Text = tempVariableTitleArray[1].Trim() + " (4):";
						break;
					case "5":
						this.PCVariablesTabControl.variable5Title.Text = tempVariableTitleArray[1].Trim() + " (5):";
						break;
					case "6":
						this.PCVariablesTabControl.variable6Title.Text = tempVariableTitleArray[1].Trim() + " (6):";
						break;
					case "7":
						this.PCVariablesTabControl.variable7Title.Text = tempVariableTitleArray[1].Trim() + " (7):";
						break;
					case "8":
						this.PCVariablesTabControl.variable8Title.Text = tempVariableTitleArray[1].Trim() + " (8):";
						break;
					case "9":
						this.PCVariablesTabControl.variable9Title.Text = tempVariableTitleArray[1].Trim() + " (9):";
						break;
					case "10":
						this.PCVariablesTabControl.variable10Title.Text = tempVariableTitleArray[1].Trim() + " (10):";
						break;
					case "11":
						this.PCVariablesTabControl.variable11Title.Text = tempVariableTitleArray[1].Trim() + " (11):";
						break;
					case "12":
						this.PCVariablesTabControl.variable12Title.Text = tempVariableTitleArray[1].Trim() + " (12):";
						break;
					case "13":
						this.PCVariablesTabControl.variable13Title.Text = tempVariableTitleArray[1].Trim() + " (13):";
						break;
					case "14":
						this.PCVariablesTabControl.variable14Title.Text = tempVariableTitleArray[1].Trim() + " (14):";
						break;
					case "15":
						this.PCVariablesTabControl.variable15Title.Text = tempVariableTitleArray[1].Trim() + " (15):";
						break;
					case "16":
						this.PCVariablesTabControl.variable16Title.Text = tempVariableTitleArray[1].Trim() + " (16):";
						break;
					case "17":
						this.PCVariablesTabControl.variable17Title.Text = tempVariableTitleArray[1].Trim() + " (17):";
						break;
					case "18":
						this.PCVariablesTabControl.variable18Title.Text = tempVariableTitleArray[1].Trim() + " (18):";
						break;
					case "19":
						this.PCVariablesTabControl.variable19Title.Text = tempVariableTitleArray[1].Trim() + " (19):";
						break;
					case "20":
						this.PCVariablesTabControl.variable20Title.Text = tempVariableTitleArray[1].Trim() + " (20):";
						break;
					case "21":
						this.PCVariablesTabControl.variable21Title.Text = tempVariableTitleArray[1].Trim() + " (21):";
						break;
					case "22":
						this.PCVariablesTabControl.variable22Title.Text = tempVariableTitleArray[1].Trim() + " (22):";
						break;
					case "23":
						this.PCVariablesTabControl.variable23Title.Text = tempVariableTitleArray[1].Trim() + " (23):";
						break;
					case "24":
						this.PCVariablesTabControl.variable24Title.Text = tempVariableTitleArray[1].Trim() + " (24):";
						break;
					case "25":
						this.PCVariablesTabControl.variable25Title.Text = tempVariableTitleArray[1].Trim() + " (25):";
						break;
					case "26":
						this.PCVariablesTabControl.variable26Title.Text = tempVariableTitleArray[1].Trim() + " (26):";
						break;
					case "27":
						this.PCVariablesTabControl.variable27Title.Text = tempVariableTitleArray[1].Trim() + " (27):";
						break;
					case "28":
						this.PCVariablesTabControl.variable28Title.Text = tempVariableTitleArray[1].Trim() + " (28):";
						break;
					case "29":
						this.PCVariablesTabControl.variable29Title.Text = tempVariableTitleArray[1].Trim() + " (29):";
						break;
					case "30":
						this.PCVariablesTabControl.variable30Title.Text = tempVariableTitleArray[1].Trim() + " (30):";
						break;
					case "31":
						this.PCVariablesTabControl.variable31Title.Text = tempVariableTitleArray[1].Trim() + " (31):";
						break;
					case "32":
						this.PCVariablesTabControl.variable32Title.Text = tempVariableTitleArray[1].Trim() + " (32):";
						break;
					case "33":
						this.PCVariablesTabControl.variable33Title.Text = tempVariableTitleArray[1].Trim() + " (33):";
						break;
					case "34":
						this.PCVariablesTabControl.variable34Title.Text = tempVariableTitleArray[1].Trim() + " (34):";
						break;
					case "35":
						this.PCVariablesTabControl.variable35Title.Text = tempVariableTitleArray[1].Trim() + " (35):";
						break;
					case "36":
						this.PCVariablesTabControl.variable36Title.Text = tempVariableTitleArray[1].Trim() + " (36):";
						break;
					case "37":
						this.PCVariablesTabControl.variable37Title.Text = tempVariableTitleArray[1].Trim() + " (37):";
						break;
					case "38":
						this.PCVariablesTabControl.variable38Title.Text = tempVariableTitleArray[1].Trim() + " (38):";
						break;
					case "39":
						this.PCVariablesTabControl.variable39Title.Text = tempVariableTitleArray[1].Trim() + " (39):";
						break;
					case "40":
						this.PCVariablesTabControl.variable40Title.Text = tempVariableTitleArray[1].Trim() + " (40):";
						break;
					case "41":
						this.PCVariablesTabControl.variable41Title.Text = tempVariableTitleArray[1].Trim() + " (41):";
						break;
					case "42":
						this.PCVariablesTabControl.variable42Title.Text = tempVariableTitleArray[1].Trim() + " (42):";
						break;
					case "43":
						this.PCVariablesTabControl.variable43Title.Text = tempVariableTitleArray[1].Trim() + " (43):";
						break;
					case "44":
						this.PCVariablesTabControl.variable44Title.Text = tempVariableTitleArray[1].Trim() + " (44):";
						break;
					case "45":
						this.PCVariablesTabControl.variable45Title.Text = tempVariableTitleArray[1].Trim() + " (45):";
						break;
					case "46":
						this.PCVariablesTabControl.variable46Title.Text = tempVariableTitleArray[1].Trim() + " (46):";
						break;
					case "47":
						this.PCVariablesTabControl.variable47Title.Text = tempVariableTitleArray[1].Trim() + " (47):";
						break;
					case "48":
						this.PCVariablesTabControl.variable48Title.Text = tempVariableTitleArray[1].Trim() + " (48):";
						break;
					case "49":
						this.PCVariablesTabControl.variable49Title.Text = tempVariableTitleArray[1].Trim() + " (49):";
						break;
					case "50":
						this.PCVariablesTabControl.variable50Title.Text = tempVariableTitleArray[1].Trim() + " (50):";
						break;
					case "51":
						this.PCVariablesTabControl.variable51Title.Text = tempVariableTitleArray[1].Trim() + " (51):";
						break;
					case "52":
						this.PCVariablesTabControl.variable52Title.Text = tempVariableTitleArray[1].Trim() + " (52):";
						break;
					case "53":
						this.PCVariablesTabControl.variable53Title.Text = tempVariableTitleArray[1].Trim() + " (53):";
						break;
					case "54":
						this.PCVariablesTabControl.variable54Title.Text = tempVariableTitleArray[1].Trim() + " (54):";
						break;
					case "55":
						this.PCVariablesTabControl.variable55Title.Text = tempVariableTitleArray[1].Trim() + " (55):";
						break;
					case "56":
						this.PCVariablesTabControl.variable56Title.Text = tempVariableTitleArray[1].Trim() + " (56):";
						break;
					case "57":
						this.PCVariablesTabControl.variable57Title.Text = tempVariableTitleArray[1].Trim() + " (57):";
						break;
					case "58":
						this.PCVariablesTabControl.variable58Title.Text = tempVariableTitleArray[1].Trim() + " (58):";
						break;
					case "59":
						this.PCVariablesTabControl.variable59Title.Text = tempVariableTitleArray[1].Trim() + " (59):";
						break;
					case "60":
						this.PCVariablesTabControl.variable60Title.Text = tempVariableTitleArray[1].Trim() + " (60):";
						break;
					case "61":
						this.PCVariablesTabControl.variable61Title.Text = tempVariableTitleArray[1].Trim() + " (61):";
						break;
					case "62":
						this.PCVariablesTabControl.variable62Title.Text = tempVariableTitleArray[1].Trim() + " (62):";
						break;
					case "63":
						this.PCVariablesTabControl.variable63Title.Text = tempVariableTitleArray[1].Trim() + " (63):";
						break;
					case "64":
						this.PCVariablesTabControl.variable64Title.Text = tempVariableTitleArray[1].Trim() + " (64):";
						break;
					case "65":
						this.PCVariablesTabControl.variable65Title.Text = tempVariableTitleArray[1].Trim() + " (65):";
						break;
					case "66":
						this.PCVariablesTabControl.variable66Title.Text = tempVariableTitleArray[1].Trim() + " (66):";
						break;
					case "67":
						this.PCVariablesTabControl.variable67Title.Text = tempVariableTitleArray[1].Trim() + " (67):";
						break;
					case "68":
						this.PCVariablesTabControl.variable68Title.Text = tempVariableTitleArray[1].Trim() + " (68):";
						break;
					case "69":
						this.PCVariablesTabControl.variable69Title.Text = tempVariableTitleArray[1].Trim() + " (69):";
						break;
					case "70":
						this.PCVariablesTabControl.variable70Title.Text = tempVariableTitleArray[1].Trim() + " (70):";
						break;
					case "71":
						this.PCVariablesTabControl.variable71Title.Text = tempVariableTitleArray[1].Trim() + " (71):";
						break;
					case "72":
						this.PCVariablesTabControl.variable72Title.Text = tempVariableTitleArray[1].Trim() + " (72):";
						break;
					case "73":
						this.PCVariablesTabControl.variable73Title.Text = tempVariableTitleArray[1].Trim() + " (73):";
						break;
					case "74":
						this.PCVariablesTabControl.variable74Title.Text = tempVariableTitleArray[1].Trim() + " (74):";
						break;
					case "75":
						this.PCVariablesTabControl.variable75Title.Text = tempVariableTitleArray[1].Trim() + " (75):";
						break;
					case "76":
						this.PCVariablesTabControl.variable76Title.Text = tempVariableTitleArray[1].Trim() + " (76):";
						break;
					case "77":
						this.PCVariablesTabControl.variable77Title.Text = tempVariableTitleArray[1].Trim() + " (77):";
						break;
					case "78":
						this.PCVariablesTabControl.variable78Title.Text = tempVariableTitleArray[1].Trim() + " (78):";
						break;
					case "79":
						this.PCVariablesTabControl.variable79Title.Text = tempVariableTitleArray[1].Trim() + " (79):";
						break;
					case "80":
						this.PCVariablesTabControl.variable80Title.Text = tempVariableTitleArray[1].Trim() + " (80):";
						break;
					case "81":
						this.PCVariablesTabControl.variable81Title.Text = tempVariableTitleArray[1].Trim() + " (81):";
						break;
					case "82":
						this.PCVariablesTabControl.variable82Title.Text = tempVariableTitleArray[1].Trim() + " (82):";
						break;
					case "83":
						this.PCVariablesTabControl.variable83Title.Text = tempVariableTitleArray[1].Trim() + " (83):";
						break;
					case "84":
						this.PCVariablesTabControl.variable84Title.Text = tempVariableTitleArray[1].Trim() + " (84):";
						break;
					case "85":
						this.PCVariablesTabControl.variable85Title.Text = tempVariableTitleArray[1].Trim() + " (85):";
						break;
					case "86":
						this.PCVariablesTabControl.variable86Title.Text = tempVariableTitleArray[1].Trim() + " (86):";
						break;
					case "87":
						this.PCVariablesTabControl.variable87Title.Text = tempVariableTitleArray[1].Trim() + " (87):";
						break;
					case "88":
						this.PCVariablesTabControl.variable88Title.Text = tempVariableTitleArray[1].Trim() + " (88):";
						break;
					case "89":
						this.PCVariablesTabControl.variable89Title.Text = tempVariableTitleArray[1].Trim() + " (89):";
						break;
					case "90":
						this.PCVariablesTabControl.variable90Title.Text = tempVariableTitleArray[1].Trim() + " (90):";
						break;
					case "91":
						this.PCVariablesTabControl.variable91Title.Text = tempVariableTitleArray[1].Trim() + " (91):";
						break;
					case "92":
						this.PCVariablesTabControl.variable92Title.Text = tempVariableTitleArray[1].Trim() + " (92):";
						break;
					case "93":
						this.PCVariablesTabControl.variable93Title.Text = tempVariableTitleArray[1].Trim() + " (93):";
						break;
					case "94":
						this.PCVariablesTabControl.variable94Title.Text = tempVariableTitleArray[1].Trim() + " (94):";
						break;
					case "95":
						this.PCVariablesTabControl.variable95Title.Text = tempVariableTitleArray[1].Trim() + " (95):";
						break;
					case "96":
						this.PCVariablesTabControl.variable96Title.Text = tempVariableTitleArray[1].Trim() + " (96):";
						break;
					case "97":
						this.PCVariablesTabControl.variable97Title.Text = tempVariableTitleArray[1].Trim() + " (97):";
						break;
					case "98":
						this.PCVariablesTabControl.variable98Title.Text = tempVariableTitleArray[1].Trim() + " (98):";
						break;
					case "99":
						this.PCVariablesTabControl.variable99Title.Text = tempVariableTitleArray[1].Trim() + " (99):";
						break;
					case "100":
						this.PCVariablesTabControl.variable100Title.Text = tempVariableTitleArray[1].Trim() + " (100):";
						break;
				}
			}
			
			 
		}

		#endregion
		
		

	}
}
