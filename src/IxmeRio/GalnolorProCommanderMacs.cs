/*
 * Keeps a local copy of a controller's audio, analog, servo and serial settings and listens to the
 * controller over UDP, sending requests to remote port 22202. The IP constructor binds four UDP
 * sockets to free local ports and starts receive loops on three of them. The timecode loop starts
 * only when DeviceTimecodeStartListening is called. Each receive callback decodes the datagram as
 * ASCII, hands it to the WPF dispatcher thread for parsing, raises the matching event and then
 * starts the next receive. Polling queries go out from the same socket whose loop handles the
 * reply. Setting replies reach ProcessIncomingValueSetting, which writes the backing fields and
 * then calls NotifyDeviceValueChanged.
 */
using System;
using System.Timers;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Collections.Generic;

namespace IxmeRio {
    /// <summary>
    /// The IP constructor creates all four UDP sockets, but the serial constructor creates none.
    /// The UDP send and listen methods below therefore need an instance built from an IP address.
    /// </summary>
    public class GalnolorProCommanderMacs : GalnolorDevice {

        // Delegate declarations
        public delegate void NewShowStatusMessageReceivedHandler(string msg);
        public delegate void NewShowInfoMessageReceivedHandler(string msg);
        public delegate void NewInputMonitorInitializeMessageReceivedHandler(string msg);
        /// <summary>
        /// inputNum is one or two characters and inputVal is one character, both cut out of a "D"
        /// datagram by ProcessInputMonitorMessage.
        /// </summary>
        public delegate void NewInputMonitorMessageReceivedHandler(string inputNum, string inputVal);
        public delegate void NewTimecodeMessageReceivedHandler(string msg);

		// Must use this code signature rather than just '{ get; set; }' to make binding work
		private string deviceDaisyChainMode="0";
		/// <summary>
		/// ProcessIncomingValueSetting writes the backing fields directly and does not go through
		/// these setters. Listeners learn of parsed changes only through the
		/// NotifyDeviceValueChanged call at the end of that method.
		/// </summary>
		public string DeviceDaisyChainMode {
			get { return deviceDaisyChainMode; }
			set { deviceDaisyChainMode = value; }
		}

		private string deviceDaisyChainBaud="0";
		public string DeviceDaisyChainBaud {
			get { return deviceDaisyChainBaud; }
			set { deviceDaisyChainBaud = value; }
		}

		/// <summary>
		/// Holds the value text with any leading or trailing '*' stripped, whether or not the reply
		/// named a "Ch1" field.
		/// </summary>
		private string deviceMasterVolume="0";
		public string DeviceMasterVolume {
			get { return deviceMasterVolume; }
			set { deviceMasterVolume = value; }
		}

		private string deviceMasterBass="0";
		public string DeviceMasterBass {
			get { return deviceMasterBass; }
			set { deviceMasterBass = value; }
		}

		private string deviceMasterTreble="0";
		public string DeviceMasterTreble {
			get { return deviceMasterTreble; }
			set { deviceMasterTreble = value; }
		}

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

        /// <summary>
        /// The four analog limits are filled from replies whose key starts with AMin01 to AMin04 or
        /// AMax01 to AMax04, written in either of the two accepted capitalisations.
        /// </summary>
        private string analogChannel1Min="0";
        public string AnalogChannel1Min {
            get { return analogChannel1Min; }
            set { analogChannel1Min = value; }
        }

        private string analogChannel2Min="0";
        public string AnalogChannel2Min {
            get { return analogChannel2Min; }
            set { analogChannel2Min = value; }
        }

        private string analogChannel3Min="0";
        public string AnalogChannel3Min {
            get { return analogChannel3Min; }
            set { analogChannel3Min = value; }
        }

        private string analogChannel4Min="0";
        public string AnalogChannel4Min {
            get { return analogChannel4Min; }
            set { analogChannel4Min = value; }
        }

        /// <summary>
        /// The servo channels are numbered 1 to 4 here but arrive as device channels 05 to 08. For
        /// example, an "AMin05" reply sets servoChannel1Min.
        /// </summary>
        private string servoChannel1Min="0";
        public string ServoChannel1Min {
            get { return servoChannel1Min; }
            set { servoChannel1Min = value; }
        }

        private string servoChannel2Min="0";
        public string ServoChannel2Min {
            get { return servoChannel2Min; }
            set { servoChannel2Min = value; }
        }

        private string servoChannel3Min="0";
        public string ServoChannel3Min {
            get { return servoChannel3Min; }
            set { servoChannel3Min = value; }
        }

        private string servoChannel4Min="0";
        public string ServoChannel4Min {
            get { return servoChannel4Min; }
            set { servoChannel4Min = value; }
        }

