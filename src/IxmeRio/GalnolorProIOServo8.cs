/*
 * Holds the state of a device that the base GalnolorDevice registers as "ProIOServo8": minimum,
 * maximum and value strings for eight channels, three serial baud-rate indexes and a sub-device
 * ID. Each constructor starts a thread that sleeps 1.5 seconds and then sends a fixed sequence of
 * queries through the base SendMessage. Incoming messages pass through
 * ProcessIncomingValueSetting, which calls the base parser, splits the text on ':' and stores any
 * recognised value, then raises the base change notification. The properties are plain field
 * accessors and do not talk to the device.
 */
using System;
using System.Windows;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Controls;

namespace IxmeRio
{
    /// <summary>
    /// Each field is updated before NotifyDeviceValueChanged fires, so code reacting to that
    /// notification reads current values from the properties.
    /// </summary>
    public class GalnolorProIOServo8 : GalnolorDevice
    {
        /// <summary>
        /// Default "1", replaced by the trimmed text after the colon of a "Sub-Device ID" message.
        /// </summary>
        private string subDeviceID = "1";

        public string SubDeviceID
        {
            get { return subDeviceID; }
            set { subDeviceID = value; }
        }

        /// <summary>
        /// Declared with the same number in each of these device classes.
        /// </summary>
        private const int remotePort = 22202;

        /// <summary>
        /// Lower bounds for channels 1 to 8, kept exactly as the trimmed reply text; no numeric
        /// conversion or range check is applied.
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
        /// Upper bounds, also raw text. Both bounds default to "0", so before replies arrive a
        /// channel's min and max are equal.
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
        /// Channel values start at "50"; only the public setters change them, since no message
        /// branch below assigns them.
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
        /// A setter updates only the local string and sends nothing; a later AMin/AMax message for
        /// that channel replaces it.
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
        /// Value properties return and store the string unchanged, with no comparison against the
        /// channel's min or max.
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
        /// Baud-rate index as set by the parser: 0=9600, 1=19200, 2=38400, 3=57600, 4=115200. An
        /// unset port keeps the int default 0, the same as the 9600 index.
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
        /// Hands the address and model string to the base and starts the query thread, so
        /// construction does not block on the delay.
        /// </summary>
        public GalnolorProIOServo8(string anIPAddress)
            : base(anIPAddress, "ProIOServo8")
        {

            // Created as a foreground thread, so the process stays alive until the delay and
            // queries finish.
            Thread initialQueriesThread = new Thread(new ThreadStart(GetInitialValues));
            initialQueriesThread.Start();
        }


        /// <summary>
        /// isSerialDevice is not used here; the serial-port path starts the same delayed query
        /// thread.
        /// </summary>
        public GalnolorProIOServo8(SafeSerialPort aSerialPort, bool isSerialDevice)
            : base(aSerialPort, "ProIOServo8")
        {
            Thread initialQueriesThread = new Thread(new ThreadStart(GetInitialValues));
            initialQueriesThread.Start();
        }

        /// <summary>
        /// Sleeps 1500 ms, then sends "!gps#", the sixteen channel queries and the two from
        /// SendGetDMXFrameRateByteDelay, in that order. Called directly, it holds its caller for
        /// the delay.
        /// </summary>
        public void GetInitialValues()
        {
            Thread.Sleep(1500);
            this.SendMessage("!gps#");
            this.SendGetAnalogValuesMessages();
            this.SendGetDMXFrameRateByteDelay();
        }

        /// <summary>
        /// After the base parse, each if below tests the text before the first ':' independently.
        /// Because the AMin/AMax prefixes differ, at most one of those channel branches matches a
        /// given message.
        /// </summary>
        public override void ProcessIncomingValueSetting(string aMessage)
        {
            base.ProcessIncomingValueSetting(aMessage);

            // Splitting on every ':' keeps only the text between the first and second colon as the
            // value; "AMax07: 2000" becomes "AMax07" and " 2000", stored as "2000".
            string[] messageComponents = aMessage.Split(new char[] { ':' });

            // Only the exact "AMin"/"amin" spellings match, since StartsWith here is
            // case-sensitive. A matching key needs a following ':', because index 1 is read
            // unchecked.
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
            // Reads the first comma-separated field as the rate: "RS232-1 Setting: 38400,8,N,1"
            // gives "38400" after trimming and sets the index to 2. Any rate not in the list
            // leaves the index untouched.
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
            // Same mapping, stored in the second port's index.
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
            // Same mapping, stored in the third port's index.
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
            // Saved trimmed, as text. The notification after it is raised on every call, even when
            // no key matched.
            if (messageComponents[0].StartsWith("Sub-Device ID"))
            {
                this.subDeviceID = messageComponents[1].Trim();
            }
            // Notify the GUI to update
            base.NotifyDeviceValueChanged();
        }

        /// <summary>
        /// Sends sixteen queries, two per channel from 1 to 8, with "gax" before "gan" for each
        /// channel. It does not wait for replies; the bounds change only when matching messages
        /// come back.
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
        /// Sends two queries back to back without waiting for replies. It is the last step of
        /// GetInitialValues and can be called again by callers.
        /// </summary>
        public void SendGetDMXFrameRateByteDelay()
        {
            this.SendMessage("!gdf#");
            this.SendMessage("!gbd#");
        }
    }
}
