/*
 * Represents a ProIODMX512 unit, reached either by IP address or through a serial port, and keeps
 * local copies of its three serial baud rates and its sub-device ID. Each constructor starts a
 * separate thread that waits 1.5 seconds and then sends a status query and two DMX timing queries
 * through SendMessage. Because of that thread, the constructor returns at once and the properties
 * keep their defaults until replies are parsed. ProcessIncomingValueSetting hands each reply to
 * the base class first, then stores any value it recognises.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace IxmeRio
{
    public class GalnolorProIODMX512 : GalnolorDevice
    {
        private const int remotePort = 22202;

        /// <summary>
        /// Holds the trimmed text after the colon of a "Sub-Device ID" reply, with no numeric
        /// check, and stays "1" until such a reply arrives.
        /// </summary>
        private string subDeviceID = "1";
        public string SubDeviceID
        {
            get { return subDeviceID; }
            set { subDeviceID = value; }
        }

        /// <summary>
        /// Index into the rates 9600, 19200, 38400, 57600 and 115200, so 0 means 9600. Ports 2 and
        /// 3 use the same mapping.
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

        public GalnolorProIODMX512(String anIPAddress)
            : base(anIPAddress, "ProIODMX512")
        {
            // A new Thread is a foreground thread by default, so it keeps the process alive until
            // its 1.5 second wait and sends finish.
            Thread getInitialValues = new Thread(GetInitialValues);
            getInitialValues.Start();
        }

        public GalnolorProIODMX512(SafeSerialPort aSerialPort, bool isSerialDevice)
            : base(aSerialPort, "ProIODMX512")
        {
            Thread getInitialValues = new Thread(GetInitialValues);
            getInitialValues.Start();
        }

        /// <summary>
        /// Runs on the constructor's thread. The sleep comes before any message, and the order is
        /// "!gps#", then "!gdf#", then "!gbd#".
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

            // Only the first two pieces are read: piece 0 selects the setting by prefix and piece
            // 1 holds its value. Any message that matches a prefix must therefore contain a colon.
            String[] values = aMessage.Split(':');

            if (values[0].StartsWith("RS232-1 Setting"))
            {
                // Only the first comma field is used. For "RS232-1 Setting: 38400, 8, N, 1", that
                // field trims to "38400", so the index becomes 2. A rate not in the list leaves
                // the old index in place.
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
            
            // Called for every message, whether or not any field above was set.
            NotifyDeviceValueChanged();
        }

        public void SendGetDMXFrameRateByteDelay()
        {
            SendMessage("!gdf#");
            SendMessage("!gbd#");
        }
    }
}