        private string analogChannel1Max="0";
        public string AnalogChannel1Max {
            get { return analogChannel1Max; }
            set { analogChannel1Max = value; }
        }

        private string analogChannel2Max="0";
        public string AnalogChannel2Max {
            get { return analogChannel2Max; }
            set { analogChannel2Max = value; }
        }

        private string analogChannel3Max="0";
        public string AnalogChannel3Max {
            get { return analogChannel3Max; }
            set { analogChannel3Max = value; }
        }

        private string analogChannel4Max="0";
        public string AnalogChannel4Max {
            get { return analogChannel4Max; }
            set { analogChannel4Max = value; }
        }

        private string servoChannel1Max="0";
        public string ServoChannel1Max {
            get { return servoChannel1Max; }
            set { servoChannel1Max = value; }
        }

        private string servoChannel2Max="0";
        public string ServoChannel2Max {
            get { return servoChannel2Max; }
            set { servoChannel2Max = value; }
        }

        private string servoChannel3Max="0";
        public string ServoChannel3Max {
            get { return servoChannel3Max; }
            set { servoChannel3Max = value; }
        }

        private string servoChannel4Max="0";
        public string ServoChannel4Max {
            get { return servoChannel4Max; }
            set { servoChannel4Max = value; }
        }

        private string analogChannel1Value="0";
        public string AnalogChannel1Value {
            get { return analogChannel1Value; }
            set { analogChannel1Value = value; }
        }

        private string analogChannel2Value="0";
        public string AnalogChannel2Value {
            get { return analogChannel2Value; }
            set { analogChannel2Value = value; }
        }

        private string analogChannel3Value="0";
        public string AnalogChannel3Value {
            get { return analogChannel3Value; }
            set { analogChannel3Value = value; }
        }

        private string analogChannel4Value="0";
        public string AnalogChannel4Value {
            get { return analogChannel4Value; }
            set { analogChannel4Value = value; }
        }

        private string servoChannel1Value="0";
        public string ServoChannel1Value {
            get { return servoChannel1Value; }
            set { servoChannel1Value = value; }
        }

        private string servoChannel2Value="0";
        public string ServoChannel2Value {
            get { return servoChannel2Value; }
            set { servoChannel2Value = value; }
        }

        private string servoChannel3Value="0";
        public string ServoChannel3Value {
            get { return servoChannel3Value; }
            set { servoChannel3Value = value; }
        }

        private string servoChannel4Value="0";
        public string ServoChannel4Value {
            get { return servoChannel4Value; }
            set { servoChannel4Value = value; }
        }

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

        private string timecodeTimeout="0";
        public string TimecodeTimeout {
            get { return timecodeTimeout; }
            set { timecodeTimeout = value; }
        }

        /// <summary>
        /// Decides whether ReceiveTimecodeData starts another receive. While it is false, the
        /// timecode loop stops after the next datagram or socket error.
        /// </summary>
        private bool timecodeEnabled = false;
        public bool TimecodeEnabled {
            get { return timecodeEnabled; }
            set { timecodeEnabled = value; }
        }

        /// <summary>
        /// Every UDP query in this class is sent to this port at DeviceIPAddress.
        /// </summary>
        private const Int32 remotePort = 22202;

        /// <summary>
        /// All five events are raised on the WPF dispatcher thread, because the Process methods
        /// that raise them run inside Dispatcher.Invoke. An event with no subscribers is skipped.
        /// </summary>
        public event NewShowStatusMessageReceivedHandler NewShowStatusMessageReceived;
        public event NewShowInfoMessageReceivedHandler NewShowInfoReceived;
        public event NewInputMonitorInitializeMessageReceivedHandler NewInputMonitorInitializeMessageReceived;
		public event NewInputMonitorMessageReceivedHandler NewInputMonitorMessageReceived;
        public event NewTimecodeMessageReceivedHandler NewTimecodeMessageReceived;

        // Device monitoring sockets 
        Socket deviceInputMonitorSocket;
        /// <summary>
        /// Each socket is bound to its own system-chosen local port. A reply that the controller
        /// sends back to the source port of a query therefore lands only in the loop of the socket
        /// that sent it.
        /// </summary>
        Socket deviceTimecodeSocket;
        Socket deviceShowInfoSocket;
        Socket deviceShowStatusSocket;

        /// <summary>
        /// Polls for timecode every 500 ms once DeviceTimecodeStartListening attaches its handler
        /// and enables it. Elapsed fires on a thread-pool thread, not the UI thread. If the timer
        /// is replaced through the property after listening has started, the handler and the
        /// Enabled flag stay on the old timer.
        /// </summary>
        private System.Timers.Timer timecodeCheckTimer = new System.Timers.Timer(500);
        public System.Timers.Timer TimecodeCheckTimer {
            get { return timecodeCheckTimer; }
            set { timecodeCheckTimer = value; }
        }
        /// <summary>
        /// The show-status handler is attached to this timer in DeviceShowStatusStartListening, but
        /// the timer is not enabled there. Queries are sent every second only after a caller starts
        /// it.
        /// </summary>
        public System.Timers.Timer showStatusTimer = new System.Timers.Timer(1000);

