/*
 * Talks to one device, either by UDP to its port 22202 or over a serial line, and keeps the
 * settings it reports. Incoming text from serial events or the async UDP receive loop is passed
 * onto the WPF dispatcher, where ProcessIncomingMessage feeds the settings fields, the target
 * window and NewMessageReceived. Firmware updates chain two BackgroundWorkers, send then verify.
 * Each pushes every ':' line over TCP or UDP, waits for a reply, reports through
 * FirmwareUpdateReadALine and stops when the shared cancel flag is set. Variable values are polled
 * each second, and variable titles arrive, on two more sockets that only the network constructor
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.ComponentModel;
using System.Windows;
using System.Threading;
using System.Timers;
using System.IO.Ports;
using System.IO;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Management; 
using System.Windows.Threading;
using Configurator2013;


namespace IxmeRio
{
    /// <summary>
    /// One instance per device found by a scan; the constructor used decides the transport, and
    /// IsSerial records which one for SendMessage and CloseMySocket.
    /// </summary>
    public class GalnolorDevice 
    {

        /// <summary>
        /// Raised on the dispatcher thread for every message that reaches ProcessIncomingMessage or
        /// ProcessVariableTitleMessage, so console views see variable titles as well as normal
        /// replies.
        /// </summary>
        public event NewMessageReceivedHandler NewMessageReceived;
        public event DeviceValueChangedHandler DeviceValueChanged;
        public event CloseAllWindowsHandler CloseAllWindows;

        /// <summary>
        /// The firmware events below that the workers raise are invoked through
        /// Application.Current.Dispatcher.Invoke, so their handlers run on the UI thread even
        /// though the workers run on pool threads.
        /// </summary>
        public event FirmwareUpdateDeviceReadyHandler FirmwareUpdateDeviceReady;
        /// <summary>
        /// Carries either a percentage from 0 upward during sending and verifying, or one of the
        /// stage values 101, 102, 103 and 104 that the workers and completion handlers raise at
        /// fixed points.
        /// </summary>
        public event FirmwareUpdateReadALineHandler FirmwareUpdateReadALine;
        public event FirmwareUpdateFileListHandler FirmwareUpdateFileList;
        public event FirmwareUpdateFileOpenFailedHandler FirmwareUpdateFileOpenFailed;
        public event FirmwareUpdateDeviceReceivedLineHandler FirmwareUpdateDeviceReceivedLine;
        public event FirmwareUpdateDeviceVerifiedLineHandler FirmwareUpdateDeviceVerifiedLine;
        public event FirmwareUpdateCompletedHandler FirmwareUpdateCompleted;
        /// <summary>
        /// Raised by the TCP-capable send worker and the verify worker when a line gets no reply
        /// within the timeout or a reply with the wrong second byte.
        /// </summary>
        public event FirmwareUpdateFailedHandler FirmwareUpdateFailed;

        // Variable status info
        public event NewVariableInfoArrayHandler NewVariableInfoArray;
        // Variable titles
        public event NewVariableTitleHandler NewVariableTitle;


        // Here we declare the types of the methods the observers (subscribers) need to implement
        public delegate void NewMessageReceivedHandler(string msg);  // Arguments: a string
        public delegate void DeviceValueChangedHandler();           // Arguments: no arguments
        public delegate void CloseAllWindowsHandler();              // Arguments: no arguments

        /// <summary>
        /// Despite the parameter name, the value passed is a percentage or a stage number, not a
        /// line number.
        /// </summary>
        public delegate void FirmwareUpdateReadALineHandler(double currentLineNumber);           // Arguments: a double
        public delegate void FirmwareUpdateDeviceReadyHandler();           // Arguments: no arguments
        public delegate void FirmwareUpdateFileListHandler(string firmwareFile);           // Arguments: string
        public delegate void FirmwareUpdateFileOpenFailedHandler();           // Arguments: no arguments
        public delegate void FirmwareUpdateDeviceReceivedLineHandler();           // Arguments: no arguments
        public delegate void FirmwareUpdateDeviceVerifiedLineHandler();           // Arguments: no arguments
        public delegate void FirmwareUpdateCompletedHandler();           // Arguments: no arguments
        public delegate void FirmwareUpdateFailedHandler();           // Arguments: no arguments

        // Variable status info
        public delegate void NewVariableInfoArrayHandler(string[] variableInfoArray);
        // Variable titles
        public delegate void NewVariableTitleHandler(string variableTitleMessage);

        /// <summary>
        /// Raises DeviceValueChanged; ProcessIncomingValueSetting does not call it, so settings
        /// updated from messages raise no notification by themselves.
        /// </summary>
        protected virtual void NotifyDeviceValueChanged()
        {
            // Copying the event to a local means a subscriber removed between the null check and
            // the call cannot make the call hit null.
            DeviceValueChangedHandler handler = DeviceValueChanged;
            if (handler != null)
            {
                handler();
            }
        }



        // --=<[ PROPERTIES ]>=------------------------------------------
        public bool IsSerial
        {  
            // Set to true only by the serial constructor; the network constructor leaves it false,
            // which sends SendMessage and CloseMySocket down their UDP branches.
            get { return isSerial; }
            set { isSerial = value; }
        }

        /// <summary>
        /// Only set by the serial constructor; for network devices it stays null, so serial
        /// branches must not run for them.
        /// </summary>
        public SafeSerialPort DeviceSerialPort 
        {
            get { return deviceSerialPort; }
            set { deviceSerialPort = value; }
        }

        /// <summary>
        /// Cleared by CloseMySocket; DeviceReceiveData reads it on each completed receive and stops
        /// re-arming the loop once it is false.
        /// </summary>
        public bool ShouldKeepListening
        {
            get { return shouldKeepListening; }
            set { shouldKeepListening = value; }
        }

        /// <summary>
        /// Shared cancel flag polled once per line by the firmware send, verify and remote file
        /// send workers; each completion handler resets it to false, so a cancel affects only the
        /// transfer running at the time.
        /// </summary>
        public bool DeviceFirmwareUpdateCanceled
        {
            get { return deviceFirmwareUpdateCanceled; }
            set { deviceFirmwareUpdateCanceled = value; }
        }
        /// <summary>
        /// Returns the live list rather than a copy; ClearConsoleText empties this same instance.
        /// </summary>
        public List<string> DeviceConsoleText
        {
            get { return deviceConsoleText; }
        }
        public string DeviceType
        {
            get { return deviceType; }
        }
        /// <summary>
        /// Besides the constructor and this setter, ProcessIncomingValueSetting can overwrite it
        /// from an "IP-Address" reply, which changes where every later UDP send goes.
        /// </summary>
        public string DeviceIPAddress
        {
            get { return deviceIPAddress; }
            set { deviceIPAddress = value; }
        }
        /// <summary>
        /// The local port the OS gave the main socket when it was bound to port 0; serial devices
        /// leave it at 0.
        /// </summary>
        public int DevicePort
        {
            get { return devicePort; }
        }
        public string DevicePort1
        {
            get { return devicePort1; }
            set { devicePort1 = value; }
        }
        public string DevicePort2
        {
            get { return devicePort2; }
            set { devicePort2 = value; }
        }
        public string DevicePort3
        {
            get { return devicePort3; }
            set { devicePort3 = value; }
        }
        public string DeviceSubnetMask
        {
            get { return deviceSubnetMask; }
            set { deviceSubnetMask = value; }
        }
        public string DeviceHardwareVersion
        {
            get { return deviceHardwareVersion; }
        }
        public string DeviceSoftwareVersion
        {
            get { return deviceSoftwareVersion; }
        }
        public string DeviceDMXMergeMode
        {
            get { return deviceDMXMergeMode; }
            set { deviceDMXMergeMode = value; }
        }
        public string DeviceDMXStartChannel
        {
            get { return deviceDMXStartChannel; }
            set { deviceDMXStartChannel = value; }
        }
        public string DeviceDMXEndChannel
        {
            get { return deviceDMXEndChannel; }
            set { deviceDMXEndChannel = value; }
        }
        /// <summary>
        /// Changed from messages only by an exact "ON" or "OFF" value in a "DMX-In" line.
        /// </summary>
        public bool DeviceDMXMappingEnabled
        {
            get { return deviceDMXMappingEnabled; }
            set { deviceDMXMappingEnabled = value; }
        }
        public string DeviceDMXEaseInTriggerChannel
        {
            get { return deviceDMXEaseInTriggerChannel; }
            set { deviceDMXEaseInTriggerChannel = value; }
        }
        public string DeviceDMXAnalogStartChannel
        {
            get { return deviceDMXAnalogStartChannel; }
            set { deviceDMXAnalogStartChannel = value; }
        }
        public string DeviceDMXDigitalStartChannel
        {
            get { return deviceDMXDigitalStartChannel; }
            set { deviceDMXDigitalStartChannel = value; }
        }
        public string DeviceDMXInTimeout
        {
            get { return deviceDMXInTimeout; }
            set { deviceDMXInTimeout = value; }
        }
        public string DeviceDMXFrameRate
        {
            get { return deviceDMXFrameRate; }
            set { deviceDMXFrameRate = value; }
        }
        public string DeviceDMXByteDelay
        {
            get { return deviceDMXByteDelay; }
            set { deviceDMXByteDelay = value; }
        }
        public string DeviceEaseInTime
        {
            get { return deviceEaseInTime; }
            set { deviceEaseInTime = value; }
        }
        public bool DeviceWindowOpen
        {
            get { return deviceWindowOpen; }
            set { deviceWindowOpen = value; }
        }
        // --=<[ VARIABLES ]>=------------------------------------------
        private string devicePort1 = "";
        private string devicePort2 = "";
        private string devicePort3 = "";
        private string deviceSubnetMask = "";
        private string deviceHardwareVersion = "";
        private string deviceSoftwareVersion = "";
        private string deviceDMXMergeMode = "";
        private string deviceDMXStartChannel = "";
        private string deviceDMXEndChannel = "";
        /// <summary>
        /// The three DMX mapping channel fields start as "OFF" and the timing fields as "0", so
        /// they show those values until the device reports its own.
        /// </summary>
        private string deviceDMXEaseInTriggerChannel = "OFF";
        private string deviceDMXAnalogStartChannel = "OFF";
        private string deviceDMXDigitalStartChannel = "OFF";
        private string deviceDMXInTimeout = "0";
        private string deviceDMXFrameRate = "0";
        private string deviceDMXByteDelay = "0";
        private string deviceEaseInTime = "0";
        /// <summary>
        /// Starts true so the receive loop armed in the network constructor keeps re-arming itself
        /// until CloseMySocket clears it.
        /// </summary>
        private bool shouldKeepListening = true;
        private List<string> deviceConsoleText = new List<string>();
        /// <summary>
        /// Fires every 1000 ms once started (AutoReset is true by default); Elapsed runs
        /// SendGetVariableStatusCommand on a thread-pool thread, and the timer is started only by
        /// DeviceVariableInfoStartListening.
        /// </summary>
        public System.Timers.Timer variableStatusTimer = new System.Timers.Timer(1000.0);
        /// <summary>
        /// Every UDP send to the device, from any of the sockets, targets this port.
        /// </summary>
        const int remotePort = 22202;
        private string deviceType;
        private bool isSerial = false;
        private SafeSerialPort deviceSerialPort = null;
        /// <summary>
        /// Main UDP socket; used for SendMessage and SendTestMessage and read by the StartListening
        /// loop.
        /// </summary>
        private Socket deviceSocket = null;
        private string deviceIPAddress;
        private int devicePort;
        /// <summary>
        /// Created by the serial constructor on the UI thread; the network constructor leaves it
        /// null, so "Target" and "RGB" messages are dropped unless something outside sets this
        /// public field.
        /// </summary>
        public TargetSystemWindow targetSystemWindow = null;
        private bool deviceDMXMappingEnabled = false;
        private bool deviceWindowOpen = false;
        private bool deviceFirmwareUpdateCanceled = false;
        // Socket for variable status requests
        private Socket deviceVariableInfoSocket = null;
        /// <summary>
        /// Checked in ReceiveVariableInfoData after each packet; once false, the next packet is
        /// dropped and the receive loop is not re-armed.
        /// </summary>
        public bool variableScanEnabled = false;
        // Separate socket for variable titles
        private Socket deviceVariableTitleSocket = null;
        /// <summary>
        /// Must be true when a title datagram completes, or ReceiveVariableTitleData ends the title
        /// loop without re-arming it.
        /// </summary>
        public bool variableTitlesEnabled = false;

        /// <summary>
        /// Fixed at 100 entries, matching the indexingInt &lt; 100 cap in ReceiveVariableInfoData;
        /// the same array is cleared and refilled for each status packet.
        /// </summary>
        string[] deviceVariableList = new string[100];


        // --=<[ CONSTRUCTORS ]>=---------------------------------------
        // Create an empty Galnolor Device
        public GalnolorDevice()
        {

        } 
        // Wifi Constructor, for any device.
        public GalnolorDevice(String anIPAddress, String aDeviceType) 
        {
            // Set ID to the NAME given in the constructor
            // This isn't used currently but could be implemented as a 'title' of some kind
            this.deviceType = aDeviceType;
            
            // Create the socket
            deviceSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            // Bind the socket to a port for sending and vice versa
            IPEndPoint theEndpoint = new IPEndPoint(IPAddress.Any, 0);
            // Binding to port 0 lets the OS choose a free local port, which the next line records.
            deviceSocket.Bind(theEndpoint);
            // LocalEndPoint is only an IPEndPoint with a real port after Bind, so this must follow
            // the bind.
            this.devicePort = ((IPEndPoint)deviceSocket.LocalEndPoint).Port;
            
            // Start the Galnolor Device's receive listener thread
            this.deviceIPAddress = anIPAddress;

            // Arms the first asynchronous receive; deviceIPAddress is set just before it so
            // replies handled through the dispatcher can already send back to the device.
            StartListening();

            // Socket for variable status requests
            deviceVariableInfoSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // A separate socket with its own ephemeral port keeps status replies apart from normal
            // console traffic; DeviceVariableInfoStartListening later arms its receive.
            IPEndPoint variableInfoEndpoint = new IPEndPoint(IPAddress.Any, 0);
            deviceVariableInfoSocket.Bind(variableInfoEndpoint);

            // Hooked here, but nothing is sent until DeviceVariableInfoStartListening starts the
            // timer.
            variableStatusTimer.Elapsed += SendGetVariableStatusCommand;

            // Separate socket and listen thread for variable titles
            deviceVariableTitleSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint variableTitleEndpoint = new IPEndPoint(IPAddress.Any, 0);
            // Third socket, bound the same way, so title replies get their own receive loop.
            deviceVariableTitleSocket.Bind(variableTitleEndpoint);

            // Arms the title receive at construction; titles are only processed once
            // variableTitlesEnabled has been set true.
            VariableTitlesStartListening();
        }
        // SERIAL Constructor, for any device.
        public GalnolorDevice(SafeSerialPort aSerialPort, String aDeviceType)
        {
            // Set ID to the NAME given in the constructor
            // This isn't used currently but could be implemented as a 'title' of some kind
            this.deviceType = aDeviceType;
            // Set the serial port accordingly
            this.deviceSerialPort = aSerialPort;
            // From here on SendMessage writes to the serial port and CloseMySocket closes and
            // disposes it instead of a socket.
            this.isSerial = true;

            // Set the data received event
            aSerialPort.DataReceived += new SerialDataReceivedEventHandler(ProcessIncomingSerialMessage);
            // The scan builds serial devices on a pool thread; the window is made on the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(() => { targetSystemWindow = new TargetSystemWindow(this); }));
        }


        // --=<[ METHODS ]>=---------------------------------------------
        public void ProcessIncomingSerialMessage(object sender, SerialDataReceivedEventArgs e)
        {
            // The sender is the port that raised DataReceived, which is the SafeSerialPort passed
            // to the serial constructor.
            SerialPort sp = (SerialPort)sender;
            // ReadLine blocks this serial event thread until the port's line terminator arrives,
            // and returns the text without the terminator.
            string strContent = sp.ReadLine();
            Console.WriteLine(strContent);

            // Use dispatcher to allow GUI updates.  Called anonymous function with Invoke to process the message
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate()
                {
                    // Dispatcher.Invoke is synchronous, so the serial event thread waits until the
                    // UI thread has finished processing this line.
                    ProcessIncomingMessage(strContent);
                }
            ));
        }
        // Seems to have solved the problem of the 1st connection attempt not working.
        public void AttemptTCPConnect(TcpClient client, IPAddress remoteAddress)
        {
            // Any connect failure is swallowed; the firmware worker instead checks
            // client.Connected after a fixed 2 second wait to decide between TCP and UDP.
            try
            {
                // TCP port 5556 on the device is used only for the firmware transfer; normal
                // commands go over UDP port 22202.
                client.Connect(remoteAddress, 5556);
            }  
            catch (Exception)
            {
            }
        }  

        // Send to device (message over the network)
        public void SendMessage(string messageText)
        {
            // Depending if this is being used over serial.  Otherwise send over the network to the device IP address
            if (isSerial)
            {
                // A closed port is treated as a lost device: the user is told to rescan and all
                // windows are closed rather than attempting the write.
                if (deviceSerialPort.IsOpen)
                {
                    try
                    {
                        deviceSerialPort.Write(messageText);
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    // MessageBox.Show blocks until dismissed, so TriggerCloseAllWindows runs only
                    // after the user acknowledges the error.
                    MessageBox.Show("Error opening/writing to serial port. Scan for devices to relocate device.");
                    // Close the windows so the user doesn't try to type something or rescan in the same window
                    // and cause another exception
                    TriggerCloseAllWindows();
                }
            }
            else
            {
                // Parsed on each call, so a malformed or null deviceIPAddress throws here and the
                // exception goes to the caller.
                IPAddress remoteIPAddress = IPAddress.Parse(deviceIPAddress);
                IPEndPoint remoteDeviceEndPoint = new IPEndPoint(remoteIPAddress, remotePort);
                // ASCII encoding maps any non-ASCII character to '?', so commands must be plain
                // ASCII.
                byte[] messageData = System.Text.Encoding.ASCII.GetBytes(messageText);
                // Sending from deviceSocket makes its bound port the source port of the datagram,
                // the same socket whose receive loop feeds ProcessIncomingMessage.
                deviceSocket.SendTo(messageData, remoteDeviceEndPoint);
            }
        }



        // --=<[ TEMP SEND ]>=-----------------------------------------
        public void SendMessageWithSocket(string messageText, Socket aSocket)
        {
            { 
                // Same addressing as the UDP branch of SendMessage, but on the socket the caller
                // passes in, so each transfer or poll can use its own local port.
                IPAddress remoteIPAddress = IPAddress.Parse(deviceIPAddress);
                IPEndPoint remoteDeviceEndPoint = new IPEndPoint(remoteIPAddress, remotePort);
                byte[] messageData = System.Text.Encoding.ASCII.GetBytes(messageText);
                aSocket.SendTo(messageData, remoteDeviceEndPoint);
            }
        }  

        // --=<[ TEMP3 SEND ]>=------------------------------------------
        // THIS ONE ADDS A 10MS DELAY
        public void SendMessageWithSocketAndDelay(string messageText, Socket aSocket)
        {
            // Try adding a delay
            Thread.Sleep(10);

            { 
                // The 10 ms sleep runs on the calling thread; the workers call this on a new
                // thread, so the worker has already entered Receive on the same socket before the
                // datagram leaves.
                IPAddress remoteIPAddress = IPAddress.Parse(deviceIPAddress);
                IPEndPoint remoteDeviceEndPoint = new IPEndPoint(remoteIPAddress, remotePort);
                byte[] messageData = System.Text.Encoding.ASCII.GetBytes(messageText);
                aSocket.SendTo(messageData, remoteDeviceEndPoint);
            }
        } 

        // --=<[ TEMP 2 SEND ]>=-----------------------------------------
        // THIS ONE IS OVER TCP
        public void SendMessageWithTCP(string messageText, NetworkStream aStream)
        {
            // Writes the whole encoded message; TCP gives no message boundaries, so the device
            // sees a byte stream rather than one packet per line.
            byte[] messageData = System.Text.Encoding.ASCII.GetBytes(messageText);
            // Write blocks until the bytes are handed to the stream; failures throw to the worker,
            // whose outer catch ends the transfer.
            aStream.Write(messageData, 0, messageData.Length);
        }

        // Sends a message to a fixed test address.
        public void SendTestMessage(string messageText)
        {
            // Uses a fixed destination and port instead of deviceIPAddress and remotePort, sent
            // from the main socket.
            IPAddress remoteIPAddress = IPAddress.Parse("192.168.1.112");
            IPEndPoint remoteDeviceEndPoint = new IPEndPoint(remoteIPAddress, 6969);
            byte[] messageData = System.Text.Encoding.ASCII.GetBytes(messageText);
            deviceSocket.SendTo(messageData, remoteDeviceEndPoint); 
        }


        // Check incoming messages for related values and set the variables accordingly.
        public virtual void ProcessIncomingValueSetting(string aMessage)
        {
            // Every ':' splits, so only the text between the first and second colon becomes the
            // value; a caller must pass a string containing ':' or index 1 throws.
            string[] messageParts = aMessage.Split(':');

            // Both fields have "IP-Address" in their names; the ProIO field must not overwrite
            // the main IP address of the device.
            if (messageParts[0].Contains("IP-Address") && !messageParts[0].Contains("ProIO IP-Address"))
            {
                   // Changing this field changes the destination of every later UDP send,
                   // including the timer-driven status requests.
                   deviceIPAddress = messageParts[1].Trim(); //The IP Address field ** may not apply to serial-only devices.
            }
            // The label checks are independent ifs using Contains, so one line can update several
            // fields if its label holds more than one of the keys.
            if (messageParts[0].Contains("Hardware Version"))
            {
                   deviceHardwareVersion = messageParts[1].Trim();
            }
            if (messageParts[0].Contains("Software Version"))
            {
                   deviceSoftwareVersion = messageParts[1].Trim();
            }
            if (messageParts[0].Contains("Sub-Net Mask"))
            {
                   deviceSubnetMask = messageParts[1].Trim();
            }
            // Contains matching means any label that includes "Port 1" as a substring also lands
            // here.
            if (messageParts[0].Contains("Port 1"))
            {
                   devicePort1 = messageParts[1].Trim();
            }
            if (messageParts[0].Contains("Port 2"))
            {
                   devicePort2 = messageParts[1].Trim();
            }
            if (messageParts[0].Contains("Port 3"))
            {
                   devicePort3 = messageParts[1].Trim();
            }
                        
            if (messageParts[0].Contains("DMX-Merge-Mode"))
            {
                   deviceDMXMergeMode = messageParts[1].Trim();
            }
            if (messageParts[0].Contains("DMX-Merge-Start"))
            {
                   deviceDMXStartChannel = messageParts[1].Trim();
            }
            if (messageParts[0].Contains("DMX-Merge-End"))
            {
                   deviceDMXEndChannel = messageParts[1].Trim();
            }
            // Only the exact trimmed values "OFF" and "ON" change the flag; any other value leaves
            // it as it was.
            if (messageParts[0].Contains("DMX-In"))
            {
                    if (messageParts[1].Trim() == "OFF")
                    {
                           deviceDMXMappingEnabled = false;
                    }
                    else if (messageParts[1].Trim() == "ON")
                    {
                           deviceDMXMappingEnabled = true;
                    }
            }
            if (messageParts[0].Contains("DMX-EaseIn TrigCh"))
            {
                   deviceDMXEaseInTriggerChannel = messageParts[1].Trim();
            }
            if (messageParts[0].Contains("DMX-Map-Digital"))
            {
                   deviceDMXDigitalStartChannel = messageParts[1].Trim();
            }
            if (messageParts[0].Contains("DMX-Map-Analog"))
            {
                   deviceDMXAnalogStartChannel = messageParts[1].Trim();
            }
            if (messageParts[0].Contains("DMXIn TimeOut"))
            {
                   deviceDMXInTimeout = messageParts[1].Trim();
            }
            if (messageParts[0].Contains("DMX-Frames"))
            {
                   deviceDMXFrameRate = messageParts[1].Trim();
            }
            if (messageParts[0].Contains("DMX-Byte Delay"))
            {
                   deviceDMXByteDelay = messageParts[1].Trim();
            }
            // Values are kept as trimmed strings with no range or format check; turning them into
            // numbers is left to whoever reads the properties.
            if (messageParts[0].Contains("Ease-In Time"))
            {
                   deviceEaseInTime = messageParts[1].Trim();
            }
        }

        // --=<[ METHODS ]>=------------------------------
        public void CloseMySocket()
        {
            // Branches on the same transport flag as SendMessage, so the serial port or the main
            // socket is released but not both.
            if (IsSerial)
            {
                // Clicking on the X in the GUI doesn't send Clsocket, so close it out when the window is closed
                deviceSerialPort.Close();
                // After Dispose the serial port object cannot be reopened; a rescan must build a
                // new device.
                deviceSerialPort.Dispose();
            }
            else
            {
                // Clicking on the X in the GUI doesn't send Clsocket, so close it out when the window is closed
                shouldKeepListening = false; // tell the listen thread
                // Closing the socket completes the pending BeginReceiveFrom; DeviceReceiveData
                // then sees shouldKeepListening false and stops, which is why the flag is cleared
                // first.
                deviceSocket.Close();
            }
        }  
        /// <summary>
        /// Public so that SendMessage and other code can ask every open window for this device to
        /// close through one event.
        /// </summary>
        public void TriggerCloseAllWindows()
        {
            if (CloseAllWindows != null)
            {
                CloseAllWindows();
            }
        }

        /// <summary>
        /// Clears the shared list returned by DeviceConsoleText in place.
        /// </summary>
        public void ClearConsoleText()
        {
            deviceConsoleText.Clear();
        }

        /// <summary>
        /// Runs on the caller's thread only to count lines and start the worker; the transfer
        /// itself happens in FirmwareUpdateSendFileBW_DoWork, then the verify worker.
        /// </summary>
        public void InitiateFirmwareUpdate(OpenFileDialog firmwareFile)
        {
                
            // INITIALIZE THE BACKGROUND WORKER
            BackgroundWorker firmwareUpdateBW = new BackgroundWorker();
  
            List<string> LineList = new List<string>();
	        int numLines = 0;

            // Build our FW update info object which will be used by the space that reads and sends the FW update file (This is the business logic, and stuff like update status should be here, not in the GUI
            FirmwareUpdateInfoObject firmwareInfo = new FirmwareUpdateInfoObject();

             // This socket is created per update and passed through the info object to both
             // workers, which close it on every exit path.
             Socket firmwareUpdateSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            // Bind the socket to a port for sending and vice versa
            IPEndPoint theEndpoint = new IPEndPoint(IPAddress.Any, 0);
            firmwareUpdateSocket.Bind(theEndpoint);

	        // With a 5000 ms timeout each Receive in the workers throws after 5 s of silence
	        // instead of blocking forever; a throw in the per-line wait ends the update.
	        firmwareUpdateSocket.ReceiveTimeout = 5000;

	        try
	        {
		          // The file is read twice: here only to count lines, then again in the worker to
		          // send them.
		          using (StreamReader firmwareUpdateFile = File.OpenText(firmwareFile.FileName))
		          {
                   string newLine = null;
                   // Peek returns -1 at end of file, so the loop reads every line, including an
                   // empty last line.
                   while (firmwareUpdateFile.Peek() != -1) 
                   {
				             newLine = firmwareUpdateFile.ReadLine();

                       // Only lines starting with ':' are counted; the worker sends only those
                       // lines too, and this count becomes the denominator of its progress
                       // percentage.
                       if (newLine.StartsWith(":"))
				                 numLines++;
				  }
		          firmwareUpdateFile.Close();


                  // The info object is the only state handed to the worker; the file name is
                  // re-opened there rather than sharing this reader.
                  firmwareInfo.theFileName = firmwareFile.FileName;
                  firmwareInfo.fileLineCount = numLines;
                  firmwareInfo.theFWUpdateSocket = firmwareUpdateSocket;

                  // Both handlers are attached before RunWorkerAsync, so the completion handler
                  // that starts verification cannot be missed.
                  firmwareUpdateBW.DoWork += new DoWorkEventHandler(FirmwareUpdateSendFileBW_DoWork);
                  firmwareUpdateBW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(FirmwareUpdateSendFileBW_RunWorkerCompleted);
                  // Cancellation is actually driven by the deviceFirmwareUpdateCanceled flag,
                  // which the worker polls once per line.
                  firmwareUpdateBW.WorkerSupportsCancellation = true;

                  // Returns at once; the worker runs on a pool thread and reports back through
                  // dispatcher-invoked events.
                  firmwareUpdateBW.RunWorkerAsync(firmwareInfo); // This will be the update info object

               
		          firmwareUpdateFile.Close();

	        }
        }
    catch (Exception e)
    {
	    // Reached if the file cannot be opened or read; the worker has not started yet, so closing
	    // the socket here is the only cleanup needed.
	    MessageBox.Show("Error: Didn't send yet, could not read file from disk. Original error: " + e.Message);
	    firmwareUpdateSocket.Close();
    }


}


        /// <summary>
        /// Called from FirmwareUpdateSendFileBW_RunWorkerCompleted with the object the send worker
        /// returned, which still holds the open UDP socket and, if connected, the TCP client and
        /// stream.
        /// </summary>
        public void VerifyFirmwareUpdate(FirmwareUpdateInfoObject firmwareInfoObject)
        {
                BackgroundWorker firmwareVerifyBW = new BackgroundWorker();

                firmwareVerifyBW.DoWork += new DoWorkEventHandler(FirmwareUpdateVerifyFileBW_DoWork);
                firmwareVerifyBW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(FirmwareUpdateVerifyFileBW_RunWorkerCompleted);
                firmwareVerifyBW.WorkerSupportsCancellation = true;

                // The verify worker uses the socket and TCP stream from the send stage, so those
                // must still be open when this runs.
                firmwareVerifyBW.RunWorkerAsync(firmwareInfoObject);
        }

        // This is the Send File function

        public void InitiateFileSend(OpenFileDialog fileSendFile)
        {
            // INITIALIZE THE BACKGROUND WORKER
            BackgroundWorker fileSendBW = new BackgroundWorker();
  
            List<string> LineList = new List<string>();
	        int numLines = 0;

            // Build our File Send info object which will be used by the space that reads and sends the file
            RemoteSendFileInfoObject sendFileInfo = new RemoteSendFileInfoObject();

            // Each file send gets its own UDP socket with an ephemeral port, kept apart from the
            // main socket's receive loop.
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            // Bind the socket to a port for sending and vice versa
            IPEndPoint theEndpoint = new IPEndPoint(IPAddress.Any, 0);
            socket.Bind(theEndpoint);

	        socket.ReceiveTimeout = 10000;

	        try
	        {
		          // The first pass counts every line, unlike the firmware path, because the send
		          // worker transmits every line.
		          using (StreamReader sendFile = File.OpenText(fileSendFile.FileName))
		          {
                   while (sendFile.Peek() != -1) 
                   {
				             sendFile.ReadLine();
				             // Counts all lines so the worker's percentage reaches exactly 100 on
				             // the last one.
				             numLines++;
				  }
		          sendFile.Close();


                  // The worker reopens the file by name and uses this count and socket.
                  sendFileInfo.theFileName = fileSendFile.FileName;
                  sendFileInfo.fileLineCount = numLines;
                  sendFileInfo.theSendFileSocket = socket;

                  // RemoteSendFileBW_RunWorkerCompleted sends the closing "!lae#" and closes the
                  // socket when the worker finishes without cancelling.
                  fileSendBW.DoWork += new DoWorkEventHandler(RemoteSendFileBW_DoWork);
                  fileSendBW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RemoteSendFileBW_RunWorkerCompleted);
                  fileSendBW.WorkerSupportsCancellation = true;

                  // Returns immediately; the line-by-line send runs on a pool thread.
                  fileSendBW.RunWorkerAsync(sendFileInfo);

		          sendFile.Close();
	        }
        }
        catch (Exception e)
        {
	        // Only file open or read failures before the worker starts land here; the socket is
	        // closed because no worker will take ownership of it.
	        MessageBox.Show("Error: Didn't send yet, could not read file from disk. Original error: " + e.Message);
	        socket.Close();
        }


        }



       /// <summary>
       /// Accepts only dotted quads of four decimal fields with values 0 to 255 written without
       /// leading zeros; for example "010" or "256" as a field fails, "10" passes. A null value
       /// throws at Split.
       /// </summary>
       public bool IsIPv4(string value)
        {
                // An empty string splits into one element and fails the count check below.
                string[] octets = value.Split('.');
                // Catches three-part or five-part strings, including a trailing dot, which yields
                // an empty fifth part.
                if (octets.Length != 4)
                    return false;
            int num;
            foreach (string octet in octets)
            {
                // TryParse accepts signs and surrounding whitespace, so the length check below is
                // what rejects forms such as "+5", " 5" or "-0".
                if (Int32.TryParse(octet, out num))
                {
                        // Comparing the parsed number's text length with the field's length
                        // rejects leading zeros: "007" parses to 7, whose text "7" has length 1,
                        // not 3.
                        if (num.ToString().Length.Equals(octet.Length) && num >= 0 && num <= 255)
                            continue;
                }
                // Reached when a field fails to parse or fails the checks, and rejects the whole
                // address.
                return false;
            }
            // Reached only after all four fields passed.
            return true;
        }






        // Background workers used by the firmware updater


        private void FirmwareUpdateSendFileBW_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a pool thread; only the info object and this class's fields are shared with
            // the UI, and UI work goes through the dispatcher.
            FirmwareUpdateInfoObject cmdLineInfoObject =  (FirmwareUpdateInfoObject)e.Argument;
            // linesLeft starts at the ':' line count from InitiateFirmwareUpdate; totalLines keeps
            // that count as the progress denominator.
            int linesLeft = cmdLineInfoObject.fileLineCount;
            int totalLines = linesLeft;
            Socket firmwareUpdateSocket = cmdLineInfoObject.theFWUpdateSocket;

            // One 1024-byte buffer is reused for every reply; each Receive or Read overwrites it
            // from index 0.
            byte[] buffer = new byte[1024];

            // The first character in any FW update must = 1 in order to be recognized as a FW update packet (rather than rs232 message)
            byte[] lineMessageFirstBytes = new Byte[2];
            // Only index 0 is set; index 1 stays 0, and that zero is what the reply check compares
            // against.
            lineMessageFirstBytes[0] = System.Convert.ToByte(1);

	        // Init FW update process
	        Thread sendThread = new Thread(() => SendMessageWithSocketAndDelay("!FNETDFU#", firmwareUpdateSocket));
	        // The start command is sent on its own thread so this worker can enter Receive right
	        // away; SendMessageWithSocketAndDelay holds the send back 10 ms.
	        sendThread.Start();
	        try
	        {
		        // Waits up to the 5 s socket timeout for any reply; a timeout is swallowed, so the
		        // update goes on whether or not the device answered.
		        firmwareUpdateSocket.Receive(buffer);
	        } 
	        catch (Exception)
	        {
	        }
	        string recvString = System.Text.Encoding.ASCII.GetString(buffer);
	        recvString.StartsWith("READY");

	        // A fixed 500 ms pause after the start handshake, before the TCP attempt.
	        Thread.Sleep(500);
        // The client always exists from here on, so the later null checks on client always pass
        // and the close calls always run.
        System.Net.Sockets.TcpClient client = new TcpClient();
        NetworkStream networkStream = null;
        client.ReceiveTimeout = 5000;
        // Uses deviceIPAddress as it is now; a reply that changed it earlier moves the TCP target
        // as well.
        IPAddress send_to_address = IPAddress.Parse(deviceIPAddress);


        if (FirmwareUpdateReadALine != null)
        {
            // Stage value 103 is raised just before the TCP attempt, so the UI can show a stage
            // rather than a percentage.
            Application.Current.Dispatcher.Invoke(FirmwareUpdateReadALine, new Object[]{103});
        }

        // Connect runs on a separate thread and its exceptions are swallowed, so this worker is
        // not held up by a slow or failed connect.
        Thread clientThread = new Thread(() => AttemptTCPConnect(client, send_to_address));
        clientThread.Start();
        // The worker waits a fixed 2 s, then takes whatever connection state exists; a connect
        // that finishes later is not used.
        Thread.Sleep(2000);
        // TCP is preferred when connected; otherwise every line goes over the UDP socket that did
        // the handshake.
        if (client.Connected == true)
        {
            cmdLineInfoObject.isTCPconnected = true;
            // The stream is created only on success, so networkStream stays null on the UDP path
            // and every use of it is behind isTCPconnected.
            networkStream = client.GetStream();
            Console.WriteLine("TCP Connected successfully");
        }
        else
        {
            Console.WriteLine("TCP Did NOT Connect");
        }

        if (FirmwareUpdateReadALine != null)
        {
            // Stage value 104 marks the end of the TCP attempt, whatever its result.
            Application.Current.Dispatcher.Invoke(FirmwareUpdateReadALine, new Object[] { 104 });
        }

        try
        {
            using (StreamReader firmwareUpdateFile = File.OpenText(cmdLineInfoObject.theFileName))
            {

                string line = null;
                double countLines = 0;

                // The cancel flag is checked before each line, so a cancel takes effect after the
                // current line's reply or timeout, not mid-line.
                while (firmwareUpdateFile.Peek() != -1 && deviceFirmwareUpdateCanceled == false)
                {
                    linesLeft--;

                    line = firmwareUpdateFile.ReadLine();

                    countLines = countLines + 1;

                    if (line.StartsWith(":"))
                    {
						// Char 1 encodes to byte 0x01 in ASCII, so each packet is that byte
						// followed by the unchanged line text.
						string theMessage = Convert.ToChar(1).ToString() + line; 

                        // The branch chosen once after the connect attempt holds for every line;
                        // there is no switch to UDP mid-transfer.
                        if (cmdLineInfoObject.isTCPconnected) // send via TCP
                        {
                            SendMessageWithTCP(theMessage, networkStream);
                        }
                        else
                        {
      						// Each UDP line gets its own short-lived thread with the 10 ms delay,
      						// while this worker goes straight to the blocking Receive below.
      						Thread sendLineThread = new Thread(() => SendMessageWithSocketAndDelay(theMessage, firmwareUpdateSocket));
      						sendLineThread.Start();
                        }


                        // Lock-step transfer: no further line is sent until this reply arrives, so
                        // the device is never more than one line behind.
                        try
                        {
                            if (cmdLineInfoObject.isTCPconnected)
                            {
                                networkStream.Read(buffer, 0, buffer.Length); 
                            }
                            else
                            {
                                firmwareUpdateSocket.Receive(buffer); 
                            }
                        }
                        catch (Exception x)
                        {
                            // On a timeout or socket error the user is told, the failure event is
                            // raised on the UI thread and everything is closed; e.Cancel stops the
                            // completion handler from starting verification.
                            MessageBox.Show("No response received. Original error: " + x.Message);
                            if (FirmwareUpdateFailed != null)
                            {
                                Application.Current.Dispatcher.Invoke(FirmwareUpdateFailed, new Object[]{});
                            }
                            firmwareUpdateSocket.Close();
                            client.Close();
                            firmwareUpdateFile.Close();
                            // Setting Cancel makes RunWorkerCompleted see Cancelled = true, and it
                            // skips reading e.Result.
                            e.Cancel = true;
                            return;
                        }

                        // Passes only when the reply's second byte is zero, since index 1 of the
                        // compared array was never set: a reply whose second byte is 0x00 gives
                        // "00" == "00", while 0x05 gives "05" and fails the update.
                        if (buffer[1].ToString("X2") == lineMessageFirstBytes[1].ToString("X2"))
                        {
                            if (FirmwareUpdateReadALine != null)
                            {
                                // Progress is countLines / totalLines × 100 as a double;
                                // countLines is a double, so there is no integer truncation.
                                Application.Current.Dispatcher.Invoke(FirmwareUpdateReadALine, new Object[] { (countLines / totalLines) * 100 });
                            }

                        }	
                        else
                        {
                            // A reply with a nonzero second byte is handled like no reply: failure
                            // event, full cleanup and a cancelled result.
                            if (FirmwareUpdateFailed != null)
                            {
                                Application.Current.Dispatcher.Invoke(FirmwareUpdateFailed, new Object[]{});
                            }
                            firmwareUpdateSocket.Close();
                            client.Close();
                            firmwareUpdateFile.Close();
                            e.Cancel = true;
                            return;
                        }
                    }
                }
                // Separates a user cancel from normal end of file, so a cancelled run never
                // reaches verification and its socket and client are closed here.
                if (deviceFirmwareUpdateCanceled == true)
                {
                    firmwareUpdateSocket.Close();
                    client.Close();
                    firmwareUpdateFile.Close();
                    e.Cancel = true;
                    return;
                }
                firmwareUpdateFile.Close();
            }
        }
        catch (Exception f)
        {
            MessageBox.Show("Sending Error: Could not read file from disk. Original error: " + f.Message);
            firmwareUpdateSocket.Close();
            client.Close();
            e.Cancel = true;
            return;
        }

		// The socket, client and stream stay open and are handed on inside the result, because the
		// verify worker keeps using them.
		cmdLineInfoObject.theFWUpdateSocket = firmwareUpdateSocket;
        if (client  != null)
        {
		// networkStream is null here if TCP did not connect; the verify worker then relies on
		// isTCPconnected being false.
		cmdLineInfoObject.theFWNetworkStream = networkStream;
		cmdLineInfoObject.theFWTCPClient = client;
        }	
		// The completion handler starts verification only when it sees exactly "Verify" here.
		cmdLineInfoObject.theUpdateStatus = "Verify";
	    cmdLineInfoObject.fileLineCount = totalLines;
        // Setting Result only on success means e.Result is read only on a non-cancelled run.
        e.Result = cmdLineInfoObject;
        }


        /// <summary>
        /// UDP-only form of the send worker with no TCP attempt and no FirmwareUpdateFailed event;
        /// failures only close the socket and cancel.
        /// </summary>
        private void OldFirmwareUpdateSendFileBW_DoWork(object sender, DoWorkEventArgs e)
        {
            FirmwareUpdateInfoObject cmdLineInfoObject =  (FirmwareUpdateInfoObject)e.Argument;
            int linesLeft = cmdLineInfoObject.fileLineCount;
            int totalLines = linesLeft;
            Socket firmwareUpdateSocket = cmdLineInfoObject.theFWUpdateSocket;

            byte[] buffer = new byte[1024];

            // The first character in any FW update must = 1 in order to be recognized as a FW update packet (rather than rs232 message)
            byte[] lineMessageFirstBytes = new Byte[2];
            lineMessageFirstBytes[0] = System.Convert.ToByte(1);

	        // Init FW update process
	        Thread sendThread = new Thread(() => SendMessageWithSocketAndDelay("!FNETDFU#", firmwareUpdateSocket));
	        // Same handshake as the current worker: the start command is sent on another thread
	        // with a 10 ms delay while this thread waits in Receive.
	        sendThread.Start();
	        try
	        {
		        // A missing reply times out after 5 s and is ignored.
		        firmwareUpdateSocket.Receive(buffer);
	        } 
	        catch (Exception)
	        {
	        }
	        string recvString = System.Text.Encoding.ASCII.GetString(buffer);
	        recvString.StartsWith("READY");

	        Thread.Sleep(500);

            try
            {
                using (StreamReader firmwareUpdateFile = File.OpenText(cmdLineInfoObject.theFileName))
                {

                    string line = null;
                    double countLines = 0;

                    while (firmwareUpdateFile.Peek() != -1 && deviceFirmwareUpdateCanceled == false)
                    {
                        linesLeft--;

                        line = firmwareUpdateFile.ReadLine();

                        countLines = countLines + 1;

                        // Only ':' lines are sent, each prefixed with byte 0x01, over UDP.
                        if (line.StartsWith(":"))
                        {
                            string theMessage = Convert.ToChar(1).ToString() + line;
                            Thread sendLinesThread = new Thread(() => SendMessageWithSocketAndDelay(theMessage, firmwareUpdateSocket));
                            sendLinesThread.Start();


                            try
                            {
                                firmwareUpdateSocket.Receive(buffer);
                            }
                            catch (Exception x)
                            {
                                MessageBox.Show("No response received. Original error: " + x.Message);
                                firmwareUpdateSocket.Close();
                                firmwareUpdateFile.Close();
                                e.Cancel = true;
                                return;
                            }

                            // Same check as the current worker: the reply's second byte must be
                            // zero.
                            if (buffer[1].ToString("X2") == lineMessageFirstBytes[1].ToString("X2"))
                            {
                                if (FirmwareUpdateReadALine != null)
                                {
                                    Application.Current.Dispatcher.Invoke(FirmwareUpdateReadALine, new Object[] { (countLines / totalLines) * 100 });
                                }

                            }
                            else
                            {
                                // A bad reply closes the socket and file without raising any
                                // failure event; the UI learns of it only through the missing
                                // verify stage.
                                firmwareUpdateSocket.Close();
                                firmwareUpdateFile.Close();
                                e.Cancel = true;
                                return;
                            }
                        }
                    }
                    if (deviceFirmwareUpdateCanceled == true)
                    {
                        firmwareUpdateSocket.Close();
                        firmwareUpdateFile.Close();
                        e.Cancel = true;
                        return;
                    }
                    firmwareUpdateFile.Close();
                }
            }
            catch (Exception f)
            {
                MessageBox.Show("Sending Error: Could not read file from disk. Original error: " + f.Message);
                firmwareUpdateSocket.Close();
                e.Cancel = true;
                return;
            }

            // Unlike the current worker, no TCP client or stream is stored, so verify would use
            // UDP for every line.
            cmdLineInfoObject.theFWUpdateSocket = firmwareUpdateSocket;
            cmdLineInfoObject.theUpdateStatus = "Verify";
            cmdLineInfoObject.fileLineCount = totalLines;
            e.Result = cmdLineInfoObject;
        }

	    /// <summary>
	    /// Runs when the send worker ends, on the context captured when RunWorkerAsync was called,
	    /// and decides whether to chain into verification.
	    /// </summary>
	    private void FirmwareUpdateSendFileBW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The flag is cleared whether the run finished, failed or was cancelled, so the next
            // transfer starts uncancelled.
            deviceFirmwareUpdateCanceled = false;
            BackgroundWorker worker = (BackgroundWorker)sender;
            // Cancelled covers both user cancel and failure paths in the worker; only a full
            // successful send reaches verification.
            if (!e.Cancelled)
            {
                // RETURN THE DATA THEN VERIFY
    			FirmwareUpdateInfoObject updateInfo = (FirmwareUpdateInfoObject)e.Result;

                // START BW to read back the firmware file sent and verify against what's on device.
                if(updateInfo.theUpdateStatus == "Verify"){
                    if (FirmwareUpdateReadALine != null)
                    {
    				    // Stage value 101 marks the switch from sending to verifying.
    				    Application.Current.Dispatcher.Invoke(FirmwareUpdateReadALine, new Object[]{101}); 
                    }
                    // Hands the still-open socket and TCP connection to the verify worker; they
                    // are closed there.
                    VerifyFirmwareUpdate(updateInfo);
                }
            }
            // Each worker is created per run, so it is disposed here once its result is no longer
            // needed.
            worker.Dispose();
        }

        /// <summary>
        /// Second pass over the same file: each ':' line is resent with lead byte 0x03 and the
        /// device must answer with a zero second byte, as in the send stage.
        /// </summary>
        private void FirmwareUpdateVerifyFileBW_DoWork(object sender, DoWorkEventArgs e)
        {
            FirmwareUpdateInfoObject cmdLineInfoObject =  (FirmwareUpdateInfoObject)e.Argument;
            int linesLeft = cmdLineInfoObject.fileLineCount;
            int totalLines = linesLeft;
            // These were opened by the send worker; client and networkStream are null when the
            // send stage used UDP only.
            Socket firmwareUpdateSocket = cmdLineInfoObject.theFWUpdateSocket;
            // client is null only if the send stage never stored one, hence the null checks before
            // each Close below.
            TcpClient client = cmdLineInfoObject.theFWTCPClient;
            NetworkStream networkStream = cmdLineInfoObject.theFWNetworkStream;

            byte[] buffer = new byte[1024];

            // The first character of a verify packet is 3
            byte[] verifyMessageFirstBytes = new Byte[2];
            // Only index 0 is set; index 1 stays 0, which is the value replies are compared
            // against.
            verifyMessageFirstBytes[0] = System.Convert.ToByte(3);

            try
            {
                using (StreamReader firmwareVerifyFile = File.OpenText(cmdLineInfoObject.theFileName))
                {
                    // Seeded with a non-null value only so the loop runs once; it becomes null at
                    // end of file.
                    string lineFromFile = "Ready";
                    double countLines = 0;

                    // Ends either on end of file, via the else branch below, or when the cancel
                    // flag is set.
                    while ((lineFromFile != null) && (deviceFirmwareUpdateCanceled == false))
                    {
                        linesLeft--;

                        // Peek returning -1 means end of file, which sets lineFromFile to null and
                        // ends the loop on the next check.
                        if (firmwareVerifyFile.Peek() != -1)
                        {
                            lineFromFile = firmwareVerifyFile.ReadLine();
                            countLines = countLines + 1;

                            if (lineFromFile.StartsWith(":"))
                            {
                                // Char 3 becomes byte 0x03 in ASCII, which sets verify packets
                                // apart from the 0x01 send packets on the same link.
                                string theMessage = Convert.ToChar(3).ToString() + lineFromFile;

                                if (cmdLineInfoObject.isTCPconnected) // send via TCP
                                {
                                    SendMessageWithTCP(theMessage, networkStream);
                                }
                                else
                                {
                                    // 0x03 is used for Verify
                                    Thread sendLinesThread = new Thread(() => SendMessageWithSocketAndDelay(theMessage, firmwareUpdateSocket));
                                    sendLinesThread.Start();
                                }


                                try
                                {

                                    // Reads over the same transport the send stage chose, so a TCP
                                    // transfer also verifies over TCP.
                                    if (cmdLineInfoObject.isTCPconnected)
                                    {
                                        networkStream.Read(buffer, 0, buffer.Length);
                                    }
                                    else
                                    {
                                        firmwareUpdateSocket.Receive(buffer);
                                    }
                                }
                                catch (Exception y)
                                {
                                    MessageBox.Show("No response received. Original error: " + y.Message);
                                    if (FirmwareUpdateFailed != null)
                                    {
                                        Application.Current.Dispatcher.Invoke(FirmwareUpdateFailed, new Object[]{});
                                    }
                                    firmwareUpdateSocket.Close();
                                    if (client != null)
                                    {
                                        client.Close();
                                    }
                                    firmwareVerifyFile.Close();
                                    e.Cancel = true;
                                    return;
                                }

                                // Same rule as the send stage: the reply's second byte must be
                                // zero, or verification fails and the worker cancels.
                                if (buffer[1].ToString("X2") == verifyMessageFirstBytes[1].ToString("X2"))
                                {
                                    if (FirmwareUpdateReadALine != null)
                                    {
                                        Application.Current.Dispatcher.Invoke(FirmwareUpdateReadALine, new Object[]{(countLines / totalLines) * 100}); 
                                    }
                                }
                                else
                                {
                                    if (FirmwareUpdateFailed != null)
                                    {
                                        Application.Current.Dispatcher.Invoke(FirmwareUpdateFailed, new Object[]{});
                                    }
                                    firmwareUpdateSocket.Close();
                                    if (client != null)
                                    {
                                        client.Close();
                                    }
                                    firmwareVerifyFile.Close();
                                    e.Cancel = true;
                                    return;
                                }
                            }
                        }
                        else
                        {
                          // Stops the loop after the last line; lines not starting with ':' are
                          // skipped but still counted in countLines.
                          lineFromFile = null;


                        }
                    }
                    // A cancel during verify closes the socket and client and skips the closing
                    // message and stage 102.
                    if (deviceFirmwareUpdateCanceled == true)
                    {
                        firmwareUpdateSocket.Close();
                        if (client != null)
                        {
                            client.Close();
                        }
                        firmwareVerifyFile.Close();
                        e.Cancel = true;
                        return;
                    }
                    firmwareVerifyFile.Close();
                    // The "Verified" status is set in the result, but the completion handler for
                    // this worker does not read it.
                    cmdLineInfoObject.theUpdateStatus = "Verified";
                    e.Result = cmdLineInfoObject;

                }
            }
            catch (Exception f)
            {
                MessageBox.Show("Verify Error: Could not read file from disk. Original error: " + f.Message);
                firmwareUpdateSocket.Close();
                if (client != null)
                {
                    client.Close();
                }
                e.Cancel = true;
                return;
            }

            // Reached only after every line verified without a cancel.
            char value = Convert.ToChar(2);
            // The closing message is two bytes, 0x02 then 0x00, once ASCII-encoded.
            string endMessage = value.ToString() + Convert.ToChar(0).ToString(); 
            // Sent over UDP from the firmware socket even when the lines went over TCP.
            SendMessageWithSocket(endMessage, firmwareUpdateSocket);
            if (FirmwareUpdateReadALine != null)
            {
                // Stage value 102 reports that verification and the closing message have finished.
                Application.Current.Dispatcher.Invoke(FirmwareUpdateReadALine, new Object[]{102}); 
            }
            // Last use of the transfer's socket and TCP client; both are closed here on the
            // success path.
            firmwareUpdateSocket.Close();
            if (client != null)
            {
                client.Close();
            }
        }


	    private void FirmwareUpdateVerifyFileBW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
                    // Only resets the cancel flag and disposes the worker; it raises no completion
                    // event itself, so stage 102 is the only success signal.
                    deviceFirmwareUpdateCanceled = false;
                    BackgroundWorker worker = (BackgroundWorker)sender;
                    worker.Dispose();
        }

        /// <summary>
        /// Streams a text file to the device one UDP datagram per line, paced at 500 ms per line
        /// and with no reply awaited, framed by "!las#" before and "!lae#" after.
        /// </summary>
        private void RemoteSendFileBW_DoWork(object sender, DoWorkEventArgs e)
        {
            RemoteSendFileInfoObject cmdLineInfoObject =  (RemoteSendFileInfoObject)e.Argument;
            int linesLeft = cmdLineInfoObject.fileLineCount;
            int totalLines = linesLeft;
            Socket sendFileSocket = cmdLineInfoObject.theSendFileSocket;

	        // Opens the transfer; every exit path that gets this far, success, cancel or error,
	        // also sends "!lae#" to close it.
	        SendMessageWithSocket("!las#", sendFileSocket);

	        // Gives the device 500 ms after the opening command before the first line.
	        Thread.Sleep(500);

	        try
	        {
		          using (StreamReader sendFile = File.OpenText(cmdLineInfoObject.theFileName))
		          {

                   string line = null;
                   double countLines = 0;

                   // The shared firmware cancel flag also stops this transfer, checked before each
                   // line.
                   while (sendFile.Peek() != -1 && deviceFirmwareUpdateCanceled == false) 
                   {
				             linesLeft--;

				             line = sendFile.ReadLine();

                             countLines = countLines + 1;

                                 // Every line is sent as read, with no ':' filter and no prefix
                                 // byte, and empty lines give empty datagrams.
                                 SendMessageWithSocket(line, sendFileSocket);
                                 // Fixed pacing instead of acknowledgements: a 20-line file takes
                                 // at least 10 s.
                                 Thread.Sleep(500);

                             if (FirmwareUpdateReadALine != null)
                             {
                                 Application.Current.Dispatcher.Invoke(FirmwareUpdateReadALine, new Object[]{(countLines / totalLines) * 100}); 
                             }
                        }
                   // On cancel the transfer is closed with "!lae#" here, since the completion
                   // handler skips cancelled runs.
                   if (deviceFirmwareUpdateCanceled == true)
                   {
                       // Sent before closing the socket, so the closing command still goes out on
                       // the transfer's own port.
                       SendMessageWithSocket("!lae#", sendFileSocket);
                       sendFileSocket.Close();
                       sendFile.Close();
                       e.Cancel = true;
                       return;
                   }
		          sendFile.Close();
	        }
        }
        catch (Exception f)
        {
            // A read error mid-file still closes the device-side transfer before the error is
            // shown.
            SendMessageWithSocket("!lae#", sendFileSocket);
            MessageBox.Show("Sending Error: Could not read file from disk. Original error: " + f.Message);
            sendFileSocket.Close();
            e.Cancel = true;
            return;
        }

		cmdLineInfoObject.theSendFileSocket = sendFileSocket;
		// The completion handler does not check this status; it ends the transfer for any run that
		// was not cancelled.
		cmdLineInfoObject.theSendFileStatus = "Verify";
	    cmdLineInfoObject.fileLineCount = totalLines;
        e.Result = cmdLineInfoObject;

        }

	    /// <summary>
	    /// Ends a successful file send; on cancelled runs the worker has already sent "!lae#" and
	    /// closed the socket.
	    /// </summary>
	    private void RemoteSendFileBW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Clears the shared cancel flag in every case, so the next transfer is not cancelled
            // at once.
            deviceFirmwareUpdateCanceled = false;
            BackgroundWorker worker = (BackgroundWorker)sender;
            // Cancelled runs have no e.Result, so the result is read only in this branch.
            if (!e.Cancelled)
            {
                // RETURN THE DATA
    			RemoteSendFileInfoObject sendFileInfo = (RemoteSendFileInfoObject)e.Result;
                Socket sendFileSocket = sendFileInfo.theSendFileSocket;

                if (FirmwareUpdateReadALine != null)
                {
    				// Stage value 101 is raised here as well, marking the end of a file send.
    				Application.Current.Dispatcher.Invoke(FirmwareUpdateReadALine, new Object[]{101}); 
                }

                    // Closes the device-side transfer, then frees the socket that InitiateFileSend
                    // created.
                    SendMessageWithSocket("!lae#", sendFileSocket);
                    sendFileSocket.Close();


            }
            worker.Dispose();
        }

        // --=<[ NETWORK STUFF ]>=--------------------------
        

        // Device specific receive listener.  Receives messages from the Galnolor Device and passes it to be processed.
        private void StartListening()
        {  
            // The endpoint only satisfies the ref parameter; after each receive it holds the
            // sender's address.
            IPEndPoint theEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint localEndPoint = (EndPoint)theEndpoint; 

            // StateObject carries the buffer and socket to the callback; the same object is reused
            // for every later receive in this loop.
            StateObject state = new StateObject();
            state.workSocket = deviceSocket;

            try
            {
                // If this first call throws, the error is swallowed and no receive is pending, so
                // this device gets no UDP messages.
                deviceSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref localEndPoint, new AsyncCallback(DeviceReceiveData), state);  
            }
            catch(System.Exception)
            {
                
            }
        }  
        // Reads data incoming on the device socket and passes the received string on to ProcessIncomingMessage
        private void DeviceReceiveData(IAsyncResult asyncResult)
        {
            // Runs on an I/O thread, so the received text is passed to the UI thread below rather
            // than handled here.
            StateObject so = (StateObject)asyncResult.AsyncState;
            Socket s = so.workSocket;

            //Sender
            IPEndPoint receiveEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint receiveRemoteEP = (EndPoint)receiveEndpoint;

            // Once CloseMySocket clears the flag, this callback neither ends the receive nor
            // re-arms it, and the loop stops.
            if (shouldKeepListening)
            {
                //Read data
                int read = 0;
                try
                {
                    // After the socket is closed, or on a receive error, this throws and read
                    // stays 0.
                    read = s.EndReceiveFrom(asyncResult, ref receiveRemoteEP);
                }
                catch (System.Exception)
                {
                    // Keep listening after a failed receive
                    try
                    {
                        // A failed receive re-arms the loop here; read is still 0, so the block
                        // below is skipped and the loop is not re-armed twice.
                        s.BeginReceiveFrom(so.buffer, 0, StateObject.BufferSize, SocketFlags.None, 
                                            ref receiveRemoteEP, new AsyncCallback(DeviceReceiveData), so);  
                    }
                    catch (System.Exception)
                    {
                    }
                }

                // Only a datagram with data is processed and re-arms the loop here; a zero-length
                // datagram received without error leaves no receive pending.
                if (read > 0)
                {
                    // Decodes only the bytes received, as ASCII; a datagram longer than the buffer
                    // is not joined with a later one.
                    string strContent = System.Text.Encoding.ASCII.GetString(so.buffer, 0, read);
                    String senderInfo = String.Format("{0}", ((IPEndPoint)receiveRemoteEP).Address);

                    // Use dispatcher to allow GUI updates.  Called anonymous function with Invoke to process the message
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                        delegate()
                        {
                            // Synchronous Invoke: the next receive is not armed until the UI
                            // thread has processed this message, so messages are handled in
                            // arrival order.
                            ProcessIncomingMessage(strContent);
                        }
                    ));

                    // Repeat process for this socket
                    try
                    {
                        // Re-arms with the same buffer, which is safe because the Invoke above has
                        // already finished with its contents.
                        s.BeginReceiveFrom(so.buffer, 0, StateObject.BufferSize, SocketFlags.None, 
                                            ref receiveRemoteEP, new AsyncCallback(DeviceReceiveData), so);  
                    }
                    catch(System.Exception)
                    {
                    }

                }
            }
        }


       /// <summary>
       /// Runs on the UI thread for both serial and UDP input; the checks are independent, so one
       /// message can update settings, reach the target window and reach the console.
       /// </summary>
       private void ProcessIncomingMessage(string aMessage)
       {
                    // Any colon counts, so lines not meant as settings still go through the label
                    // matching and are ignored if no label matches.
                    if(aMessage.Contains(":"))
                    {
                       ProcessIncomingValueSetting(aMessage);
                    }

                    // A message starting with "Target" is dropped here when no target window
                    // exists, which is the case for network-constructed devices unless it is set
                    // from outside.
                    if(aMessage.StartsWith("Target")) // Pass messages to target window
                    {
                        if(targetSystemWindow != null)
                        {
                            targetSystemWindow.IncomingTargetMessage(aMessage, "Target");
                        }
                    }

                    // RGB messages go to the same window method, with the kind as the second
                    // argument.
                    if(aMessage.StartsWith("RGB")) // Pass messages to target window
                    {
                        Console.WriteLine("Got an RGB message");
                        if(targetSystemWindow != null)
                        {
                            targetSystemWindow.IncomingTargetMessage(aMessage, "RGB");
                        }
                    }

                    // Pass message to consoleView
                    if (NewMessageReceived != null)
                                {
                                    // Every message reaches the console subscribers, whatever the
                                    // branches above did.
                                    NewMessageReceived(aMessage);
                                }
       }
        // --=<[ VARIABLE INFO UDP ]>=-------------------------------
        // Receive listener specifically for variable status

        public void DeviceVariableInfoStartListening()  // Need to send this when device status view is constructed
        {  
            // Needs the network constructor to have created deviceVariableInfoSocket; on a
            // serial-constructed device that socket is null and the receive call throws.
            IPEndPoint theVarInfoEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint localVarInfoEndPoint = (EndPoint)theVarInfoEndpoint; 

            StateObject varInfoState = new StateObject();
            varInfoState.workSocket = deviceVariableInfoSocket;

            // Armed before the timer starts, so the first status reply has a pending receive
            // waiting for it.
            deviceVariableInfoSocket.BeginReceiveFrom(varInfoState.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref localVarInfoEndPoint, new AsyncCallback(ReceiveVariableInfoData), varInfoState);

            // From now on "!gva#" is sent from this socket every second.
            variableStatusTimer.Start();
            // Set after arming; the flag is read only when a packet completes, so a reply cannot
            // arrive before it is true.
            variableScanEnabled = true;
        }

        /// <summary>
        /// Decodes a status packet into up to 100 decimal strings and passes them to the UI through
        /// ProcessVariableInfoMessage, then re-arms itself.
        /// </summary>
        private void ReceiveVariableInfoData(IAsyncResult asyncResult)
        {
            StateObject so = (StateObject)asyncResult.AsyncState;
            Socket s = so.workSocket;

            //Sender
            IPEndPoint receiveEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint receiveRemoteEP = (EndPoint)receiveEndpoint;

            //Read data
            int read = 0;
            try
            {
                // Errors are swallowed and read stays 0, which ends the loop below without
                // re-arming.
                read = s.EndReceiveFrom(asyncResult, ref receiveRemoteEP);
            }
            catch (System.Exception)
            {
            }


            // Either a cleared scan flag or an empty or failed receive stops the loop for good;
            // restarting means calling DeviceVariableInfoStartListening again.
            if (variableScanEnabled && read > 0)
            {

                // Reset the array each time through
                Array.Clear(deviceVariableList, 0, deviceVariableList.Length); 

                // Counts decoded values and indexes deviceVariableList; entries past the last
                // value stay null after the clear.
                int indexingInt = 0;
                // Values start at byte 4; bytes 0 to 3 are not decoded.
                int bufPoint = 4; // skip first 4 bytes
                // Of the bytes after the first four, the last two are not decoded: a 10-byte
                // packet leaves 4 bytes, giving two values from bytes 4-5 and 6-7.
                int bytesInPacketLeft = read - 6; // skip last 2 bytes

                // Three limits: payload left, staying inside the bytes read, and the 100-entry
                // array.
                while ((bytesInPacketLeft > 0) && (bufPoint + 1 < read) && (indexingInt < 100))
                {
                  byte[] packetBytes = new byte[2]{0x00, 0x00};
                  // The first byte of each pair goes into the high position and the next into the
                  // low one, so bytes 0x01 0x02 decode to 258 on a little-endian machine.
                  packetBytes[1] = so.buffer[bufPoint]; 
                  packetBytes[0] = so.buffer[bufPoint + 1];

                  // Values are stored as decimal strings in the range 0 to 65535.
                  deviceVariableList[indexingInt] = BitConverter.ToUInt16(packetBytes, 0).ToString();
                  indexingInt++;
                  bufPoint += 2;
                  bytesInPacketLeft -= 2;

                 }


                // Synchronous Invoke means the UI handlers finish with the shared array before the
                // next receive is armed and can refill it.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate()
                {
                    ProcessVariableInfoMessage(deviceVariableList);
                }
                ));

                // Repeat process for this socket
                s.BeginReceiveFrom(so.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref receiveRemoteEP, new AsyncCallback(ReceiveVariableInfoData), so);  
            }
        }


       /// <summary>
       /// Subscribers get the class's shared array itself, which the next status packet clears and
       /// refills, so they must copy anything they want to keep.
       /// </summary>
       private void ProcessVariableInfoMessage(String[] deviceVariableList)
       {
                    // Pass variable info message to device window for UI update
                    if (NewVariableInfoArray != null)
                    {
                        NewVariableInfoArray(deviceVariableList);
                    }
       }

        // This is what we call to ask the device what variables are active
        private void SendGetVariableStatusCommand(object source, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a timer pool thread every second and parses DeviceIPAddress each time, so an
            // address change from a reply takes effect on the next tick.
            IPAddress remoteIPAddress = IPAddress.Parse(DeviceIPAddress);
            IPEndPoint remoteDeviceEndPoint = new IPEndPoint(remoteIPAddress, remotePort);
            byte[] messageData = System.Text.Encoding.ASCII.GetBytes("!gva#");
            // Sending from the status socket sets its port as the datagram's source;
            // ReceiveVariableInfoData listens on that socket.
            deviceVariableInfoSocket.SendTo(messageData, remoteDeviceEndPoint);
        }

        // --=<[ VARIABLE TITLES ]>=--------------------------------------------
        // Separate socket and listen thread for variable titles
        
        
        private void VariableTitlesStartListening()  // Need to send this when device is constructed
        {  
            // Called once by the network constructor; the pending receive waits for a title reply.
            IPEndPoint theVarTitleEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint localVarTitleEndPoint = (EndPoint)theVarTitleEndpoint; 

            StateObject varTitleState = new StateObject();
            varTitleState.workSocket = deviceVariableTitleSocket;
            try
            {
                // A failure to arm is swallowed, and then no titles are ever received.
                deviceVariableTitleSocket.BeginReceiveFrom(varTitleState.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref localVarTitleEndPoint, new AsyncCallback(ReceiveVariableTitleData), varTitleState);
            }
            catch(System.Exception)
            {
                
            }
        }  



        /// <summary>
        /// Handles each title datagram; the loop continues only while variableTitlesEnabled is true
        /// when a datagram completes.
        /// </summary>
        private void ReceiveVariableTitleData(IAsyncResult asyncResult)
        {
            StateObject so = (StateObject)asyncResult.AsyncState;
            Socket s = so.workSocket;

            //Sender
            IPEndPoint receiveEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint receiveRemoteEP = (EndPoint)receiveEndpoint;

            // If the flag is false when a datagram completes, the receive is neither ended nor
            // re-armed, so titles stop for the life of the object; set the flag before calling
            // SendGetVariableTitlesCommand.
            if (variableTitlesEnabled)
            {
                //Read data
                int read = 0;
                try
                {
                        // A failure leaves read at 0, and the loop then stops without re-arming.
                        read = s.EndReceiveFrom(asyncResult, ref receiveRemoteEP);
                }
                catch (System.Exception)
                {
                }
              
                // A zero-length datagram also ends the loop, since only this branch re-arms.
                if (read > 0)
                {
                    string strContent = System.Text.Encoding.ASCII.GetString(so.buffer, 0, read);
                    String senderInfo = String.Format("{0}", ((IPEndPoint)receiveRemoteEP).Address);

                    // Use dispatcher to allow GUI updates.  Called anonymous function with Invoke to process the message
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                        delegate()
                        {
                            // Synchronous Invoke, so each title message is fully handled before
                            // the buffer is reused for the next receive.
                            ProcessVariableTitleMessage(strContent);
                        }
                    ));

                    // Repeat process for this socket
                    try
                    {
                        // keep pounding away at this looking for the next message.
                        s.BeginReceiveFrom(so.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref receiveRemoteEP, new AsyncCallback(ReceiveVariableTitleData), so);
                    }
                    catch (System.Exception)
                    {
                    }

                }
            }
        }
        private void ProcessVariableTitleMessage(string aMessage)
        {

            // The title text goes to title subscribers first, then to the console subscribers, on
            // the UI thread.
            if (NewVariableTitle != null)
            {
                NewVariableTitle(aMessage);
            }
            // Pass message to device GUI to update variable titles
            if (NewMessageReceived != null)
            {
                // Title replies also reach the same console event as normal device messages.
                NewMessageReceived(aMessage);
            }
        }

        /// <summary>
        /// Asks the device for its variable titles; the reply is handled only if
        /// variableTitlesEnabled is already true when it arrives.
        /// </summary>
        public void SendGetVariableTitlesCommand()
        {
            IPAddress remoteIPAddress = IPAddress.Parse(DeviceIPAddress);
            IPEndPoint remoteDeviceEndPoint = new IPEndPoint(remoteIPAddress, remotePort);
            // Sent as a plain ASCII command string inside "!" and "#", like the other commands in
            // this class.
            byte[] messageData = System.Text.Encoding.ASCII.GetBytes("!gfcvariable.csv#");
            // Sent from the title socket so that socket's bound port is the source, the one the
            // title receive loop listens on.
            deviceVariableTitleSocket.SendTo(messageData, remoteDeviceEndPoint);
        }
    }
}
