/*
 * Represents one show-control unit that can be reached either by IP address or by serial port, and
 * keeps its volume, bass, treble and serial baud settings as cached values. Replies from the base
 * connection arrive in ProcessIncomingValueSetting, which parses them into those fields and then
 * raises the base change notification. The IP constructor also opens four UDP sockets: show
 * status, show info, input monitor and timecode. Each socket sends its own request strings to
 * remotePort, and each runs an asynchronous receive loop that hands every datagram to the UI
 * dispatcher, where a Process method turns it into one of the public events. Two timers drive
 * repeated polling: showStatusTimer sends show status requests and timecodeCheckTimer sends
 * timecode requests.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Timers;
using System.IO.Ports;

namespace IxmeRio
{
    public class GalnolorProCommanderPHX : GalnolorDevice
    {
        /// <summary>
        /// Device-side UDP port. Every direct socket send in this class goes to this port at
        /// DeviceIPAddress.
        /// </summary>
        private const int remotePort = 22202;

        // - device properties
        private string deviceDaisyChainMode = "0";
        /// <summary>
        /// The tone and volume fields are kept as the raw text from replies, with '*' stripped.
        /// Each one stays "0" until a matching reply has been parsed.
        /// </summary>
        private string deviceDaisyChainBaud = "0";
        private string deviceMasterVolume = "0";
        private string deviceMasterBass = "0";
        private string deviceMasterTreble = "0";
        private string deviceVolume1 = "0";
        private string deviceBass1 = "0";
        private string deviceTreble1 = "0";
        private string deviceVolume2 = "0";
        private string deviceBass2 = "0";
        private string deviceTreble2 = "0";
        private string timecodeTimeout = "0";

        private bool deviceInput1State;
        private bool deviceInput2State;
        private bool deviceInput3State;
        private bool deviceInput4State;
        private bool deviceInput5State;
        private bool deviceInput6State;
        private bool deviceInput7State;
        private bool deviceInput8State;
        private bool deviceInput9State;
        private bool deviceInput10State;
        private bool deviceInput11State;
        private bool deviceInput12State;
        private bool deviceInput13State;
        private bool deviceInput14State;
        private bool deviceInput15State;
        private bool deviceInput16State;

        private bool deviceOutput1State;
        private bool deviceOutput2State;
        private bool deviceOutput3State;
        private bool deviceOutput4State;
        private bool deviceOutput5State;
        private bool deviceOutput6State;
        private bool deviceOutput7State;
        private bool deviceOutput8State;
        private bool deviceOutput9State;
        private bool deviceOutput10State;
        private bool deviceOutput11State;
        private bool deviceOutput12State;
        private bool deviceOutput13State;
        private bool deviceOutput14State;
        private bool deviceOutput15State;
        private bool deviceOutput16State;

        /// <summary>
        /// Gates re-arming of the timecode receive loop. It starts false, so a caller must set
        /// TimecodeEnabled before timecode datagrams will keep being received.
        /// </summary>
        private bool timecodeEnabled = false;

        /// <summary>
        /// Only the IP-address constructor creates and binds these sockets. Any method that sends
        /// or listens on them depends on that constructor having been used.
        /// </summary>
        private Socket deviceInputMonitorSocket;
        private Socket deviceTimecodeSocket;
        private Socket deviceShowInfoSocket;
        private Socket deviceShowStatusSocket;

        // - timer
        private System.Timers.Timer timecodeCheckTimer = new System.Timers.Timer(500);
        /// <summary>
        /// Polls show status once per second after DeviceShowStatusStartListening has attached its
        /// handler. Nothing in this class enables it, so the caller must start it.
        /// </summary>
        public System.Timers.Timer showStatusTimer = new System.Timers.Timer(1000);

        /// <summary>
        /// Index into the fixed list 9600, 19200, 38400, 57600, 115200, which maps to 0 through 4.
        /// An unrecognized rate in a reply leaves the previous index in place.
        /// </summary>
        private int serialPort1BaudRateIndex;
        private int serialPort2BaudRateIndex;
        private int serialPort3BaudRateIndex;

        // - show list
        List<string> deviceShowList = new List<string>();

        #region Events

        /// <summary>
        /// All of these events are raised from inside Dispatcher.Invoke, so handlers run on the
        /// application's UI thread.
        /// </summary>
        public event NewShowStatusMessageReceivedHandler NewShowStatusMessageReceived;
        public delegate void NewShowStatusMessageReceivedHandler(string msg);

        public event NewShowInfoMessageReceivedHandler NewShowInfoReceived;
        public delegate void NewShowInfoMessageReceivedHandler(string msg);

        public event NewInputMonitorInitializeMessageReceivedHandler NewInputMonitorInitializeMessageReceived;
        public delegate void NewInputMonitorInitializeMessageReceivedHandler(string msg);

        public event NewInputMonitorMessageReceivedHandler NewInputMonitorMessageReceived;
        public delegate void NewInputMonitorMessageReceivedHandler(string inputNum, string inputVal);

        public event NewTimecodeMessageReceivedHandler NewTimecodeMessageReceived;
        public delegate void NewTimecodeMessageReceivedHandler(string msg);
        #endregion

        #region Constructor(s)

        /// <summary>
        /// Each receive socket binds to IPAddress.Any on port 0, so the OS picks a free local port.
        /// Requests of the matching kind are sent from that same socket, so the device's replies to
        /// the sender come back to it. The timecode socket is bound here but does not listen until
        /// DeviceTimecodeStartListening is called.
        /// </summary>
        public GalnolorProCommanderPHX(string anIPAddress)
            : base(anIPAddress, "ProCommanderPHX")
        {
            // - set up UDP socket for incoming Show Status messages
            this.deviceShowStatusSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint aLocalIPEndpoint = new IPEndPoint(IPAddress.Any, 0);
            this.deviceShowStatusSocket.Bind(aLocalIPEndpoint);
            this.DeviceShowStatusStartListening();

            // - set up UDP socket for incoming Show Info messages
            this.deviceShowInfoSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint aLocalIPEndpointShowInfo = new IPEndPoint(IPAddress.Any, 0);
            this.deviceShowInfoSocket.Bind(aLocalIPEndpointShowInfo);
            this.DeviceShowInfoStartListening();

            // - set up UDP socket for incoming input monitor messages
            this.deviceInputMonitorSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint aLocalIPEndpointInput = new IPEndPoint(IPAddress.Any, 0);
            this.deviceInputMonitorSocket.Bind(aLocalIPEndpointInput);
            this.DeviceInputMonitorStartListening();

            // - set up UDP socket for incoming timecode messages
            this.deviceTimecodeSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint aLocalIPEndpointTimecode = new IPEndPoint(IPAddress.Any, 0);
            this.deviceTimecodeSocket.Bind(aLocalIPEndpointTimecode);

            // The initial queries run on a separate thread, so the 1.5 second wait in
            // GetInitialValues does not block the caller of the constructor.
            Thread aThread = new Thread(GetInitialValues);
            aThread.Start();
        }

        /// <summary>
        /// The serial path creates none of the UDP sockets. Only the query sequence in
        /// GetInitialValues is started, and it goes through the base SendMessage.
        /// </summary>
        public GalnolorProCommanderPHX(SafeSerialPort aSerialPort, bool isSerialDevice)
            : base(aSerialPort, "ProCommanderPHX")
        {
                Thread aThread = new Thread(GetInitialValues);
                aThread.Start();
        }
        #endregion

        #region Getters and Setters

        public string DeviceDaisyChainMode
        {
            get { return this.deviceDaisyChainMode; }
            set { this.deviceDaisyChainMode = value; }
        }

        public string DeviceDaisyChainBaud
        {
            get { return this.deviceDaisyChainBaud; }
            set { this.deviceDaisyChainBaud = value; }
        }

        public string DeviceMasterVolume
        {
            get { return this.deviceMasterVolume; }
            set { this.deviceMasterVolume = value; }
        }

        public string DeviceMasterBass
        {
            get { return this.deviceMasterBass; }
            set { this.deviceMasterBass = value; }
        }

        public string DeviceMasterTreble
        {
            get { return this.deviceMasterTreble; }
            set { this.deviceMasterTreble = value; }
        }

        public string DeviceVolume1
        {
            get { return this.deviceVolume1; }
            set { this.deviceVolume1 = value; }
        }

        public string DeviceBass1
        {
            get { return this.deviceBass1; }
            set { this.deviceBass1 = value; }
        }

        public string DeviceTreble1
        {
            get { return this.deviceTreble1; }
            set { this.deviceTreble1 = value; }
        }

        public string DeviceVolume2
        {
            get { return this.deviceVolume2; }
            set { this.deviceVolume2 = value; }
        }

        public string DeviceBass2
        {
            get { return this.deviceBass2; }
            set { this.deviceBass2 = value; }
        }

        public string DeviceTreble2
        {
            get { return this.deviceTreble2; }
            set { this.deviceTreble2 = value; }
        }

        public string TimecodeTimeout
        {
            get { return this.timecodeTimeout; }
            set { this.timecodeTimeout = value; }
        }

        public bool TimecodeEnabled
        {
            get { return this.timecodeEnabled; }
            set { this.timecodeEnabled = value; }
        }

        public System.Timers.Timer TimecodeCheckTimer
        {
            get { return this.timecodeCheckTimer; }
            set { this.timecodeCheckTimer = value; }
        }

        public int SerialPort1BaudRateIndex
        {
            get { return this.serialPort1BaudRateIndex; }
            set { this.serialPort1BaudRateIndex = value; }
        }

        public int SerialPort2BaudRateIndex
        {
            get { return this.serialPort2BaudRateIndex; }
            set { this.serialPort2BaudRateIndex = value; }
        }

        public int SerialPort3BaudRateIndex
        {
            get { return this.serialPort3BaudRateIndex; }
            set { this.serialPort3BaudRateIndex = value; }
        }
        #endregion

        #region Utility Methods

        /// <summary>
        /// Waits 1.5 seconds, then sends the frame rate, byte delay, volume, bass and treble
        /// queries in that order. The replies come back through ProcessIncomingValueSetting.
        /// </summary>
        public void GetInitialValues()
        {
            System.Threading.Thread.Sleep(1500);
            SendGetDMXFrameRateByteDelay();
            SendGetVolumes();
            SendGetBassLevels();
            SendGetTrebleLevels();
        }
        /// <summary>
        /// Runs the base handling first, then splits the reply on ':'. Every block below is an
        /// independent if, so one message is tested against all categories.
        /// NotifyDeviceValueChanged is called whether or not any category matched. Master values
        /// come from messageData[1] with whitespace trimmed. Channel values come from
        /// messageData[2], so a channel reply needs a second colon to supply that element.
        /// </summary>
        public override void ProcessIncomingValueSetting(string aMessage)
        {
            base.ProcessIncomingValueSetting(aMessage);

            // Message format: Master Volume: Ch1(Line Out 1)-15

            String[] messageData = aMessage.Split(':');
            // Check Volume
            if (messageData[0].Contains("Master Volume"))
            {
                // "Ch1" and "Ch2" are tested before the master case. Any Master Volume reply whose
                // second field contains neither tag is treated as the master level.
                if (messageData[1].Contains("Ch1"))
                {
                    string volumeStr1 = messageData[2];
                    // Trim('*') strips asterisks only from the ends. For example, "12*" becomes
                    // "12", while "1*2" is kept unchanged.
                    if (volumeStr1.Contains("*")) { volumeStr1 = volumeStr1.Trim('*'); }
                    this.deviceVolume1 = volumeStr1;
                }
                else if (messageData[1].Contains("Ch2"))
                {
                    string volumeStr2 = messageData[2];
                    if (volumeStr2.Contains("*")) { volumeStr2 = volumeStr2.Trim('*'); }
                    this.deviceVolume2 = volumeStr2;
                }
                else
                {
                    // Trace for "Master Volume: 15*": messageData[1] is " 15*", Trim gives "15*",
                    // and the asterisk trim leaves "15" in deviceMasterVolume.
                    string volumeStrMaster = messageData[1].Trim();
                    if (volumeStrMaster.Contains("*")) { volumeStrMaster = volumeStrMaster.Trim('*'); }
                    this.deviceMasterVolume = volumeStrMaster;
                }
            }
            // Check Bass settings
            if (messageData[0].Contains("Bass Setting"))
            {
                // Bass replies use the same channel selection as the volume block: Ch1, then Ch2,
                // otherwise master.
                if (messageData[1].Contains("Ch1"))
                {
                    string bassStr1 = messageData[2];
                    if (bassStr1.Contains("*")) { bassStr1 = bassStr1.Trim('*'); }
                    this.deviceBass1 = bassStr1;
                }
                else if (messageData[1].Contains("Ch2"))
                {
                    string bassStr2 = messageData[2];
                    if (bassStr2.Contains("*")) { bassStr2 = bassStr2.Trim('*'); }
                    this.deviceBass2 = bassStr2;
                }
                else
                {
                    string bassStrMaster = messageData[1].Trim();
                    if (bassStrMaster.Contains("*")) { bassStrMaster = bassStrMaster.Trim('*'); }
                    this.deviceMasterBass = bassStrMaster;
                }
            }
            // Check Treble settings
            if (messageData[0].Contains("Treble Setting"))
            {
                // Treble replies follow the same Ch1, Ch2, otherwise master selection, with
                // asterisks trimmed from the ends.
                if (messageData[1].Contains("Ch1"))
                {
                    string trebleStr1 = messageData[2];
                    if (trebleStr1.Contains("*")) { trebleStr1 = trebleStr1.Trim('*'); }
                    this.deviceTreble1 = trebleStr1;
                }
                else if (messageData[1].Contains("Ch2"))
                {
                    string trebleStr2 = messageData[2];
                    if (trebleStr2.Contains("*")) { trebleStr2 = trebleStr2.Trim('*'); }
                    this.deviceTreble2 = trebleStr2;
                }
                else
                {
                    string trebleStrMaster = messageData[1].Trim();
                    if (trebleStrMaster.Contains("*")) { trebleStrMaster = trebleStrMaster.Trim('*'); }
                    this.deviceMasterTreble = trebleStrMaster;
                }
            }

            // Check Serial Port Baud Rate Settings
            if (messageData[0].StartsWith("RS232-1 Setting"))
            {
                // Only the text before the first comma is compared. For "RS232-1 Setting:
                // 19200,8,N,1", serialSettings[0].Trim() is "19200", so serialPort1BaudRateIndex
                // becomes 1.
                String[] serialSettings = messageData[1].Split(',');
                String serialBaudRate = serialSettings[0].Trim();
                if(serialBaudRate == "9600") {  this.serialPort1BaudRateIndex = 0; }
                else if(serialBaudRate == "19200") {  this.serialPort1BaudRateIndex = 1; }
                else if(serialBaudRate == "38400") {  this.serialPort1BaudRateIndex = 2; }
                else if(serialBaudRate == "57600") {  this.serialPort1BaudRateIndex = 3; }
                else if(serialBaudRate == "115200") {  this.serialPort1BaudRateIndex = 4; }
            }
            // Same baud-to-index mapping for the second serial port. A rate outside the five
            // listed values changes nothing.
            if (messageData[0].StartsWith("RS232-2 Setting"))
            {
                String[] serialSettings = messageData[1].Split(',');
                String serialBaudRate = serialSettings[0].Trim();
                if(serialBaudRate == "9600") {  this.serialPort2BaudRateIndex = 0; }
                else if(serialBaudRate == "19200") {  this.serialPort2BaudRateIndex = 1; }
                else if(serialBaudRate == "38400") {  this.serialPort2BaudRateIndex = 2; }
                else if(serialBaudRate == "57600") {  this.serialPort2BaudRateIndex = 3; }
                else if(serialBaudRate == "115200") {  this.serialPort2BaudRateIndex = 4; }
            }
            // Same mapping for the third serial port. 115200 gives index 4.
            if (messageData[0].StartsWith("RS232-3 Setting"))
            {
                String[] serialSettings = messageData[1].Split(',');
                String serialBaudRate = serialSettings[0].Trim();
                if(serialBaudRate == "9600") {  this.serialPort3BaudRateIndex = 0; }
                else if(serialBaudRate == "19200") {  this.serialPort3BaudRateIndex = 1; }
                else if(serialBaudRate == "38400") {  this.serialPort3BaudRateIndex = 2; }
                else if(serialBaudRate == "57600") {  this.serialPort3BaudRateIndex = 3; }
                else if(serialBaudRate == "115200") {  this.serialPort3BaudRateIndex = 4; }
            }

            this.NotifyDeviceValueChanged();
        }

        /// <summary>
        /// Both requests are sent through the input monitor socket rather than SendMessage, so the
        /// replies arrive at ReceiveInputMonitorData. The "in:" snapshot and the per-input "D"
        /// messages are handled by ProcessInputMonitorMessage.
        /// </summary>
        public void SendInputMonitorCommands()
        {
            IPAddress aDestIPAddress = IPAddress.Parse(this.DeviceIPAddress);
            IPEndPoint aSendIPEndpoint = new IPEndPoint(aDestIPAddress, remotePort);
            byte[] aByteArray = Encoding.ASCII.GetBytes("!gin#");
            deviceInputMonitorSocket.SendTo(aByteArray, aSendIPEndpoint);
            aByteArray = Encoding.ASCII.GetBytes("!gic#");
            deviceInputMonitorSocket.SendTo(aByteArray, aSendIPEndpoint);
        }
        /// <summary>
        /// These queries go through the base SendMessage, so they work for both the IP and the
        /// serial constructors.
        /// </summary>
        public void SendGetDMXFrameRateByteDelay()
        {
            // Get Frame Rate
            this.SendMessage("!gdf#");
            // Byte delay
            this.SendMessage("!gbd#");
        }
        /// <summary>
        /// Asks for the volume of each of the two channels. The replies update deviceVolume1 and
        /// deviceVolume2, or the master field, in ProcessIncomingValueSetting.
        /// </summary>
        public void SendGetVolumes()
        {
            // Get Volume
            this.SendMessage("!gvv1#");
            this.SendMessage("!gvv2#");
        }
        /// <summary>
        /// Same pattern as SendGetVolumes for the bass levels of channels 1 and 2.
        /// </summary>
        public void SendGetBassLevels()
        {
            // Get Bass
            this.SendMessage("!gvb1#");
            this.SendMessage("!gvb2#");
        }
        /// <summary>
        /// Same pattern as SendGetVolumes for the treble levels of channels 1 and 2.
        /// </summary>
        public void SendGetTrebleLevels()
        {
            // Get Treble
            this.SendMessage("!gvt1#");
            this.SendMessage("!gvt2#");
        }
        /// <summary>
        /// Sent from the show info socket, so the list reply is delivered to ReceiveShowInfoData
        /// and passed on unparsed through NewShowInfoReceived.
        /// </summary>
        public void SendGetShowListCommand()
        {
            IPAddress aDestIPAddress = IPAddress.Parse(this.DeviceIPAddress);
            IPEndPoint aSendIPEndpoint = new IPEndPoint(aDestIPAddress, remotePort);
            byte[] aByteArray = Encoding.ASCII.GetBytes("!gsl#");
            deviceShowInfoSocket.SendTo(aByteArray, aSendIPEndpoint);
        }
        // - socket methods
        private void DeviceShowStatusStartListening()
        {
            // Sets up an asynchronous listen on the correct UDP port.
            IPEndPoint aLocalIPEndpoint = new IPEndPoint(IPAddress.Any, 0);
            // BeginReceiveFrom requires a ref EndPoint, so an any-address placeholder is supplied
            // and then overwritten with the sender's address.
            EndPoint remoteEP = (EndPoint)aLocalIPEndpoint;
            // StateObject carries the socket and its receive buffer. The same instance is passed
            // to every later receive, so the buffer is reused across datagrams.
            StateObject anObject = new StateObject();

            anObject.workSocket = this.deviceShowStatusSocket;
            deviceShowStatusSocket.BeginReceiveFrom(anObject.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEP, new AsyncCallback(ReceiveShowStatusData), anObject);

            // Only the handler is attached here; starting showStatusTimer is left to the caller.
            // Calling this method more than once would attach the handler again.
            showStatusTimer.Elapsed += new ElapsedEventHandler(SendGetShowStatusCommand);
        }

        /// <summary>
        /// Completes one receive, hands the text to the UI thread, then starts the next receive.
        /// The loop stops, without re-arming, once ShouldKeepListening is false or a zero-length
        /// datagram arrives.
        /// </summary>
        private void ReceiveShowStatusData(IAsyncResult asyncResult)
        {
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket s = state.workSocket;

            IPEndPoint aLocalIPEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEP = (EndPoint)aLocalIPEndpoint;
            if (this.ShouldKeepListening)
            {
                int fromLength;
                try
                {
                    fromLength = s.EndReceiveFrom(asyncResult, ref remoteEP);
                }
                catch (SocketException)
                {
                    // A reset reported for an earlier send does not end the receive loop.
                    s.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEP, new AsyncCallback(ReceiveShowStatusData), state);
                    return;
                }
                // A zero-length datagram skips processing and also skips the next
                // BeginReceiveFrom, so listening on this socket ends.
                if (fromLength > 0)
                {
                    // The text is copied out of the buffer before the next receive is posted, so
                    // the shared buffer can be reused.
                    string strContent = Encoding.ASCII.GetString(state.buffer, 0, fromLength);

                    // Invoke is synchronous. The receive thread waits until the UI handler returns
                    // before the next BeginReceiveFrom, so messages are processed one at a time
                    // and in arrival order.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        this.ProcessShowStatusMessage(strContent);
                    }));

                    s.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEP, new AsyncCallback(ReceiveShowStatusData), state);
                }
            }
        }
        private void DeviceShowInfoStartListening()
        {
            // Sets up an asynchronous listen on the correct UDP port.
            IPEndPoint aLocalIPEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEP = (EndPoint)aLocalIPEndpoint;
            StateObject anObject = new StateObject();

            anObject.workSocket = this.deviceShowInfoSocket;
            deviceShowInfoSocket.BeginReceiveFrom(anObject.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEP, new AsyncCallback(ReceiveShowInfoData), anObject);
        }

        /// <summary>
        /// Same receive loop as ReceiveShowStatusData, but it feeds ProcessShowInfoMessage. It
        /// stops on ShouldKeepListening becoming false or on an empty datagram.
        /// </summary>
        private void ReceiveShowInfoData(IAsyncResult asyncResult)
        {
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket s = state.workSocket;

            IPEndPoint aLocalIPEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEP = (EndPoint)aLocalIPEndpoint;
            if (this.ShouldKeepListening)
            {
                int fromLength;
                try
                {
                    fromLength = s.EndReceiveFrom(asyncResult, ref remoteEP);
                }
                catch (SocketException)
                {
                    // A reset reported for an earlier send does not end the receive loop.
                    s.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEP, new AsyncCallback(ReceiveShowInfoData), state);
                    return;
                }
                if (fromLength > 0)
                {
                    string strContent = Encoding.ASCII.GetString(state.buffer, 0, fromLength);

                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        this.ProcessShowInfoMessage(strContent);
                    }));

                    s.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEP, new AsyncCallback(ReceiveShowInfoData), state);
                }
            }
        }

        /// <summary>
        /// Arms the first receive only. The constructor calls this immediately after binding, so
        /// replies to SendInputMonitorCommands are caught from the start.
        /// </summary>
        private void DeviceInputMonitorStartListening()
        {
            // Sets up an asynchronous listen on the correct UDP port.
            IPEndPoint aLocalIPEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEP = (EndPoint)aLocalIPEndpoint;
            StateObject anObject = new StateObject();

            anObject.workSocket = this.deviceInputMonitorSocket;
            deviceInputMonitorSocket.BeginReceiveFrom(anObject.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEP, new AsyncCallback(ReceiveInputMonitorData), anObject);
        }

        /// <summary>
        /// Receive loop for input monitor datagrams. Each non-empty one is marshalled to
        /// ProcessInputMonitorMessage on the UI thread before the next receive is armed.
        /// </summary>
        private void ReceiveInputMonitorData(IAsyncResult asyncResult)
        {
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket s = state.workSocket;

            IPEndPoint aLocalIPEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEP = (EndPoint)aLocalIPEndpoint;

            // Unlike the show sockets, this loop does not check ShouldKeepListening, so it keeps
            // running until an empty datagram arrives.
            int fromLength;
            try
            {
                fromLength = s.EndReceiveFrom(asyncResult, ref remoteEP);
            }
            catch (SocketException)
            {
                // A reset reported for an earlier send does not end the receive loop.
                s.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEP, new AsyncCallback(ReceiveInputMonitorData), state);
                return;
            }
            if (fromLength > 0)
            {
                string strContent = Encoding.ASCII.GetString(state.buffer, 0, fromLength);

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.ProcessInputMonitorMessage(strContent);
                }));

                s.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEP, new AsyncCallback(ReceiveInputMonitorData), state);
            }
        }

        /// <summary>
        /// Begins listening for timecode replies and enables the 500 ms timer that sends the
        /// requests. TimecodeEnabled should already be true, or the loop ends after its first
        /// datagram or socket error.
        /// </summary>
        public void DeviceTimecodeStartListening()
        {
            // Sets up an asynchronous listen on the correct UDP port.
            IPEndPoint aLocalIPEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEP = (EndPoint)aLocalIPEndpoint;
            StateObject anObject = new StateObject();

            anObject.workSocket = this.deviceTimecodeSocket;
            deviceTimecodeSocket.BeginReceiveFrom(anObject.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEP, new AsyncCallback(ReceiveTimecodeData), anObject);
            // A handler is added on every call, so each call adds one more request per tick.
            this.timecodeCheckTimer.Elapsed += new ElapsedEventHandler(SendGetTimecodeCommand);
            this.timecodeCheckTimer.Enabled = true;
        }

        /// <summary>
        /// Like the other loops, but it re-arms only while timecodeEnabled is true. Setting
        /// TimecodeEnabled to false ends the loop after the next datagram or error, even though the
        /// timer keeps sending.
        /// </summary>
        private void ReceiveTimecodeData(IAsyncResult asyncResult)
        {
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket s = state.workSocket;

            IPEndPoint aLocalIPEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEP = (EndPoint)aLocalIPEndpoint;

            int fromLength;
            try
            {
                fromLength = s.EndReceiveFrom(asyncResult, ref remoteEP);
            }
            catch (SocketException)
            {
                // A reset reported for an earlier send does not end the receive loop.
                if (this.timecodeEnabled) { s.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEP, new AsyncCallback(ReceiveTimecodeData), state); }
                return;
            }
            // An empty datagram ends this loop regardless of timecodeEnabled.
            if (fromLength > 0)
            {
                string strContent = Encoding.ASCII.GetString(state.buffer, 0, fromLength);

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.ProcessTimecodeMessage(strContent);
                }));

                if (this.timecodeEnabled) { s.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEP, new AsyncCallback(ReceiveTimecodeData), state); }
            }
        }
        /// <summary>
        /// Parsing happens only when a matching event has subscribers. Messages that start with
        /// neither "in:" nor "D" are ignored.
        /// </summary>
        private void ProcessInputMonitorMessage(string aMessage)
        {
            // Input Monitor Messages are in the format:
            // in:1234123412341234
            // DXY or DXXY

            if (aMessage.StartsWith("in:"))
            {
                if (this.NewInputMonitorInitializeMessageReceived != null)
                {
                    // Everything after the first colon is passed on, trimmed, as the full state
                    // string. For example, "in:1010" raises the event with "1010".
                    string[] msgElem = aMessage.Split(':');
                    this.NewInputMonitorInitializeMessageReceived(msgElem[1].Trim());
                }
            }
            // dXY format for inputs 0-9, dXXY format for 10-16
            else if (aMessage.StartsWith("D"))
            {
                // The check is case-sensitive, so only an uppercase "D" is recognized.
                if (this.NewInputMonitorMessageReceived != null)
                {
                    // dXY
                    if (aMessage.Trim().Length == 3)
                    {
                        // For "D31", character 1 gives input "3" and character 2 gives value "1".
                        this.NewInputMonitorMessageReceived(aMessage[1].ToString(), aMessage[2].ToString());
                    }
                    // dXXY
                    else if (aMessage.Trim().Length == 4)
                    {
                        // For "D121", characters 1 and 2 form input "12" and character 3 gives
                        // value "1". Trimmed lengths other than 3 or 4 raise nothing.
                        this.NewInputMonitorMessageReceived(aMessage[1].ToString() + aMessage[2].ToString(), aMessage[3].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Turns a show status reply into the text handed to NewShowStatusMessageReceived. The
        /// reply is usually triggered by SendGetShowStatusCommand on each tick of showStatusTimer.
        /// </summary>
        private void ProcessShowStatusMessage(string aMessage)
        {
            if (aMessage.StartsWith("NOSHOW"))
            {
                if (this.NewShowStatusMessageReceived != null)
                {
                    this.NewShowStatusMessageReceived("No Show Playing");
                }
            }
            else
            {
                if (this.NewShowStatusMessageReceived != null)
                {
                    // Only the part before the first '=' is reported. For example, "Show 3 = 12"
                    // yields "Show 3". A reply with no '=' is passed on whole, trimmed.
                    String[] tmp = aMessage.Split('=');
                    this.NewShowStatusMessageReceived(tmp[0].Trim());
                }
            }

        }

        /// <summary>
        /// Show info text, such as the reply to SendGetShowListCommand, is forwarded exactly as
        /// received, with no parsing.
        /// </summary>
        private void ProcessShowInfoMessage(string aMessage)
        {
            if (this.NewShowInfoReceived != null)
            {
                this.NewShowInfoReceived(aMessage);
            }
        }
        private void ProcessTimecodeMessage(string aMessage)
        {
            // - Time code message is in the format: TC=hours:mins:secs:frames

            if (aMessage.StartsWith("TC=") && aMessage.Length >= 5)
            {
                if (this.NewTimecodeMessageReceived != null)
                {
                    // The three characters of "TC=" are removed. For example, "TC=01:02:03:04" is
                    // passed on as "01:02:03:04".
                    string time = aMessage.Remove(0, 3);
                    this.NewTimecodeMessageReceived(time);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread each time showStatusTimer elapses. The request is sent from
        /// the show status socket so the reply returns to ReceiveShowStatusData.
        /// </summary>
        private void SendGetShowStatusCommand(object source, ElapsedEventArgs e)
        {
            // The address string is parsed on every tick. A DeviceIPAddress that IPAddress.Parse
            // cannot read throws here, inside the timer callback.
            IPAddress aDestIPAddress = IPAddress.Parse(this.DeviceIPAddress);
            IPEndPoint aSendIPEndpoint = new IPEndPoint(aDestIPAddress, remotePort);
            byte[] aByteArray = Encoding.ASCII.GetBytes("!gss#");
            deviceShowStatusSocket.SendTo(aByteArray, aSendIPEndpoint);
        }

        /// <summary>
        /// Fired every 500 ms by timecodeCheckTimer once DeviceTimecodeStartListening has run. The
        /// reply comes back on deviceTimecodeSocket.
        /// </summary>
        private void SendGetTimecodeCommand(object source, ElapsedEventArgs e)
        {
            IPAddress aDestIPAddress = IPAddress.Parse(this.DeviceIPAddress);
            IPEndPoint aSendIPEndpoint = new IPEndPoint(aDestIPAddress, remotePort);
            byte[] aByteArray = Encoding.ASCII.GetBytes("!gtc#");
            this.deviceTimecodeSocket.SendTo(aByteArray, aSendIPEndpoint);
        }
        #endregion
    }
}