        private List<String> deviceShowList = new List<String>();

        /// <summary>
        /// The index runs from 0 to 4 for 9600, 19200, 38400, 57600 and 115200 baud. A reply with
        /// any other rate leaves the previous index in place.
        /// </summary>
        private int serialPort1BaudRateIndex;
        public int SerialPort1BaudRateIndex {
            get { return serialPort1BaudRateIndex; }
            set { serialPort1BaudRateIndex = value; }
        }

        private int serialPort2BaudRateIndex;
        public int SerialPort2BaudRateIndex {
            get { return serialPort2BaudRateIndex; }
            set { serialPort2BaudRateIndex = value; }
        }

        private int serialPort3BaudRateIndex;
        public int SerialPort3BaudRateIndex {
            get { return serialPort3BaudRateIndex; }
            set { serialPort3BaudRateIndex = value; }
        }

        // Constructor based on IP address
        public GalnolorProCommanderMacs(string anIPAddress) : base(anIPAddress, "ProCommanderMacs") {
            // Create device listener objects; create here with IP based constructor only
            deviceShowStatusSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // Port 0 lets the operating system pick a free local port. The socket must be bound
            // before BeginReceiveFrom is called on it in the next step.
            IPEndPoint localEndPoint4 = new IPEndPoint(IPAddress.Any, 0);
            deviceShowStatusSocket.Bind(localEndPoint4);
            // The loop is started before any query can be sent, so the first reply on this socket
            // already has a receive waiting for it.
            DeviceShowStatusStartListening();

            deviceShowInfoSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint localEndPoint5 = new IPEndPoint(IPAddress.Any, 0);
            deviceShowInfoSocket.Bind(localEndPoint5);
            DeviceShowInfoStartListening();

            deviceInputMonitorSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint localEndPoint2 = new IPEndPoint(IPAddress.Any, 0);
            deviceInputMonitorSocket.Bind(localEndPoint2);
            DeviceInputMonitorStartListening();

            // This socket is only bound here. Receiving and the 500 ms polling start later,
            // through DeviceTimecodeStartListening.
            deviceTimecodeSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint localEndPoint3 = new IPEndPoint(IPAddress.Any, 0);
            deviceTimecodeSocket.Bind(localEndPoint3);

            // Because each date has dependencies on other creates, need to delay the post-initialization operations till after the constructor is finished!
            Thread t1 = new Thread(new ThreadStart(this.GetInitialValues));
            // A Thread created this way is a foreground thread. The process therefore does not
            // exit until GetInitialValues has slept and sent its queries.
            t1.Start();
        }

        // Constructor based on serial port
        public GalnolorProCommanderMacs(SafeSerialPort aSerialPort, bool isSerialDevice) : base(aSerialPort, "ProCommanderMacs") {
            // Because each date has dependencies on other creates, need to delay the post-initialization operations till after the constructor is finished!
            Thread t1 = new Thread(new ThreadStart(this.GetInitialValues));
            // No UDP sockets are created on this path, so only the queries that go through the
            // base class's SendMessage apply to a serial instance.
            t1.Start();
        }

        /// <summary>
        /// Runs on its own thread so that the constructor and the caller's set-up can finish first.
        /// It then sends eighteen queries through the base class's SendMessage and not through the
        /// UDP sockets.
        /// </summary>
        public void GetInitialValues() {
            // The fixed 1500 ms wait is the only ordering between construction and the first
            // queries. No signal is awaited.
            Thread.Sleep(1500);

            SendGetAnalogServoValuesMessages();
            SendGetDMXFrameRateByteDelay();
        }

