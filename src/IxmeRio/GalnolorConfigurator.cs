/*
 * Finds controller devices by sending the ASCII query "!?#" over UDP (a broadcast or one address,
 * port 22202) or to every serial port. Each reply whose text contains a known model string becomes
 * a device object in a dictionary. ScanForDevices starts a scan: it clears earlier devices, sets
 * scanningFlag and starts a one-shot 4-second timer. Replies arrive on other threads through
 * ReceiveData or SerialScanDataReceived, and AddNewDeviceToListAndSendInit adds them on the WPF
 * dispatcher thread. When the timer fires, ScanningFinished stops the UDP receive loop, messages
 * each found device, closes unclaimed serial ports, drains the socket and raises
 * SearchingDevicesEnd.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.IO.Ports;
using System.Windows;
using System.Management;
using System.Threading;
using System.Timers;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace IxmeRio
{
    /// <summary>
    /// Owns one UDP socket for the object's whole life, reused by every network scan, and the
    /// dictionary of devices found by the latest scan.
    /// </summary>
    public class GalnolorConfigurator
    {
        /// <summary>
        /// Raised on the dispatcher thread for each new device, before the device is added to
        /// MyDevices, so a handler cannot yet find it there.
        /// </summary>
        public delegate void NewDeviceDetectedHandler(GalnolorDevice aDevice);
        public event NewDeviceDetectedHandler NewDeviceDetected;

        public delegate void SearchingDevicesStartHandler();
        public event SearchingDevicesStartHandler SearchingDevicesStart;

        /// <summary>
        /// Invoked through the WPF dispatcher at the end of ScanningFinished, so handlers run on
        /// the UI thread.
        /// </summary>
        public delegate void SearchingDevicesEndHandler();
        public event SearchingDevicesEndHandler SearchingDevicesEnd;

        /// <summary>
        /// Raised by ClearAllDevices on whatever thread called it, after the dictionary has been
        /// emptied.
        /// </summary>
        public delegate void ClearDeviceListHandler();
        public event ClearDeviceListHandler ClearDeviceList;

        private Socket mainSocket;
        private int mainPort;
        /// <summary>
        /// Set by ScanForDevices and cleared by ScanningFinished; ReceiveData posts its next
        /// receive only while it is true.
        /// </summary>
        private bool scanningFlag;
        private bool serialWarn;

        /// <summary>
        /// Fires once 4000 ms after a scan starts, because the constructor turns AutoReset off;
        /// that interval is how long replies are accepted.
        /// </summary>
        private System.Timers.Timer scanningTimer = new System.Timers.Timer(4000);
        /// <summary>
        /// Keys have the form DeviceType + " (" + address + ")", where address is an IP for network
        /// devices and a port name for serial ones.
        /// </summary>
        private Dictionary<string, GalnolorDevice> myDevices = new Dictionary<string, GalnolorDevice>();
        public Dictionary<string, GalnolorDevice> MyDevices { get { return myDevices; } }

        /// <summary>
        /// The ports opened by the serial scan. ScanningFinished closes those that no device took.
        /// </summary>
        private List<SafeSerialPort> serialScanPorts = new List<SafeSerialPort>();

        public GalnolorConfigurator()
        {
            // Binding to port 0 lets the OS choose a free local port, which is read back into
            // mainPort. The Broadcast option must be set before SendTo can target 255.255.255.255.
            mainSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            mainSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
            IPEndPoint tempIPEP = new IPEndPoint(IPAddress.Any, 0);
            mainSocket.Bind(tempIPEP);
            mainPort = ((IPEndPoint)(mainSocket.LocalEndPoint)).Port;
            scanningTimer.AutoReset = false;
            scanningTimer.Elapsed += new ElapsedEventHandler(ScanningFinished);
        }


        /// <summary>
        /// Writes to the console the Name of each adapter the WMI query returns. Adapters are
        /// sorted by their Index property, and nothing is returned to the caller.
        /// </summary>
        public void DetectNetworkAdapters()
        {
            ManagementObjectSearcher networkAdapters = null;

            networkAdapters = new ManagementObjectSearcher(@"SELECT * 
                                     FROM   Win32_NetworkAdapter 
                                     WHERE  Manufacturer != 'Microsoft'");

            //NetConnectionStatus
            //0 = Disconnected (Media Disconnected)
            //1 = Connecting (Authenticating)
            //2 = Connected
            //3 = Disconnecting
            //4 = Hardware Not Present
            //5 = Hardware Disabled
            //6 = Hardware Malfunction
            //7 = Media Disconnected
            //8 = Authenticating
            //9 = AuthenticationSucceeded
            //10 = AuthenticationFailed
            //11 = Invalid Address
            //12 = Credentials Required

            //ConfigManagerErrorCode - 22 represents "disabled" by configuration manager

            networkAdapters = new ManagementObjectSearcher(@"SELECT * 
                                     FROM   Win32_NetworkAdapter 
                                     WHERE  Manufacturer != 'Microsoft' 
                                            AND (ConfigManagerErrorCode = 0 
                                                    OR (ConfigManagerErrorCode = 22 AND NetConnectionStatus = 0))");

            // The query passed to Get below leaves out adapters whose manufacturer is Microsoft
            // and those whose PNPDeviceID begins with ROOT followed by a backslash.
            networkAdapters = new ManagementObjectSearcher(@"SELECT * 
                                     FROM   Win32_NetworkAdapter 
                                     WHERE  Manufacturer != 'Microsoft' 
                                            AND NOT PNPDeviceID LIKE 'ROOT\\%'");

            // Convert.ToUInt32 turns a null Index into 0, so an adapter without one sorts first.
            IList<ManagementObject> networkCollection = networkAdapters.Get().Cast<ManagementObject>()
                                                            .OrderBy<ManagementObject, UInt32>(p => Convert.ToUInt32(p.Properties["Index"].Value))
                                                            .ToList();

            foreach (ManagementObject item in networkCollection)
            {
                foreach (PropertyData PC in item.Properties)
                {
                    // Only the Name property is printed; a null value shows as "N/A".
                    if (PC.Name == "Name")
                        System.Console.WriteLine(PC.Name + ": " + (PC.Value ?? "N/A"));

                }
            }
        }


        //Methods the outside world use

        public void ScanForDevices(string scanUsing, string manualIP)
        {
            // Each scan starts from an empty list: earlier devices have their sockets and windows
            // closed before any query goes out.
            ClearAllDevices();
            scanningFlag = true;

            // The three mode strings must match exactly. Any other value sends no query, but the
            // timer below still starts and ends the scan.
            if (scanUsing == "Serial")
            {
                ScanForSerial();
            }

            if (scanUsing == "Network")
            {
                System.Console.WriteLine("After restoring buffer size. Available property says " + mainSocket.Available + ".");

                // The receive is posted before the query is sent so that no reply arrives before
                // anyone is listening. Replies come back to the socket's own bound port.
                ListenForResponses();
                IPAddress ipBroadcast = IPAddress.Broadcast;
                IPEndPoint epBroadcast = new IPEndPoint(ipBroadcast, 22202);
                byte[] broadcastData = Encoding.ASCII.GetBytes("!?#");
                mainSocket.SendTo(broadcastData, epBroadcast);
            }

            if (scanUsing == "Manual")
            {
                ListenForResponses();
                // An address that fails IsIPv4 sends nothing, yet the receive stays posted and the
                // scan still ends on the timer.
                if (IsIPv4(manualIP))
                {
                    IPAddress singleDeviceIP = IPAddress.Parse(manualIP);
                    IPEndPoint ep = new IPEndPoint(singleDeviceIP, 22202);
                    byte[] data = Encoding.ASCII.GetBytes("!?#");
                    mainSocket.SendTo(data, ep);
                }
            }

            // Starts the 4-second window. ScanningFinished runs once on a thread-pool thread when
            // it elapses.
            scanningTimer.Enabled = true;

        }

        /// <summary>
        /// Writes the query to every serial port the system lists. The ports are opened with
        /// whatever settings SafeSerialPort's constructor gives them.
        /// </summary>
        public void ScanForSerial()
        {
            string[] ports = SerialPort.GetPortNames();

            Console.WriteLine("The following serial ports were found:");

            // Display each port name to the console.
            foreach (string port in ports)
            {
                Console.WriteLine(port);

                try
                {
                    SafeSerialPort mySerialPort = new SafeSerialPort(port);
                    // The port joins serialScanPorts before Open is tried, so one that fails to
                    // open, or was already open, is still closed by ScanningFinished unless a
                    // device took it.
                    serialScanPorts.Add(mySerialPort);
                    mySerialPort.DataReceived += new SerialDataReceivedEventHandler(SerialScanDataReceived);
                    mySerialPort.ErrorReceived += new SerialErrorReceivedEventHandler(SerialErrorReceived);

                    // The port is opened and queried only if it is not already open. The reply
                    // arrives later through SerialScanDataReceived, and the port stays open until
                    // then, or until the scan ends.
                    if (!mySerialPort.IsOpen)
                    {
                        mySerialPort.Open();
                        mySerialPort.Write("!?#");
                    }
                }
                catch (Exception)
                {
                    // Any failure while creating, opening or writing one port shows this box and
                    // moves on to the next port. One box can appear per failing port.
                    MessageBox.Show("A device was detected via a serial connection, but did not respond. If this is a Galnolor device, power cycle the device and scan again. If not, disregard this message.");
                }
            }
        }

        /// <summary>
        /// Closes and disposes the port on any serial error; it stays in serialScanPorts until
        /// ScanningFinished.
        /// </summary>
        public void SerialErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            SafeSerialPort ssPort = (SafeSerialPort)sender;
            ssPort.Close();
            ssPort.Dispose();
        }

        /// <summary>
        /// Runs on the serial port's event thread, not the UI thread. It can run more than once per
        /// port until a model string matches.
        /// </summary>
        public void SerialScanDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            SafeSerialPort ssPort = (SafeSerialPort)sender;
            // ReadLine blocks until a newline arrives, so each check below sees one full reply
            // line. It throws when the scan's end closes the port first, and that port is done.
            string line;
            try
            {
                line = ssPort.ReadLine();
            }
            catch (Exception)
            {
                return;
            }

            if (!myDevices.ContainsKey(ssPort.PortName))
            {
                if (!serialWarn)
                {
                    serialWarn = true;
                }

                // The checks are separate ifs, not else-ifs, so every model string found in the
                // line creates its own device. For example, a line holding both "WEMC1" and "Pro
                // Commander 2" would create two. Over serial both of those build
                // GalnolorProCommander with true as the second argument.
                if (line.Contains("WEMC1"))
                {
                    // Detaching first stops this method from reading further lines from a port
                    // that now belongs to a device. A second -= on the same port removes nothing
                    // and does no harm.
                    ssPort.DataReceived -= SerialScanDataReceived;
                    GalnolorProCommander newDevice = new GalnolorProCommander(ssPort, true);
                    // The key is built from the port name, e.g. a device type "X" on COM3 gives "X
                    // (COM3)". ScanningFinished uses the device's DeviceSerialPort to tell that
                    // this port was taken.
                    AddNewDeviceToListAndSendInit(newDevice, ssPort.PortName);
                }

                if (line.Contains("Pro Commander 2"))
                {
                    ssPort.DataReceived -= SerialScanDataReceived;
                    GalnolorProCommander newDevice = new GalnolorProCommander(ssPort, true);
                    AddNewDeviceToListAndSendInit(newDevice, ssPort.PortName);
                }

                if (line.Contains("== MACS =="))
                {
                    ssPort.DataReceived -= SerialScanDataReceived;
                    GalnolorProCommanderMacs newDevice = new GalnolorProCommanderMacs(ssPort, true);
                    AddNewDeviceToListAndSendInit(newDevice, ssPort.PortName);
                }

                if (line.Contains("Pro Commander ES"))
                {
                    ssPort.DataReceived -= SerialScanDataReceived;
                    GalnolorProCommanderES newDevice = new GalnolorProCommanderES(ssPort, true);
                    AddNewDeviceToListAndSendInit(newDevice, ssPort.PortName);
                }

                if (line.Contains("Pro Commander LX"))
                {
                    ssPort.DataReceived -= SerialScanDataReceived;
                    GalnolorProCommanderLX newDevice = new GalnolorProCommanderLX(ssPort, true);
                    AddNewDeviceToListAndSendInit(newDevice, ssPort.PortName);
                }

                if (line.Contains("Pro-I/O Analog"))
                {
                    ssPort.DataReceived -= SerialScanDataReceived;
                    GalnolorProIOAnalog newDevice = new GalnolorProIOAnalog(ssPort, true);
                    AddNewDeviceToListAndSendInit(newDevice, ssPort.PortName);
                }                

                if (line.Contains("Pro-I/O Servo 8"))
                {
                    ssPort.DataReceived -= SerialScanDataReceived;
                    GalnolorProIOServo8 newDevice = new GalnolorProIOServo8(ssPort, true);
                    AddNewDeviceToListAndSendInit(newDevice, ssPort.PortName);
                }

                if (line.Contains("Pro Commander LTC"))
                {
                    ssPort.DataReceived -= SerialScanDataReceived;
                    GalnolorProCommanderLTC newDevice = new GalnolorProCommanderLTC(ssPort, true);
                    AddNewDeviceToListAndSendInit(newDevice, ssPort.PortName);
                }

                if (line.Contains("Pro Commander PHX"))
                {
                    ssPort.DataReceived -= SerialScanDataReceived;
                    GalnolorProCommanderPHX newDevice = new GalnolorProCommanderPHX(ssPort, true);
                    AddNewDeviceToListAndSendInit(newDevice, ssPort.PortName);
                }

                if (line.Contains("Pro-I/O DO32"))
                {
                    ssPort.DataReceived -= SerialScanDataReceived;
                    GalnolorProIODigital32 newDevice = new GalnolorProIODigital32(ssPort, true);
                    AddNewDeviceToListAndSendInit(newDevice, ssPort.PortName);
                }

                if (line.Contains("Pro-I/O Relay 8"))
                {
                    ssPort.DataReceived -= SerialScanDataReceived;
                    GalnolorProIORelay8 newDevice = new GalnolorProIORelay8(ssPort, true);
                    AddNewDeviceToListAndSendInit(newDevice, ssPort.PortName);
                }

                if (line.Contains("Pro-I/O DMX512"))
                {
                    ssPort.DataReceived -= SerialScanDataReceived;
                    GalnolorProIODMX512 newDevice = new GalnolorProIODMX512(ssPort, true);
                    AddNewDeviceToListAndSendInit(newDevice, ssPort.PortName);
                }

                if (line.Contains("Pro-I/O PWM 8"))
                {
                    ssPort.DataReceived -= SerialScanDataReceived;
                    GalnolorProIOPWM8 newDevice = new GalnolorProIOPWM8(ssPort, true);
                    AddNewDeviceToListAndSendInit(newDevice, ssPort.PortName);
                }

                if (line.Contains("Pro-I/O Remote 16"))
                {
                    ssPort.DataReceived -= SerialScanDataReceived;
                    GalnolorProIORemote newDevice = new GalnolorProIORemote(ssPort, true);
                    AddNewDeviceToListAndSendInit(newDevice, ssPort.PortName);
                }

                if (line.Contains("Pro-I/O Serial 4"))
                {
                    ssPort.DataReceived -= SerialScanDataReceived;
                    GalnolorProIOGeneric newDevice = new GalnolorProIOGeneric(ssPort, true);
                    AddNewDeviceToListAndSendInit(newDevice, ssPort.PortName);
                }
            }
        }

        /// <summary>
        /// Each device closes its socket and its windows before the dictionary is emptied, so none
        /// is left running after removal.
        /// </summary>
        public void ClearAllDevices()
        {
            //Destroy our Device Items and clear existing list
            foreach (KeyValuePair<string, GalnolorDevice> entry in myDevices)
            {
                entry.Value.CloseMySocket();
                entry.Value.TriggerCloseAllWindows();                
            }

            myDevices.Clear();
            
            if (ClearDeviceList != null)
                ClearDeviceList();
        }

        public bool IsIPv4(string value)
        {
            string[] tokens = value.Split('.');
            if (tokens.Length != 4)
            {
                return false;
            }

            foreach (string substr in tokens)
            {
                int number;
                if (int.TryParse(substr, out number))
                {
                    // The length comparison rejects leading zeros, a "+" sign and "-0", all of
                    // which TryParse accepts but which print back differently.
                    if (number.ToString().Length.Equals(substr.Length) && number >= 0 && number <= 255)
                    {
                        continue;
                    }
                }
                return false;
            }
            return true;
        }


        //Nuts and bolts

        private void ListenForResponses()
        {
            // The endpoint passed here is only a placeholder; the sender's address is read again
            // in ReceiveData from its own EndReceiveFrom.
            IPEndPoint localipep = new IPEndPoint(IPAddress.Any, 0);
            EndPoint localep = (EndPoint)localipep;
            // The StateObject carries the socket and buffer into ReceiveData and is reused for
            // every later receive in the loop, so each reply overwrites the one before.
            StateObject so = new StateObject();
            so.workSocket = mainSocket;

            mainSocket.BeginReceiveFrom(so.buffer, 0, StateObject.BufferSize, 0, ref localep, new AsyncCallback(ReceiveData), so);
        }

        /// <summary>
        /// Completes one UDP receive on an I/O thread, turns a recognized reply into a device, and
        /// reposts itself while the scan window is open.
        /// </summary>
        private void ReceiveData(IAsyncResult asyncResult)
        {
            StateObject so = (StateObject)asyncResult.AsyncState;
            Socket s = so.workSocket;

            IPEndPoint localipep = new IPEndPoint(IPAddress.Any, 0);
            EndPoint localep = (EndPoint)localipep;

            // The sender's address is filled into localep, and it becomes remoteIP below.
            // A reset reported for an earlier query reads as nothing, and listening goes on below.
            int read = 0;
            try
            {
                read = s.EndReceiveFrom(asyncResult, ref localep);
            }
            catch (SocketException)
            {
            }

            if (read > 0)
            {
                string data = Encoding.ASCII.GetString(so.buffer, 0, read);
                string remoteIP = string.Format("{0}", (((IPEndPoint)localep).Address));
                string localIP = GetLocalIP();

                //Check to see if this device already exists!
                bool deviceExists = false;
                foreach (string s1 in myDevices.Keys)
                {
                    if (s1.Contains("(" + remoteIP + ")"))
                        deviceExists = true;
                }

                if (!deviceExists)
                {
                    // Drops a reply from the address GetLocalIP returns, i.e. the first IPv4
                    // address of this host. When that method returns "NONE" no reply is dropped
                    // here.
                    if (remoteIP != localIP)
                    {
                        //Galnolor Pro
                        if (data.Contains("WEMC1"))
                        {
                            // The WEMC1 reply and the "Pro Commander 2" reply both create
                            // GalnolorProCommander. The two differ only in the second constructor
                            // argument.
                            GalnolorProCommander newDevice = new GalnolorProCommander(remoteIP, true);
                            AddNewDeviceToListAndSendInit(newDevice, remoteIP);
                        }

                        //Pro2
                        if (data.Contains("Pro Commander 2"))
                        {
                            // Unlike over serial, the network "Pro Commander 2" reply passes false
                            // to the constructor, while WEMC1 above passes true.
                            GalnolorProCommander newDevice = new GalnolorProCommander(remoteIP, false);
                            AddNewDeviceToListAndSendInit(newDevice, remoteIP);
                        }

                        //MACS
                        if (data.Contains("== MACS =="))
                        {
                            // The remaining model types are built from the address alone, and each
                            // check is a separate if, so a reply containing two model strings
                            // creates two devices.
                            GalnolorProCommanderMacs newDevice = new GalnolorProCommanderMacs(remoteIP);
                            AddNewDeviceToListAndSendInit(newDevice, remoteIP);
                        }

                        //Pro ES
                        if (data.Contains("Pro Commander ES"))
                        {
                            GalnolorProCommanderES newDevice = new GalnolorProCommanderES(remoteIP);
                            AddNewDeviceToListAndSendInit(newDevice, remoteIP);
                        }

                        //Pro LX
                        if (data.Contains("Pro Commander LX"))
                        {
                            GalnolorProCommanderLX newDevice = new GalnolorProCommanderLX(remoteIP);
                            AddNewDeviceToListAndSendInit(newDevice, remoteIP);
                        }

                        //Pro-I/O Analog
                        if (data.Contains("Pro-I/O Analog"))
                        {
                            GalnolorProIOAnalog newDevice = new GalnolorProIOAnalog(remoteIP);
                            AddNewDeviceToListAndSendInit(newDevice, remoteIP);
                        }

                        //Pro-I/O Servo8
                        if (data.Contains("Pro-I/O Servo 8"))
                        {
                            GalnolorProIOServo8 newDevice = new GalnolorProIOServo8(remoteIP);
                            AddNewDeviceToListAndSendInit(newDevice, remoteIP);
                        }

                        //Pro LTC
                        if (data.Contains("Pro Commander LTC"))
                        {
                            GalnolorProCommanderLTC newDevice = new GalnolorProCommanderLTC(remoteIP);
                            AddNewDeviceToListAndSendInit(newDevice, remoteIP);
                        }

                        //Pro PHX
                        if (data.Contains("Pro Commander PHX"))
                        {
                            GalnolorProCommanderPHX newDevice = new GalnolorProCommanderPHX(remoteIP);
                            AddNewDeviceToListAndSendInit(newDevice, remoteIP);
                        }

                        //Pro-I/O DO32
                        if (data.Contains("Pro-I/O DO32"))
                        {
                            GalnolorProIODigital32 newDevice = new GalnolorProIODigital32(remoteIP);
                            AddNewDeviceToListAndSendInit(newDevice, remoteIP);
                        }

                        //Pro-I/O Relay 8
                        if (data.Contains("Pro-I/O Relay 8"))
                        {
                            GalnolorProIORelay8 newDevice = new GalnolorProIORelay8(remoteIP);
                            AddNewDeviceToListAndSendInit(newDevice, remoteIP);
                        }

                        //Pro-I/O DMX512
                        if (data.Contains("Pro-I/O DMX512"))
                        {
                            GalnolorProIODMX512 newDevice = new GalnolorProIODMX512(remoteIP);
                            AddNewDeviceToListAndSendInit(newDevice, remoteIP);
                        }

                        //Pro-I/O PWM 8
                        if (data.Contains("Pro-I/O PWM 8"))
                        {
                            GalnolorProIOPWM8 newDevice = new GalnolorProIOPWM8(remoteIP);
                            AddNewDeviceToListAndSendInit(newDevice, remoteIP);
                        }

                        //Pro-I/O Remote 16
                        if (data.Contains("Pro-I/O Remote 16"))
                        {
                            GalnolorProIORemote newDevice = new GalnolorProIORemote(remoteIP);
                            AddNewDeviceToListAndSendInit(newDevice, remoteIP);
                        }

                        //Pro-I/O Serial 4
                        if (data.Contains("Pro-I/O Serial 4"))
                        {
                            GalnolorProIOGeneric newDevice = new GalnolorProIOGeneric(remoteIP);
                            AddNewDeviceToListAndSendInit(newDevice, remoteIP);
                        }

                    }
                }
            }

            // The next receive is posted for every reply, listed or not, while scanningFlag is
            // set. After the timer clears the flag, no further receive is posted.
            if (scanningFlag)
                s.BeginReceiveFrom(so.buffer, 0, StateObject.BufferSize, 0, ref localep, new AsyncCallback(ReceiveData), so);
        }

        /// <summary>
        /// Closes the scan window and tidies up. It runs on a thread-pool thread, so anything that
        /// touches the UI goes through the dispatcher.
        /// </summary>
        private void ScanningFinished(Object source, ElapsedEventArgs e)
        {
            // With the flag cleared, the next ReceiveData completion does not post another
            // receive, which ends the UDP loop.
            scanningFlag = false;
            scanningTimer.Enabled = false;

            System.Console.WriteLine("Scanning flag = FALSE. Available property says " + mainSocket.Available + ".");

            foreach (var s1 in myDevices)
            {
                // Every device found in the window, network or serial, gets these two messages in
                // this order.
                s1.Value.SendMessage("!gms#");
                s1.Value.SendMessage("!?#");
            }

            // Serial ports that no device took are closed, so they are free for the next scan.
            foreach (SafeSerialPort scanPort in serialScanPorts)
            {
                // A port counts as taken only if some device's DeviceSerialPort is that same
                // object; a match by name is not enough.
                if (!myDevices.Values.Any(device => device.DeviceSerialPort == scanPort))
                {
                    scanPort.DataReceived -= SerialScanDataReceived;
                    scanPort.Close();
                    scanPort.Dispose();
                }
            }
            // Emptying the list stops the next scan from closing ports that a device still holds.
            serialScanPorts.Clear();

            // Reads and throws away any datagrams still queued, so late replies from this scan are
            // not read as replies to the next one. Receive takes one datagram per call, and the
            // loop goes on until Available reports zero.
            while (mainSocket.Available > 0)
            {
                var tempBuffer = new byte[mainSocket.Available];
                mainSocket.Receive(tempBuffer);
            }

            System.Console.WriteLine("After clearing buffer size. Available property says " + mainSocket.Available + ".");

            // Uses Invoke rather than BeginInvoke, so this timer thread waits until the UI thread
            // has run the handlers.
            Application.Current.Dispatcher.Invoke(SearchingDevicesEnd, null);
        }

        /// <summary>
        /// Runs on the UI thread through a blocking Invoke, so the calling receive thread waits.
        /// Handlers are told of the device first, then it is stored.
        /// </summary>
        private void AddNewDeviceToListAndSendInit(GalnolorDevice newDevice, string newDeviceIP)
        {
            Application.Current.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                        {

                            if (NewDeviceDetected != null)
                                NewDeviceDetected(newDevice);

                            string newKeyName = newDevice.DeviceType + " (" + newDeviceIP + ")";

                            // Dictionary.Add throws ArgumentException when the key already exists,
                            // so a second reply of the same type from the same address or port
                            // fails here inside the Invoke.
                            myDevices.Add(newKeyName, newDevice);

                        }
                    )

            );
        }

        /// <summary>
        /// Resolves this host's own name and returns the first IPv4 address in the list. It returns
        /// "NONE" when there is none; the "?" start value is never returned.
        /// </summary>
        private string GetLocalIP()
        {
            IPHostEntry host;
            string localIP = "?";
            host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)
            {
                // Comparing the enum's name string "InterNetwork" keeps IPv4 addresses and skips
                // IPv6 ones.
                if (ip.AddressFamily.ToString() == "InterNetwork")
                {
                    localIP = ip.ToString();
                    return localIP;
                }
            }

            return "NONE";
        }

    }


}
