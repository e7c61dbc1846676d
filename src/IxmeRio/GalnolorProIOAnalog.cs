/*
 * Holds the state of a device that the base GalnolorDevice registers as "ProIOAnalog8": minimum,
 * maximum and value strings for channels 1 to 8, three serial-port baud-rate indexes and a
 * sub-device ID. Either constructor starts a thread that waits 1.5 seconds and then sends a fixed
 * run of query messages through the base SendMessage. ProcessIncomingValueSetting lets the base
 * parse each message first. It then splits the message on ':' and copies any recognised value into
 * a field, and it ends by raising the base change notification. The public properties only read
 * and write fields and never send anything to the device.
 */
using System;
using System.Windows;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Controls;

namespace IxmeRio
{
    /// <summary>
    /// Fields are written before NotifyDeviceValueChanged is raised, so a handler of that
    /// notification already sees the new values through the properties.
    /// </summary>
    public class GalnolorProIOAnalog : GalnolorDevice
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

        /// <summary>
        /// Per-channel lower bounds, kept as the raw trimmed text of a reply; nothing parses them
        /// as numbers or checks their range, so any string can end up here.
        /// </summary>
        private string analogChannel1Min = "0";
        private string analogChannel2Min = "0";
        private string analogChannel3Min = "0";
        private string analogChannel4Min = "0";
        private string analogChannel5Min = "0";
        private string analogChannel6Min = "0";
        private string analogChannel7Min = "0";
        private string analogChannel8Min = "0";

        /// <summary>
        /// Per-channel upper bounds, also text; the default "0" is the same as the min default, so
        /// before any reply both bounds of a channel read "0".
        /// </summary>
        private string analogChannel1Max = "0";
        private string analogChannel2Max = "0";
        private string analogChannel3Max = "0";
        private string analogChannel4Max = "0";
        private string analogChannel5Max = "0";
        private string analogChannel6Max = "0";
        private string analogChannel7Max = "0";
        private string analogChannel8Max = "0";

        /// <summary>
        /// Channel values start at "50" and are changed only through the public setters; no
        /// incoming message handled below writes them.
        /// </summary>
        private string analogChannel1Value = "50";
        private string analogChannel2Value = "50";
        private string analogChannel3Value = "50";
        private string analogChannel4Value = "50";
        private string analogChannel5Value = "50";
        private string analogChannel6Value = "50";
        private string analogChannel7Value = "50";
        private string analogChannel8Value = "50";

        /// <summary>
        /// Setting a min or max property changes only the local copy and sends nothing; a later
        /// matching AMin/AMax message overwrites whatever was set.
        /// </summary>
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

        public string AnalogChannel5Min
        {
            get { return analogChannel5Min; }
            set { analogChannel5Min = value; }
        }

        public string AnalogChannel6Min
        {
            get { return analogChannel6Min; }
            set { analogChannel6Min = value; }
        }

        public string AnalogChannel7Min
        {
            get { return analogChannel7Min; }
            set { analogChannel7Min = value; }
        }