        /// <summary>
        /// Runs the base handling first, then splits the message at ':' and tests the first piece
        /// against each key in turn. The checks are separate ifs, not an else-if chain, so each key
        /// is tried on every message. The method always ends by calling NotifyDeviceValueChanged,
        /// even when no key matched.
        /// </summary>
        public override void ProcessIncomingValueSetting(String aMessage) {
            base.ProcessIncomingValueSetting(aMessage);

            // Each matching branch reads at least index 1, so a message that matches a key needs
            // at least one ':'. The Ch1 form needs two.
            String[] messageSplit = aMessage.Split(':');

            // For "Master Volume: Ch1: 25*", the pieces are "Master Volume", " Ch1" and " 25*".
            // The second piece contains Ch1, so the third is trimmed to "25*" and the '*' is
            // stripped, giving "25". "Master Volume: 30" takes the second piece and gives "30".
            if (messageSplit[0].Contains("Master Volume")) {
                String tempVolume = null;

                if (messageSplit[1].Contains("Ch1")) {
                    tempVolume = messageSplit[2].Trim();
                }
                else {
                    tempVolume = messageSplit[1].Trim();
                }

                // Trim('*') removes asterisks only at the ends. "2*5" would stay unchanged even
                // though Contains found a '*'.
                if (tempVolume.Contains("*")) {
                    tempVolume = tempVolume.Trim('*');
                }

                deviceMasterVolume = tempVolume;
            }

            if (messageSplit[0].Contains("Bass Setting")) {
                String tempBass = null;

                if (messageSplit[1].Contains("Ch1")) {
                    tempBass = messageSplit[2].Trim();
                }
                else {
                    tempBass = messageSplit[1].Trim();
                }

                if (tempBass.Contains("*")) {
                    tempBass = tempBass.Trim('*');
                }

                deviceMasterBass = tempBass;
            }

            if (messageSplit[0].Contains("Treble Setting")) {
                String tempTreble = null;

                if (messageSplit[1].Contains("Ch1")) {
                    tempTreble = messageSplit[2].Trim();
                }
                else {
                    tempTreble = messageSplit[1].Trim();
                }

                if (tempTreble.Contains("*")) {
                    tempTreble = tempTreble.Trim('*');
                }

                deviceMasterTreble = tempTreble;
            }

            // StartsWith is case-sensitive, so only the exact "AMin01" and "amin01" forms match. A
            // mixed form such as "Amin01" is ignored.
            if ((messageSplit[0].StartsWith("AMin01")) || (messageSplit[0].StartsWith("amin01"))) {
                analogChannel1Min = messageSplit[1].Trim();
            }

            if ((messageSplit[0].StartsWith("AMax01")) || (messageSplit[0].StartsWith("amax01"))) {
                analogChannel1Max = messageSplit[1].Trim();
            }

            if ((messageSplit[0].StartsWith("AMin02")) || (messageSplit[0].StartsWith("amin02"))) {
                analogChannel2Min = messageSplit[1].Trim();
            }

            if ((messageSplit[0].StartsWith("AMax02")) || (messageSplit[0].StartsWith("amax02"))) {
                analogChannel2Max = messageSplit[1].Trim();
            }

            if ((messageSplit[0].StartsWith("AMin03")) || (messageSplit[0].StartsWith("amin03"))) {
                analogChannel3Min = messageSplit[1].Trim();
            }

            if ((messageSplit[0].StartsWith("AMax03")) || (messageSplit[0].StartsWith("amax03"))) {
                analogChannel3Max = messageSplit[1].Trim();
            }

            if ((messageSplit[0].StartsWith("AMin04")) || (messageSplit[0].StartsWith("amin04"))) {
                analogChannel4Min = messageSplit[1].Trim();
            }

            if ((messageSplit[0].StartsWith("AMax04")) || (messageSplit[0].StartsWith("amax04"))) {
                analogChannel4Max = messageSplit[1].Trim();
            }

            // Keys 05 to 08 feed the servo fields, not further analog fields. The analog fields
            // stop at channel 04.
            if ((messageSplit[0].StartsWith("AMin05")) || (messageSplit[0].StartsWith("amin05"))) {
                servoChannel1Min = messageSplit[1].Trim();
            }

            if ((messageSplit[0].StartsWith("AMax05")) || (messageSplit[0].StartsWith("amax05"))) {
                servoChannel1Max = messageSplit[1].Trim();
            }

            if ((messageSplit[0].StartsWith("AMin06")) || (messageSplit[0].StartsWith("amin06"))) {
                servoChannel2Min = messageSplit[1].Trim();
            }

            if ((messageSplit[0].StartsWith("AMax06")) || (messageSplit[0].StartsWith("amax06"))) {
                servoChannel2Max = messageSplit[1].Trim();
            }

            if ((messageSplit[0].StartsWith("AMin07")) || (messageSplit[0].StartsWith("amin07"))) {
                servoChannel3Min = messageSplit[1].Trim();
            }

            if ((messageSplit[0].StartsWith("AMax07")) || (messageSplit[0].StartsWith("amax07"))) {
                servoChannel3Max = messageSplit[1].Trim();
            }

            if ((messageSplit[0].StartsWith("AMin08")) || (messageSplit[0].StartsWith("amin08"))) {
                servoChannel4Min = messageSplit[1].Trim();
            }

            if ((messageSplit[0].StartsWith("AMax08")) || (messageSplit[0].StartsWith("amax08"))) {
                servoChannel4Max = messageSplit[1].Trim();
            }

            // For "RS232-1 Setting: 19200,8,N,1", the second piece is split at ',' and its first
            // part, "19200", is trimmed. That gives index 1.
            if (messageSplit[0].StartsWith("RS232-1 Setting")) {
                String[] splitValues1 = messageSplit[1].Split(',');
                String baud1 = splitValues1[0].Trim();

                // The comparison is exact string equality, so a rate with extra characters such as
                // "9600bps" matches no branch and leaves the index unchanged.
                if (baud1=="9600") {
                    serialPort1BaudRateIndex = 0;
                }
                else if (baud1=="19200") {
                    serialPort1BaudRateIndex = 1;
                } 
                else if (baud1=="38400") {
                    serialPort1BaudRateIndex = 2;
                }
                else if (baud1=="57600") {
                    serialPort1BaudRateIndex = 3;
                }
                else if (baud1=="115200") {
                    serialPort1BaudRateIndex = 4;
                }
            }

            if (messageSplit[0].StartsWith("RS232-2 Setting")) {
                String[] splitValues2 = messageSplit[1].Split(',');
                String baud2 = splitValues2[0].Trim();

                if (baud2=="9600") {
                    serialPort2BaudRateIndex = 0;
                }
                else if (baud2=="19200") {
                    serialPort2BaudRateIndex = 1;
                } 
                else if (baud2=="38400") {
                    serialPort2BaudRateIndex = 2;
                }
                else if (baud2=="57600") {
                    serialPort2BaudRateIndex = 3;
                }
                else if (baud2=="115200") {
                    serialPort2BaudRateIndex = 4;
                }
            }

            if (messageSplit[0].StartsWith("RS232-3 Setting")) {
                String[] splitValues3 = messageSplit[1].Split(',');
                String baud3 = splitValues3[0].Trim();

                if (baud3=="9600") {
                    serialPort3BaudRateIndex = 0;
                }
                else if (baud3=="19200") {
                    serialPort3BaudRateIndex = 1;
                } 
                else if (baud3=="38400") {
                    serialPort3BaudRateIndex = 2;
                }
                else if (baud3=="57600") {
                    serialPort3BaudRateIndex = 3;
                }
                else if (baud3=="115200") {
                    serialPort3BaudRateIndex = 4;
                }
            }
            

            // Called once per message, after every matched field has been written, so listeners
            // always see a consistent set of values.
            NotifyDeviceValueChanged();
        }

