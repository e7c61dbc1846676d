/*
 * Models one networked controller, keeping its reported settings as strings and baud-rate indexes
 * and turning its UDP replies into events. The IP constructor binds three UDP sockets to OS-chosen
 * local ports and starts an async receive loop on each. Every query for show status, show list or
 * input state is sent to remote port 22202 from the socket whose loop handles that kind of reply,
 * so a reply addressed to the sender's port reaches the right loop. Each loop decodes the datagram
 * as ASCII, processes it synchronously on the WPF dispatcher thread and then posts the next
 * receive. Text-setting messages passed to ProcessIncomingValueSetting are parsed into the fields
 * here, and every such message is followed by NotifyDeviceValueChanged. Both constructors start a
 * worker thread that waits 1.5 s and then requests the analog, servo and DMX values through the
 * base SendMessage.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using System.Timers;
using System.Collections.Generic;

namespace IxmeRio
{
    /// <summary>
    /// Device type built on GalnolorDevice; both constructors pass the model text "ProCommanderES"
    /// to the base, one with an IP address and one with a serial port.
    /// </summary>
    public class GalnolorProCommanderES : GalnolorDevice
    {
        // Delegates/events
        public delegate void NewShowStatusMessageReceivedHandler(string msg);
        /// <summary>
        /// Raised on the dispatcher thread with "No Show Playing" for a reply starting with NOSHOW,
        /// otherwise with the trimmed text before the reply's first '='.
        /// </summary>
        public event NewShowStatusMessageReceivedHandler NewShowStatusMessageReceived;

        public delegate void NewShowInfoMessageReceivedHandler(string msg);
        /// <summary>
        /// Raised on the dispatcher thread with the show-info datagram text exactly as decoded,
        /// with no parsing or trimming.
        /// </summary>
        public event NewShowInfoMessageReceivedHandler NewShowInfoReceived;

        public delegate void NewInputMonitorInitializeMessageReceivedHandler(string msg);
        /// <summary>
        /// Raised with the trimmed text between the first and second colon of an "in:" reply, for
        /// example "0000000000000001" from "in: 0000000000000001".
        /// </summary>
        public event NewInputMonitorInitializeMessageReceivedHandler NewInputMonitorInitializeMessageReceived;

        public delegate void NewInputMonitorMessageReceivedHandler(string inputNum, string inputVal);
        /// <summary>
        /// Raised with the input number and the new value as separate strings taken from a short
        /// "D" message; both are single characters, except the number has two digits in a
        /// four-character message.
        /// </summary>
        public event NewInputMonitorMessageReceivedHandler NewInputMonitorMessageReceived;

        /// <summary>
        /// Destination port for every datagram this class sends itself; the queries sent through
        /// SendMessage use whatever transport the base provides.
        /// </summary>
        private const Int32 remotePort = 22202;

        // Values to store the device values in
        private string deviceDaisyChainMode = "0";
        /// <summary>
        /// Filled from "Master Volume" messages with any surrounding asterisks stripped; the setter
        /// only stores the string and sends nothing to the device.
        /// </summary>
        public string DeviceDaisyChainMode
        {
            get { return deviceDaisyChainMode; }
            set { deviceDaisyChainMode = value; }
        }
        private string deviceDaisyChainBaud = "0";
        public string DeviceDaisyChainBaud
        {
            get { return deviceDaisyChainBaud; }
            set { deviceDaisyChainBaud = value; }
        }
        private string deviceMasterVolume = "0";
        public string DeviceMasterVolume
        {
            get { return deviceMasterVolume; }
            set { deviceMasterVolume = value; }
        }
        private string deviceMasterBass = "0";
        public string DeviceMasterBass
        {
            get { return deviceMasterBass; }
            set { deviceMasterBass = value; }
        }
        private string deviceMasterTreble = "0";
        public string DeviceMasterTreble
        {
            get { return deviceMasterTreble; }
            set { deviceMasterTreble = value; }
        }

        /// <summary>
        /// Min values for analog channels 1 to 4 come from the AMin01 to AMin04 keys of incoming
        /// settings.
        /// </summary>
        private string analogChannel1Min = "0";
        public string AnalogChannel1Min
        {
            get { return analogChannel1Min; }
            set { analogChannel1Min = value; }
        }
        private string analogChannel2Min = "0";
        public string AnalogChannel2Min
        {
            get { return analogChannel2Min; }
            set { analogChannel2Min = value; }
        }
        private string analogChannel3Min = "0";
        public string AnalogChannel3Min
        {
            get { return analogChannel3Min; }
            set { analogChannel3Min = value; }
        }
        private string analogChannel4Min = "0";
        public string AnalogChannel4Min
        {
            get { return analogChannel4Min; }
            set { analogChannel4Min = value; }
        }
        /// <summary>
        /// Servo channel N takes its min from key AMin0(N+4), so servo 1 reads AMin05 and servo 4
        /// reads AMin08.
        /// </summary>
        private string servoChannel1Min = "0";
        public string ServoChannel1Min
        {
            get { return servoChannel1Min; }
            set { servoChannel1Min = value; }
        }
        private string servoChannel2Min = "0";
        public string ServoChannel2Min
        {
            get { return servoChannel2Min; }
            set { servoChannel2Min = value; }
        }
        private string servoChannel3Min = "0";
        public string ServoChannel3Min
        {
            get { return servoChannel3Min; }
            set { servoChannel3Min = value; }
        }
        private string servoChannel4Min = "0";
        public string ServoChannel4Min
        {
            get { return servoChannel4Min; }
            set { servoChannel4Min = value; }
        }

        /// <summary>
        /// Max values follow the same key mapping as the mins: AMax01 to AMax04 feed analog 1 to 4.
        /// </summary>
        private string analogChannel1Max = "0";
        public string AnalogChannel1Max
        {
            get { return analogChannel1Max; }
            set { analogChannel1Max = value; }
        }
        private string analogChannel2Max = "0";
        public string AnalogChannel2Max
        {
            get { return analogChannel2Max; }
            set { analogChannel2Max = value; }
        }
        private string analogChannel3Max = "0";
        public string AnalogChannel3Max
        {
            get { return analogChannel3Max; }
            set { analogChannel3Max = value; }
        }
        private string analogChannel4Max = "0";
        public string AnalogChannel4Max
        {
            get { return analogChannel4Max; }
            set { analogChannel4Max = value; }
        }
        /// <summary>
        /// Servo maxes come from AMax05 to AMax08.
        /// </summary>
        private string servoChannel1Max = "0";
        public string ServoChannel1Max
        {
            get { return servoChannel1Max; }
            set { servoChannel1Max = value; }
        }
        private string servoChannel2Max = "0";
        public string ServoChannel2Max
        {
            get { return servoChannel2Max; }
            set { servoChannel2Max = value; }
        }
        private string servoChannel3Max = "0";
        public string ServoChannel3Max
        {
            get { return servoChannel3Max; }
            set { servoChannel3Max = value; }
        }
        private string servoChannel4Max = "0";
        public string ServoChannel4Max
        {
            get { return servoChannel4Max; }
            set { servoChannel4Max = value; }
        }

        /// <summary>
        /// Within this class the Value strings change only through their setters;
        /// ProcessIncomingValueSetting never writes them.
        /// </summary>
        private string analogChannel1Value = "0";
        public string AnalogChannel1Value
        {
            get { return analogChannel1Value; }
            set { analogChannel1Value = value; }
        }
        private string analogChannel2Value = "0";
        public string AnalogChannel2Value
        {
            get { return analogChannel2Value; }
            set { analogChannel2Value = value; }
        }
        private string analogChannel3Value = "0";
        public string AnalogChannel3Value
        {
            get { return analogChannel3Value; }
            set { analogChannel3Value = value; }
        }
        private string analogChannel4Value = "0";
        public string AnalogChannel4Value
        {
            get { return analogChannel4Value; }
            set { analogChannel4Value = value; }
        }
        private string servoChannel1Value = "0";
        public string ServoChannel1Value
        {
            get { return servoChannel1Value; }
            set { servoChannel1Value = value; }
        }
        private string servoChannel2Value = "0";
        public string ServoChannel2Value
        {
            get { return servoChannel2Value; }
            set { servoChannel2Value = value; }
        }
        private string servoChannel3Value = "0";
        public string ServoChannel3Value
        {
            get { return servoChannel3Value; }
            set { servoChannel3Value = value; }
        }
        private string servoChannel4Value = "0";
        public string ServoChannel4Value
        {
            get { return servoChannel4Value; }
            set { servoChannel4Value = value; }
        }
        
        // Input Monitor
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
        
        // Output Monitor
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

        // Sockets
        private Socket deviceShowStatusSocket = null;
        /// <summary>
        /// These sockets are created only by the IP constructor. After the serial constructor they
        /// stay null, so the methods that send on them need an instance built from an IP address.
        /// </summary>
        private Socket deviceShowInfoSocket = null;
        private Socket deviceInputMonitorSocket = null;

        // Serial port
        private int serialPort1BaudRateIndex = 0;
        /// <summary>
        /// Index into the five rates 9600, 19200, 38400, 57600 and 115200 (0 to 4). A reported rate
        /// outside that list leaves the previous index in place.
        /// </summary>
        public int SerialPort1BaudRateIndex
        {
            get { return serialPort1BaudRateIndex; }
            set { serialPort1BaudRateIndex = value; }
        }

        private int serialPort2BaudRateIndex = 0;
        public int SerialPort2BaudRateIndex
        {
            get { return serialPort2BaudRateIndex; }
            set { serialPort2BaudRateIndex = value; }
        }

        private int serialPort3BaudRateIndex = 0;
        public int SerialPort3BaudRateIndex
        {
            get { return serialPort3BaudRateIndex; }
            set { serialPort3BaudRateIndex = value; }
        }

        // Utility
        public System.Timers.Timer showStatusTimer = new System.Timers.Timer(1000);
        private List<string> deviceShowList = new List<string>();

        /// <summary>
        /// Sets up all three UDP sockets and their receive loops before the initial-values thread
        /// starts, so the loops are already running when any query goes out.
        /// </summary>
        public GalnolorProCommanderES(string anIPAddress) : base(anIPAddress,"ProCommanderES")
        {
            // Create the show status socket
            deviceShowStatusSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // Port 0 lets the OS assign a free ephemeral port, giving each socket its own port;
            // that separate port is what keeps status, show-info and input replies apart.
            IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, 0);
            deviceShowStatusSocket.Bind(localEndPoint);
            // Starts the show status receive loop and also subscribes the timer handler; the
            // subscription is added once because this runs once per instance.
            DeviceShowStatusStartListening();

            // Create the show list info socket
            deviceShowInfoSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint showInfoEndPoint = new IPEndPoint(IPAddress.Any, 0);
            deviceShowInfoSocket.Bind(showInfoEndPoint);
            DeviceShowInfoStartListening();

            // Create the input monitor socket
            deviceInputMonitorSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint inputMonitorEndPoint = new IPEndPoint(IPAddress.Any, 0);
            deviceInputMonitorSocket.Bind(inputMonitorEndPoint);
            DeviceInputMonitorStartListening();

            // GetInitialValues sleeps, so it runs on its own thread and the constructor returns
            // right away.
            System.Threading.Thread getInitialValuesThread = new System.Threading.Thread(new ThreadStart(GetInitialValues));
            getInitialValuesThread.Start();
        }

        /// <summary>
        /// Creates no sockets; only the initial-values request runs, going entirely through the
        /// base SendMessage.
        /// </summary>
        public GalnolorProCommanderES(SafeSerialPort aSerialPort, bool isSerialDevice) : base(aSerialPort, "ProCommanderES")
        {
            System.Threading.Thread getInitialValuesThread = new System.Threading.Thread(new ThreadStart(GetInitialValues));
            getInitialValuesThread.Start();
        }

        /// <summary>
        /// Runs on the worker thread that a constructor starts: a 1500 ms pause, then 16
        /// analog/servo queries in channel order, then the two DMX queries. The replies are not
        /// read here.
        /// </summary>
        public void GetInitialValues()
        {
            // Blocks only this worker thread, so the pause delays the first queries but not the
            // caller.
            Thread.Sleep(1500);

            SendGetAnalogServoValuesMessages();
            SendGetDMXFrameRateByteDelay();
        }

        /// <summary>
        /// The base handles the message first. Each key test after the split is a separate if, not
        /// an else-if, so one message is checked against every rule. NotifyDeviceValueChanged runs
        /// at the end even when nothing matched.
        /// </summary>
        public override void ProcessIncomingValueSetting(string aMessage)
        {
            base.ProcessIncomingValueSetting(aMessage);

            // Fields are indexed directly after this split, so a matching message needs at least
            // one colon after its key, or two for the Ch1 form. Example: "Master Volume: Ch1: 45*"
            // splits to ["Master Volume", " Ch1", " 45*"].
            string[] parsedValues = aMessage.Split(new char[] { (char)':' });

            // Master Volume
            if (parsedValues[0].Contains("Master Volume"))
            {
                string newValue = null;
                // When the second field mentions Ch1 the value sits in the third field. In the
                // example that gives "45*"; without Ch1, as in "Master Volume: 45", the second
                // field "45" is used.
                if (parsedValues[1].Contains("Ch1"))
                {
                    newValue = parsedValues[2].Trim();
                }
                else
                {
                    newValue = parsedValues[1].Trim();
                }

                // Trim removes asterisks only at the ends: "45*" becomes "45" and "*12*" becomes
                // "12", while "1*2" is left as it is.
                if (newValue.Contains("*"))
                {
                    newValue = newValue.Trim(new char[] { (char)'*' });
                }
                this.deviceMasterVolume = newValue;
            }

            // Bass
            if (parsedValues[0].Contains("Bass Setting"))
            {
                string newValue = null;
                // Same Ch1 rule as the volume branch, applied to bass.
                if (parsedValues[1].Contains("Ch1"))
                {
                    newValue = parsedValues[2].Trim();
                }
                else
                {
                    newValue = parsedValues[1].Trim();
                }

                if (newValue.Contains("*"))
                {
                    newValue = newValue.Trim(new char[] { (char)'*' });
                }
                this.deviceMasterBass = newValue;
            }

            // Treble
            if (parsedValues[0].Contains("Treble Setting"))
            {
                string newValue = null;
                // Same Ch1 rule again, for treble.
                if (parsedValues[1].Contains("Ch1"))
                {
                    newValue = parsedValues[2].Trim();
                }
                else
                {
                    newValue = parsedValues[1].Trim();
                }

                if (newValue.Contains("*"))
                {
                    newValue = newValue.Trim(new char[] { (char)'*' });
                }
                this.deviceMasterTreble = newValue;
            }
            
            // Only the exact mixed case or all-lowercase form matches, so "Amin01" would be
            // ignored. "AMin01: 100" stores "100" as analog channel 1's min.
            if (parsedValues[0].StartsWith("AMin01") || parsedValues[0].StartsWith("amin01"))
            {
                analogChannel1Min = parsedValues[1].Trim();
            }

            if (parsedValues[0].StartsWith("AMax01") || parsedValues[0].StartsWith("amax01"))
            {
                analogChannel1Max = parsedValues[1].Trim();
            }

            if (parsedValues[0].StartsWith("AMin02") || parsedValues[0].StartsWith("amin02"))
            {
                analogChannel2Min = parsedValues[1].Trim();
            }

            if (parsedValues[0].StartsWith("AMax02") || parsedValues[0].StartsWith("amax02"))
            {
                analogChannel2Max = parsedValues[1].Trim();
            }

            if (parsedValues[0].StartsWith("AMin03") || parsedValues[0].StartsWith("amin03"))
            {
                analogChannel3Min = parsedValues[1].Trim();
            }

            if (parsedValues[0].StartsWith("AMax03") || parsedValues[0].StartsWith("amax03"))
            {
                analogChannel3Max = parsedValues[1].Trim();
            }

            if (parsedValues[0].StartsWith("AMin04") || parsedValues[0].StartsWith("amin04"))
            {
                analogChannel4Min = parsedValues[1].Trim();
            }

            if (parsedValues[0].StartsWith("AMax04") || parsedValues[0].StartsWith("amax04"))
            {
                analogChannel4Max = parsedValues[1].Trim();
            }

            // From key 05 on, the same parsing fills the servo fields rather than the analog ones.
            if (parsedValues[0].StartsWith("AMin05") || parsedValues[0].StartsWith("amin05"))
            {
                servoChannel1Min = parsedValues[1].Trim();
            }

            if (parsedValues[0].StartsWith("AMax05") || parsedValues[0].StartsWith("amax05"))
            {
                servoChannel1Max = parsedValues[1].Trim();
            }

            if (parsedValues[0].StartsWith("AMin06") || parsedValues[0].StartsWith("amin06"))
            {
                servoChannel2Min = parsedValues[1].Trim();
            }

            if (parsedValues[0].StartsWith("AMax06") || parsedValues[0].StartsWith("amax06"))
            {
                servoChannel2Max = parsedValues[1].Trim();
            }

            if (parsedValues[0].StartsWith("AMin07") || parsedValues[0].StartsWith("amin07"))
            {
                servoChannel3Min = parsedValues[1].Trim();
            }

            if (parsedValues[0].StartsWith("AMax07") || parsedValues[0].StartsWith("amax07"))
            {
                servoChannel3Max = parsedValues[1].Trim();
            }

            if (parsedValues[0].StartsWith("AMin08") || parsedValues[0].StartsWith("amin08"))
            {
                servoChannel4Min = parsedValues[1].Trim();
            }

            if (parsedValues[0].StartsWith("AMax08") || parsedValues[0].StartsWith("amax08"))
            {
                servoChannel4Max = parsedValues[1].Trim();
            }

            // Only the text after the first colon is used, cut at the first comma: "RS232-1
            // Setting: 19200,8" yields "19200", which sets index 1. A rate not listed leaves the
            // index unchanged.
            if (parsedValues[0].StartsWith("RS232-1 Setting"))
            {
                string[] baud_setting = parsedValues[1].Split(new char[] { ',' });
                string baud_Rate = baud_setting[0].Trim();
                switch (baud_Rate)
                {
                    case "9600":
                        serialPort1BaudRateIndex = 0;
                        break;
                    case "19200":
                        serialPort1BaudRateIndex = 1;
                        break;
                    case "38400":
                        serialPort1BaudRateIndex = 2;
                        break;
                    case "57600":
                        serialPort1BaudRateIndex = 3;
                        break;
                    case "115200":
                        serialPort1BaudRateIndex = 4;
                        break;
                }
            }

            // Same parsing as port 1, writing the port 2 index.
            if (parsedValues[0].StartsWith("RS232-2 Setting"))
            {
                string[] baud_setting = parsedValues[1].Split(new char[] { ',' });
                string baud_Rate = baud_setting[0].Trim();
                switch (baud_Rate)
                {
                    case "9600":
                        serialPort2BaudRateIndex = 0;
                        break;
                    case "19200":
                        serialPort2BaudRateIndex = 1;
                        break;
                    case "38400":
                        serialPort2BaudRateIndex = 2;
                        break;
                    case "57600":
                        serialPort2BaudRateIndex = 3;
                        break;
                    case "115200":
                        serialPort2BaudRateIndex = 4;
                        break;
                }
            }

            // Same parsing as port 1, writing the port 3 index.
            if (parsedValues[0].StartsWith("RS232-3 Setting"))
            {
                string[] baud_setting = parsedValues[1].Split(new char[] { ',' });
                string baud_Rate = baud_setting[0].Trim();
                switch (baud_Rate)
                {
                    case "9600":
                        serialPort3BaudRateIndex = 0;
                        break;
                    case "19200":
                        serialPort3BaudRateIndex = 1;
                        break;
                    case "38400":
                        serialPort3BaudRateIndex = 2;
                        break;
                    case "57600":
                        serialPort3BaudRateIndex = 3;
                        break;
                    case "115200":
                        serialPort3BaudRateIndex = 4;
                        break;
                }
            }
            
            // If this is the initial catchup, we need to notify that everything should update
            NotifyDeviceValueChanged();
         }

        /// <summary>
        /// Sends two fixed ASCII commands from the input monitor socket so their replies reach
        /// ReceiveInputMonitorData. IPAddress.Parse throws FormatException if DeviceIPAddress is
        /// not an IP literal.
        /// </summary>
        public void SendInputMonitorCommands()
        {
            String string_to_send = "!gin#";

            IPAddress send_to_address = IPAddress.Parse(this.DeviceIPAddress);
            IPEndPoint sending_end_point = new IPEndPoint(send_to_address, remotePort);
            byte[] send_buffer = Encoding.ASCII.GetBytes(string_to_send);
            deviceInputMonitorSocket.SendTo(send_buffer, sending_end_point);

            // Now output
            send_buffer = Encoding.ASCII.GetBytes("!gic#");
            deviceInputMonitorSocket.SendTo(send_buffer, sending_end_point);
        }

        /// <summary>
        /// Queries go out in pairs for channels 1 to 8 in a fixed order. Channels 5 to 8 are the
        /// ones ProcessIncomingValueSetting maps to servos 1 to 4.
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

        public void SendGetDMXFrameRateByteDelay()
        {
            SendMessage("!gdf#"); // Get the DMX Frame Rate
            SendMessage("!gbd#"); // Get the DMX Byte Delay
        }

        /// <summary>
        /// Sent from the show-info socket, so the reply is handled by ReceiveShowInfoData and
        /// raised through NewShowInfoReceived.
        /// </summary>
        public void SendGetShowListCommand()
        {
            String stringToSend = "!gsl#";

            IPAddress sendToAddress = IPAddress.Parse(this.DeviceIPAddress);
            IPEndPoint sendingEndPoint = new IPEndPoint(sendToAddress, remotePort);
            byte[] sendBuffer = Encoding.ASCII.GetBytes(stringToSend);
            deviceShowInfoSocket.SendTo(sendBuffer, sendingEndPoint);
        }

        #region UDP Show Status Sockets
        private void DeviceShowStatusStartListening()
        {
            // Any address with port 0 is only a placeholder; the receive overwrites it with the
            // sender's address.
            IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, 0);

            EndPoint senderEndPoint = (EndPoint)localEndPoint;

            StateObject recvState = new StateObject();
            recvState.workSocket = deviceShowStatusSocket;
            // The StateObject's buffer is reused by every later receive on this socket. A datagram
            // longer than BufferSize makes EndReceiveFrom throw a SocketException on Windows; the
            // catch then drops that datagram and posts a new receive.
            deviceShowStatusSocket.BeginReceiveFrom(
                recvState.buffer,
                0,
                StateObject.BufferSize,
                SocketFlags.None,
                ref senderEndPoint,
                new AsyncCallback(ReceiveShowStatusData),
                recvState
                );

            // Ties the periodic show status query to this socket's loop; the handler sends from
            // the same socket this loop reads.
            showStatusTimer.Elapsed += new ElapsedEventHandler(SendGetShowStatusCommand);
        }
        /// <summary>
        /// Completion callback, run on an I/O thread: ends the receive, decodes ASCII, has the
        /// dispatcher process the text, then posts the next receive with the same state. The loop
        /// keeps going only through that re-post.
        /// </summary>
        private void ReceiveShowStatusData(IAsyncResult asyncResult)
        {
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket recvSocket = state.workSocket;

            IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint senderEndPoint = (EndPoint)localEndPoint;

            // Checked before EndReceiveFrom. Once the flag is false, the completed receive is not
            // ended and no new one is posted, so this socket's loop stops for good.
            if (ShouldKeepListening == true)
            {
                int numBytesRead;
                try
                {
                    numBytesRead = recvSocket.EndReceiveFrom(asyncResult, ref senderEndPoint);
                }
                catch (SocketException)
                {
                    // Any socket error is swallowed and the receive is posted again, so one failed
                    // datagram does not end the loop.
                    recvSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref senderEndPoint, new AsyncCallback(ReceiveShowStatusData), state);
                    return;
                }
                // Only a non-empty datagram leads to a new receive, so after an empty one nothing
                // more is posted on this socket.
                if (numBytesRead > 0)
                {
                    String strContent = Encoding.ASCII.GetString(state.buffer, 0, numBytesRead);
                    String displayMessage = String.Format("{0}", ((IPEndPoint)senderEndPoint).Address);
                    // Invoke is synchronous: this I/O thread waits until the UI thread has run the
                    // handlers. It needs a running WPF Application, since Application.Current is
                    // dereferenced.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
                    {
                        ProcessShowStatusMessage(strContent);
                    });

                    // Reusing the buffer is sound here because the text was already copied into
                    // strContent and Invoke has returned.
                    recvSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref senderEndPoint, new AsyncCallback(ReceiveShowStatusData), state);
                }
            }

        }
        #endregion // UDP Sockets

        #region UDP Show Info Sockets
        /// <summary>
        /// Starts the show-info loop the same way as the status loop, but attaches no timer;
        /// show-info replies arrive only after SendGetShowListCommand.
        /// </summary>
        private void DeviceShowInfoStartListening()
        {
            IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, 0);

            EndPoint senderEndPoint = (EndPoint)localEndPoint;

            StateObject recvState = new StateObject();
            recvState.workSocket = deviceShowInfoSocket;
            deviceShowInfoSocket.BeginReceiveFrom(
                recvState.buffer,
                0,
                StateObject.BufferSize,
                SocketFlags.None,
                ref senderEndPoint,
                new AsyncCallback(ReceiveShowInfoData),
                recvState
                );
        }
        /// <summary>
        /// Same receive, re-post and stop rules as ReceiveShowStatusData, but the decoded text goes
        /// to ProcessShowInfoMessage.
        /// </summary>
        private void ReceiveShowInfoData(IAsyncResult asyncResult)
        {
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket recvSocket = state.workSocket;

            IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint senderEndPoint = (EndPoint)localEndPoint;

            if (ShouldKeepListening == true)
            {
                int numBytesRead;
                try
                {
                    numBytesRead = recvSocket.EndReceiveFrom(asyncResult, ref senderEndPoint);
                }
                catch (SocketException)
                {
                    recvSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref senderEndPoint, new AsyncCallback(ReceiveShowInfoData), state);
                    return;
                }
                if (numBytesRead > 0)
                {
                    String strContent = Encoding.ASCII.GetString(state.buffer, 0, numBytesRead);
                    String displayMessage = String.Format("{0}", ((IPEndPoint)senderEndPoint).Address);
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
                    {
                        ProcessShowInfoMessage(strContent);
                    });

                    recvSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref senderEndPoint, new AsyncCallback(ReceiveShowInfoData), state);
                }
            }
        }
        #endregion // UDP Show Info Sockets

        #region UDP Input Monitor Sockets
        // Start listening on the UDP socket
        private void DeviceInputMonitorStartListening()
        {
            // Placeholder endpoint, filled with the sender's address when the first datagram
            // arrives.
            IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, 0);

            EndPoint senderEndPoint = (EndPoint)localEndPoint;

            StateObject recvState = new StateObject();
            recvState.workSocket = deviceInputMonitorSocket;
            deviceInputMonitorSocket.BeginReceiveFrom(
                recvState.buffer,
                0,
                StateObject.BufferSize,
                SocketFlags.None,
                ref senderEndPoint,
                new AsyncCallback(ReceiveInputMonitorData),
                recvState
                );
        }

        /// <summary>
        /// Same receive pattern as the other two loops, except it never consults
        /// ShouldKeepListening. It re-posts after every socket error and every non-empty datagram.
        /// </summary>
        private void ReceiveInputMonitorData(IAsyncResult asyncResult)
        {
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket recvSocket = state.workSocket;

            IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint senderEndPoint = (EndPoint)localEndPoint;

            int numBytesRead;
            try
            {
                numBytesRead = recvSocket.EndReceiveFrom(asyncResult, ref senderEndPoint);
            }
            catch (SocketException)
            {
                recvSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref senderEndPoint, new AsyncCallback(ReceiveInputMonitorData), state);
                return;
            }
            if (numBytesRead > 0)
            {
                String strContent = Encoding.ASCII.GetString(state.buffer, 0, numBytesRead);
                String displayMessage = String.Format("{0}", ((IPEndPoint)senderEndPoint).Address);
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
                {
                    ProcessInputMonitorMessage(strContent);
                });

                recvSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref senderEndPoint, new AsyncCallback(ReceiveInputMonitorData), state);
            }
        }
        #endregion // UDP Input Monitor Sockets

        #region Message Processing
        // Process the incoming input monitor message
        private void ProcessInputMonitorMessage(string aMessage)
        {
            // Handle the incoming message
            // This is weird because the Product's protocol is not consistent. Instead of returning
            // everything in this form of:
            // in: 0000000000000000
            // out: 0000000000000000
            // it is always just whatever the new state of the one input is.
            // for the init message it follows the pattern above, but the initializing message for outputes
            // is bugged and needs a special case
            if (aMessage.StartsWith("in:")) // This is an init Input State Monitor response
            {
                // Parse out the UDP status message and echo it to the main thread
                if (NewInputMonitorInitializeMessageReceived != null)
                {
                    // Only the element after the first colon is used, so any text after a second
                    // colon is dropped.
                    string[] messages = aMessage.Split(new char[] { (char)':' });
                    NewInputMonitorInitializeMessageReceived(messages[1].Trim());
                }
            }
            else if (aMessage.StartsWith("D")) // This is where we get all the other responses for in and out
            {
                // Handles single-input updates. Messages of any other shape, including ones
                // starting "out:", fall to the final else and are ignored.
                if (NewInputMonitorMessageReceived != null)
                {
                    // The length test uses the trimmed text while the indexing uses the raw text.
                    // That works because a message starting with "D" has no leading whitespace, so
                    // "D31\r\n" counts as length 3 and gives ("3", "1").
                    if (aMessage.Trim().Length == 3)
                    {
                        NewInputMonitorMessageReceived(aMessage[1].ToString(), aMessage[2].ToString());
                    }
                    else if (aMessage.Trim().Length == 4)
                    {
                        // Four characters means a two-digit input number: "D121" gives ("12",
                        // "1"). Lengths other than 3 and 4 raise nothing.
                        NewInputMonitorMessageReceived(aMessage[1].ToString() + aMessage[2].ToString(), aMessage[3].ToString());
                    }
                }
            }
            else
            {
                // This was an unknown message, just ignore it
            }
        }

        // Process the incoming message
        private void ProcessShowStatusMessage(string aMessage)
        {
            // Handle the incoming message
            if (aMessage.StartsWith("NOSHOW")) // This is a show list response
            {
                // Events are raised only when there are subscribers, so with none a reply is
                // simply discarded.
                if (NewShowStatusMessageReceived != null)
                {
                    NewShowStatusMessageReceived("No Show Playing");
                }
            }
            else
            {
                // Parse out the UDP status message and echo it to the main thread
                if (NewShowStatusMessageReceived != null)
                {
                    // Text without '=' is passed whole, after trimming. Example: "Show1 = x"
                    // becomes "Show1".
                    string[] messages = aMessage.Split(new char[] { (char)'=' });
                    NewShowStatusMessageReceived(messages[0].Trim());
                }
            }
        }

        // Process the incoming show info message
        private void ProcessShowInfoMessage(string aMessage)
        {
            // Handle the incoming message
            if (NewShowInfoReceived != null)
            {
                // Passed unparsed, so any trailing newline or padding sent by the device reaches
                // subscribers.
                NewShowInfoReceived(aMessage);
            }
        }

        #endregion // Message Processing

        #region Delegate Methods
        // Delegate Method to get the updated status message
        private void SendGetShowStatusCommand(object source, ElapsedEventArgs e)
        {
            // Runs on a timer thread-pool thread, not the UI thread. It sends from the show status
            // socket so the reply goes through ReceiveShowStatusData, and it parses
            // DeviceIPAddress again on every tick.
            String stringToSend = "!gss#";

            IPAddress sendToAddress = IPAddress.Parse(this.DeviceIPAddress);
            IPEndPoint sendingEndPoint = new IPEndPoint(sendToAddress, remotePort);
            byte[] sendBuffer = Encoding.ASCII.GetBytes(stringToSend);
            deviceShowStatusSocket.SendTo(sendBuffer, sendingEndPoint);
        }
        #endregion // Delegate Methods
    }
}