        public string AnalogChannel8Min
        {
            get { return analogChannel8Min; }
            set { analogChannel8Min = value; }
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

        public string AnalogChannel5Max
        {
            get { return analogChannel5Max; }
            set { analogChannel5Max = value; }
        }

        public string AnalogChannel6Max
        {
            get { return analogChannel6Max; }
            set { analogChannel6Max = value; }
        }

        public string AnalogChannel7Max
        {
            get { return analogChannel7Max; }
            set { analogChannel7Max = value; }
        }

        public string AnalogChannel8Max
        {
            get { return analogChannel8Max; }
            set { analogChannel8Max = value; }
        }

        /// <summary>
        /// The value properties expose the fields as-is; a value is not compared with its channel's
        /// min or max.
        /// </summary>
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

        public string AnalogChannel5Value
        {
            get { return analogChannel5Value; }
            set { analogChannel5Value = value; }
        }

        public string AnalogChannel6Value
        {
            get { return analogChannel6Value; }
            set { analogChannel6Value = value; }
        }

        public string AnalogChannel7Value
        {
            get { return analogChannel7Value; }
            set { analogChannel7Value = value; }
        }

        public string AnalogChannel8Value
        {
            get { return analogChannel8Value; }
            set { analogChannel8Value = value; }
        }

        /// <summary>
        /// Index into the five rates recognised below: 0=9600, 1=19200, 2=38400, 3=57600, 4=115200.
        /// The int default 0 is the same as the 9600 index, so a port with no reply yet reads as
        /// 9600.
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
        /// Network variant: passes the address and model string to the base, then starts the query
        /// thread so the constructor returns at once instead of waiting through the 1.5 s delay.
        /// </summary>
        public GalnolorProIOAnalog(string anIPAddress) : base(anIPAddress, "ProIOAnalog8")
        {
            // A new Thread is a foreground thread by default, so it keeps the process running
            // until its delay and sends have finished.
            Thread initialQueriesThread = new Thread(new ThreadStart(GetInitialValues));
            initialQueriesThread.Start();
        }

        /// <summary>
        /// Serial variant: isSerialDevice is not read. It starts the same delayed query thread as
        /// the network constructor.
        /// </summary>
        public GalnolorProIOAnalog(SafeSerialPort aSerialPort, bool isSerialDevice) : base(aSerialPort, "ProIOAnalog8")
        {
            Thread initialQueriesThread = new Thread(new ThreadStart(GetInitialValues));
            initialQueriesThread.Start();
        }

        /// <summary>
        /// Runs on the thread started by a constructor and sleeps 1500 ms before sending anything.
        /// It then sends "!gps#", the sixteen per-channel queries and the two from
        /// SendGetDMXFrameRateByteDelay, in that order. A direct call blocks its caller for the
        /// full delay.
        /// </summary>
        public void GetInitialValues()
        {
            Thread.Sleep(1500);
            this.SendMessage("!gps#");
            this.SendGetAnalogValuesMessages();
            this.SendGetDMXFrameRateByteDelay();
        }

        /// <summary>
        /// The base class sees every message first. After that, each key test below runs on its own
        /// against the text before the first ':', with no else between them.
        /// </summary>
        public override void ProcessIncomingValueSetting(string aMessage)
        {
            base.ProcessIncomingValueSetting(aMessage);

            // Because the split is on every ':', only the text between the first and second colon
            // becomes the value; "AMin03: 120" splits into "AMin03" and " 120" and stores "120".
            string[] messageComponents = aMessage.Split(new char[] { ':' });

            // The prefix test is case-sensitive and accepts only the two spellings given, so
            // "AMIN01" matches nothing. A matching key must be followed by ':', because index 1 is
            // read without a length check.
            if (messageComponents[0].StartsWith("AMin01") || messageComponents[0].StartsWith("amin01"))
            {
                analogChannel1Min = messageComponents[1].Trim();
            }
            if (messageComponents[0].StartsWith("AMax01") || messageComponents[0].StartsWith("amax01"))
            {
                analogChannel1Max = messageComponents[1].Trim();
            }
            if (messageComponents[0].StartsWith("AMin02") || messageComponents[0].StartsWith("amin02"))
            {
                analogChannel2Min = messageComponents[1].Trim();
            }
            if (messageComponents[0].StartsWith("AMax02") || messageComponents[0].StartsWith("amax02"))
            {
                analogChannel2Max = messageComponents[1].Trim();
            }
            if (messageComponents[0].StartsWith("AMin03") || messageComponents[0].StartsWith("amin03"))
            {
                analogChannel3Min = messageComponents[1].Trim();
            }
            if (messageComponents[0].StartsWith("AMax03") || messageComponents[0].StartsWith("amax03"))
            {
                analogChannel3Max = messageComponents[1].Trim();
            }
            if (messageComponents[0].StartsWith("AMin04") || messageComponents[0].StartsWith("amin04"))
            {
                analogChannel4Min = messageComponents[1].Trim();
            }
            if (messageComponents[0].StartsWith("AMax04") || messageComponents[0].StartsWith("amax04"))
            {
                analogChannel4Max = messageComponents[1].Trim();
            }
            if (messageComponents[0].StartsWith("AMin05") || messageComponents[0].StartsWith("amin05"))
            {
                analogChannel5Min = messageComponents[1].Trim();
            }
            if (messageComponents[0].StartsWith("AMax05") || messageComponents[0].StartsWith("amax05"))
            {
                analogChannel5Max = messageComponents[1].Trim();
            }
            if (messageComponents[0].StartsWith("AMin06") || messageComponents[0].StartsWith("amin06"))
            {
                analogChannel6Min = messageComponents[1].Trim();
            }
            if (messageComponents[0].StartsWith("AMax06") || messageComponents[0].StartsWith("amax06"))
            {
                analogChannel6Max = messageComponents[1].Trim();
            }
            if (messageComponents[0].StartsWith("AMin07") || messageComponents[0].StartsWith("amin07"))
            {
                analogChannel7Min = messageComponents[1].Trim();
            }
            if (messageComponents[0].StartsWith("AMax07") || messageComponents[0].StartsWith("amax07"))
            {
                analogChannel7Max = messageComponents[1].Trim();
            }
            if (messageComponents[0].StartsWith("AMin08") || messageComponents[0].StartsWith("amin08"))
            {
                analogChannel8Min = messageComponents[1].Trim();
            }
            if (messageComponents[0].StartsWith("AMax08") || messageComponents[0].StartsWith("amax08"))
            {
                analogChannel8Max = messageComponents[1].Trim();
            }
            // The baud rate is the first comma-separated field of the value: "RS232-1 Setting:
            // 57600,8,N,1" gives " 57600", which is trimmed to "57600" and sets the index to 3. A
            // rate not listed leaves the index as it was.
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
            // Same rate-to-index mapping as port 1, written to the second port's index.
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
            // Same mapping again, written to the third port's index.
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
            // Stored trimmed as text with no check on its form. The change notification that
            // follows is raised for every message, including one that matched no key.
            if (messageComponents[0].StartsWith("Sub-Device ID"))
            {
                this.subDeviceID = messageComponents[1].Trim();
            }
            // Notify the GUI to update
            base.NotifyDeviceValueChanged();
        }

        /// <summary>
        /// Sends sixteen queries, two for each channel from 1 to 8, with the "gax" form always
        /// before the "gan" form. No reply is awaited, so the min/max fields fill in only as
        /// matching messages arrive later.
        /// </summary>
        public void SendGetAnalogValuesMessages()
        {
            this.SendMessage("!gax1#");
            this.SendMessage("!gan1#");
            this.SendMessage("!gax2#");
            this.SendMessage("!gan2#");
            this.SendMessage("!gax3#");
            this.SendMessage("!gan3#");
            this.SendMessage("!gax4#");
            this.SendMessage("!gan4#");
            this.SendMessage("!gax5#");
            this.SendMessage("!gan5#");
            this.SendMessage("!gax6#");
            this.SendMessage("!gan6#");
            this.SendMessage("!gax7#");
            this.SendMessage("!gan7#");
            this.SendMessage("!gax8#");
            this.SendMessage("!gan8#");
        }

        /// <summary>
        /// Sends two queries back to back without waiting for replies. It runs last in
        /// GetInitialValues and is public, so callers can send it again.
        /// </summary>
        public void SendGetDMXFrameRateByteDelay()
        {
            this.SendMessage("!gdf#");
            this.SendMessage("!gbd#");
        }
    }
}