        /// <summary>
        /// Both queries go out on the input-monitor socket, so their replies are read by
        /// ReceiveInputMonitorData. IPAddress.Parse needs DeviceIPAddress to be a literal address
        /// and throws FormatException otherwise.
        /// </summary>
        public void SendInputMonitorCommands() {
            IPAddress serverAddr = IPAddress.Parse(DeviceIPAddress);
            IPEndPoint endPoint = new IPEndPoint(serverAddr, remotePort);
            // The first query is sent before the second, with no wait between them. Their replies
            // are not matched to the queries and are told apart only by their content.
            Byte[] send_buffer = Encoding.ASCII.GetBytes("!gin#");
            deviceInputMonitorSocket.SendTo(send_buffer, endPoint);

            send_buffer = Encoding.ASCII.GetBytes("!gic#");
            deviceInputMonitorSocket.SendTo(send_buffer, endPoint);
        }

        /// <summary>
        /// Sends a gax query and then a gan query for each of channels 1 to 8, sixteen messages in
        /// all, through the base class's SendMessage.
        /// </summary>
        public void SendGetAnalogServoValuesMessages() {
            SendMessage("!gax1#");
            SendMessage("!gan1#");
            SendMessage("!gax2#");
            SendMessage("!gan2#");
            SendMessage("!gax3#");
            SendMessage("!gan3#");
            SendMessage("!gax4#");
            SendMessage("!gan4#");
            SendMessage("!gax5#");
            SendMessage("!gan5#");
            SendMessage("!gax6#");
            SendMessage("!gan6#");
            SendMessage("!gax7#");
            SendMessage("!gan7#");
            SendMessage("!gax8#");
            SendMessage("!gan8#");
        }

        /// <summary>
        /// Two queries through the base class's SendMessage. They are sent right after the analog
        /// and servo queries in GetInitialValues.
        /// </summary>
        public void SendGetDMXFrameRateByteDelay() {
            SendMessage("!gdf#");
            SendMessage("!gbd#");
        }

        /// <summary>
        /// Sent from the show-info socket, so the reply is passed unparsed to NewShowInfoReceived
        /// by way of ReceiveShowInfoData.
        /// </summary>
        public void SendGetShowListCommand() {
            IPAddress serverAddr = IPAddress.Parse(DeviceIPAddress);
            IPEndPoint endPoint = new IPEndPoint(serverAddr, remotePort);
            Byte[] send_buffer = Encoding.ASCII.GetBytes("!gsl#");
            deviceShowInfoSocket.SendTo(send_buffer, endPoint);
        }

