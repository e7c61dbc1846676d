/*
 * Represents a ProIORemote unit and parses the same baud-rate and sub-device ID replies as the
 * other device classes. It also watches the unit's inputs over its own UDP socket. The IP-address
 * constructor binds that socket to an OS-chosen local port and starts an asynchronous receive loop
 * before launching the 1.5 second initial-query thread. The serial constructor creates no socket,
 * so the input-monitor members work only on IP instances. SendInputMonitorCommands sends two
 * queries from that socket to port 22202. Each datagram received is decoded by
 * ProcessInputMonitorMessage on the WPF dispatcher thread, which raises one of the two events.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Configurator2013;

namespace IxmeRio
{
    public class GalnolorProIORemote : GalnolorDevice
    {
        private const int remotePort = 22202;

        private string subDeviceID = "1";
        public string SubDeviceID
        {
            get { return subDeviceID; }
            set { subDeviceID = value; }
        }

        /// <summary>
        /// Raised with the trimmed text after the colon of an "in:" datagram, and only when a
        /// handler is attached.
        /// </summary>
        public delegate void NewInputMonitorInitializeMessageReceivedHandler(String msg);
        public event NewInputMonitorInitializeMessageReceivedHandler NewInputMonitorInitializeMessageReceived;

        /// <summary>
        /// Raised with the input number as one or two characters of text and its value as a single
        /// character.
        /// </summary>
        public delegate void NewInputMonitorMessageReceivedHandler(String inputNum, String inputVal);
        public event NewInputMonitorMessageReceivedHandler NewInputMonitorMessageReceived;

        /// <summary>
        /// Created and bound only by the IP-address constructor, so it is null on instances built
        /// from a serial port.
        /// </summary>
        private Socket deviceInputMonitorSocket;

        /// <summary>
        /// Index into 9600, 19200, 38400, 57600 and 115200, with 0 meaning 9600. The same mapping
        /// applies to ports 2 and 3.
        /// </summary>
        private int serialPort1BaudRateIndex = 0;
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

        public GalnolorProIORemote(String anIPAddress)
            : base(anIPAddress, "ProIORemote")
        {
            // Port 0 lets the OS choose a free local port. Listening starts here, so a receive is
            // already pending before any query leaves this socket.
            deviceInputMonitorSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint localIpEndPoint = new IPEndPoint(IPAddress.Any, 0);
            deviceInputMonitorSocket.Bind(localIpEndPoint);
            DeviceInputMonitorStartListening();
            Thread getInitialValues = new Thread(GetInitialValues);
            getInitialValues.Start();
        }

        public GalnolorProIORemote(SafeSerialPort aSerialPort, bool isSerialDevice)
            : base(aSerialPort, "ProIORemote")
        {
            // No UDP socket is made on this path, so SendInputMonitorCommands cannot be used on
            // serial instances.
            Thread getInitialValues = new Thread(GetInitialValues);
            getInitialValues.Start();
        }

        /// <summary>
        /// After 1500 ms, sends "!gps#", "!gdf#" and "!gbd#" through SendMessage, not through the
        /// monitor socket.
        /// </summary>
        public void GetInitialValues()
        {
            Thread.Sleep(1500);
            SendMessage("!gps#");
            SendGetDMXFrameRateByteDelay();
        }

        public override void ProcessIncomingValueSetting(string aMessage)
        {
            base.ProcessIncomingValueSetting(aMessage);

            // Only pieces 0 and 1 are read, so a message matching any prefix below must contain a
            // colon.
            String[] values = aMessage.Split(':');

            if (values[0].StartsWith("RS232-1 Setting"))
            {
                // Only the first comma field counts. For "RS232-3 Setting: 57600, 8, N, 1", that
                // gives "57600" and index 3. An unlisted rate leaves the index unchanged.
                String[] serPortSettings = values[1].Split(',');
                String baudRateString = serPortSettings[0].Trim();

                if (baudRateString == "9600")
                {
                    serialPort1BaudRateIndex = 0;
                }
                else if (baudRateString == "19200")
                {
                    serialPort1BaudRateIndex = 1;
                }
                else if (baudRateString == "38400")
                {
                    serialPort1BaudRateIndex = 2;
                }
                else if (baudRateString == "57600")
                {
                    serialPort1BaudRateIndex = 3;
                }
                else if (baudRateString == "115200")
                {
                    serialPort1BaudRateIndex = 4;
                }
            }

            if (values[0].StartsWith("RS232-2 Setting"))
            {
                String[] serPortSettings = values[1].Split(',');
                String baudRateString = serPortSettings[0].Trim();

                if (baudRateString == "9600")
                {
                    serialPort2BaudRateIndex = 0;
                }
                else if (baudRateString == "19200")
                {
                    serialPort2BaudRateIndex = 1;
                }
                else if (baudRateString == "38400")
                {
                    serialPort2BaudRateIndex = 2;
                }
                else if (baudRateString == "57600")
                {
                    serialPort2BaudRateIndex = 3;
                }
                else if (baudRateString == "115200")
                {
                    serialPort2BaudRateIndex = 4;
                }
            }

            if (values[0].StartsWith("RS232-3 Setting"))
            {
                String[] serPortSettings = values[1].Split(',');
                String baudRateString = serPortSettings[0].Trim();

                if (baudRateString == "9600")
                {
                    serialPort3BaudRateIndex = 0;
                }
                else if (baudRateString == "19200")
                {
                    serialPort3BaudRateIndex = 1;
                }
                else if (baudRateString == "38400")
                {
                    serialPort3BaudRateIndex = 2;
                }
                else if (baudRateString == "57600")
                {
                    serialPort3BaudRateIndex = 3;
                }
                else if (baudRateString == "115200")
                {
                    serialPort3BaudRateIndex = 4;
                }
            }

            if (values[0].StartsWith("Sub-Device ID"))
            {
                subDeviceID = values[1].Trim();
            }
            
            NotifyDeviceValueChanged();
        }

        public void SendGetDMXFrameRateByteDelay()
        {
            SendMessage("!gdf#");
            SendMessage("!gbd#");
        }

        public void SendInputMonitorCommands()
        {
            // IPAddress.Parse throws FormatException unless DeviceIPAddress is a literal IP
            // address, so a host name fails here. Both queries leave from the monitor socket, so
            // its bound local port is the source port the device sees.
            IPAddress deviceIPAddress = IPAddress.Parse(DeviceIPAddress);
            IPEndPoint deviceIpEndPoint = new IPEndPoint(deviceIPAddress, remotePort);

            Byte[] sendInputMonitorBytes = Encoding.ASCII.GetBytes("!gin#");
            deviceInputMonitorSocket.SendTo(sendInputMonitorBytes, deviceIpEndPoint);

            sendInputMonitorBytes = Encoding.ASCII.GetBytes("!gic#");
            deviceInputMonitorSocket.SendTo(sendInputMonitorBytes, deviceIpEndPoint);
        }

        private void ProcessInputMonitorMessage(String aMessage)
        {
            // For "in: 0101" the event receives "0101". Only the text between the first and second
            // colon is passed on.
            if (aMessage.StartsWith("in:"))
            {
                if (NewInputMonitorInitializeMessageReceived != null)
                {
                    String[] inputComponents = aMessage.Split(':');
                    NewInputMonitorInitializeMessageReceived(inputComponents[1].Trim());
                }
            }
            else if (aMessage.StartsWith("D") && NewInputMonitorMessageReceived != null)
            {
                // The length is checked on the trimmed text, then characters are read by position.
                // "D51" gives input "5" with value "1", and "D121" gives input "12" with value
                // "1". Any other length raises no event.
                if (aMessage.Trim().Length == 3)
                {
                    NewInputMonitorMessageReceived(aMessage[1].ToString(), aMessage[2].ToString());
                }
                else if (aMessage.Trim().Length == 4)
                {
                    NewInputMonitorMessageReceived(aMessage[1].ToString() + aMessage[2].ToString(),
                        aMessage[3].ToString());
                }
            }
        }

        private void DeviceInputMonitorStartListening()
        {
            EndPoint remoteEnd = new IPEndPoint(IPAddress.Any, 0);

            // The state carries the socket and the receive buffer into the callback, and the same
            // object is reused for every later receive.
            StateObject state = new StateObject();
            state.workSocket = deviceInputMonitorSocket;

            // Only one receive is pending at a time. ReceiveInputMonitorData starts the next one
            // after handling each datagram.
            deviceInputMonitorSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, 0,
                ref remoteEnd, new AsyncCallback(ReceiveInputMonitorData), state);
        }

        private void ReceiveInputMonitorData(IAsyncResult asyncResult)
        {
            StateObject state = (StateObject)asyncResult.AsyncState;
            Socket socket = state.workSocket;

            IPEndPoint remoteEnd = new IPEndPoint(IPAddress.Any, 0);
            EndPoint remoteEndPoint = (EndPoint)remoteEnd;

            // Each datagram is read into the shared buffer, up to StateObject.BufferSize bytes.
            // EndReceiveFrom throws if the socket has been closed, which ends the receive loop.
            int readBytes;
            try
            {
                readBytes = socket.EndReceiveFrom(asyncResult, ref remoteEndPoint);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (SocketException)
            {
                // A reset reported for an earlier send does not end the receive loop.
                try
                {
                    socket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, 0,
                        ref remoteEndPoint, new AsyncCallback(ReceiveInputMonitorData), state);
                }
                catch (ObjectDisposedException)
                {
                }
                catch (SocketException)
                {
                }
                return;
            }

            String strContent;

            // A zero-length datagram skips both handling and the next BeginReceiveFrom, so
            // monitoring stops after it.
            if (readBytes > 0)
            {
                // The bytes are copied into a string here, before the buffer is reused by the next
                // receive.
                strContent = Encoding.ASCII.GetString(state.buffer, 0, readBytes);
                String strRemoteAddress = String.Format("{0}", ((IPEndPoint)remoteEndPoint).Address);

                // Invoke is synchronous. The callback waits until the UI thread has handled the
                // message, so both events fire on the UI thread and the next receive starts only
                // afterwards, keeping datagrams in arrival order.
                App.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    ProcessInputMonitorMessage(strContent);
                }
                ));

                socket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, 0,
                    ref remoteEndPoint, new AsyncCallback(ReceiveInputMonitorData), state);
            }
        }
    }
}
