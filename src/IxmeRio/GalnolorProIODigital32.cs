/*
 * Holds the state of a device that the base GalnolorDevice registers as "ProIODigital32": three
 * serial-port baud-rate indexes and a sub-device ID. Either constructor starts a thread that waits
 * 1.5 seconds and then sends a short run of query messages through the base SendMessage.
 * ProcessIncomingValueSetting hands each message to the base first, then parses serial settings
 * and the sub-device ID from the text around ':'. It ends every call by raising the base change
 * notification.
 */
using System;
using System.Windows;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Controls;

namespace IxmeRio
{
    public class GalnolorProIODigital32 : GalnolorDevice
    {
        /// <summary>
        /// Starts as "1" until a "Sub-Device ID" message replaces it with the trimmed text after
        /// the colon.
        /// </summary>
        private string subDeviceID = "1";

        public string SubDeviceID
        {
            get { return subDeviceID; }
            set { subDeviceID = value; }
        }

        private const int remotePort = 22202;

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
        private bool deviceOutput17State;
        private bool deviceOutput18State;
        private bool deviceOutput19State;
        private bool deviceOutput20State;
        private bool deviceOutput21State;
        private bool deviceOutput22State;
        private bool deviceOutput23State;
        private bool deviceOutput24State;
        private bool deviceOutput25State;
        private bool deviceOutput26State;
        private bool deviceOutput27State;
        private bool deviceOutput28State;
        private bool deviceOutput29State;
        private bool deviceOutput30State;
        private bool deviceOutput31State;
        private bool deviceOutput32State;

        /// <summary>
        /// Index into the five recognised rates: 0=9600, 1=19200, 2=38400, 3=57600, 4=115200. The
        /// default 0 reads the same as 9600 until a reply arrives.
        /// </summary>
        private int serialPort1BaudRateIndex;
        private int serialPort2BaudRateIndex;
        private int serialPort3BaudRateIndex;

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

        /// <summary>
        /// Passes the address and model string to the base, then starts the query thread so the
        /// constructor returns without waiting out the delay.
        /// </summary>
        public GalnolorProIODigital32(string anIPAddress)
            : base(anIPAddress, "ProIODigital32")
        {

            Thread initialQueriesThread = new Thread(new ThreadStart(GetInitialValues));
            initialQueriesThread.Start();
        }


        /// <summary>
        /// isSerialDevice is not read; this constructor starts the same delayed query thread as the
        /// network one.
        /// </summary>
        public GalnolorProIODigital32(SafeSerialPort aSerialPort, bool isSerialDevice)
            : base(aSerialPort, "ProIODigital32")
        {
            Thread initialQueriesThread = new Thread(new ThreadStart(GetInitialValues));
            initialQueriesThread.Start();
        }

        /// <summary>
        /// Sleeps 1500 ms on its own thread, then sends "!gps#", "!?#" and the pair from
        /// SendGetDMXFrameRateByteDelay, in that order. A direct call blocks its caller for the
        /// delay.
        /// </summary>
        public void GetInitialValues()
        {
            Thread.Sleep(1500);
            this.SendMessage("!gps#");
            this.SendMessage("!?#");
            this.SendGetDMXFrameRateByteDelay();
        }

        /// <summary>
        /// The base class parses the message first. The key tests below then look only at the text
        /// before the first ':', and each test runs whether or not an earlier one matched.
        /// </summary>
        public override void ProcessIncomingValueSetting(string aMessage)
        {
            base.ProcessIncomingValueSetting(aMessage);

            string[] messageComponents = aMessage.Split(new char[] { ':' });

            // The rate is the first comma-separated field after the colon: "RS232-1 Setting:
            // 19200,8,N,1" yields "19200" and index 1. A matching key must carry a ':', and an
            // unlisted rate leaves the index unchanged.
            if (messageComponents[0].StartsWith("RS232-1 Setting"))
            {
                string[] settingsComponents = messageComponents[1].Split(new char[] { ',' });

                string baudRateStr = settingsComponents[0].Trim();

                if (baudRateStr == "9600")
                {
                    this.serialPort1BaudRateIndex = 0;
                }
                else if (baudRateStr == "19200")
                {
                    this.serialPort1BaudRateIndex = 1;
                }
                else if (baudRateStr == "38400")
                {
                    this.serialPort1BaudRateIndex = 2;
                }
                else if (baudRateStr == "57600")
                {
                    this.serialPort1BaudRateIndex = 3;
                }
                else if (baudRateStr == "115200")
                {
                    this.serialPort1BaudRateIndex = 4;
                }
            }
            // Same rate-to-index mapping for the second port.
            if (messageComponents[0].StartsWith("RS232-2 Setting"))
            {
                string[] settingsComponents = messageComponents[1].Split(new char[] { ',' });

                string baudRateStr = settingsComponents[0].Trim();

                if (baudRateStr == "9600")
                {
                    this.serialPort2BaudRateIndex = 0;
                }
                else if (baudRateStr == "19200")
                {
                    this.serialPort2BaudRateIndex = 1;
                }
                else if (baudRateStr == "38400")
                {
                    this.serialPort2BaudRateIndex = 2;
                }
                else if (baudRateStr == "57600")
                {
                    this.serialPort2BaudRateIndex = 3;
                }
                else if (baudRateStr == "115200")
                {
                    this.serialPort2BaudRateIndex = 4;
                }
            }
            // Same mapping for the third port.
            if (messageComponents[0].StartsWith("RS232-3 Setting"))
            {
                string[] settingsComponents = messageComponents[1].Split(new char[] { ',' });

                string baudRateStr = settingsComponents[0].Trim();

                if (baudRateStr == "9600")
                {
                    this.serialPort3BaudRateIndex = 0;
                }
                else if (baudRateStr == "19200")
                {
                    this.serialPort3BaudRateIndex = 1;
                }
                else if (baudRateStr == "38400")
                {
                    this.serialPort3BaudRateIndex = 2;
                }
                else if (baudRateStr == "57600")
                {
                    this.serialPort3BaudRateIndex = 3;
                }
                else if (baudRateStr == "115200")
                {
                    this.serialPort3BaudRateIndex = 4;
                }
            }
            // Stored trimmed, as text. The change notification that follows is raised for every
            // message, matched or not.
            if (messageComponents[0].StartsWith("Sub-Device ID"))
            {
                this.subDeviceID = messageComponents[1].Trim();
            }
            // Notify the GUI to update
            base.NotifyDeviceValueChanged();
        }

        /// <summary>
        /// Two queries sent back to back with no wait for replies; it also runs last in
        /// GetInitialValues.
        /// </summary>
        public void SendGetDMXFrameRateByteDelay()
        {
            this.SendMessage("!gdf#");
            this.SendMessage("!gbd#");
        }
    }
}