        /// <summary>
        /// Starts the show-status receive loop with one StateObject. That buffer is reused by every
        /// later receive in this loop.
        /// </summary>
        private void DeviceShowStatusStartListening() {
            IPEndPoint ipeSender = new IPEndPoint(IPAddress.Any, 0);
            // The endpoint is only a placeholder for the ref parameter. The receive fills in the
            // actual sender.
            EndPoint epSender = (EndPoint)ipeSender;

            // Create the state object.
            StateObject connectionState = new StateObject();
            connectionState.workSocket = deviceShowStatusSocket;

            deviceShowStatusSocket.BeginReceiveFrom(connectionState.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref epSender, new AsyncCallback(ReceiveShowStatusData), connectionState);
            // Each call adds another Elapsed handler. The constructor calls this method once, so
            // one status query is sent per tick once the timer is enabled.
            showStatusTimer.Elapsed += new ElapsedEventHandler(this.SendGetShowStatusCommand);
        }

        /// <summary>
        /// Ends one receive and, while the base class's ShouldKeepListening is true, starts the
        /// next one. When it turns false, no receive is re-armed and the loop ends for good.
        /// </summary>
        private void ReceiveShowStatusData(IAsyncResult asyncResult) {
            // Retrieve the state object and the handler socket from the asynchronous state object.
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket handler = state.workSocket;

            IPEndPoint ipeSender = new IPEndPoint(IPAddress.Any, 0);
            EndPoint epSender = (EndPoint)ipeSender;

            // The flag is read only when a datagram or error arrives. A loop that is waiting keeps
            // its pending receive until the next datagram comes.
            if (ShouldKeepListening) {
                int bytesRead;
                try {
                    bytesRead = handler.EndReceiveFrom(asyncResult, ref epSender);
                } catch (SocketException) {
                    // A reset reported for an earlier send does not end the receive loop.
                    handler.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, 0, ref epSender, new AsyncCallback(ReceiveShowStatusData), state);
                    return;
                }
                // A zero-byte result starts no new receive, so this loop ends just as it does when
                // ShouldKeepListening is false.
                if (bytesRead > 0) {
                    // Bytes above 127 decode to '?' under ASCII. Only bytesRead bytes are decoded,
                    // so leftovers from an earlier, longer datagram in the shared buffer are not
                    // included.
                    string dataReceived = Encoding.ASCII.GetString(state.buffer, 0, bytesRead);
                    string remoteAddress = string.Format("{0}", ((IPEndPoint)epSender).Address);

                    // Invoke is synchronous, so this socket thread waits until the UI thread has
                    // parsed the message and raised the event. Datagrams are therefore handled one
                    // at a time and in order. It needs a running WPF Application, because
                    // Application.Current is used directly.
                    System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                    delegate() {
                        this.ProcessShowStatusMessage(dataReceived);
                    }
                    ));

