/*
 * Device model for the ProIOGeneric type, a GalnolorDevice built from either an IP address or a
 * serial port. Each constructor starts a thread that waits and then sends three query messages to
 * the hardware. Replies reach ProcessIncomingValueSetting, which turns baud-rate lines into list
 * indexes and keeps the sub-device ID. Every processed message ends with a value-changed
 * notification.
 */
using System;
using System.IO.Ports;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace IxmeRio
{
    public class GalnolorProIOGeneric : GalnolorDevice
    {

        #region Member Variables

        /// <summary>
        /// Keeps "1" until a Sub-Device ID reply replaces it.
        /// </summary>
        private string subDeviceID = "1";
        private const int remotePort = 22202;

        /// <summary>
        /// Indexes 0 to 4 stand for 9600, 19200, 38400, 57600 and 115200 baud, as set in
        /// ProcessIncomingValueSetting; each stays 0 until a matching reply arrives.
        /// </summary>
        private int serialPort1BaudRateIndex;
        private int serialPort2BaudRateIndex;
        private int serialPort3BaudRateIndex;

        #endregion

        #region Accessors

        public string SubDeviceID
        {
            get
            {
                return this.subDeviceID;
            }
            set
            {
                this.subDeviceID = value;
            }
        }

        public int SerialPort1BaudRateIndex { get { return this.serialPort1BaudRateIndex; } set { this.serialPort1BaudRateIndex = value; } }
        public int SerialPort2BaudRateIndex { get { return this.serialPort2BaudRateIndex; } set { this.serialPort2BaudRateIndex = value; } }
        public int SerialPort3BaudRateIndex { get { return this.serialPort3BaudRateIndex; } set { this.serialPort3BaudRateIndex = value; } }

        #endregion
        

       
        #region Constructor

        public GalnolorProIOGeneric(string anIPAddress):base(anIPAddress, "ProIOGeneric")
        {
            // The queries go out from a new foreground thread, so the constructor returns at once
            // and the process stays alive until that thread ends, about 1.5 s later.
            Thread aThread = new Thread(this.GetInitialValues);
            aThread.Start();
        }

        public GalnolorProIOGeneric(SafeSerialPort aSerialPort, bool isSerialDevice) : base(aSerialPort, "ProIOGeneric")
        {
            Thread aThread = new Thread(this.GetInitialValues);
            aThread.Start();
        }

        #endregion

        /// <summary>
        /// Runs on the thread each constructor starts: sleeps 1500 ms, then sends one query
        /// directly and two more through SendGetDMXFrameRateByteDelay, all from this thread.
        /// </summary>
        public void GetInitialValues()
        {
            Thread.Sleep(1500);
            SendMessage("!gps#");
            SendGetDMXFrameRateByteDelay();
        }


        #region ProcessIncomingValueSetting

        /// <summary>
        /// Base handling runs first, then the text before the first colon picks the setting;
        /// unknown prefixes change nothing here but still reach NotifyDeviceValueChanged.
        /// </summary>
        public override void ProcessIncomingValueSetting(string aMessage)
        {
            base.ProcessIncomingValueSetting(aMessage);

            string[] strValues = aMessage.Split(':');

            //RS-232-1 Setting
            if (strValues[0].StartsWith("RS232-1 Setting"))
            {
                // Example: "RS232-1 Setting: 38400, 8N1" leaves " 38400, 8N1" after the colon, the
                // part before the comma trims to "38400", and the index becomes 2; a rate not in
                // the list keeps the old index.
                string[] parsedStrValues = strValues[1].Split(',');

                string valueString = parsedStrValues[0].Trim();
                if (valueString == "9600")
                    this.serialPort1BaudRateIndex = 0;
                else if (valueString == "19200")
                    this.serialPort1BaudRateIndex = 1;
                else if (valueString == "38400")
                    this.serialPort1BaudRateIndex = 2;
                else if (valueString == "57600")
                    this.serialPort1BaudRateIndex = 3;
                else if (valueString == "115200")
                    this.serialPort1BaudRateIndex = 4;

            }

            //RS-232-2 Setting
            if (strValues[0].StartsWith("RS232-2 Setting"))
            {
                string[] parsedStrValues = strValues[1].Split(',');

                string valueString = parsedStrValues[0].Trim();
                if (valueString == "9600")
                    this.serialPort2BaudRateIndex = 0;
                else if (valueString == "19200")
                    this.serialPort2BaudRateIndex = 1;
                else if (valueString == "38400")
                    this.serialPort2BaudRateIndex = 2;
                else if (valueString == "57600")
                    this.serialPort2BaudRateIndex = 3;
                else if (valueString == "115200")
                    this.serialPort2BaudRateIndex = 4;
            }

            //RS-232-3 Setting
            if (strValues[0].StartsWith("RS232-3 Setting"))
            {
                string[] parsedStrValues = strValues[1].Split(',');

                string valueString = parsedStrValues[0].Trim();
                if (valueString == "9600")
                    this.serialPort3BaudRateIndex = 0;
                else if (valueString == "19200")
                    this.serialPort3BaudRateIndex = 1;
                else if (valueString == "38400")
                    this.serialPort3BaudRateIndex = 2;
                else if (valueString == "57600")
                    this.serialPort3BaudRateIndex = 3;
                else if (valueString == "115200")
                    this.serialPort3BaudRateIndex = 4;
            }

            //Sub-device ID
            if (strValues[0].StartsWith("Sub-Device ID"))
            {
                // Only the text between the first and second colon is kept, trimmed.
                this.subDeviceID = strValues[1].Trim();
            }

            NotifyDeviceValueChanged();
            
        }

        
        #endregion

        #region SendGetDMXFrameRateByteDelay

        /// <summary>
        /// Sends two queries back to back through SendMessage; GetInitialValues calls this right
        /// after its own first query.
        /// </summary>
        public void SendGetDMXFrameRateByteDelay()
        {
            SendMessage("!gdf#");
            SendMessage("!gbd#");
        }
        
        #endregion

    }
}
