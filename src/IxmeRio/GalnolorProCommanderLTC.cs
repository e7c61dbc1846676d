/*
 * Talks to a show controller, keeping its reported settings as strings and turning its network
 * replies into events. The IP constructor opens four UDP sockets, each bound to an
 * operating-system-chosen local port, and starts receive loops on three of them; the timecode loop
 * starts only when DeviceTimecodeStartListening is called. Every query goes to the device's port
 * 22202 from the socket whose loop should get the reply, so the socket a datagram arrives on
 * decides how it is parsed. Each receive callback decodes ASCII, runs the matching Process method
 * on the WPF dispatcher and then posts the next receive. Two timers poll the device: the 500 ms
 * one for timecode and the 1000 ms one for show status.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using Timer = System.Timers.Timer;
using System.Windows.Threading;

namespace IxmeRio
{
	/// <summary>
	/// Both constructors start a background thread that sends the first queries, but only the IP
	/// constructor creates the sockets. The UDP members therefore depend on the IP constructor.
	/// </summary>
	public class GalnolorProCommanderLTC : GalnolorDevice
	{
		#region DaisyChain Settings

		string deviceDaisyChainMode = "0";
		public string DeviceDaisyChainMode { get { return deviceDaisyChainMode; } set{ deviceDaisyChainMode = value;} }

		string deviceDaisyChainBaud = "0";
		public string DeviceDaisyChainBaud { get { return deviceDaisyChainBaud; } set{ deviceDaisyChainBaud = value;} }

		#endregion
		#region Master Volume Settings

		/// <summary>
		/// The three master values are filled from "Master Volume", "Bass Setting" and "Treble
		/// Setting" replies in ProcessIncomingValueSetting, with any '*' markers removed.
		/// </summary>
		string deviceMasterVolume = "0";
		public string DeviceMasterVolume { get { return deviceMasterVolume; } set{deviceMasterVolume = value;} }

		string deviceMasterBass = "0";
		public string DeviceMasterBass { get { return deviceMasterBass; } set{deviceMasterBass = value;} }

		string deviceMasterTreble = "0";
		public string DeviceMasterTreble { get { return deviceMasterTreble;} set{deviceMasterTreble = value;} }

		#endregion
		
		#region Analog/Servo Channel Settings

		/// <summary>
		/// Limits are filled from "AMin0n"/"AMax0n" replies: numbers 01 to 04 map to analog
		/// channels 1 to 4, and 05 to 08 map to servo channels 1 to 4.
		/// </summary>
		string analogChannel1Min = "0";
		public string AnalogChannel1Min { get { return analogChannel1Min; } set { analogChannel1Min = value;}}
		
		string analogChannel2Min = "0";
		public string AnalogChannel2Min { get { return analogChannel2Min; } set { analogChannel2Min = value;}}
		
		string analogChannel3Min = "0";
		public string AnalogChannel3Min { get { return analogChannel3Min; } set { analogChannel3Min = value;}}
		
		string analogChannel4Min = "0";
		public string AnalogChannel4Min { get { return analogChannel4Min; } set { analogChannel4Min = value;}}
		
		string servoChannel1Min = "0";
		public string ServoChannel1Min { get { return servoChannel1Min; } set { servoChannel1Min = value;}}
		
		string servoChannel2Min = "0";
		public string ServoChannel2Min { get { return servoChannel2Min; } set { servoChannel2Min = value;}}
		
		string servoChannel3Min = "0";
		public string ServoChannel3Min { get { return servoChannel3Min; } set { servoChannel3Min = value;}}
		
		string servoChannel4Min = "0";
		public string ServoChannel4Min { get { return servoChannel4Min; } set { servoChannel4Min = value;}}

		string analogChannel1Max = "0";
		public string AnalogChannel1Max { get { return analogChannel1Max; } set { analogChannel1Max = value;}}
		
		string analogChannel2Max = "0";
		public string AnalogChannel2Max { get { return analogChannel2Max; } set { analogChannel2Max = value;}}
		
		string analogChannel3Max = "0";
		public string AnalogChannel3Max { get { return analogChannel3Max; } set { analogChannel3Max = value;}}
		
		string analogChannel4Max = "0";
		public string AnalogChannel4Max { get { return analogChannel4Max; } set { analogChannel4Max = value;}}
		
		string servoChannel1Max = "0";
		public string ServoChannel1Max { get { return servoChannel1Max; } set { servoChannel1Max = value;}}
		
		string servoChannel2Max = "0";
		public string ServoChannel2Max { get { return servoChannel2Max; } set { servoChannel2Max = value;}}
		
		string servoChannel3Max = "0";
		public string ServoChannel3Max { get { return servoChannel3Max; } set { servoChannel3Max = value;}}

		string servoChannel4Max = "0";
		public string ServoChannel4Max { get { return servoChannel4Max; } set { servoChannel4Max = value;}}

		string analogChannel1Value = "0";
		public string AnalogChannel1Value { get { return analogChannel1Value; } set { analogChannel1Value = value;}}
		
		string analogChannel2Value = "0";
		public string AnalogChannel2Value { get { return analogChannel2Value; } set { analogChannel2Value = value;}}
		
		string analogChannel3Value = "0";
		public string AnalogChannel3Value { get { return analogChannel3Value; } set { analogChannel3Value = value;}}
		
		string analogChannel4Value = "0";
		public string AnalogChannel4Value { get { return analogChannel4Value; } set { analogChannel4Value = value;}}		


		string servoChannel1Value = "0";
		public string ServoChannel1Value { get { return servoChannel1Value; } set { servoChannel1Value = value;}}
		
		string servoChannel2Value = "0";
		public string ServoChannel2Value { get { return servoChannel2Value; } set { servoChannel2Value = value;}}
		
		string servoChannel3Value = "0";
		public string ServoChannel3Value { get { return servoChannel3Value; } set { servoChannel3Value = value;}}
		
		string servoChannel4Value = "0";
		public string ServoChannel4Value { get { return servoChannel4Value; } set { servoChannel4Value = value;}}
		
		#endregion

		#region Timecode Settings
		
		/// <summary>
		/// Destination port for every UDP command sent from this class. Replies come back to
		/// whichever local ephemeral port the sending socket was bound to.
		/// </summary>
		const int remotePort = 22202;
		bool deviceInput1State;
		bool deviceInput2State;
		bool deviceInput3State;
		bool deviceInput4State;
		bool deviceInput5State;
		bool deviceInput6State;
		bool deviceInput7State;
		bool deviceInput8State;
		bool deviceInput9State;
		bool deviceInput10State;
		bool deviceInput11State;
		bool deviceInput12State;
		bool deviceInput13State;
		bool deviceInput14State;
		bool deviceInput15State;
		bool deviceInput16State;
		
		bool deviceOutput1State;
		bool deviceOutput2State;
		bool deviceOutput3State;
		bool deviceOutput4State;
		bool deviceOutput5State;
		bool deviceOutput6State;
		bool deviceOutput7State;
		bool deviceOutput8State;
		bool deviceOutput9State;
		bool deviceOutput10State;
		bool deviceOutput11State;
		bool deviceOutput12State;
		bool deviceOutput13State;
		bool deviceOutput14State;
		bool deviceOutput15State;
		bool deviceOutput16State;
		
		string timecodeTimeout = "0";
		public string TimecodeTimeout {get { return timecodeTimeout; } set { timecodeTimeout = value; } }
		
		/// <summary>
		/// Gates the timecode receive loop: when it is false, ReceiveTimecodeData handles the
		/// datagram in hand but posts no further receive, so the loop ends.
		/// </summary>
		bool timecodeEnabled = false;
		public bool TimecodeEnabled {get { return timecodeEnabled; } set { timecodeEnabled = value; } }
		
		/// <summary>
		/// Fires every 500 ms once DeviceTimecodeStartListening attaches SendGetTimecodeCommand and
		/// enables it.
		/// </summary>
		Timer timecodeCheckTimer = new Timer(500);
		public Timer TimecodeCheckTimer {get { return timecodeCheckTimer; } set { timecodeCheckTimer = value; } }
		
		/// <summary>
		/// One socket per message kind. Replies are routed by the socket they arrive on, not by
		/// their content.
		/// </summary>
		Socket deviceInputMonitorSocket, deviceTimecodeSocket, deviceShowInfoSocket, deviceShowStatusSocket;

		#endregion

		#region Show Control Settings

		/// <summary>
		/// Its Elapsed handler is attached in DeviceShowStatusStartListening, but nothing here
		/// starts it. Show status polling begins only once this timer is enabled.
		/// </summary>
		public Timer showStatusTimer = new Timer(1000);
		
		List<string> deviceShowList = new List<string>();

		#endregion

		#region Serial Port Settings
		
		/// <summary>
		/// Index into the baud list 9600, 19200, 38400, 57600, 115200, so it ranges from 0 to 4. A
		/// reply with any other rate leaves the previous index in place.
		/// </summary>
		int serialPort1BaudRateIndex = 0;
		public int SerialPort1BaudRateIndex { get { return serialPort1BaudRateIndex; } set { serialPort1BaudRateIndex = value; } }
		
		int serialPort2BaudRateIndex = 0;
		public int SerialPort2BaudRateIndex { get { return serialPort2BaudRateIndex; } set { serialPort2BaudRateIndex = value; } }
		
		int serialPort3BaudRateIndex = 0;
		public int SerialPort3BaudRateIndex { get { return serialPort3BaudRateIndex; } set { serialPort3BaudRateIndex = value; } }
		
		int serialPort4BaudRateIndex = 0;
		public int SerialPort4BaudRateIndex { get { return serialPort4BaudRateIndex; } set { serialPort4BaudRateIndex = value; } }
		
		int serialPort5BaudRateIndex = 0;
		public int SerialPort5BaudRateIndex { get { return serialPort5BaudRateIndex; } set { serialPort5BaudRateIndex = value; } }
		
		int serialPort6BaudRateIndex = 0;
		public int SerialPort6BaudRateIndex { get { return serialPort6BaudRateIndex; } set { serialPort6BaudRateIndex = value; } }
		
		#endregion

		/// <summary>
		/// All five events are raised from inside Dispatcher.Invoke, so their handlers run on the
		/// WPF UI thread.
		/// </summary>
		public event NewShowStatusMessageReceivedHandler NewShowStatusMessageReceived;
		
		public event NewShowInfoMessageReceivedHandler NewShowInfoReceived;
		
		public event NewInputMonitorInitializeMessageReceivedHandler NewInputMonitorInitializeMessageReceived;

		public event NewInputMonitorMessageReceivedHandler NewInputMonitorMessageReceived;
		
		public event NewTimecodeMessageReceivedHandler NewTimecodeMessageReceived;


		public GalnolorProCommanderLTC (string anIPAddress)
			:base(anIPAddress, "ProCommanderLTC")
		{
			// Binding to IPAddress.Any with port 0 lets the operating system pick a free port.
			// Binding must come before BeginReceiveFrom, because a UDP socket cannot receive until
			// it has a local endpoint.
			deviceShowStatusSocket  = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			IPEndPoint ShowStatusServer = new IPEndPoint(IPAddress.Any, 0);
			deviceShowStatusSocket.Bind(ShowStatusServer);
			DeviceShowStatusStartListening();		
		
			deviceShowInfoSocket  = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			IPEndPoint ShowInfoServer = new IPEndPoint(IPAddress.Any, 0);
			deviceShowInfoSocket.Bind(ShowInfoServer);
			DeviceShowInfoStartListening();		
		
			deviceInputMonitorSocket  = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			IPEndPoint InputMonitorServer = new IPEndPoint(IPAddress.Any, 0);
			deviceInputMonitorSocket.Bind(InputMonitorServer);
			DeviceInputMonitorStartListening();

			// This socket is bound here but not listened on. Its receive loop and polling start
			// later, in DeviceTimecodeStartListening.
			deviceTimecodeSocket  = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			IPEndPoint TimecodeServer = new IPEndPoint(IPAddress.Any, 0);
			deviceTimecodeSocket.Bind(TimecodeServer);

			// The initial queries run on their own thread so that their 2000 ms wait does not
			// block the code constructing the device.
			Thread LoadValues = new Thread(GetInitialValues);
			LoadValues.Start();
		}
		
		/// <summary>
		/// Creates none of the UDP sockets, so only the initial queries in GetInitialValues apply
		/// to a serial device.
		/// </summary>
		public GalnolorProCommanderLTC (SafeSerialPort aSerialPort, Boolean isSerialDevice)
			:base(aSerialPort, "ProCommanderLTC")
		{
			Thread LoadValues = new Thread(GetInitialValues);
			LoadValues.Start();
		}


		/// <summary>
		/// Waits 2000 ms and then sends "!?#" followed by the two DMX queries, all through the base
		/// class's SendMessage. It runs on the thread started by the constructor.
		/// </summary>
		public void GetInitialValues()
		{
			Thread.Sleep(2000);
			SendMessage("!?#");
			
			SendGetDMXFrameRateByteDelay();
		}
		
		/// <summary>
		/// Splits the reply on ':' and tests each known prefix in turn. There is no else chain, so
		/// every branch is checked and each matching one updates its field. A matching reply must
		/// contain the colon-separated segments its branch reads. Without them, indexing msgArray
		/// throws IndexOutOfRangeException.
		/// </summary>
		public override void ProcessIncomingValueSetting (string aMessage)
		{
			base.ProcessIncomingValueSetting(aMessage);                
            
			string[] msgArray = aMessage.Split(':');
			
            // "Master Volume: Ch1: 20*" splits into "Master Volume", " Ch1" and " 20*", so segment
            // 2 is taken and becomes "20" after trimming the '*'. "Master Volume: 15" has no Ch1
            // marker, so segment 1 gives "15".
            if (msgArray[0].Contains("Master Volume"))
            {
                String rawDeviceVal = null;
				if (msgArray[1].Contains("Ch1"))
					rawDeviceVal = msgArray[2].Trim();
				else
					rawDeviceVal = msgArray[1].Trim();
				if (rawDeviceVal.Contains("*"))
					rawDeviceVal = rawDeviceVal.Trim('*');

                deviceMasterVolume = rawDeviceVal;
            }
            if (msgArray[0].Contains("Bass Setting"))
            {
                String rawDeviceVal = null;
				if (msgArray[1].Contains("Ch1"))
					rawDeviceVal = msgArray[2].Trim();
				else
					rawDeviceVal = msgArray[1].Trim();
				if (rawDeviceVal.Contains("*"))
					rawDeviceVal = rawDeviceVal.Trim('*');

                deviceMasterBass = rawDeviceVal;
            }
            if (msgArray[0].Contains("Treble Setting"))
            {
                String rawDeviceVal = null;
				if (msgArray[1].Contains("Ch1"))
					rawDeviceVal = msgArray[2].Trim();
				else
					rawDeviceVal = msgArray[1].Trim();
				if (rawDeviceVal.Contains("*"))
					rawDeviceVal = rawDeviceVal.Trim('*');

                deviceMasterTreble = rawDeviceVal;
            }

			// Both the capitalized and the lowercase prefix are accepted. For example, "amin05:
			// 1000" stores "1000" in servoChannel1Min, because numbers 05 to 08 address the servo
			// channels.
			if(msgArray[0].StartsWith("AMin01") || msgArray[0].StartsWith("amin01"))
			{
				analogChannel1Min = msgArray[1].Trim();
			}

			if(msgArray[0].StartsWith("AMax01") || msgArray[0].StartsWith("amax01"))
			{
				analogChannel1Max = msgArray[1].Trim();
			}

			if(msgArray[0].StartsWith("AMin02") || msgArray[0].StartsWith("amin02"))
			{
				analogChannel2Min = msgArray[1].Trim();
			}

			if(msgArray[0].StartsWith("AMax02") || msgArray[0].StartsWith("amax02"))
			{
				analogChannel2Max = msgArray[1].Trim();
			}

			if(msgArray[0].StartsWith("AMin03") || msgArray[0].StartsWith("amin03"))
			{
				analogChannel3Min = msgArray[1].Trim();
			}

			if(msgArray[0].StartsWith("AMax03") || msgArray[0].StartsWith("amax03"))
			{
				analogChannel3Max = msgArray[1].Trim();
			}

			if(msgArray[0].StartsWith("AMin04") || msgArray[0].StartsWith("amin04"))
			{
				analogChannel4Min = msgArray[1].Trim();
			}

			if(msgArray[0].StartsWith("AMax04") || msgArray[0].StartsWith("amax04"))
			{
				analogChannel4Max = msgArray[1].Trim();
			}
			if(msgArray[0].StartsWith("AMin05") || msgArray[0].StartsWith("amin05"))
			{
				servoChannel1Min = msgArray[1].Trim();
			}

			if(msgArray[0].StartsWith("AMax05") || msgArray[0].StartsWith("amax05"))
			{
				servoChannel1Max = msgArray[1].Trim();
			}

			if(msgArray[0].StartsWith("AMin06") || msgArray[0].StartsWith("amin06"))
			{
				servoChannel2Min = msgArray[1].Trim();
			}

			if(msgArray[0].StartsWith("AMax06") || msgArray[0].StartsWith("amax06"))
			{
				servoChannel2Max = msgArray[1].Trim();
			}

			if(msgArray[0].StartsWith("AMin07") || msgArray[0].StartsWith("amin07"))
			{
				servoChannel3Min = msgArray[1].Trim();
			}

			if(msgArray[0].StartsWith("AMax07") || msgArray[0].StartsWith("amax07"))
			{
				servoChannel3Max = msgArray[1].Trim();
			}

			if(msgArray[0].StartsWith("AMin08") || msgArray[0].StartsWith("amin08"))
			{
				servoChannel4Min = msgArray[1].Trim();
			}

			if(msgArray[0].StartsWith("AMax08") || msgArray[0].StartsWith("amax08"))
			{
				servoChannel4Max = msgArray[1].Trim();
			}
			
			// Only the text before the first comma of segment 1 is read as the baud rate. For
			// example, "RS232-1 Setting: 19200,..." gives "19200", which sets
			// serialPort1BaudRateIndex to 1.
			if(msgArray[0].StartsWith("RS232-1 Setting"))
			{
				string[] arr = msgArray[1].Split(',');
				switch (arr[0].Trim())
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
			
			if(msgArray[0].StartsWith("RS232-2 Setting"))
			{
				string[] arr = msgArray[1].Split(',');
				switch (arr[0].Trim())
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
			
			if(msgArray[0].StartsWith("RS232-3 Setting"))
			{
				string[] arr = msgArray[1].Split(',');
				switch (arr[0].Trim())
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
			
			if(msgArray[0].StartsWith("RS232-4 Setting"))
			{
				string[] arr = msgArray[1].Split(',');
				switch (arr[0].Trim())
				{
					case "9600":
						serialPort4BaudRateIndex = 0;
						break;
					case "19200":
						serialPort4BaudRateIndex = 1;
						break;
					case "38400":
						serialPort4BaudRateIndex = 2;
						break;
					case "57600":
						serialPort4BaudRateIndex = 3;
						break;
					case "115200":
						serialPort4BaudRateIndex = 4;
						break;
				}
			}
			
			if(msgArray[0].StartsWith("RS232-5 Setting"))
			{
				string[] arr = msgArray[1].Split(',');
				switch (arr[0].Trim())
				{
					case "9600":
						serialPort5BaudRateIndex = 0;
						break;
					case "19200":
						serialPort5BaudRateIndex = 1;
						break;
					case "38400":
						serialPort5BaudRateIndex = 2;
						break;
					case "57600":
						serialPort5BaudRateIndex = 3;
						break;
					case "115200":
						serialPort5BaudRateIndex = 4;
						break;
				}
			}
			
			if(msgArray[0].StartsWith("RS232-6 Setting"))
			{
				string[] arr = msgArray[1].Split(',');
				switch (arr[0].Trim())
				{
					case "9600":
						serialPort6BaudRateIndex = 0;
						break;
					case "19200":
						serialPort6BaudRateIndex = 1;
						break;
					case "38400":
						serialPort6BaudRateIndex = 2;
						break;
					case "57600":
						serialPort6BaudRateIndex = 3;
						break;
					case "115200":
						serialPort6BaudRateIndex = 4;
						break;
				}
			}

			// Listeners are notified after every reply, including one that matched none of the
			// prefixes above.
			base.NotifyDeviceValueChanged();
		}
		
		/// <summary>
		/// Both queries go out on the input monitor socket so that their replies reach
		/// ReceiveInputMonitorData and then ProcessInputMonitorMessage. IPAddress.Parse throws
		/// FormatException if DeviceIPAddress is not a literal IP address.
		/// </summary>
		public void SendInputMonitorCommands()
		{
			IPAddress remoteIPAddress = IPAddress.Parse(DeviceIPAddress);
			IPEndPoint remoteEndpoint = new IPEndPoint(remoteIPAddress, remotePort);	
			Byte[] udpSendBuffer = Encoding.ASCII.GetBytes("!gin#");
			deviceInputMonitorSocket.SendTo(udpSendBuffer, remoteEndpoint);
			udpSendBuffer = Encoding.ASCII.GetBytes("!gic#");
			deviceInputMonitorSocket.SendTo(udpSendBuffer, remoteEndpoint);
		}
		
		/// <summary>
		/// Sends sixteen queries through SendMessage, one "gax" and one "gan" for each channel
		/// number from 1 to 8.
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
			SendMessage("!gdf#");
			SendMessage("!gbd#");
		}
		
		/// <summary>
		/// Sent from the show info socket, so the reply is handed whole to NewShowInfoReceived by
		/// ReceiveShowInfoData.
		/// </summary>
		public void SendGetShowListCommand()
		{
			IPAddress remoteIPAddress = IPAddress.Parse(DeviceIPAddress);
			IPEndPoint remoteEndpoint = new IPEndPoint(remoteIPAddress, remotePort);	
			Byte[] udpSendBuffer = Encoding.ASCII.GetBytes("!gsl#");
			deviceShowInfoSocket.SendTo(udpSendBuffer, remoteEndpoint);
		}
		
		/// <summary>
		/// Posts the first receive and attaches the polling handler. Each call adds another Elapsed
		/// handler, so one call per instance, as in the constructor, gives one "!gss#" per tick.
		/// </summary>
		private void DeviceShowStatusStartListening()
		{
			IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, 0);

			EndPoint endPoint = ipEndPoint;

			var stateObj = new StateObject(); 
			stateObj.workSocket = deviceShowStatusSocket;

			// The endpoint passed by ref receives the sender's address when EndReceiveFrom
			// completes.
			deviceShowStatusSocket.BeginReceiveFrom(stateObj.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref endPoint, ReceiveShowStatusData, stateObj); 

			showStatusTimer.Elapsed += SendGetShowStatusCommand;
		}

		/// <summary>
		/// Runs on an I/O thread when a datagram arrives. If ShouldKeepListening is false, the
		/// receive is neither completed nor re-posted, so the loop ends quietly.
		/// </summary>
		private void ReceiveShowStatusData(IAsyncResult asyncResult) 
		{ 
		    var state = (StateObject)asyncResult.AsyncState; 
		    Socket socket = state.workSocket; 
		    IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, 0);

		    EndPoint endPoint = ipEndPoint;
		    if(ShouldKeepListening)
		    {
			    int bytesRead;
			    try
			    {
			        bytesRead = socket.EndReceiveFrom(asyncResult, ref endPoint);
			    }
			    catch (SocketException)
			    {
			        // An unreachable reply fails only this receive, so listening continues.
			        socket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref endPoint, ReceiveShowStatusData, state);
			        return;
			    }
			    // A zero-length datagram posts no new receive, which also ends this loop.
			    if (bytesRead > 0) 
			    { 
			        var strContent = Encoding.ASCII.GetString(state.buffer, 0, bytesRead);   
			        string source = String.Format("{0}", ((IPEndPoint)endPoint).Address);
			        
			        // Invoke is synchronous, so the next receive is posted only after the UI
			        // thread has processed this message. Messages are therefore handled one at a
			        // time, in arrival order.
			        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => 
                    {
						ProcessShowStatusMessage(strContent);
					}));
			        
			        // Start receiving again at the end of the call
					socket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref endPoint, ReceiveShowStatusData, state);
	    		}
	    	}
		}
		
		private void DeviceShowInfoStartListening()
		{
			IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, 0);

			EndPoint endPoint = ipEndPoint;

			var stateObj = new StateObject(); 
			stateObj.workSocket = deviceShowInfoSocket;

			deviceShowInfoSocket.BeginReceiveFrom(stateObj.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref endPoint, ReceiveShowInfoData, stateObj); 
		}

		/// <summary>
		/// Same loop shape as ReceiveShowStatusData: it ends when ShouldKeepListening is false or a
		/// zero-length datagram arrives, and otherwise posts a new receive after each message.
		/// </summary>
		private void ReceiveShowInfoData(IAsyncResult asyncResult) 
		{ 
		    var state = (StateObject)asyncResult.AsyncState; 
		    Socket socket = state.workSocket; 
		    IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, 0);

		    EndPoint endPoint = ipEndPoint;
		    if(ShouldKeepListening)
		    {
			    int bytesRead;
			    try
			    {
			        bytesRead = socket.EndReceiveFrom(asyncResult, ref endPoint);
			    }
			    catch (SocketException)
			    {
			        // An unreachable reply fails only this receive, so listening continues.
			        socket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref endPoint, ReceiveShowInfoData, state);
			        return;
			    }
			    if (bytesRead > 0) 
			    { 
			        var strContent = Encoding.ASCII.GetString(state.buffer, 0, bytesRead);   
			        string source = String.Format("{0}", ((IPEndPoint)endPoint).Address);
			        
			        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => 
                    {
						ProcessShowInfoMessage(strContent);
					}));
			        
			        // Start receiving again at the end of the call
					socket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref endPoint, ReceiveShowInfoData, state);
	    		}
	    	}
		}

		private void DeviceInputMonitorStartListening()
		{
			IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, 0);

			EndPoint endPoint = ipEndPoint;

			var stateObj = new StateObject(); 
			stateObj.workSocket = deviceInputMonitorSocket;

			deviceInputMonitorSocket.BeginReceiveFrom(stateObj.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref endPoint, ReceiveInputMonitorData, stateObj); 
		}
		
		/// <summary>
		/// Unlike the show loops, this one does not check ShouldKeepListening. It keeps re-posting
		/// until a zero-length datagram arrives.
		/// </summary>
		private void ReceiveInputMonitorData(IAsyncResult asyncResult) 
		{ 
		    var state = (StateObject)asyncResult.AsyncState; 
		    Socket socket = state.workSocket; 
		    IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, 0);

		    EndPoint endPoint = ipEndPoint;
		    int bytesRead;
		    try
		    {
		        bytesRead = socket.EndReceiveFrom(asyncResult, ref endPoint);
		    }
		    catch (SocketException)
		    {
		        // An unreachable reply fails only this receive, so listening continues.
		        deviceInputMonitorSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref endPoint, ReceiveInputMonitorData, state);
		        return;
		    }
		    if (bytesRead > 0) 
		    { 
		        var strContent = Encoding.ASCII.GetString(state.buffer, 0, bytesRead);   
		        string source = String.Format("{0}", ((IPEndPoint)endPoint).Address);
		        
		        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => 
                {
					ProcessInputMonitorMessage(strContent);
				}));
		        
		        // Start receiving again at the end of the call
				deviceInputMonitorSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref endPoint, ReceiveInputMonitorData, state); 
			}
		}

		/// <summary>
		/// Starting timecode needs this explicit call. It posts the first receive and enables the
		/// 500 ms poll timer. Later receives continue only while TimecodeEnabled is true. Each call
		/// adds another Elapsed handler and another pending receive.
		/// </summary>
		public void DeviceTimecodeStartListening()
		{
			IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, 0);

			EndPoint endPoint = ipEndPoint;

			var stateObj = new StateObject(); 
			stateObj.workSocket = deviceTimecodeSocket;

			deviceTimecodeSocket.BeginReceiveFrom(stateObj.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref endPoint, ReceiveTimecodeData, stateObj); 
			timecodeCheckTimer.Elapsed += SendGetTimecodeCommand;
			timecodeCheckTimer.Enabled = true;
		}
		
		/// <summary>
		/// Every re-post, after a socket error or after a message, is gated by timecodeEnabled.
		/// Clearing the flag stops the loop at the next completed receive.
		/// </summary>
		private void ReceiveTimecodeData(IAsyncResult asyncResult) 
		{ 
		    var state = (StateObject)asyncResult.AsyncState; 
		    Socket socket = state.workSocket; 
		    IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, 0);

		    EndPoint endPoint = ipEndPoint;
		    int bytesRead;
		    try
		    {
		        bytesRead = socket.EndReceiveFrom(asyncResult, ref endPoint);
		    }
		    catch (SocketException)
		    {
		        // An unreachable reply fails only this receive, so listening continues.
		        if (timecodeEnabled)
		        {
		            deviceTimecodeSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref endPoint, ReceiveTimecodeData, state);
		        }
		        return;
		    }
		    if (bytesRead > 0) 
		    { 
		        var strContent = Encoding.ASCII.GetString(state.buffer, 0, bytesRead);   
		        string source = String.Format("{0}", ((IPEndPoint)endPoint).Address);
		        
		        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => 
                {
					ProcessTimecodeMessage(strContent);
				}));

			    if (timecodeEnabled)
			    { 
			        // Start receiving again at the end of the call
					deviceTimecodeSocket.BeginReceiveFrom(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ref endPoint, ReceiveTimecodeData, state); 
				}
			}
		}

		/// <summary>
		/// "in: text" passes the trimmed second segment to the initialize event. A "D" reply passes
		/// an input number and a value: "D15" gives "1" and "5", and "D121" gives "12" and "1". "D"
		/// replies of any other trimmed length are ignored.
		/// </summary>
		private void ProcessInputMonitorMessage (string aMessage)
		{
			if(aMessage.StartsWith("in:"))
			{
				if (NewInputMonitorInitializeMessageReceived != null)
				{
					string[] msgArray = aMessage.Split(':');
					NewInputMonitorInitializeMessageReceived(msgArray[1].Trim());
				}
			}
			else if(aMessage.StartsWith("D"))
			{
				if (NewInputMonitorMessageReceived != null)
				{
					if(aMessage.Trim().Length == 3)
					{
						NewInputMonitorMessageReceived(aMessage[1].ToString(), aMessage[2].ToString());
					}
					else if (aMessage.Trim().Length == 4)
					{
						NewInputMonitorMessageReceived(String.Concat(aMessage[1].ToString(), aMessage[2].ToString()), aMessage[3].ToString());
					}

				}
			}
		}
		
		/// <summary>
		/// A reply starting with "NOSHOW" is reported as the fixed text "No Show Playing". Any
		/// other reply is reduced to its trimmed text before the first '='; for "Name=rest" the
		/// event gets "Name", and a reply without '=' is passed whole.
		/// </summary>
		private void ProcessShowStatusMessage (string aMessage)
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
					string[] msgArray = aMessage.Split('=');
					NewShowStatusMessageReceived(msgArray[0].Trim());
				}
			}
		}
		
		/// <summary>
		/// Show info is passed through unparsed, and only when the event has subscribers.
		/// </summary>
		private void ProcessShowInfoMessage (string aMessage)
		{
			if (NewShowInfoReceived != null)
			{
				NewShowInfoReceived(aMessage);
			}
		}

		private void ProcessTimecodeMessage(string aMessage)
		{
			// The length check requires at least two characters after "TC=". Shorter or unprefixed
			// replies are dropped without an event.
			if(aMessage.StartsWith("TC=") && aMessage.Length >= 5)
			{
				if (NewTimecodeMessageReceived != null)
				{
					// Drops the three-character "TC=" prefix. For example, "TC=01:02:03:04"
					// becomes "01:02:03:04".
					string trimmedMessage = aMessage.Remove(0, 3);
					NewTimecodeMessageReceived(trimmedMessage);
				}
			}
		}
		
		/// <summary>
		/// Elapsed handler for showStatusTimer, running on a thread-pool thread. Sending from the
		/// show status socket makes the reply return to ReceiveShowStatusData.
		/// </summary>
		private void SendGetShowStatusCommand(object source, ElapsedEventArgs e)
		{
			IPAddress remoteIPAddress = IPAddress.Parse(DeviceIPAddress);
			IPEndPoint remoteEndpoint = new IPEndPoint(remoteIPAddress, remotePort);	
			Byte[] udpSendBuffer = Encoding.ASCII.GetBytes("!gss#");
			deviceShowStatusSocket.SendTo(udpSendBuffer, remoteEndpoint);
		}

		/// <summary>
		/// Elapsed handler for timecodeCheckTimer. It sends "!gtc#" from the timecode socket so the
		/// reply is parsed by ReceiveTimecodeData.
		/// </summary>
		private void SendGetTimecodeCommand(object source, ElapsedEventArgs e)
		{
			IPAddress remoteIPAddress = IPAddress.Parse(DeviceIPAddress);
			IPEndPoint remoteEndpoint = new IPEndPoint(remoteIPAddress, remotePort);	
			Byte[] udpSendBuffer = Encoding.ASCII.GetBytes("!gtc#");
			deviceTimecodeSocket.SendTo(udpSendBuffer, remoteEndpoint);
		}

		public delegate void NewInputMonitorInitializeMessageReceivedHandler(string msg);
		
		/// <summary>
		/// inputNum is one or two characters taken from a "D" message, and inputVal is the single
		/// character that follows them.
		/// </summary>
		public delegate void NewInputMonitorMessageReceivedHandler(string inputNum, string inputVal);
		
		public delegate void NewShowInfoMessageReceivedHandler(string msg);
		
		public delegate void NewShowStatusMessageReceivedHandler(string msg);
		
		public delegate void NewTimecodeMessageReceivedHandler(string msg);

	}
}