                    // The buffer can be reused here because its contents were already copied into
                    // dataReceived and Invoke has returned.
                    handler.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, 0, ref epSender, new AsyncCallback(ReceiveShowStatusData), state);
                }
            }
        }

        private void DeviceShowInfoStartListening() {
            IPEndPoint ipeSender = new IPEndPoint(IPAddress.Any, 0);
            EndPoint epSender = (EndPoint)ipeSender;

            // Create the state object.
            StateObject connectionState = new StateObject();
            connectionState.workSocket = deviceShowInfoSocket;

            deviceShowInfoSocket.BeginReceiveFrom(connectionState.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref epSender, new AsyncCallback(ReceiveShowInfoData), connectionState);
        }

        /// <summary>
        /// Same loop pattern as ReceiveShowStatusData, but each datagram goes to
        /// ProcessShowInfoMessage, which passes it on unchanged.
        /// </summary>
        private void ReceiveShowInfoData(IAsyncResult asyncResult) {
            // Retrieve the state object and the handler socket from the asynchronous state object.
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket handler = state.workSocket;

            IPEndPoint ipeSender = new IPEndPoint(IPAddress.Any, 0);
            EndPoint epSender = (EndPoint)ipeSender;

            // As in the status loop, a false ShouldKeepListening or a zero-byte read ends this
            // loop without starting another receive.
            if (ShouldKeepListening) {
                int bytesRead;
                try {
                    bytesRead = handler.EndReceiveFrom(asyncResult, ref epSender);
                } catch (SocketException) {
                    // A reset reported for an earlier send does not end the receive loop.
                    handler.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, 0, ref epSender, new AsyncCallback(ReceiveShowInfoData), state);
                    return;
                }
                if (bytesRead > 0) {
                    string dataReceived = Encoding.ASCII.GetString(state.buffer, 0, bytesRead);
                    string remoteAddress = string.Format("{0}", ((IPEndPoint)epSender).Address);

                    System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                    delegate() {
                        this.ProcessShowInfoMessage(dataReceived);
                    }
                    ));

                    handler.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, 0, ref epSender, new AsyncCallback(ReceiveShowInfoData), state);
                }
            }
        }

        private void DeviceInputMonitorStartListening() {
            IPEndPoint ipeSender = new IPEndPoint(IPAddress.Any, 0);
            EndPoint epSender = (EndPoint)ipeSender;

            // Create the state object.
            StateObject connectionState = new StateObject();
            connectionState.workSocket = deviceInputMonitorSocket;

            deviceInputMonitorSocket.BeginReceiveFrom(connectionState.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref epSender, new AsyncCallback(ReceiveInputMonitorData), connectionState);
        }

        /// <summary>
        /// Unlike the status and info loops, this one does not check ShouldKeepListening. It keeps
        /// receiving until a zero-byte read, or an exception other than SocketException, ends it.
        /// </summary>
        private void ReceiveInputMonitorData(IAsyncResult asyncResult) {
            // Retrieve the state object and the handler socket from the asynchronous state object.
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket handler = state.workSocket;

            IPEndPoint ipeSender = new IPEndPoint(IPAddress.Any, 0);
            EndPoint epSender = (EndPoint)ipeSender;

            // Only SocketException is caught. Any other exception from EndReceiveFrom, such as the
            // one raised after the socket is closed, leaves the callback and stops the loop.
            int bytesRead;
            try {
                bytesRead = handler.EndReceiveFrom(asyncResult, ref epSender);
            } catch (SocketException) {
                // A reset reported for an earlier send does not end the receive loop.
                handler.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, 0, ref epSender, new AsyncCallback(ReceiveInputMonitorData), state);
                return;
            }
            // As in the other loops, a zero-byte read leaves the loop without another receive.
            if (bytesRead > 0) {
                String dataReceived = Encoding.ASCII.GetString(state.buffer, 0, bytesRead);
                String remoteAddress = String.Format("{0}", ((IPEndPoint)epSender).Address);

                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate() {
                    this.ProcessInputMonitorMessage(dataReceived);
                }
                ));

                handler.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, 0, ref epSender, new AsyncCallback(ReceiveInputMonitorData), state);
            }
        }

        /// <summary>
        /// Starts the timecode receive and the 500 ms polling. It does not set timecodeEnabled, so
        /// TimecodeEnabled must already be true, or the loop stops after its first datagram. Each
        /// extra call adds another outstanding receive and another Elapsed handler, so queries are
        /// sent twice per tick.
        /// </summary>
        public void DeviceTimecodeStartListening() {
            IPEndPoint ipeSender = new IPEndPoint(IPAddress.Any, 0);
            EndPoint epSender = (EndPoint)ipeSender;

            // Create the state object.
            StateObject connectionState = new StateObject();
            connectionState.workSocket = deviceTimecodeSocket;

            deviceTimecodeSocket.BeginReceiveFrom(connectionState.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref epSender, new AsyncCallback(ReceiveTimecodeData), connectionState);

            // The handler is attached before Enabled is set, so the first tick after 500 ms
            // already sends a query.
            timecodeCheckTimer.Elapsed += new ElapsedEventHandler(this.SendGetTimecodeCommand);
            timecodeCheckTimer.Enabled = true;
        }

        /// <summary>
        /// This loop depends on timecodeEnabled, not on ShouldKeepListening. Turning it off stops
        /// the receives but not timecodeCheckTimer, which keeps sending queries until it is
        /// disabled elsewhere.
        /// </summary>
        private void ReceiveTimecodeData(IAsyncResult asyncResult) {
            // Retrieve the state object and the handler socket from the asynchronous state object.
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket handler = state.workSocket;

            IPEndPoint ipeSender = new IPEndPoint(IPAddress.Any, 0);
            EndPoint epSender = (EndPoint)ipeSender;

            int bytesRead;
            try {
                bytesRead = handler.EndReceiveFrom(asyncResult, ref epSender);
            } catch (SocketException) {
                // A reset reported for an earlier send does not end the receive loop.
                if (timecodeEnabled) {
                    // When timecode is disabled, the error is swallowed and no new receive starts,
                    // which ends the loop.
                    handler.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, 0, ref epSender, new AsyncCallback(ReceiveTimecodeData), state);
                }
                return;
            }
            if (bytesRead > 0) {
                String dataReceived = Encoding.ASCII.GetString(state.buffer, 0, bytesRead);
                String remoteAddress = String.Format("{0}", ((IPEndPoint)epSender).Address);

                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate() {
                    this.ProcessTimecodeMessage(dataReceived);
                }
                ));

                // The flag is read after the UI thread has handled the message. A handler that
                // clears TimecodeEnabled during NewTimecodeMessageReceived therefore stops the
                // loop at once.
                if (timecodeEnabled) {
                    handler.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, 0, ref epSender, new AsyncCallback(ReceiveTimecodeData), state);
                }
            }
        }

        /// <summary>
        /// Handles two kinds of datagram and ignores anything else. "in:" datagrams carry initial
        /// state, and "D" datagrams carry a single input change.
        /// </summary>
        private void ProcessInputMonitorMessage(String aMessage) {
            // For "in:0101", the text after the first ':' is trimmed and passed on as "0101". Any
            // further ':' pieces are dropped.
            if (aMessage.StartsWith("in:")) {
                if (NewInputMonitorInitializeMessageReceived!=null) {

                    String[] strArrays = aMessage.Split(':');
                    NewInputMonitorInitializeMessageReceived(strArrays[1].Trim());
                }
            }
            else if (aMessage.StartsWith("D")) {
                // The length is measured after Trim, but the characters are read from the
                // untrimmed message, so a trailing line break does not change the result.
                if (NewInputMonitorMessageReceived!=null) {
                    // "D51" gives input "5" with value "1", and "D121" gives input "12" with value
                    // "1". A trimmed length other than 3 or 4 raises no event.
                    if (aMessage.Trim().Length==3) {
                        NewInputMonitorMessageReceived(aMessage[1].ToString(), aMessage[2].ToString());
                    } else if (aMessage.Trim().Length==4) {
                        NewInputMonitorMessageReceived(aMessage[1].ToString() + aMessage[2].ToString(), aMessage[3].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// "NOSHOW" is reported as "No Show Playing". Any other reply is reported as its trimmed
        /// text before the first '='. For example, "Finale=12" gives "Finale", and a reply with no
        /// '=' is passed on whole but trimmed.
        /// </summary>
        private void ProcessShowStatusMessage(String aMessage) {
            // The test is on the start of the message only, so "NOSHOW" followed by anything still
            // counts as no show.
            if (aMessage.StartsWith("NOSHOW")) {
                if (NewShowStatusMessageReceived!=null) {
                    NewShowStatusMessageReceived("No Show Playing");
                }
            }
            else {
                if (NewShowStatusMessageReceived!=null) {
                    String[] strArrays = aMessage.Split('=');
                    NewShowStatusMessageReceived(strArrays[0].Trim());
                }
            }
        }

        /// <summary>
        /// The datagram is passed on exactly as received, including any line endings.
        /// </summary>
        private void ProcessShowInfoMessage(String aMessage) {
            if (NewShowInfoReceived!=null) {
                NewShowInfoReceived(aMessage);
            }
        }

        /// <summary>
        /// Needs the "TC=" prefix plus at least two more characters, so "TC=" and "TC=1" are
        /// dropped.
        /// </summary>
        private void ProcessTimecodeMessage(String aMessage) {
            if (aMessage.StartsWith("TC=") && aMessage.Length >= 5) {
                if (NewTimecodeMessageReceived!=null) {
                    // Drops the three characters of "TC=", so "TC=01:02:03:04" is passed on as
                    // "01:02:03:04".
                    String timecode = aMessage.Remove(0, 3);
                    NewTimecodeMessageReceived(timecode);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread from showStatusTimer. It sends from the status socket so
        /// the reply reaches ReceiveShowStatusData. The address is parsed again on each tick, so a
        /// change to DeviceIPAddress takes effect on the next query.
        /// </summary>
        private void SendGetShowStatusCommand(Object source, ElapsedEventArgs e) {
            IPAddress serverAddr = IPAddress.Parse(DeviceIPAddress);
            IPEndPoint endPoint = new IPEndPoint(serverAddr, remotePort);
            Byte[] send_buffer = Encoding.ASCII.GetBytes("!gss#");
            deviceShowStatusSocket.SendTo(send_buffer, endPoint);
        }

        /// <summary>
        /// Runs every 500 ms on a thread-pool thread once polling starts. It sends from the
        /// timecode socket so the reply reaches ReceiveTimecodeData. It keeps sending even after
        /// timecodeEnabled has stopped the receive loop.
        /// </summary>
        private void SendGetTimecodeCommand(Object source, ElapsedEventArgs e) {
            IPAddress serverAddr = IPAddress.Parse(DeviceIPAddress);
            IPEndPoint endPoint = new IPEndPoint(serverAddr, remotePort);
            Byte[] send_buffer = Encoding.ASCII.GetBytes("!gtc#");
            deviceTimecodeSocket.SendTo(send_buffer, endPoint);
        }
    }
}
