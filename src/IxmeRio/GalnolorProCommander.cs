/*
 * Drives one controller unit over UDP, or over a serial port through the base class, and turns its
 * replies into settings and events. The network constructor binds four UDP sockets to ports the OS
 * picks. It starts receive loops on three of them, then a background thread waits 1.5 s and sends
 * the initial queries through the base SendMessage. Text replies routed into
 * ProcessIncomingValueSetting are parsed as "key: value" lines into the string fields and
 * baud-rate indices. Datagrams on the UDP sockets are decoded as ASCII, handed to the WPF
 * dispatcher and raised as events. Two timers poll the unit with single commands, and each command
 * goes out from the same socket that listens for its reply.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Threading;

namespace IxmeRio
{
    public class GalnolorProCommander : GalnolorDevice
    {
        /// <summary>
        /// Destination port for every datagram this class sends. The local ports are picked by the
        /// OS when the sockets are bound to port 0.
        /// </summary>
        private const int remotePort = 22202;
        /// <summary>
        /// Set only by the network constructor; an instance built with the serial constructor keeps
        /// false.
        /// </summary>
        public bool isPCOne;
        bool deviceInput1State = false;
        bool deviceInput2State = false;
        bool deviceInput3State = false;
        bool deviceInput4State = false;
        bool deviceInput5State = false;
        bool deviceInput6State = false;
        bool deviceInput7State = false;
        bool deviceInput8State = false;
        bool deviceInput9State = false;
        bool deviceInput10State = false;
        bool deviceInput11State = false;
        bool deviceInput12State = false;
        bool deviceInput13State = false;
        bool deviceInput14State = false;
        bool deviceInput15State = false;
        bool deviceInput16State = false;

        /// <summary>
        /// Sends the two input-monitor requests and receives their replies, which
        /// ReceiveInputMonitorData parses as "in:" or "D" messages.
        /// </summary>
        Socket deviceInputMonitorSocket;

        bool deviceOutput1State = false;
        bool deviceOutput2State = false;
        bool deviceOutput3State = false;
        bool deviceOutput4State = false;
        bool deviceOutput5State = false;
        bool deviceOutput6State = false;
        bool deviceOutput7State = false;
        bool deviceOutput8State = false;
        bool deviceOutput9State = false;
        bool deviceOutput10State = false;
        bool deviceOutput11State = false;
        bool deviceOutput12State = false;
        bool deviceOutput13State = false;
        bool deviceOutput14State = false;
        bool deviceOutput15State = false;
        bool deviceOutput16State = false;

        /// <summary>
        /// Controls whether ReceiveTimecodeData re-arms itself. It starts false and
        /// DeviceTimecodeStartListening does not change it, so unless TimecodeEnabled is set to
        /// true, the timecode loop stops after its first datagram.
        /// </summary>
        bool timecodeEnabled = false;
        /// <summary>
        /// Bound in the constructor, but it receives nothing until DeviceTimecodeStartListening
        /// posts the first receive.
        /// </summary>
        Socket deviceTimecodeSocket;

        /// <summary>
        /// Sends the show-list request; every datagram it receives goes unchanged to
        /// NewShowInfoReceived.
        /// </summary>
        Socket deviceShowInfoSocket;
        Socket deviceShowStatusSocket;

        /// <summary>
        /// Indices 0 to 4 stand for 9600, 19200, 38400, 57600 and 115200 baud, as set in
        /// ProcessIncomingValueSetting. A rate outside those five leaves the old index in place.
        /// </summary>
        int serialPort1BaudRateIndex = 0;
        int serialPort2BaudRateIndex = 0;
        int serialPort3BaudRateIndex = 0;

        /// <summary>
        /// These events are raised on the WPF UI thread, because the receive callbacks pass each
        /// message through Application.Current.Dispatcher.Invoke.
        /// </summary>
        public event NewShowStatusMessageReceivedHandler NewShowStatusMessageReceived;
        public event NewShowInfoMessageReceivedHandler NewShowInfoReceived;
        public event NewInputMonitorInitializeMessageReceivedHandler NewInputMonitorInitializeMessageReceived;
        public event NewInputMonitorMessageReceivedHandler NewInputMonitorMessageReceived;
        public event NewTimecodeMessageReceivedHandler NewTimecodeMessageReceived;

        public delegate void NewShowStatusMessageReceivedHandler(string msg);
        public delegate void NewShowInfoMessageReceivedHandler(string msg);
        public delegate void NewInputMonitorInitializeMessageReceivedHandler(string msg);
        public delegate void NewInputMonitorMessageReceivedHandler(string inputNum, string inputVal);
        public delegate void NewTimecodeMessageReceivedHandler(string msg);

        string deviceDaisyChainMode = "0";
        string deviceDaisyChainBaud = "0";
        string deviceMasterVolume = "0";
        string deviceMasterBass = "0";
        string deviceMasterTreble = "0";
        string analogChannel1Min = "0";
        string analogChannel2Min = "0";
        string analogChannel3Min = "0";
        string analogChannel4Min = "0";
        string servoChannel1Min = "0";
        string servoChannel2Min = "0";
        string servoChannel3Min = "0";
        string servoChannel4Min = "0";
        string analogChannel1Max = "0";
        string analogChannel2Max = "0";
        string analogChannel3Max = "0";
        string analogChannel4Max = "0";
        string servoChannel1Max = "0";
        string servoChannel2Max = "0";
        string servoChannel3Max = "0";
        string servoChannel4Max = "0";
        string analogChannel1Value = "0";
        string analogChannel2Value = "0";
        string analogChannel3Value = "0";
        string analogChannel4Value = "0";
        string servoChannel1Value = "0";
        string servoChannel2Value = "0";
        string servoChannel3Value = "0";
        string servoChannel4Value = "0";
        string timecodeTimeout = "0";
        /// <summary>
        /// Interval of 500 ms. Once DeviceTimecodeStartListening enables it, each Elapsed tick
        /// sends one timecode request on a thread-pool thread.
        /// </summary>
        System.Timers.Timer timecodeCheckTimer = new System.Timers.Timer(500);

        public string DeviceDaisyChainMode { get => deviceDaisyChainMode; set => deviceDaisyChainMode = value; }
        public string DeviceDaisyChainBaud { get => deviceDaisyChainBaud; set => deviceDaisyChainBaud = value; }

        public string DeviceMasterVolume { get => deviceMasterVolume; set => deviceMasterVolume = value; }
        public string DeviceMasterBass { get => deviceMasterBass; set => deviceMasterBass = value; }
        public string DeviceMasterTreble { get => deviceMasterTreble; set => deviceMasterTreble = value; }
        public string AnalogChannel1Min { get => analogChannel1Min; set => analogChannel1Min = value; }
        public string AnalogChannel2Min { get => analogChannel2Min; set => analogChannel2Min = value; }
        public string AnalogChannel3Min { get => analogChannel3Min; set => analogChannel3Min = value; }
        public string AnalogChannel4Min { get => analogChannel4Min; set => analogChannel4Min = value; }
        public string ServoChannel1Min { get => servoChannel1Min; set => servoChannel1Min = value; }
        public string ServoChannel2Min { get => servoChannel2Min; set => servoChannel2Min = value; }
        public string ServoChannel3Min { get => servoChannel3Min; set => servoChannel3Min = value; }
        public string ServoChannel4Min { get => servoChannel4Min; set => servoChannel4Min = value; }
        public string AnalogChannel1Max { get => analogChannel1Max; set => analogChannel1Max = value; }
        public string AnalogChannel2Max { get => analogChannel2Max; set => analogChannel2Max = value; }
        public string AnalogChannel3Max { get => analogChannel3Max; set => analogChannel3Max = value; }
        public string AnalogChannel4Max { get => analogChannel4Max; set => analogChannel4Max = value; }
        public string ServoChannel1Max { get => servoChannel1Max; set => servoChannel1Max = value; }
        public string ServoChannel2Max { get => servoChannel2Max; set => servoChannel2Max = value; }
        public string ServoChannel3Max { get => servoChannel3Max; set => servoChannel3Max = value; }
        public string ServoChannel4Max { get => servoChannel4Max; set => servoChannel4Max = value; }
        public string AnalogChannel1Value { get => analogChannel1Value; set => analogChannel1Value = value; }
        public string AnalogChannel2Value { get => analogChannel2Value; set => analogChannel2Value = value; }
        public string AnalogChannel3Value { get => analogChannel3Value; set => analogChannel3Value = value; }
        public string AnalogChannel4Value { get => analogChannel4Value; set => analogChannel4Value = value; }
        public string ServoChannel1Value { get => servoChannel1Value; set => servoChannel1Value = value; }
        public string ServoChannel2Value { get => servoChannel2Value; set => servoChannel2Value = value; }
        public string ServoChannel3Value { get => servoChannel3Value; set => servoChannel3Value = value; }
        public string ServoChannel4Value { get => servoChannel4Value; set => servoChannel4Value = value; }
        public string TimecodeTimeout { get => timecodeTimeout; set => timecodeTimeout = value; }
        public bool TimecodeEnabled { get => timecodeEnabled; set => timecodeEnabled = value; }
        public System.Timers.Timer TimecodeCheckTimer { get => timecodeCheckTimer; set => timecodeCheckTimer = value; }
        /// <summary>
        /// Interval of 1000 ms. DeviceShowStatusStartListening attaches its Elapsed handler, but
        /// nothing in this class enables it, so show-status polling starts only when a caller
        /// starts this public timer.
        /// </summary>
        public System.Timers.Timer showStatusTimer = new System.Timers.Timer(1000);
        
        List<string> deviceShowList = new List<string>();

        public int SerialPort1BaudRateIndex { get => serialPort1BaudRateIndex; set => serialPort1BaudRateIndex = value; }
        public int SerialPort2BaudRateIndex { get => serialPort2BaudRateIndex; set => serialPort2BaudRateIndex = value; }
        public int SerialPort3BaudRateIndex { get => serialPort3BaudRateIndex; set => serialPort3BaudRateIndex = value; }

        /// <summary>
        /// Builds the UDP side first and then starts the initial queries. The receive loops
        /// therefore already exist when the delayed queries go out.
        /// </summary>
        public GalnolorProCommander(string anIPAddress, bool isThisPCOne) : base(anIPAddress, "ProCommander")
        {
            isPCOne = isThisPCOne;

            // Binding to IPAddress.Any with port 0 lets the OS choose a free local port. The
            // unit's replies can reach this socket only at that port, so the requests are sent
            // from the same socket.
            deviceShowStatusSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint deviceShowStatusEndpoint = new IPEndPoint(IPAddress.Any, 0);
            deviceShowStatusSocket.Bind(deviceShowStatusEndpoint);
            DeviceShowStatusStartListening();

            deviceShowInfoSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint deviceShowInfoEndpoint = new IPEndPoint(IPAddress.Any, 0);
            deviceShowInfoSocket.Bind(deviceShowInfoEndpoint);
            DeviceShowInfoStartListening();

            deviceInputMonitorSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint deviceInputMonitorEndpoint = new IPEndPoint(IPAddress.Any, 0);
            deviceInputMonitorSocket.Bind(deviceInputMonitorEndpoint);
            DeviceInputMonitorStartListening();

            // The timecode socket is bound here so it has a fixed local port, but its receive loop
            // and the polling timer start only in DeviceTimecodeStartListening.
            deviceTimecodeSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint deviceTimecodeEndpoint = new IPEndPoint(IPAddress.Any, 0);
            deviceTimecodeSocket.Bind(deviceTimecodeEndpoint);

            // GetInitialValues sleeps for 1.5 s, so it runs on its own thread to keep the
            // constructor from blocking.
            Thread start = new Thread(GetInitialValues);
            start.Start();
        }

        

        /// <summary>
        /// Creates no sockets. The UDP members (SendInputMonitorCommands, SendGetShowListCommand,
        /// DeviceTimecodeStartListening and the show-status timer handler) need an instance built
        /// with the IP-address constructor.
        /// </summary>
        public GalnolorProCommander(SafeSerialPort aSerialPort, bool isSerialDevice) : base(aSerialPort, "ProCommander")
        {
            Thread start = new Thread(GetInitialValues);
            start.Start();
        }

        /// <summary>
        /// Runs on the thread started by either constructor. After the delay it queries the eight
        /// analog/servo indices and the two DMX values through the base SendMessage.
        /// </summary>
        public void GetInitialValues()
        {
            Thread.Sleep(1500);
            SendGetAnalogServoValuesMessages();
            SendGetDMXFrameRateByteDelay();
        }

        /// <summary>
        /// Parses one "key: value" line. The base class sees the message first, then each
        /// independent if below checks the key in split[0]. Every path ends with exactly one
        /// NotifyDeviceValueChanged call, including lines that have no colon.
        /// </summary>
        public override void ProcessIncomingValueSetting(string aMessage)
        {
            // Runs before the local parsing, so any settings the base class handles are updated
            // before this class's fields and before the change notification.
            base.ProcessIncomingValueSetting(aMessage);

            string[] split = aMessage.Split(':');

            // A line with no ':' gives a one-element array; without this return, the split[1]
            // reads below would throw IndexOutOfRangeException.
            if (split.Length < 2)
            {
                NotifyDeviceValueChanged();
                return;
            }

            // Contains, not StartsWith, so the key may sit anywhere in the first part. Example:
            // "Master Volume: Ch1: 45*" splits into three parts; split[1] holds "Ch1", so split[2]
            // gives "45*", and the '*' is trimmed to store "45". "Master Volume: 30" stores "30".
            if (split[0].Contains("Master Volume"))
            {
                string tempString = null;

                // With three or more parts, the value comes from split[2] only when split[1] names
                // Ch1. Otherwise split[1] is used as it stands, even if more colon-separated parts
                // follow.
                if (split.Length > 2 && split[1].Contains("Ch1"))
                {
                    tempString = split[2].Trim();
                }
                else
                {
                    tempString = split[1].Trim();
                }

                // Trim('*') removes asterisks from both ends only; an asterisk inside the value
                // stays.
                if(tempString.Contains("*"))
                {
                    tempString = tempString.Trim('*');
                }

                deviceMasterVolume = tempString;
            }

            // Same parsing as Master Volume, with the result stored as the bass setting.
            if (split[0].Contains("Bass Setting"))
            {
                string tempString = null;

                if (split.Length > 2 && split[1].Contains("Ch1"))
                {
                    tempString = split[2].Trim();
                }
                else
                {
                    tempString = split[1].Trim();
                }
                if (tempString.Contains("*"))
                {
                    tempString = tempString.Trim('*');
                }
                deviceMasterBass = tempString;
            }

            // Same parsing as Master Volume, with the result stored as the treble setting.
            if (split[0].Contains("Treble Setting"))
            {
                string tempString = null;

                if (split.Length > 2 && split[1].Contains("Ch1"))
                {
                    tempString = split[2].Trim();
                }
                else
                {
                    tempString = split[1].Trim();
                }
                if (tempString.Contains("*"))
                {
                    tempString = tempString.Trim('*');
                }
                deviceMasterTreble = tempString;
            }

            // StartsWith matches only the two casings listed, so a key such as "Amin01" is
            // ignored. Indices 01 to 04 fill the analog channel fields 1 to 4.
            if (split[0].StartsWith("AMin01") || split[0].StartsWith("amin01"))
            {
                analogChannel1Min = split[1].Trim();
            }

            if (split[0].StartsWith("AMax01") || split[0].StartsWith("amax01"))
            {
                analogChannel1Max = split[1].Trim();
            }

            if (split[0].StartsWith("AMin02") || split[0].StartsWith("amin02"))
            {
                analogChannel2Min = split[1].Trim();
            }

            if (split[0].StartsWith("AMax02") || split[0].StartsWith("amax02"))
            {
                analogChannel2Max = split[1].Trim();
            }

            if (split[0].StartsWith("AMin03") || split[0].StartsWith("amin03"))
            {
                analogChannel3Min = split[1].Trim();
            }

            if (split[0].StartsWith("AMax03") || split[0].StartsWith("amax03"))
            {
                analogChannel3Max = split[1].Trim();
            }

            if (split[0].StartsWith("AMin04") || split[0].StartsWith("amin04"))
            {
                analogChannel4Min = split[1].Trim();
            }

            if (split[0].StartsWith("AMax04") || split[0].StartsWith("amax04"))
            {
                analogChannel4Max = split[1].Trim();
            }

            // Indices 05 to 08 go to the servo fields instead, shifted down by four. Example:
            // "AMin05: 120" stores "120" in servoChannel1Min, and "AMax08: 200" stores "200" in
            // servoChannel4Max.
            if (split[0].StartsWith("AMin05") || split[0].StartsWith("amin05"))
            {
                servoChannel1Min = split[1].Trim();
            }

            if (split[0].StartsWith("AMax05") || split[0].StartsWith("amax05"))
            {
                servoChannel1Max = split[1].Trim();
            }

            if (split[0].StartsWith("AMin06") || split[0].StartsWith("amin06"))
            {
                servoChannel2Min = split[1].Trim();
            }

            if (split[0].StartsWith("AMax06") || split[0].StartsWith("amax06"))
            {
                servoChannel2Max = split[1].Trim();
            }

            if (split[0].StartsWith("AMin07") || split[0].StartsWith("amin07"))
            {
                servoChannel3Min = split[1].Trim();
            }

            if (split[0].StartsWith("AMax07") || split[0].StartsWith("amax07"))
            {
                servoChannel3Max = split[1].Trim();
            }

            if (split[0].StartsWith("AMin08") || split[0].StartsWith("amin08"))
            {
                servoChannel4Min = split[1].Trim();
            }

            if (split[0].StartsWith("AMax08") || split[0].StartsWith("amax08"))
            {
                servoChannel4Max = split[1].Trim();
            }

            // Only the text before the first comma of the value is read as the baud rate. Example:
            // "RS232-1 Setting: 19200,..." gives "19200", so the index becomes 1.
            if(split[0].StartsWith("RS232-1 Setting"))
            {
                // Split(',') on a value with no comma returns the whole value, so a bare rate such
                // as " 57600" still gives index 3.
                string[] split2 = split[1].Split(',');
                string tempString = split2[0].Trim();

                // Matching is exact string comparison after Trim; a rate written with extra
                // characters, such as "9600bps", matches no case and the index stays unchanged.
                switch (tempString)
                {
                    case ("9600"):
                        serialPort1BaudRateIndex = 0;
                        break;
                    case ("19200"):
                        serialPort1BaudRateIndex = 1;
                        break;
                    case ("38400"):
                        serialPort1BaudRateIndex = 2;
                        break;
                    case ("57600"):
                        serialPort1BaudRateIndex = 3;
                        break;
                    case ("115200"):
                        serialPort1BaudRateIndex = 4;
                        break;
                }
            }

            // Same rate-to-index mapping as the first serial port, applied to port 2.
            if (split[0].StartsWith("RS232-2 Setting"))
            {
                string[] split2 = split[1].Split(',');
                string tempString = split2[0].Trim();

                switch (tempString)
                {
                    case ("9600"):
                        serialPort2BaudRateIndex = 0;
                        break;
                    case ("19200"):
                        serialPort2BaudRateIndex = 1;
                        break;
                    case ("38400"):
                        serialPort2BaudRateIndex = 2;
                        break;
                    case ("57600"):
                        serialPort2BaudRateIndex = 3;
                        break;
                    case ("115200"):
                        serialPort2BaudRateIndex = 4;
                        break;
                }
            }

            // Same rate-to-index mapping, applied to port 3.
            if (split[0].StartsWith("RS232-3 Setting"))
            {
                string[] split2 = split[1].Split(',');
                string tempString = split2[0].Trim();

                switch (tempString)
                {
                    case ("9600"):
                        serialPort3BaudRateIndex = 0;
                        break;
                    case ("19200"):
                        serialPort3BaudRateIndex = 1;
                        break;
                    case ("38400"):
                        serialPort3BaudRateIndex = 2;
                        break;
                    case ("57600"):
                        serialPort3BaudRateIndex = 3;
                        break;
                    case ("115200"):
                        serialPort3BaudRateIndex = 4;
                        break;
                }
            }

            // Called after all the checks, so one notification covers whichever fields this line
            // changed, even when it changed none.
            NotifyDeviceValueChanged();
        }

        /// <summary>
        /// Sends two datagrams from the input-monitor socket, so their replies come back to
        /// ReceiveInputMonitorData.
        /// </summary>
        public void SendInputMonitorCommands()
        {
            // The address string is parsed on every call. An invalid DeviceIPAddress makes
            // IPAddress.Parse throw FormatException before anything is sent.
            IPAddress ipAddress = IPAddress.Parse(DeviceIPAddress);
            IPEndPoint ipEndpoint = new IPEndPoint(ipAddress, remotePort);

            byte[] _send_data = Encoding.ASCII.GetBytes("!gin#");
            deviceInputMonitorSocket.SendTo(_send_data, ipEndpoint);

            _send_data = Encoding.ASCII.GetBytes("!gic#");
            deviceInputMonitorSocket.SendTo(_send_data, ipEndpoint);
        }

        /// <summary>
        /// Sends sixteen framed queries through the base SendMessage: a "gax" and a "gan" for each
        /// index 1 to 8. These match the eight AMin/AMax indices that ProcessIncomingValueSetting
        /// parses.
        /// </summary>
        public void SendGetAnalogServoValuesMessages()
        {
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
        /// Two more framed queries go through the base SendMessage; their replies are not parsed by
        /// the keys in this class.
        /// </summary>
        public void SendGetDMXFrameRateByteDelay()
        {
            SendMessage("!gdf#");
            SendMessage("!gbd#");
        }

        /// <summary>
        /// Sent from the show-info socket, so the reply reaches ReceiveShowInfoData and is raised
        /// unchanged through NewShowInfoReceived.
        /// </summary>
        public void SendGetShowListCommand()
        {
            IPAddress ipAddress = IPAddress.Parse(DeviceIPAddress);
            IPEndPoint ipEndpoint = new IPEndPoint(ipAddress, remotePort);

            byte[] _send_data = Encoding.ASCII.GetBytes("!gsl#");
            deviceShowInfoSocket.SendTo(_send_data, ipEndpoint);
        }

        #region UDP Listeners

        /// <summary>
        /// Posts the first receive and attaches the poll handler to showStatusTimer. The
        /// constructor calls it once; each further call would add another pending receive and
        /// another Elapsed handler, so every tick would send more than one request.
        /// </summary>
        private void DeviceShowStatusStartListening()
        {
            IPEndPoint ipEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEndpoint = (EndPoint)ipEndpoint;

            // Create the state object.
            StateObject state = new StateObject();
            state.workSocket = deviceShowStatusSocket;
            // BeginReceiveFrom needs an EndPoint of the right address family passed by ref. The
            // Any/0 endpoint is only a placeholder that EndReceiveFrom overwrites with the
            // sender's address.
            deviceShowStatusSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEndpoint, new AsyncCallback(ReceiveShowStatusData), state);

            // Only attaches the handler; the timer polls once it is enabled.
            showStatusTimer.Elapsed += SendGetShowStatusCommand;
        }

        /// <summary>
        /// Completion callback of the show-status receive loop. Each call ends one receive and, if
        /// the loop goes on, posts the next, so at most one receive is pending on this socket.
        /// </summary>
        private void ReceiveShowStatusData(IAsyncResult asyncResult)
        {
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket workSocket = state.workSocket;

            IPEndPoint ipEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEndpoint = (EndPoint)ipEndpoint;

            // ShouldKeepListening comes from the base class. When it is false, the callback
            // neither ends nor re-posts the receive, so the loop stops here.
            if (ShouldKeepListening)
            {
                // Complete the BeginReceiveFrom () asynchronous call.
                int _num_bytes_received;
                try
                {
                    _num_bytes_received = workSocket.EndReceiveFrom(asyncResult, ref remoteEndpoint);
                }
                catch (SocketException)
                {
                    // The unit was unreachable for an earlier send; keep listening for later replies.
                    workSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEndpoint, new AsyncCallback(ReceiveShowStatusData), state);
                    return;
                }

                // A zero-length datagram skips the re-post and ends the loop. Otherwise the bytes
                // are copied into a string before the re-post, because the next receive writes
                // into the same state.buffer.
                if (_num_bytes_received > 0)
                {
                    // Get the data received
                    string strContent = Encoding.ASCII.GetString(state.buffer, 0, _num_bytes_received);
                    string strIPAddress = string.Format("{0}", ((IPEndPoint)remoteEndpoint).Address);

                    // Perform some action on the UI thread.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => ProcessShowStatusMessage(strContent)));

                    // Finally put Receive again because this is UDP and recive will trigger as connectionless.
                    workSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEndpoint, new AsyncCallback(ReceiveShowStatusData), state);
                }
            }
        }

        /// <summary>
        /// Posts the first receive on the show-info socket. Unlike the show-status setup, it
        /// attaches no timer, so data arrives only after SendGetShowListCommand.
        /// </summary>
        private void DeviceShowInfoStartListening()
        {
            IPEndPoint ipEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEndpoint = (EndPoint)ipEndpoint;

            // Create the state object.
            StateObject state = new StateObject();
            state.workSocket = deviceShowInfoSocket;
            deviceShowInfoSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEndpoint, new AsyncCallback(ReceiveShowInfoData), state);
        }

        /// <summary>
        /// Completion callback of the show-info loop. It follows the same pattern as
        /// ReceiveShowStatusData: ShouldKeepListening gate, any SocketException re-posts, and a
        /// zero-byte read ends the loop.
        /// </summary>
        private void ReceiveShowInfoData(IAsyncResult asyncResult)
        {
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket workSocket = state.workSocket;

            IPEndPoint ipEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEndpoint = (EndPoint)ipEndpoint;

            // When the base class says to stop, this pending receive is left unfinished and no new
            // one is posted.
            if (ShouldKeepListening)
            {
                // Complete the BeginReceiveFrom () asynchronous call.
                int _num_bytes_received;
                try
                {
                    _num_bytes_received = workSocket.EndReceiveFrom(asyncResult, ref remoteEndpoint);
                }
                catch (SocketException)
                {
                    // The unit was unreachable for an earlier send; keep listening for later replies.
                    workSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEndpoint, new AsyncCallback(ReceiveShowInfoData), state);
                    return;
                }

                // Dispatcher.Invoke is synchronous, so this thread waits until
                // ProcessShowInfoMessage has run on the UI thread before it posts the next
                // receive. Messages are therefore handled in arrival order.
                if (_num_bytes_received > 0)
                {
                    // Get the data received
                    string strContent = Encoding.ASCII.GetString(state.buffer, 0, _num_bytes_received);
                    string strIPAddress = string.Format("{0}", ((IPEndPoint)remoteEndpoint).Address);

                    // Perform some action on the UI thread.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => ProcessShowInfoMessage(strContent)));

                    // Finally put Receive again because this is UDP and recive will trigger as connectionless.
                    workSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEndpoint, new AsyncCallback(ReceiveShowInfoData), state);
                }
            }
        }

        /// <summary>
        /// Posts the first receive on the input-monitor socket; replies to SendInputMonitorCommands
        /// land in ReceiveInputMonitorData.
        /// </summary>
        private void DeviceInputMonitorStartListening()
        {
            IPEndPoint ipEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEndpoint = (EndPoint)ipEndpoint;

            // Create the state object.
            StateObject state = new StateObject();
            state.workSocket = deviceInputMonitorSocket;
            deviceInputMonitorSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEndpoint, new AsyncCallback(ReceiveInputMonitorData), state);
        }

        /// <summary>
        /// Completion callback of the input-monitor loop. Unlike the show loops, it does not check
        /// ShouldKeepListening and it sorts failures by cause: a connection reset re-posts the
        /// receive, while any other socket error or a disposed socket ends the loop.
        /// </summary>
        private void ReceiveInputMonitorData(IAsyncResult asyncResult)
        {
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket workSocket = state.workSocket;

            IPEndPoint ipEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEndpoint = (EndPoint)ipEndpoint;

            // Only ConnectionReset keeps the loop alive. Exceptions thrown while re-posting inside
            // that handler are swallowed, so a socket closed at that moment ends the loop quietly.
            int _num_bytes_received;
            try
            {
                // Complete the BeginReceiveFrom () asynchronous call.
                _num_bytes_received = workSocket.EndReceiveFrom(asyncResult, ref remoteEndpoint);
            }
            catch (SocketException ex) when (ex.SocketErrorCode == SocketError.ConnectionReset)
            {
                // The unit was unreachable for an earlier send; keep listening for later replies.
                try
                {
                    workSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEndpoint, new AsyncCallback(ReceiveInputMonitorData), state);
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
                return;
            }
            catch (SocketException)
            {
                // Socket errors other than ConnectionReset end the loop without posting another
                // receive.
                return;
            }
            catch (ObjectDisposedException)
            {
                // The socket was closed while a receive was pending.
                return;
            }

            // A zero-length datagram ends the loop. Otherwise the data is decoded before the
            // receive is re-posted into the shared buffer.
            if (_num_bytes_received > 0)
            {
                // Get the data received
                string strContent = Encoding.ASCII.GetString(state.buffer, 0, _num_bytes_received);
                string strIPAddress = string.Format("{0}", ((IPEndPoint)remoteEndpoint).Address);

                // Perform some action on the UI thread.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => ProcessInputMonitorMessage(strContent)));

                // Finally put Receive again because this is UDP and recive will trigger as connectionless.
                workSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEndpoint, new AsyncCallback(ReceiveInputMonitorData), state);
            }
        }

        /// <summary>
        /// Public entry point for timecode. It posts the first receive and enables the 500 ms poll.
        /// The loop keeps running only while TimecodeEnabled is true, and each call adds another
        /// Elapsed handler, so calling it twice sends two requests per tick.
        /// </summary>
        public void DeviceTimecodeStartListening()
        {
            IPEndPoint ipEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEndpoint = (EndPoint)ipEndpoint;

            // Create the state object.
            StateObject state = new StateObject();
            state.workSocket = deviceTimecodeSocket;
            deviceTimecodeSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEndpoint, new AsyncCallback(ReceiveTimecodeData), state);

            // The poll is sent from deviceTimecodeSocket, the same socket that listens, so replies
            // reach ReceiveTimecodeData.
            timecodeCheckTimer.Elapsed += SendGetTimecodeCommand;
            timecodeCheckTimer.Enabled = true;
        }

        /// <summary>
        /// Completion callback of the timecode loop. It does not check ShouldKeepListening; every
        /// re-post, after an error or after data, depends on timecodeEnabled instead.
        /// </summary>
        private void ReceiveTimecodeData(IAsyncResult asyncResult)
        {
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket workSocket = state.workSocket;

            IPEndPoint ipEndpoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEndpoint = (EndPoint)ipEndpoint;

            // Complete the BeginReceiveFrom () asynchronous call.
            int _num_bytes_received;
            // Any SocketException is caught, not just a connection reset. The loop survives only
            // if timecodeEnabled is true at that moment.
            try
            {
                _num_bytes_received = workSocket.EndReceiveFrom(asyncResult, ref remoteEndpoint);
            }
            catch (SocketException)
            {
                // The unit was unreachable for an earlier send; keep listening for later replies.
                if (timecodeEnabled == true)
                {
                    // Re-posted only while timecode is enabled, so setting TimecodeEnabled to
                    // false stops the loop at the next completion.
                    workSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEndpoint, new AsyncCallback(ReceiveTimecodeData), state);
                }
                return;
            }

            if (_num_bytes_received > 0)
            {
                // Get the data received
                string strContent = Encoding.ASCII.GetString(state.buffer, 0, _num_bytes_received);
                string strIPAddress = string.Format("{0}", ((IPEndPoint)remoteEndpoint).Address);

                // Perform some action on the UI thread.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => ProcessTimecodeMessage(strContent)));

                // Finally put Receive again because this is UDP and recive will trigger as connectionless.
                if (timecodeEnabled == true)
                {
                    // Posted after the dispatcher call returns, so the buffer is reused only once
                    // the previous timecode has been decoded and handled.
                    workSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref remoteEndpoint, new AsyncCallback(ReceiveTimecodeData), state);
                }
            }
        }

        #endregion UDP Listeners

        #region Message Processors

        /// <summary>
        /// Handles two reply shapes that cannot overlap, since "in:" does not start with "D". An
        /// "in:" line passes the text after the first ':' to the initialize event; "in: abc" gives
        /// "abc", and any later ':' parts are dropped. Each event is raised only when it has a
        /// subscriber.
        /// </summary>
        private void ProcessInputMonitorMessage(string aMessage)
        {
            if(aMessage.StartsWith("in:"))
            {
                if(NewInputMonitorInitializeMessageReceived != null)
                {
                    string[] splitString = aMessage.Split(':');
                    NewInputMonitorInitializeMessageReceived(splitString[1].Trim());
                }
            }

            // Case-sensitive: a reply starting with "d" is ignored.
            if (aMessage.StartsWith("D"))
            {
                if (NewInputMonitorMessageReceived != null)
                {
                    // The trimmed length picks the layout: "D51" gives input "5" with value "1",
                    // and "D121" gives input "12" with value "1". The characters are read from the
                    // untrimmed message, which still works because only trailing whitespace such
                    // as "\r\n" can follow a message that starts with "D". Any other length is
                    // ignored.
                    if (aMessage.Trim().Length == 3)
                    {
                        NewInputMonitorMessageReceived(aMessage[1].ToString(), aMessage[2].ToString());
                    }
                    else if(aMessage.Trim().Length == 4)
                    {
                        NewInputMonitorMessageReceived(aMessage[1].ToString() + aMessage[2].ToString(), aMessage[3].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Turns a status reply into text for NewShowStatusMessageReceived. A reply starting with
        /// "NOSHOW" becomes the fixed text "No Show Playing"; any other reply passes on what comes
        /// before its first '=', trimmed.
        /// </summary>
        private void ProcessShowStatusMessage(string aMessage)
        {
            if (aMessage.StartsWith("NOSHOW"))
            {
                if (NewShowStatusMessageReceived != null)
                {
                    NewShowStatusMessageReceived("No Show Playing");
                }
            }
            else
            {
                if (NewShowStatusMessageReceived != null)
                {
                    // Example: "Intro = 3" gives "Intro". A reply with no '=' passes on the whole
                    // trimmed message.
                    string[] splitString = aMessage.Split('=');
                    NewShowStatusMessageReceived(splitString[0].Trim());
                }
            }
        }

        /// <summary>
        /// Passes the datagram text through unchanged, including any line endings, and only when
        /// the event has a subscriber.
        /// </summary>
        private void ProcessShowInfoMessage(string aMessage)
        {
            if (NewShowInfoReceived != null)
            {
                NewShowInfoReceived(aMessage);
            }
        }

        /// <summary>
        /// Drops any reply that does not start with "TC=" or is shorter than five characters.
        /// </summary>
        private void ProcessTimecodeMessage(string aMessage)
        {
            // Length of at least 5 means at least two characters follow the "TC=" prefix, so
            // "TC=1" is dropped and "TC=12" passes on "12".
            if (aMessage.StartsWith("TC=") && aMessage.Length >= 5)
            {
                if (NewTimecodeMessageReceived != null)
                {
                    // Remove(0, 3) drops "TC=", so "TC=01:02:03:04" is passed on as "01:02:03:04".
                    string tempMessage = aMessage.Remove(0, 3);
                    NewTimecodeMessageReceived(tempMessage);
                }
            }
        }

        #endregion Message Processors

        #region Send Messages
        /// <summary>
        /// Elapsed handler for showStatusTimer, run on a thread-pool thread. It sends one status
        /// request from the show-status socket, whose reply goes to ReceiveShowStatusData. An
        /// invalid DeviceIPAddress makes IPAddress.Parse throw inside the timer callback.
        /// </summary>
        private void SendGetShowStatusCommand(object source, ElapsedEventArgs e)
        {
            IPAddress ipAddress = IPAddress.Parse(DeviceIPAddress);
            IPEndPoint ipEndpoint = new IPEndPoint(ipAddress, remotePort);

            byte[] _send_data = Encoding.ASCII.GetBytes("!gss#");
            deviceShowStatusSocket.SendTo(_send_data, ipEndpoint);
        }

        /// <summary>
        /// Elapsed handler for timecodeCheckTimer, run every 500 ms. It sends one timecode request
        /// from the timecode socket, so the reply lands in ReceiveTimecodeData. Polling goes on
        /// even after TimecodeEnabled turns false, unless the timer is stopped.
        /// </summary>
        private void SendGetTimecodeCommand(object source, ElapsedEventArgs e)
        {
            IPAddress ipAddress = IPAddress.Parse(DeviceIPAddress);
            IPEndPoint ipEndpoint = new IPEndPoint(ipAddress, remotePort);

            byte[] _send_data = Encoding.ASCII.GetBytes("!gtc#");
            deviceTimecodeSocket.SendTo(_send_data, ipEndpoint);
        }
        #endregion Send Messages
    }
}
