/*
 * Represents a ProIOPWM8 unit, reached by IP address or serial port. It keeps local copies of its
 * eight analog channel minimum and maximum settings, three serial baud-rate indexes and its
 * sub-device ID. Each constructor starts a separate thread that waits 1.5 seconds and then sends,
 * in order, a status query, sixteen analog queries and two DMX timing queries through SendMessage.
 * ProcessIncomingValueSetting passes each reply to the base class first, then matches its name
 * against fixed prefixes, stores the value and finishes with NotifyDeviceValueChanged. Analog
 * settings are kept as trimmed text and are never parsed as numbers.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace IxmeRio
{
    public class GalnolorProIOPWM8 : GalnolorDevice
    {
        private const int remotePort = 22202;

        private string subDeviceID = "1";
        public string SubDeviceID
        {
            get { return subDeviceID; }
            set { subDeviceID = value; }
        }

        /// <summary>
        /// Every channel's min and max start as "0". They are replaced by the text after the colon
        /// of an "AMinNN" or "AMaxNN" reply, where NN is the two-digit channel number 01 to 08.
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

        private string analogChannel5Min = "0";
        public string AnalogChannel5Min
        {
            get { return analogChannel5Min; }
            set { analogChannel5Min = value; }
        }

        private string analogChannel6Min = "0";
        public string AnalogChannel6Min
        {
            get { return analogChannel6Min; }
            set { analogChannel6Min = value; }
        }

        private string analogChannel7Min = "0";
        public string AnalogChannel7Min
        {
            get { return analogChannel7Min; }
            set { analogChannel7Min = value; }
        }

        private string analogChannel8Min = "0";
        public string AnalogChannel8Min
        {
            get { return analogChannel8Min; }
            set { analogChannel8Min = value; }
        }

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

        private string analogChannel5Max = "0";
        public string AnalogChannel5Max
        {
            get { return analogChannel5Max; }
            set { analogChannel5Max = value; }
        }

        private string analogChannel6Max = "0";
        public string AnalogChannel6Max
        {
            get { return analogChannel6Max; }
            set { analogChannel6Max = value; }
        }

        private string analogChannel7Max = "0";
        public string AnalogChannel7Max
        {
            get { return analogChannel7Max; }
            set { analogChannel7Max = value; }
        }

        private string analogChannel8Max = "0";
        public string AnalogChannel8Max
        {
            get { return analogChannel8Max; }
            set { analogChannel8Max = value; }
        }

        /// <summary>
        /// The eight Value fields start at "50" and are not assigned by
        /// ProcessIncomingValueSetting. Only their setters change them.
        /// </summary>
        private string analogChannel1Value = "50";
        public string AnalogChannel1Value
        {
            get { return analogChannel1Value; }
            set { analogChannel1Value = value; }
        }

        private string analogChannel2Value = "50";
        public string AnalogChannel2Value
        {
            get { return analogChannel2Value; }
            set { analogChannel2Value = value; }
        }

        private string analogChannel3Value = "50";
        public string AnalogChannel3Value
        {
            get { return analogChannel3Value; }
            set { analogChannel3Value = value; }
        }

        private string analogChannel4Value = "50";
        public string AnalogChannel4Value
        {
            get { return analogChannel4Value; }
            set { analogChannel4Value = value; }
        }

        private string analogChannel5Value = "50";
        public string AnalogChannel5Value
        {
            get { return analogChannel5Value; }
            set { analogChannel5Value = value; }
        }

        private string analogChannel6Value = "50";
        public string AnalogChannel6Value
        {
            get { return analogChannel6Value; }
            set { analogChannel6Value = value; }
        }

        private string analogChannel7Value = "50";
        public string AnalogChannel7Value
        {
            get { return analogChannel7Value; }
            set { analogChannel7Value = value; }
        }

        private string analogChannel8Value = "50";
        public string AnalogChannel8Value
        {
            get { return analogChannel8Value; }
            set { analogChannel8Value = value; }
        }

        /// <summary>
        /// Index into the rates 9600, 19200, 38400, 57600 and 115200, with 0 meaning 9600. The same
        /// mapping applies to all three ports.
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

        public GalnolorProIOPWM8(String anIPAddress)
            : base(anIPAddress, "ProIOPWM8")
        {
            // The thread is foreground by default, so it keeps the process running until its wait
            // and queries finish. The serial constructor below does the same.
            Thread getInitialValues = new Thread(GetInitialValues);
            getInitialValues.Start();
        }

        public GalnolorProIOPWM8(SafeSerialPort aSerialPort, bool isSerialDevice)
            : base(aSerialPort, "ProIOPWM8")
        {
            Thread getInitialValues = new Thread(GetInitialValues);
            getInitialValues.Start();
        }

        /// <summary>
        /// Called only on the constructor's thread. Eighteen queries are sent after the 1500 ms
        /// sleep: "!gps#", the sixteen analog ones, then "!gdf#" and "!gbd#".
        /// </summary>
        public void GetInitialValues()
        {
            Thread.Sleep(1500);
            SendMessage("!gps#");
            SendGetAnalogValuesMessages();
            SendGetDMXFrameRateByteDelay();
        }

        public override void ProcessIncomingValueSetting(string aMessage)
        {
            base.ProcessIncomingValueSetting(aMessage);

            // Only pieces 0 and 1 are read, so a value containing a further colon is cut at it. A
            // message that matches any prefix below must contain a colon, or values[1] does not
            // exist.
            String[] values = aMessage.Split(':');

            // Only the initial-capital and all-lowercase spellings are accepted; "AMIN01", for
            // example, matches nothing. The name only has to begin with the prefix, so "amin01: 12
            // " stores "12" in analogChannel1Min. No prefix here is the start of another, so at
            // most one branch fires per message, even though the checks are separate ifs.
            if (values[0].StartsWith("AMin01") || values[0].StartsWith("amin01"))
            {
                analogChannel1Min = values[1].Trim();
            }

            if (values[0].StartsWith("AMax01") || values[0].StartsWith("amax01"))
            {
                analogChannel1Max = values[1].Trim();
            }

            if (values[0].StartsWith("AMin02") || values[0].StartsWith("amin02"))
            {
                analogChannel2Min = values[1].Trim();
            }

            if (values[0].StartsWith("AMax02") || values[0].StartsWith("amax02"))
            {
                analogChannel2Max = values[1].Trim();
            }

            if (values[0].StartsWith("AMin03") || values[0].StartsWith("amin03"))
            {
                analogChannel3Min = values[1].Trim();
            }

            if (values[0].StartsWith("AMax03") || values[0].StartsWith("amax03"))
            {
                analogChannel3Max = values[1].Trim();
            }

            if (values[0].StartsWith("AMin04") || values[0].StartsWith("amin04"))
            {
                analogChannel4Min = values[1].Trim();
            }

            if (values[0].StartsWith("AMax04") || values[0].StartsWith("amax04"))
            {
                analogChannel4Max = values[1].Trim();
            }

            if (values[0].StartsWith("AMin05") || values[0].StartsWith("amin05"))
            {
                analogChannel5Min = values[1].Trim();
            }

            if (values[0].StartsWith("AMax05") || values[0].StartsWith("amax05"))
            {
                analogChannel5Max = values[1].Trim();
            }

            if (values[0].StartsWith("AMin06") || values[0].StartsWith("amin06"))
            {
                analogChannel6Min = values[1].Trim();
            }

            if (values[0].StartsWith("AMax06") || values[0].StartsWith("amax06"))
            {
                analogChannel6Max = values[1].Trim();
            }

            if (values[0].StartsWith("AMin07") || values[0].StartsWith("amin07"))
            {
                analogChannel7Min = values[1].Trim();
            }

            if (values[0].StartsWith("AMax07") || values[0].StartsWith("amax07"))
            {
                analogChannel7Max = values[1].Trim();
            }

            if (values[0].StartsWith("AMin08") || values[0].StartsWith("amin08"))
            {
                analogChannel8Min = values[1].Trim();
            }

            if (values[0].StartsWith("AMax08") || values[0].StartsWith("amax08"))
            {
                analogChannel8Max = values[1].Trim();
            }

            if (values[0].StartsWith("RS232-1 Setting"))
            {
                // Only the first comma field counts. For "RS232-1 Setting: 115200, 8, N, 1", that
                // field trims to "115200" and sets index 4. An unlisted rate keeps the previous
                // index.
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

            // Stored as trimmed text with no numeric check.
            if (values[0].StartsWith("Sub-Device ID"))
            {
                subDeviceID = values[1].Trim();
            }
            
            // Runs for every message, including ones that matched no prefix.
            NotifyDeviceValueChanged();
        }

        /// <summary>
        /// Sends two queries per channel, "!gaxN#" before "!ganN#", for N from 1 to 8: sixteen
        /// messages, back to back.
        /// </summary>
        public void SendGetAnalogValuesMessages()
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
        /// Sends the two DMX timing queries in a fixed order.
        /// </summary>
        public void SendGetDMXFrameRateByteDelay()
        {
            SendMessage("!gdf#");
            SendMessage("!gbd#");
        }
    }
}
