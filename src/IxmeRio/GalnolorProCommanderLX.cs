/*
 * Caches a device's audio, analog/servo and serial settings as strings and turns the device's UDP
 * traffic into .NET events. The IP-address constructor opens three UDP sockets, each bound to its
 * own OS-chosen local port and each with its own asynchronous receive loop. Datagrams are
 * therefore sorted by the socket they reach: show status, show info or input monitor. Each loop
 * decodes the text and marshals it to the WPF UI thread, where a parser raises the matching event.
 * Both constructors start a thread that waits, then sends query commands through the base class's
 * SendMessage. Replies handed to the overridden ProcessIncomingValueSetting fill the cached fields
 * and end in NotifyDeviceValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Timers;

namespace IxmeRio
{
    /// <summary>
    /// Inherits SendMessage, DeviceIPAddress, ShouldKeepListening, NotifyDeviceValueChanged and the
    /// base ProcessIncomingValueSetting from GalnolorDevice. This class adds the cached settings,
    /// the three UDP listeners and the event plumbing.
    /// </summary>
    public class GalnolorProCommanderLX : GalnolorDevice
    {
        /// <summary>
        /// Audio settings are kept as the raw text the device reports and start at "0" until
        /// ProcessIncomingValueSetting parses a matching message. Nothing here converts them to
        /// numbers or checks a range. The two daisy-chain fields change only through their property
        /// setters.
        /// </summary>
        private string deviceDaisyChainMode = "0";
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
        private string deviceVolume3 = "0";
        private string deviceBass3 = "0";
        private string deviceTreble3 = "0";
        private string deviceVolume4 = "0";
        private string deviceBass4 = "0";
        private string deviceTreble4 = "0";
        private string deviceVolume5 = "0";
        private string deviceBass5 = "0";
        private string deviceTreble5 = "0";
        private string deviceVolume6 = "0";
        private string deviceBass6 = "0";
        private string deviceTreble6 = "0";
        private string deviceVolume7 = "0";
        private string deviceBass7 = "0";
        private string deviceTreble7 = "0";
        private string deviceVolume8 = "0";
        private string deviceBass8 = "0";
        private string deviceTreble8 = "0";

        /// <summary>
        /// The parser numbers analog and servo channels in one sequence: indices 01–04 fill the
        /// analog fields and 05–08 the servo fields, so servo channel 1 is index 05.
        /// </summary>
        private string analogChannel1Min = "0";
        private string analogChannel2Min = "0";
        private string analogChannel3Min = "0";
        private string analogChannel4Min = "0";
        private string servoChannel1Min = "0";
        private string servoChannel2Min = "0";
        private string servoChannel3Min = "0";
        private string servoChannel4Min = "0";

        private string analogChannel1Max = "0";
        private string analogChannel2Max = "0";
        private string analogChannel3Max = "0";
        private string analogChannel4Max = "0";
        private string servoChannel1Max = "0";
        private string servoChannel2Max = "0";
        private string servoChannel3Max = "0";
        private string servoChannel4Max = "0";

        /// <summary>
        /// ProcessIncomingValueSetting never writes these Value fields; they change only through
        /// their property setters.
        /// </summary>
        private string analogChannel1Value = "0";
        private string analogChannel2Value = "0";
        private string analogChannel3Value = "0";
        private string analogChannel4Value = "0";
        private string servoChannel1Value = "0";
        private string servoChannel2Value = "0";
        private string servoChannel3Value = "0";
        private string servoChannel4Value = "0";

        /// <summary>
        /// Destination UDP port for every datagram this class sends directly on its own sockets.
        /// Queries sent through SendMessage go through the base class instead.
        /// </summary>
        private const int remotePort = 22202;

        /// <summary>
        /// Only the IP-address constructor creates these sockets, so they stay null on an instance
        /// built from a serial port.
        /// </summary>
        private Socket deviceShowStatusSocket;
        private Socket deviceShowInfoSocket;
        private Socket deviceInputMonitorSocket;

        private List<string> deviceShowList = new List<string>();

        /// <summary>
        /// A System.Timers.Timer with a 1000 ms interval that repeats by default.
        /// DeviceShowStatusStartListening wires its Elapsed event to SendGetShowStatusCommand. Once
        /// a caller enables it, it sends one status query per second on a thread-pool thread.
        /// </summary>
        public Timer showStatusTimer = new Timer(1000);

        #region Input/Output monitor variables

        private bool deviceInput1State = false;
        private bool deviceInput2State = false;
        private bool deviceInput3State = false;
        private bool deviceInput4State = false;
        private bool deviceInput5State = false;
        private bool deviceInput6State = false;
        private bool deviceInput7State = false;
        private bool deviceInput8State = false;
        private bool deviceInput9State = false;
        private bool deviceInput10State = false;
        private bool deviceInput11State = false;
        private bool deviceInput12State = false;
        private bool deviceInput13State = false;
        private bool deviceInput14State = false;
        private bool deviceInput15State = false;
        private bool deviceInput16State = false;

        private bool deviceOutput1State = false;
        private bool deviceOutput2State = false;
        private bool deviceOutput3State = false;
        private bool deviceOutput4State = false;
        private bool deviceOutput5State = false;
        private bool deviceOutput6State = false;
        private bool deviceOutput7State = false;
        private bool deviceOutput8State = false;
        private bool deviceOutput9State = false;
        private bool deviceOutput10State = false;
        private bool deviceOutput11State = false;
        private bool deviceOutput12State = false;
        private bool deviceOutput13State = false;
        private bool deviceOutput14State = false;
        private bool deviceOutput15State = false;
        private bool deviceOutput16State = false;

        #endregion

        #region Serial Port settings

        /// <summary>
        /// Values 0–4 stand for 9600, 19200, 38400, 57600 and 115200 baud, in that order, as set by
        /// the RS232 branches of ProcessIncomingValueSetting. The default 0 therefore reads as 9600
        /// until a setting message arrives.
        /// </summary>
        private int serialPort1BaudRateIndex = 0;
        private int serialPort2BaudRateIndex = 0;
        private int serialPort3BaudRateIndex = 0;

        #endregion

        #region Device settings

        /// <summary>
        /// Every property in this region is a plain pass-through. Setting one updates only the
        /// cached string: it sends nothing to the device and raises no change notification.
        /// </summary>
        public string DeviceDaisyChainMode
        {
            get { return deviceDaisyChainMode; }
            set { deviceDaisyChainMode = value; }
        }

        public string DeviceDaisyChainBaud
        {
            get { return deviceDaisyChainBaud; }
            set { deviceDaisyChainBaud = value; }
        }

        public string DeviceMasterVolume
        {
            get { return deviceMasterVolume; }
            set { deviceMasterVolume = value; }
        }

        public string DeviceMasterBass
        {
            get { return deviceMasterBass; }
            set { deviceMasterBass = value; }
        }

        public string DeviceMasterTreble
        {
            get { return deviceMasterTreble; }
            set { deviceMasterTreble = value; }
        }

        public string DeviceVolume1
        {
            get { return deviceVolume1; }
            set { deviceVolume1 = value; }
        }

        public string DeviceBass1
        {
            get { return deviceBass1; }
            set { deviceBass1 = value; }
        }

        public string DeviceTreble1
        {
            get { return deviceTreble1; }
            set { deviceTreble1 = value; }
        }

        public string DeviceVolume2
        {
            get { return deviceVolume2; }
            set { deviceVolume2 = value; }
        }

        public string DeviceBass2
        {
            get { return deviceBass2; }
            set { deviceBass2 = value; }
        }

        public string DeviceTreble2
        {
            get { return deviceTreble2; }
            set { deviceTreble2 = value; }
        }

        public string DeviceVolume3
        {
            get { return deviceVolume3; }
            set { deviceVolume3 = value; }
        }

        public string DeviceBass3
        {
            get { return deviceBass3; }
            set { deviceBass3 = value; }
        }

        public string DeviceTreble3
        {
            get { return deviceTreble3; }
            set { deviceTreble3 = value; }
        }

        public string DeviceVolume4
        {
            get { return deviceVolume4; }
            set { deviceVolume4 = value; }
        }

        public string DeviceBass4
        {
            get { return deviceBass4; }
            set { deviceBass4 = value; }
        }

        public string DeviceTreble4
        {
            get { return deviceTreble4; }
            set { deviceTreble4 = value; }
        }

        public string DeviceVolume5
        {
            get { return deviceVolume5; }
            set { deviceVolume5 = value; }
        }

        public string DeviceBass5
        {
            get { return deviceBass5; }
            set { deviceBass5 = value; }
        }

        public string DeviceTreble5
        {
            get { return deviceTreble5; }
            set { deviceTreble5 = value; }
        }

        public string DeviceVolume6
        {
            get { return deviceVolume6; }
            set { deviceVolume6 = value; }
        }

        public string DeviceBass6
        {
            get { return deviceBass6; }
            set { deviceBass6 = value; }
        }

        public string DeviceTreble6
        {
            get { return deviceTreble6; }
            set { deviceTreble6 = value; }
        }

        public string DeviceVolume7
        {
            get { return deviceVolume7; }
            set { deviceVolume7 = value; }
        }

        public string DeviceBass7
        {
            get { return deviceBass7; }
            set { deviceBass7 = value; }
        }

        public string DeviceTreble7
        {
            get { return deviceTreble7; }
            set { deviceTreble7 = value; }
        }

        public string DeviceVolume8
        {
            get { return deviceVolume8; }
            set { deviceVolume8 = value; }
        }

        public string DeviceBass8
        {
            get { return deviceBass8; }
            set { deviceBass8 = value; }
        }

        public string DeviceTreble8
        {
            get { return deviceTreble8; }
            set { deviceTreble8 = value; }
        }

        public string AnalogChannel1Min
        {
            get { return analogChannel1Min; }
            set { analogChannel1Min = value; }
        }

        public string AnalogChannel2Min
        {
            get { return analogChannel2Min; }
            set { analogChannel2Min = value; }
        }

        public string AnalogChannel3Min
        {
            get { return analogChannel3Min; }
            set { analogChannel3Min = value; }
        }

        public string AnalogChannel4Min
        {
            get { return analogChannel4Min; }
            set { analogChannel4Min = value; }
        }

        public string ServoChannel1Min
        {
            get { return servoChannel1Min; }
            set { servoChannel1Min = value; }
        }

        public string ServoChannel2Min
        {
            get { return servoChannel2Min; }
            set { servoChannel2Min = value; }
        }

        public string ServoChannel3Min
        {
            get { return servoChannel3Min; }
            set { servoChannel3Min = value; }
        }

        public string ServoChannel4Min
        {
            get { return servoChannel4Min; }
            set { servoChannel4Min = value; }
        }

        public string AnalogChannel1Max
        {
            get { return analogChannel1Max; }
            set { analogChannel1Max = value; }
        }

        public string AnalogChannel2Max
        {
            get { return analogChannel2Max; }
            set { analogChannel2Max = value; }
        }

        public string AnalogChannel3Max
        {
            get { return analogChannel3Max; }
            set { analogChannel3Max = value; }
        }

        public string AnalogChannel4Max
        {
            get { return analogChannel4Max; }
            set { analogChannel4Max = value; }
        }

        public string ServoChannel1Max
        {
            get { return servoChannel1Max; }
            set { servoChannel1Max = value; }
        }

        public string ServoChannel2Max
        {
            get { return servoChannel2Max; }
            set { servoChannel2Max = value; }
        }

        public string ServoChannel3Max
        {
            get { return servoChannel3Max; }
            set { servoChannel3Max = value; }
        }

        public string ServoChannel4Max
        {
            get { return servoChannel4Max; }
            set { servoChannel4Max = value; }
        }

        public string AnalogChannel1Value
        {
            get { return analogChannel1Value; }
            set { analogChannel1Value = value; }
        }

        public string AnalogChannel2Value
        {
            get { return analogChannel2Value; }
            set { analogChannel2Value = value; }
        }

        public string AnalogChannel3Value
        {
            get { return analogChannel3Value; }
            set { analogChannel3Value = value; }
        }

        public string AnalogChannel4Value
        {
            get { return analogChannel4Value; }
            set { analogChannel4Value = value; }
        }

        public string ServoChannel1Value
        {
            get { return servoChannel1Value; }
            set { servoChannel1Value = value; }
        }

        public string ServoChannel2Value
        {
            get { return servoChannel2Value; }
            set { servoChannel2Value = value; }
        }

        public string ServoChannel3Value
        {
            get { return servoChannel3Value; }
            set { servoChannel3Value = value; }
        }

        public string ServoChannel4Value
        {
            get { return servoChannel4Value; }
            set { servoChannel4Value = value; }
        }

        #endregion

        #region Serial Port settings
        /// <summary>
        /// Uses the same 0–4 scale as the fields; for example, a reported rate of 57600 gives 3.
        /// </summary>
        public int SerialPort1BaudRateIndex
        {
            get { return serialPort1BaudRateIndex; }
            set { serialPort1BaudRateIndex = value; }
        }

        public int SerialPort2BaudRateIndex
        {
            get { return serialPort2BaudRateIndex; }
            set { serialPort2BaudRateIndex = value; }
        }

        public int SerialPort3BaudRateIndex
        {
            get { return serialPort3BaudRateIndex; }
            set { serialPort3BaudRateIndex = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Creates three UDP sockets, binds each one and arms its receive loop. Binding must come
        /// before BeginReceiveFrom, which fails on an unbound socket. The initial-query thread
        /// starts only after all three listeners are armed.
        /// </summary>
        public GalnolorProCommanderLX(string anIPAddress)
            : base(anIPAddress, "ProCommanderLX")
        {
            this.deviceShowStatusSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint ep = new IPEndPoint(IPAddress.Any, 0);
            // Port 0 with IPAddress.Any lets the OS pick any free local port on every interface.
            deviceShowStatusSocket.Bind(ep);
            // Besides arming the receive, this call subscribes the status poll to showStatusTimer.
            // Before it runs, enabling the timer would send nothing.
            DeviceShowStatusStartListening();

            this.deviceShowInfoSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            ep = new IPEndPoint(IPAddress.Any, 0);
            deviceShowInfoSocket.Bind(ep);
            DeviceShowInfoStartListening();

            this.deviceInputMonitorSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            ep = new IPEndPoint(IPAddress.Any, 0);
            deviceInputMonitorSocket.Bind(ep);
            DeviceInputMonitorStartListening();
            // GetInitialValues sleeps for 1.5 s, so it runs on its own thread and the constructor
            // returns at once. A new Thread is a foreground thread by default, so it keeps the
            // process alive until the queries are sent.
            System.Threading.Thread ipInitThread = new System.Threading.Thread(GetInitialValues);
            ipInitThread.Start();
        }

        /// <summary>
        /// Creates no UDP sockets and arms no receive loops. The timer is never wired to
        /// SendGetShowStatusCommand, and the socket-based senders have no socket to use. Only the
        /// SendMessage-based queries started here apply to this kind of instance.
        /// </summary>
        public GalnolorProCommanderLX(SafeSerialPort aSerialPort, bool isSerialDevice)
            : base(aSerialPort, "ProCommanderLX")
        {
            System.Threading.Thread serInitThread = new System.Threading.Thread(GetInitialValues);
            serInitThread.Start();
        }
        #endregion

        #region Get initial device values

        /// <summary>
        /// Waits 1500 ms, then sends the analog/servo, DMX, volume, bass and treble query batches
        /// in that order, all through SendMessage. It only sends: the cached fields change later,
        /// when ProcessIncomingValueSetting is given matching messages. Being public, it can be
        /// called again to request a fresh set.
        /// </summary>
        public void GetInitialValues()
        {
            System.Threading.Thread.Sleep(1500);
            SendGetAnalogServoValuesMessages();
            SendGetDMXFrameRateByteDelay();
            SendGetVolumes();
            SendGetBassLevels();
            SendGetTrebleLevels();
        }

        #endregion

        #region Process incoming messages

        public override void ProcessIncomingValueSetting(string aMessage)
        {
            // The base class sees the whole message first; this override then parses the same
            // unaltered string.
            base.ProcessIncomingValueSetting(aMessage);

            // The message is split on every ':'. The code below uses str[0] as the key, and str[1]
            // or str[2] as the value, depending on the key.
            string[] str = aMessage.Split(':');

            // The checks that follow are independent ifs, so every key is tried even after one
            // matches. A message that matches a key needs enough colon-separated parts for the
            // indexes that branch reads, or the array access throws. Volume, bass and treble
            // messages share one shape. "Master Volume: Ch3: 45*" splits into "Master Volume", "
            // Ch3" and " 45*", matches Ch3, and stores " 45" with its leading space kept, because
            // the channel branches trim only asterisks.
            if (str[0].Contains("Master Volume"))
            {
                // Contains finds the tag anywhere in the second part. The tags are tried from Ch1
                // to Ch8 and the first match wins.
                if (str[1].Contains("Ch1"))
                {
                    string outputString = str[2];
                    // Trim('*') strips asterisks only at the two ends, so "4*5" would be stored
                    // unchanged. The Contains test only skips the call when there is no asterisk
                    // at all.
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceVolume1 = outputString;
                }
                else if (str[1].Contains("Ch2"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceVolume2 = outputString;
                }
                else if (str[1].Contains("Ch3"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceVolume3 = outputString;
                }
                else if (str[1].Contains("Ch4"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceVolume4 = outputString;
                }
                else if (str[1].Contains("Ch5"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceVolume5 = outputString;
                }
                else if (str[1].Contains("Ch6"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceVolume6 = outputString;
                }
                else if (str[1].Contains("Ch7"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceVolume7 = outputString;
                }
                else if (str[1].Contains("Ch8"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceVolume8 = outputString;
                }
                else
                {
                    // With no channel tag, the second part is the master value, and it is
                    // whitespace-trimmed before the asterisk trim. "Master Volume: 60*" goes from
                    // " 60*" to "60*" to "60".
                    string outputString = str[1].Trim();
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceMasterVolume = outputString;
                }
            }

            // Same layout and trimming as the volume branch, written to the bass fields. "Bass
            // Setting: 7" has no channel tag and sets deviceMasterBass to "7".
            if (str[0].Contains("Bass Setting"))
            {
                if (str[1].Contains("Ch1"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceBass1 = outputString;
                }
                else if (str[1].Contains("Ch2"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceBass2 = outputString;
                }
                else if (str[1].Contains("Ch3"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceBass3 = outputString;
                }
                else if (str[1].Contains("Ch4"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceBass4 = outputString;
                }
                else if (str[1].Contains("Ch5"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceBass5 = outputString;
                }
                else if (str[1].Contains("Ch6"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceBass6 = outputString;
                }
                else if (str[1].Contains("Ch7"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceBass7 = outputString;
                }
                else if (str[1].Contains("Ch8"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceBass8 = outputString;
                }
                else
                {
                    string outputString = str[1].Trim();
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceMasterBass = outputString;
                }
            }

            // Same again for treble; "Treble Setting: Ch8: 3" stores " 3" in deviceTreble8.
            if (str[0].Contains("Treble Setting"))
            {
                if (str[1].Contains("Ch1"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceTreble1 = outputString;
                }
                else if (str[1].Contains("Ch2"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceTreble2 = outputString;
                }
                else if (str[1].Contains("Ch3"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceTreble3 = outputString;
                }
                else if (str[1].Contains("Ch4"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceTreble4 = outputString;
                }
                else if (str[1].Contains("Ch5"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceTreble5 = outputString;
                }
                else if (str[1].Contains("Ch6"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceTreble6 = outputString;
                }
                else if (str[1].Contains("Ch7"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceTreble7 = outputString;
                }
                else if (str[1].Contains("Ch8"))
                {
                    string outputString = str[2];
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceTreble8 = outputString;
                }
                else
                {
                    string outputString = str[1].Trim();
                    if (outputString.Contains("*")) outputString = outputString.Trim('*');
                    deviceMasterTreble = outputString;
                }
            }

            // Recognises only the exact "AMin"/"AMax" spelling or the all-lowercase form, followed
            // by a two-digit index. The text after the first colon is whitespace-trimmed and
            // stored without removing asterisks. For example, "AMax02: 250" sets analogChannel2Max
            // to "250".
            if (str[0].StartsWith("AMin01") || str[0].StartsWith("amin01")) analogChannel1Min = str[1].Trim();

            if (str[0].StartsWith("AMax01") || str[0].StartsWith("amax01")) analogChannel1Max = str[1].Trim();

            if (str[0].StartsWith("AMin02") || str[0].StartsWith("amin02")) analogChannel2Min = str[1].Trim();

            if (str[0].StartsWith("AMax02") || str[0].StartsWith("amax02")) analogChannel2Max = str[1].Trim();

            if (str[0].StartsWith("AMin03") || str[0].StartsWith("amin03")) analogChannel3Min = str[1].Trim();

            if (str[0].StartsWith("AMax03") || str[0].StartsWith("amax03")) analogChannel3Max = str[1].Trim();

            if (str[0].StartsWith("AMin04") || str[0].StartsWith("amin04")) analogChannel4Min = str[1].Trim();

            if (str[0].StartsWith("AMax04") || str[0].StartsWith("amax04")) analogChannel4Max = str[1].Trim();

            // Indices 05–08 go to servo channels 1–4; "amin06: 120" sets servoChannel2Min to
            // "120".
            if (str[0].StartsWith("AMin05") || str[0].StartsWith("amin05")) servoChannel1Min = str[1].Trim();

            if (str[0].StartsWith("AMax05") || str[0].StartsWith("amax05")) servoChannel1Max = str[1].Trim();

            if (str[0].StartsWith("AMin06") || str[0].StartsWith("amin06")) servoChannel2Min = str[1].Trim();

            if (str[0].StartsWith("AMax06") || str[0].StartsWith("amax06")) servoChannel2Max = str[1].Trim();

            if (str[0].StartsWith("AMin07") || str[0].StartsWith("amin07")) servoChannel3Min = str[1].Trim();

            if (str[0].StartsWith("AMax07") || str[0].StartsWith("amax07")) servoChannel3Max = str[1].Trim();

            if (str[0].StartsWith("AMin08") || str[0].StartsWith("amin08")) servoChannel4Min = str[1].Trim();

            if (str[0].StartsWith("AMax08") || str[0].StartsWith("amax08")) servoChannel4Max = str[1].Trim();

            // The value part is a comma-separated list whose first item is the baud rate. "RS232-1
            // Setting: 19200,..." gives " 19200", trimmed to "19200", so the index becomes 1. A
            // rate outside the five listed leaves the previous index in place.
            if (str[0].StartsWith("RS232-1 Setting"))
            {
                string[] tempStr = str[1].Split(',');
                string baudRate = tempStr[0].Trim();

                if (baudRate == "9600") serialPort1BaudRateIndex = 0;
                else if (baudRate == "19200") serialPort1BaudRateIndex = 1;
                else if (baudRate == "38400") serialPort1BaudRateIndex = 2;
                else if (baudRate == "57600") serialPort1BaudRateIndex = 3;
                else if (baudRate == "115200") serialPort1BaudRateIndex = 4;
            }

            // Same mapping for the second port; a rate of 57600 gives index 3.
            if (str[0].StartsWith("RS232-2 Setting"))
            {
                string[] tempStr = str[1].Split(',');
                string baudRate = tempStr[0].Trim();

                if (baudRate == "9600") serialPort2BaudRateIndex = 0;
                else if (baudRate == "19200") serialPort2BaudRateIndex = 1;
                else if (baudRate == "38400") serialPort2BaudRateIndex = 2;
                else if (baudRate == "57600") serialPort2BaudRateIndex = 3;
                else if (baudRate == "115200") serialPort2BaudRateIndex = 4;
            }

            // Same mapping for the third port; 115200 gives index 4, the highest value.
            if (str[0].StartsWith("RS232-3 Setting"))
            {
                string[] tempStr = str[1].Split(',');
                string baudRate = tempStr[0].Trim();

                if (baudRate == "9600") serialPort3BaudRateIndex = 0;
                else if (baudRate == "19200") serialPort3BaudRateIndex = 1;
                else if (baudRate == "38400") serialPort3BaudRateIndex = 2;
                else if (baudRate == "57600") serialPort3BaudRateIndex = 3;
                else if (baudRate == "115200") serialPort3BaudRateIndex = 4;
            }

            // Runs after every message, even one that matched none of the keys above.
            NotifyDeviceValueChanged();
        }

        #endregion

        #region Send Commands

        /// <summary>
        /// Sends two queries as separate ASCII datagrams to DeviceIPAddress on remotePort. They
        /// leave from the input monitor socket, so any datagram that comes back to that socket's
        /// local port is decoded by ReceiveInputMonitorData. IPAddress.Parse throws if
        /// DeviceIPAddress is not a literal IP address.
        /// </summary>
        public void SendInputMonitorCommands()
        {
            IPAddress broadcast = IPAddress.Parse(DeviceIPAddress);
            IPEndPoint sendEndPoint = new IPEndPoint(broadcast, remotePort);

            byte[] sendBuf = Encoding.ASCII.GetBytes("!gin#");
            deviceInputMonitorSocket.SendTo(sendBuf, sendEndPoint);

            sendBuf = Encoding.ASCII.GetBytes("!gic#");
            deviceInputMonitorSocket.SendTo(sendBuf, sendEndPoint);
        }

        /// <summary>
        /// Sends sixteen queries through SendMessage: for each index from 1 to 8, a "gax" query and
        /// then a "gan" query. The order is fixed, but nothing here waits for replies between
        /// sends.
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
        /// Two queries sent back to back through SendMessage.
        /// </summary>
        public void SendGetDMXFrameRateByteDelay()
        {
            SendMessage("!gdf#");
            SendMessage("!gbd#");
        }

        /// <summary>
        /// One query for each channel from 1 to 8, in channel order.
        /// </summary>
        public void SendGetVolumes()
        {
            SendMessage("!gvv1#");
            SendMessage("!gvv2#");
            SendMessage("!gvv3#");
            SendMessage("!gvv4#");
            SendMessage("!gvv5#");
            SendMessage("!gvv6#");
            SendMessage("!gvv7#");
            SendMessage("!gvv8#");
        }

        /// <summary>
        /// Mirrors SendGetVolumes, using the bass form of the query for channels 1–8.
        /// </summary>
        public void SendGetBassLevels()
        {
            SendMessage("!gvb1#");
            SendMessage("!gvb2#");
            SendMessage("!gvb3#");
            SendMessage("!gvb4#");
            SendMessage("!gvb5#");
            SendMessage("!gvb6#");
            SendMessage("!gvb7#");
            SendMessage("!gvb8#");
        }

        /// <summary>
        /// Mirrors SendGetVolumes with the treble form; GetInitialValues sends this batch last.
        /// </summary>
        public void SendGetTrebleLevels()
        {
            SendMessage("!gvt1#");
            SendMessage("!gvt2#");
            SendMessage("!gvt3#");
            SendMessage("!gvt4#");
            SendMessage("!gvt5#");
            SendMessage("!gvt6#");
            SendMessage("!gvt7#");
            SendMessage("!gvt8#");
        }

        /// <summary>
        /// Sent from the show info socket rather than through SendMessage. A datagram returned to
        /// that socket's port is decoded by ReceiveShowInfoData and surfaces as
        /// NewShowInfoReceived.
        /// </summary>
        public void SendGetShowListCommand()
        {
            IPAddress broadcast = IPAddress.Parse(DeviceIPAddress);
            IPEndPoint sendEndPoint = new IPEndPoint(broadcast, remotePort);

            byte[] sendBuf = Encoding.ASCII.GetBytes("!gsl#");
            deviceShowInfoSocket.SendTo(sendBuf, sendEndPoint);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Arms the first asynchronous receive on the status socket. The endpoint passed in is only
        /// a placeholder that EndReceiveFrom later overwrites with the sender's address. The
        /// StateObject carries the socket and the single buffer that every later receive on this
        /// socket reuses.
        /// </summary>
        private void DeviceShowStatusStartListening()
        {
            IPEndPoint ipEP = new IPEndPoint(IPAddress.Any, 0);
            EndPoint ep = (EndPoint)ipEP;
            StateObject so = new StateObject();
            so.workSocket = deviceShowStatusSocket;
            deviceShowStatusSocket.BeginReceiveFrom(so.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref ep, new AsyncCallback(ReceiveShowStatusData), so);
            // += adds one handler per call; this private method runs once per instance, from the
            // IP-address constructor.
            showStatusTimer.Elapsed += new ElapsedEventHandler(SendGetShowStatusCommand);
        }

        /// <summary>
        /// Completion callback for the status socket. When ShouldKeepListening is false, it returns
        /// without ending or re-arming the receive, which ends the loop. Otherwise it reads the
        /// datagram, hands the text to ProcessShowStatusMessage on the UI thread and arms the next
        /// receive with the same buffer.
        /// </summary>
        private void ReceiveShowStatusData(IAsyncResult asyncResult)
        {
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket sock = state.workSocket;
            IPEndPoint ipEP = new IPEndPoint(IPAddress.Any, 0);
            EndPoint ep = (EndPoint)ipEP;

            if (ShouldKeepListening)
            {
                int bytesRead;
                try
                {
                    // EndReceiveFrom fills ep with the sender's endpoint and returns the number of
                    // bytes received.
                    bytesRead = sock.EndReceiveFrom(asyncResult, ref ep);
                }
                catch (SocketException)
                {
                    // A SocketException on one receive does not stop the loop: a new receive is
                    // armed and this callback returns without processing anything.
                    sock.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref ep, new AsyncCallback(ReceiveShowStatusData), state);
                    return;
                }
                // A zero-length datagram leads to no further receive, so the loop stops there.
                if (bytesRead > 0)
                {
                    // Only the bytes just received are decoded, so leftover bytes from a longer
                    // earlier datagram in the shared buffer are ignored. ASCII decoding turns any
                    // byte above 127 into '?'.
                    string str = Encoding.ASCII.GetString(state.buffer, 0, bytesRead);
                    string ipString = String.Format("{0}", ((IPEndPoint)ep).Address);

                    // Dispatcher.Invoke is synchronous, so this thread waits while
                    // ProcessShowStatusMessage and its subscribers run on the WPF UI thread. The
                    // next receive is armed only after they return.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { this.ProcessShowStatusMessage(str); }));

                    sock.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref ep, new AsyncCallback(ReceiveShowStatusData), state);
                }
            }
        }

        /// <summary>
        /// Arms the first receive on the show info socket; ReceiveShowInfoData keeps the loop going
        /// from there.
        /// </summary>
        private void DeviceShowInfoStartListening()
        {
            IPEndPoint ipEP = new IPEndPoint(IPAddress.Any, 0);
            EndPoint ep = (EndPoint)ipEP;
            StateObject so = new StateObject();
            so.workSocket = deviceShowInfoSocket;
            deviceShowInfoSocket.BeginReceiveFrom(so.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref ep, new AsyncCallback(ReceiveShowInfoData), so);
        }

        /// <summary>
        /// Same loop as the status callback, but the decoded text goes to ProcessShowInfoMessage.
        /// It too stops when ShouldKeepListening is false or a zero-length datagram arrives, and it
        /// re-arms after a SocketException.
        /// </summary>
        private void ReceiveShowInfoData(IAsyncResult asyncResult)
        {
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket sock = state.workSocket;
            IPEndPoint ipEP = new IPEndPoint(IPAddress.Any, 0);
            EndPoint ep = (EndPoint)ipEP;

            if (ShouldKeepListening)
            {
                int bytesRead;
                try
                {
                    bytesRead = sock.EndReceiveFrom(asyncResult, ref ep);
                }
                catch (SocketException)
                {
                    sock.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref ep, new AsyncCallback(ReceiveShowInfoData), state);
                    return;
                }
                if (bytesRead > 0)
                {
                    string str = Encoding.ASCII.GetString(state.buffer, 0, bytesRead);
                    string ipString = String.Format("{0}", ((IPEndPoint)ep).Address);

                    // Blocks until ProcessShowInfoMessage has run on the UI thread.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { this.ProcessShowInfoMessage(str); }));

                    sock.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref ep, new AsyncCallback(ReceiveShowInfoData), state);
                }
            }
        }

        /// <summary>
        /// Arms the first receive on the input monitor socket; ReceiveInputMonitorData keeps the
        /// loop going from there.
        /// </summary>
        private void DeviceInputMonitorStartListening()
        {
            IPEndPoint ipEP = new IPEndPoint(IPAddress.Any, 0);
            EndPoint ep = (EndPoint)ipEP;
            StateObject so = new StateObject();
            so.workSocket = deviceInputMonitorSocket;
            deviceInputMonitorSocket.BeginReceiveFrom(so.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref ep, new AsyncCallback(ReceiveInputMonitorData), so);
        }

        /// <summary>
        /// Same shape as the other two callbacks, but with no ShouldKeepListening test. It re-arms
        /// after every datagram that carries data and after every SocketException. It stops only on
        /// a zero-length datagram or when an exception of another type propagates.
        /// </summary>
        private void ReceiveInputMonitorData(IAsyncResult asyncResult)
        {
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket sock = state.workSocket;
            IPEndPoint ipEP = new IPEndPoint(IPAddress.Any, 0);
            EndPoint ep = (EndPoint)ipEP;

            int bytesRead;
            try
            {
                bytesRead = sock.EndReceiveFrom(asyncResult, ref ep);
            }
            catch (SocketException)
            {
                sock.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref ep, new AsyncCallback(ReceiveInputMonitorData), state);
                return;
            }
            if (bytesRead > 0)
            {
                string str = Encoding.ASCII.GetString(state.buffer, 0, bytesRead);
                string ipString = String.Format("{0}", ((IPEndPoint)ep).Address);

                // ProcessInputMonitorMessage runs on the UI thread before the next receive is
                // armed.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { this.ProcessInputMonitorMessage(str); }));

                sock.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref ep, new AsyncCallback(ReceiveInputMonitorData), state);
            }
        }

        #endregion

        #region Message processing

        /// <summary>
        /// Recognises two formats by their start and drops any other text. For an "in:" message,
        /// the trimmed text between the first and second colons goes to
        /// NewInputMonitorInitializeMessageReceived. For example, "in: 0101" yields "0101".
        /// </summary>
        private void ProcessInputMonitorMessage(string aMessage)
        {
            if (aMessage.StartsWith("in:"))
            {
                if (this.NewInputMonitorInitializeMessageReceived != null)
                {
                    string[] str = aMessage.Split(new char[] { ':' });

                    this.NewInputMonitorInitializeMessageReceived(str[1].Trim());
                }
            }
            else if (aMessage.StartsWith("D"))
            {
                if (this.NewInputMonitorMessageReceived != null)
                {
                    // A "D" message is read by position: a length of 3 means a one-character input
                    // number and a length of 4 a two-character one, with the last character as the
                    // value. "D51" gives ("5", "1") and "D121" gives ("12", "1"). Length is
                    // measured after trimming, so a trailing line ending does not change the
                    // split, and any other length is ignored.
                    if (aMessage.Trim().Length == 3) this.NewInputMonitorMessageReceived(aMessage[1].ToString(), aMessage[2].ToString());
                    else if (aMessage.Trim().Length == 4) this.NewInputMonitorMessageReceived(aMessage[1].ToString() + aMessage[2].ToString(), aMessage[3].ToString());
                }
            }
        }

        /// <summary>
        /// Reports "No Show Playing" for any text starting with NOSHOW. Otherwise it forwards the
        /// trimmed text before the first '=', so "Intro=12" gives "Intro", and text without '=' is
        /// forwarded whole, trimmed.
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
                    string[] strArray = aMessage.Split(new char[] { '=' });
                    this.NewShowStatusMessageReceived(strArray[0].Trim());
                }
            }
        }

        /// <summary>
        /// Forwards the received text unchanged, including any trailing whitespace, when
        /// NewShowInfoReceived has subscribers.
        /// </summary>
        private void ProcessShowInfoMessage(string aMessage)
        {
            if (this.NewShowInfoReceived != null)
            {
                this.NewShowInfoReceived(aMessage);
            }
        }

        /// <summary>
        /// Only text starting with "TC=" reaches NewTimecodeMessageReceived; "TC=xyz" is forwarded
        /// as "xyz", and any other text is dropped.
        /// </summary>
        private void ProcessTimecodeMessage(string aMessage)
        {
            if (aMessage.StartsWith("TC="))
            {
                if (this.NewTimecodeMessageReceived != null)
                {
                    // Drops the three characters of "TC=".
                    string newMsg = aMessage.Remove(0, 3);
                    this.NewTimecodeMessageReceived(newMsg);
                }
            }
        }

        /// <summary>
        /// Elapsed handler for showStatusTimer, run on a thread-pool thread at each interval while
        /// the timer is enabled. It sends from the status socket, so a datagram returned to that
        /// socket's port ends in ReceiveShowStatusData. DeviceIPAddress is parsed again on every
        /// tick.
        /// </summary>
        private void SendGetShowStatusCommand(object source, ElapsedEventArgs e)
        {
            IPAddress broadcast = IPAddress.Parse(DeviceIPAddress);
            IPEndPoint sendEndPoint = new IPEndPoint(broadcast, remotePort);

            byte[] sendBuf = Encoding.ASCII.GetBytes("!gss#");
            deviceShowStatusSocket.SendTo(sendBuf, sendEndPoint);
        }

        #endregion

        #region Events

        /// <summary>
        /// The first four events are raised only from the parsers that the receive loops call
        /// through Dispatcher.Invoke, so their handlers run on the WPF UI thread. Every raise
        /// checks for null first, so having no subscribers simply skips the call.
        /// </summary>
        public event NewShowStatusMessageReceivedHandler NewShowStatusMessageReceived;
        public event NewShowInfoMessageReceivedHandler NewShowInfoReceived;
        public event NewInputMonitorInitializeMessageReceivedHandler NewInputMonitorInitializeMessageReceived;
        public event NewInputMonitorMessageReceivedHandler NewInputMonitorMessageReceived;
        public event NewTimecodeMessageReceivedHandler NewTimecodeMessageReceived;

        public delegate void NewShowStatusMessageReceivedHandler(string msg);
        public delegate void NewShowInfoMessageReceivedHandler(string msg);
        public delegate void NewInputMonitorInitializeMessageReceivedHandler(string msg);
        /// <summary>
        /// inputNum holds the one or two characters after the leading "D", and inputVal holds the
        /// final character of the message.
        /// </summary>
        public delegate void NewInputMonitorMessageReceivedHandler(string inputNum, string inputVal);
        public delegate void NewTimecodeMessageReceivedHandler(string msg);

        #endregion
    }
}
