using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DeviceStandIn
{
    /// <summary>
    /// Stand-in for one device, for trying the configurator on this PC with the Manual IP
    /// 127.0.0.1. It is not part of the program and is not tested. It answers UDP datagrams on
    /// 127.0.0.1:22202 from a table of "Key: value" settings and acknowledges firmware records on
    /// TCP 127.0.0.1:5556. Every reply goes back to the address and port the datagram came from:
    /// the configurator sends each kind of request from the socket that listens for its reply.
    /// </summary>
    public static class Program
    {
        private const int DevicePort = 22202;
        private const int FirmwarePort = 5556;
        private static readonly IPAddress ListenAddress = IPAddress.Loopback;

        /// <summary>
        /// The banners GalnolorConfigurator.ReceiveData looks for in the reply to "!?#".
        /// </summary>
        private static readonly string[] KnownBanners =
        {
            "WEMC1", "Pro Commander 2", "== MACS ==", "Pro Commander ES", "Pro Commander LX",
            "Pro-I/O Analog", "Pro-I/O Servo 8", "Pro Commander LTC", "Pro Commander PHX",
            "Pro-I/O DO32", "Pro-I/O Relay 8", "Pro-I/O DMX512", "Pro-I/O PWM 8",
            "Pro-I/O Remote 16", "Pro-I/O Serial 4"
        };

        /// <summary>
        /// DMX-Merge-Mode values in the order of the windows' merge mode combo box. "!sdm" sends
        /// the index; the reply carries the name (DetermineDMXMergeMode).
        /// </summary>
        private static readonly string[] MergeModes =
        {
            "DMX-Merge-None", "DMX-Merge-LTP", "DMX-Merge-HTP", "DMX-Merge-Change",
            "DMX-Merge-Add", "DMX-Merge-Combine", "DMX-Merge-ShowPty"
        };

        /// <summary>
        /// Set commands without a channel number: command prefix, then the key of its reply.
        /// </summary>
        private static readonly string[][] SetCommands =
        {
            new[] { "sip", "IP-Address" }, new[] { "ssm", "Sub-Net Mask" },
            new[] { "spo1", "Port 1" }, new[] { "spo2", "Port 2" }, new[] { "spo3", "Port 3" },
            new[] { "ssi", "Sub-Device ID" }, new[] { "smv", "Master Volume" },
            new[] { "smb", "Bass Setting" }, new[] { "smt", "Treble Setting" },
            new[] { "sds", "DMX-Merge-Start" }, new[] { "sde", "DMX-Merge-End" },
            new[] { "sdm", "DMX-Merge-Mode" }, new[] { "ssd", "DMX-EaseIn TrigCh" },
            new[] { "sda", "DMX-Map-Analog" }, new[] { "sdd", "DMX-Map-Digital" },
            new[] { "sdt", "DMXIn TimeOut" }, new[] { "sdf", "DMX-Frames" },
            new[] { "sbd", "DMX-Byte Delay" }, new[] { "sdr", "DMX-In" },
            new[] { "sei", "Ease-In Time" }
        };

        private static readonly string[] ShowNames = { "Opening", "Main Show", "Finale" };

        private static readonly OrderedDictionary<string, string> settings = new OrderedDictionary<string, string>();
        private static readonly Stopwatch uptime = Stopwatch.StartNew();
        private static readonly List<string> sendFileLines = new List<string>();
        private static Socket udpSocket;
        private static string banner;
        private static int playingShow = 0;
        private static EndPoint sendFileSource = null;

        public static int Main(string[] args)
        {
            if (args.Length != 1 || args[0].Trim() == "")
            {
                Console.WriteLine("Usage: dotnet run --project stubs/DeviceStandIn -- \"<banner>\"");
                Console.WriteLine("Banners: " + string.Join(", ", KnownBanners));
                return 1;
            }

            banner = args[0];
            Console.WriteLine("Stand-in for a device (\"" + banner + "\"), for trying the configurator on this PC.");
            Console.WriteLine("In the configurator choose Manual IP, type 127.0.0.1 and scan.");
            if (!Array.Exists(KnownBanners, known => banner.Contains(known)))
            {
                Console.WriteLine("Warning: the configurator knows no device by this banner.");
            }

            FillSettings();

            udpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            try
            {
                udpSocket.Bind(new IPEndPoint(ListenAddress, DevicePort));
            }
            catch (SocketException e)
            {
                Console.WriteLine("Cannot bind UDP " + ListenAddress + ":" + DevicePort + ": " + e.Message);
                return 1;
            }

            Thread firmwareThread = new Thread(RunFirmwareListener);
            firmwareThread.IsBackground = true;
            firmwareThread.Start();

            Console.WriteLine("Listening on UDP " + ListenAddress + ":" + DevicePort + " and TCP " + ListenAddress + ":" + FirmwarePort + ". Ctrl+C stops.");

            byte[] buffer = new byte[65536];
            while (true)
            {
                EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                int read;
                try
                {
                    read = udpSocket.ReceiveFrom(buffer, ref sender);
                }
                catch (SocketException e) when (e.SocketErrorCode == SocketError.ConnectionReset)
                {
                    // On Windows a reply to a socket that is already closed comes back as this
                    // error on the next receive.
                    continue;
                }

                byte[] data = new byte[read];
                Array.Copy(buffer, data, read);
                Console.WriteLine("<- " + sender + "  " + Printable(data));

                try
                {
                    HandleDatagram(data, sender);
                }
                catch (Exception e)
                {
                    Console.WriteLine("   error: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Fills the settings table with the keys the device classes parse. Values are plain
        /// numbers or words, without units, as the windows convert them with Convert.ToInt32.
        /// </summary>
        private static void FillSettings()
        {
            // The configurator re-targets itself to the IP-Address it reads, so this must be the
            // address the stand-in listens on.
            settings["IP-Address"] = ListenAddress.ToString();
            settings["Sub-Net Mask"] = "255.255.255.0";
            settings["Hardware Version"] = "1.0";
            settings["Software Version"] = "1.0";
            settings["Port 1"] = "5001";
            settings["Port 2"] = "5002";
            settings["Port 3"] = "5003";
            settings["Sub-Device ID"] = "1";
            for (int port = 1; port <= 3; port++)
            {
                settings["RS232-" + port + " Setting"] = "9600,8,N,1";
            }

            settings["DMX-Merge-Mode"] = MergeModes[0];
            settings["DMX-Merge-Start"] = "1";
            settings["DMX-Merge-End"] = "512";
            settings["DMX-In"] = "OFF";
            settings["DMX-EaseIn TrigCh"] = "OFF";
            settings["DMX-Map-Digital"] = "OFF";
            settings["DMX-Map-Analog"] = "OFF";
            settings["DMXIn TimeOut"] = "0";
            settings["DMX-Frames"] = "40";
            settings["DMX-Byte Delay"] = "0";
            settings["Ease-In Time"] = "0";
            settings["Master Volume"] = "20";
            settings["Bass Setting"] = "7";
            settings["Treble Setting"] = "7";

            // Only the LX (8) and PHX (2) classes read per-channel audio. The others take the text
            // after "Master Volume:" of a "Ch2" line as the master value, so they get none.
            int audioChannels = banner.Contains("Pro Commander LX") ? 8 : banner.Contains("Pro Commander PHX") ? 2 : 0;
            for (int channel = 1; channel <= audioChannels; channel++)
            {
                settings[ChannelKey("vv", channel)] = "20";
                settings[ChannelKey("vb", channel)] = "7";
                settings[ChannelKey("vt", channel)] = "7";
            }

            for (int channel = 1; channel <= 8; channel++)
            {
                settings[ChannelKey("an", channel)] = "0";
                settings[ChannelKey("ax", channel)] = "4095";
            }
        }

        /// <summary>
        /// Firmware records over UDP (0x01 writing, 0x03 verifying) are acknowledged with their
        /// prefix byte and 0; 0x02 0x00 ends the update. Between "!las#" and "!lae#" every
        /// datagram from the sending socket is a line of the file. Anything else is a command
        /// "!...#" or only printed.
        /// </summary>
        private static void HandleDatagram(byte[] data, EndPoint sender)
        {
            if (data.Length > 0 && (data[0] == 0x01 || data[0] == 0x03))
            {
                Send(new byte[] { data[0], 0x00 }, sender, null);
                return;
            }

            if (data.Length > 0 && data[0] == 0x02)
            {
                Console.WriteLine("   firmware update ended");
                return;
            }

            string text = Encoding.ASCII.GetString(data).Trim();
            if (sendFileSource != null && sender.Equals(sendFileSource) && text != "!lae#")
            {
                sendFileLines.Add(Encoding.ASCII.GetString(data));
                return;
            }

            if (text.Length >= 2 && text.StartsWith("!") && text.EndsWith("#"))
            {
                HandleCommand(text.Substring(1, text.Length - 2), sender);
            }
        }

        /// <summary>
        /// Answers one command, given without its '!' and '#'.
        /// </summary>
        private static void HandleCommand(string command, EndPoint sender)
        {
            int number = 0;
            bool hasNumber = command.Length > 3 && int.TryParse(command.Substring(3), NumberStyles.None, CultureInfo.InvariantCulture, out number);

            if (command == "?")
            {
                SendLine(banner, sender);
            }
            else if (command == "gms" || command == "gps")
            {
                foreach (string key in settings.Keys)
                {
                    SendSetting(key, sender);
                }
            }
            else if (command == "gdf")
            {
                SendSetting("DMX-Frames", sender);
            }
            else if (command == "gbd")
            {
                SendSetting("DMX-Byte Delay", sender);
            }
            else if (command.StartsWith("g") && hasNumber && ChannelKey(command.Substring(1, 2), number) != null)
            {
                // !gan<n>#, !gax<n>#, !gvv<n>#, !gvb<n>#, !gvt<n>#
                SendSetting(ChannelKey(command.Substring(1, 2), number), sender);
            }
            else if (command == "gsl")
            {
                for (int show = 1; show <= ShowNames.Length; show++)
                {
                    SendLine(show + "=" + ShowName(show), sender);
                }
            }
            else if (command.StartsWith("rst") && hasNumber)
            {
                playingShow = number;
                Console.WriteLine("   show " + number + " started");
            }
            else if (command == "rse0")
            {
                playingShow = 0;
                Console.WriteLine("   show stopped");
            }
            else if (command == "gss")
            {
                SendLine(playingShow == 0 ? "NOSHOW" : playingShow + "=" + ShowName(playingShow), sender);
            }
            else if (command == "gin")
            {
                SendLine("in: " + new string('0', 16), sender);
            }
            else if (command == "gtc")
            {
                // The readers drop "TC=" and show the rest as it is, so no line end follows.
                SendText("TC=" + Timecode(), sender);
            }
            else if (command == "gva")
            {
                Send(VariablePacket(), sender, "100 variables");
            }
            else if (command == "gfcvariable.csv")
            {
                for (int variable = 1; variable <= 100; variable++)
                {
                    SendLine(variable + ",Variable title " + variable, sender);
                }
            }
            else if (command == "FNETDFU")
            {
                SendText("READY", sender);
            }
            else if (command == "las")
            {
                sendFileSource = sender;
                sendFileLines.Clear();
                Console.WriteLine("   send file started");
            }
            else if (command == "lae")
            {
                Console.WriteLine("   send file ended, " + sendFileLines.Count + " lines:");
                foreach (string line in sendFileLines)
                {
                    Console.WriteLine("   | " + line);
                }
                sendFileSource = null;
                sendFileLines.Clear();
            }
            else if (!StoreSetting(command))
            {
                Console.WriteLine("   (only printed)");
            }
        }

        /// <summary>
        /// Stores the value of a set command under the key its reply uses, so the next query
        /// returns it. Returns false for anything that is not one of these set commands.
        /// </summary>
        private static bool StoreSetting(string command)
        {
            string key = null;
            string value = null;
            int equals = command.IndexOf('=');
            int channel;

            if (command.StartsWith("s") && equals > 3 && int.TryParse(command.Substring(3, equals - 3), NumberStyles.None, CultureInfo.InvariantCulture, out channel))
            {
                // !scc<n>=<baud>,8N1#, !san<n>=, !sax<n>=, !svv<n>=, !svb<n>=, !svt<n>=
                value = command.Substring(equals + 1).Trim();
                if (command.StartsWith("scc"))
                {
                    key = "RS232-" + channel + " Setting";
                    value = SerialSetting(value);
                }
                else
                {
                    key = ChannelKey(command.Substring(1, 2), channel);
                }
            }
            else
            {
                foreach (string[] setCommand in SetCommands)
                {
                    if (command.StartsWith(setCommand[0]))
                    {
                        key = setCommand[1];
                        value = command.Substring(setCommand[0].Length).Trim();
                        break;
                    }
                }

                int index;
                if (key == "DMX-Merge-Mode" && int.TryParse(value, out index) && index >= 0 && index < MergeModes.Length)
                {
                    value = MergeModes[index];
                }
                if (key == "DMX-In")
                {
                    value = value == "1" ? "ON" : "OFF";
                }
            }

            if (key == null)
            {
                return false;
            }

            settings[key] = value;
            Console.WriteLine("   stored " + key + ": " + value);
            return true;
        }

        /// <summary>
        /// The key of a per-channel value: "an"/"ax" give "AMin01".."AMax08", "vv"/"vb"/"vt" give
        /// "Master Volume: Ch1", "Bass Setting: Ch1", "Treble Setting: Ch1". Null for other codes.
        /// </summary>
        private static string ChannelKey(string code, int channel)
        {
            switch (code)
            {
                case "an":
                    return "AMin" + channel.ToString("00");
                case "ax":
                    return "AMax" + channel.ToString("00");
                case "vv":
                    return "Master Volume: Ch" + channel;
                case "vb":
                    return "Bass Setting: Ch" + channel;
                case "vt":
                    return "Treble Setting: Ch" + channel;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The windows send "9600,8N1"; the table keeps the reply form "9600,8,N,1".
        /// </summary>
        private static string SerialSetting(string value)
        {
            string[] parts = value.Split(',');
            if (parts.Length == 2 && parts[1].Length == 3)
            {
                return parts[0] + "," + parts[1][0] + "," + parts[1][1] + "," + parts[1][2];
            }
            return value;
        }

        private static string ShowName(int show)
        {
            return show >= 1 && show <= ShowNames.Length ? ShowNames[show - 1] : "Show " + show;
        }

        /// <summary>
        /// Time since the stand-in started as hh:mm:ss:ff at 30 frames a second.
        /// </summary>
        private static string Timecode()
        {
            TimeSpan time = uptime.Elapsed;
            return string.Format("{0:00}:{1:00}:{2:00}:{3:00}", (int)time.TotalHours, time.Minutes, time.Seconds, time.Milliseconds * 30 / 1000);
        }

        /// <summary>
        /// 4 header bytes, 100 big-endian 16-bit values and 2 trailing bytes, the layout
        /// GalnolorDevice.ReceiveVariableInfoData reads. Variable n is seconds * n modulo 1000.
        /// </summary>
        private static byte[] VariablePacket()
        {
            byte[] packet = new byte[4 + 200 + 2];
            int seconds = (int)uptime.Elapsed.TotalSeconds;
            for (int i = 0; i < 100; i++)
            {
                int value = seconds * (i + 1) % 1000;
                packet[4 + 2 * i] = (byte)(value >> 8);
                packet[5 + 2 * i] = (byte)(value & 0xFF);
            }
            return packet;
        }

        /// <summary>
        /// Sends one "Key: value" line. The LX and PHX classes keep the text after "Ch<n>:"
        /// untrimmed, so per-channel audio lines get no line end; all others end in "\r\n".
        /// </summary>
        private static void SendSetting(string key, EndPoint to)
        {
            string value;
            if (!settings.TryGetValue(key, out value))
            {
                Console.WriteLine("   no setting " + key);
                return;
            }

            if (key.Contains(": Ch"))
            {
                SendText(key + ": " + value, to);
            }
            else
            {
                SendLine(key + ": " + value, to);
            }
        }

        private static void SendLine(string text, EndPoint to)
        {
            SendText(text + "\r\n", to);
        }

        private static void SendText(string text, EndPoint to)
        {
            Send(Encoding.ASCII.GetBytes(text), to, null);
        }

        /// <summary>
        /// Sends one datagram and prints it, or the description when one is given.
        /// </summary>
        private static void Send(byte[] data, EndPoint to, string description)
        {
            udpSocket.SendTo(data, to);
            Console.WriteLine("   -> " + (description ?? Printable(data)));
        }

        /// <summary>
        /// Accepts one TCP connection at a time and acknowledges each firmware record with its
        /// prefix byte and 0: 0x01 0x00 while writing, 0x03 0x00 while verifying.
        /// </summary>
        private static void RunFirmwareListener()
        {
            TcpListener listener = new TcpListener(ListenAddress, FirmwarePort);
            try
            {
                listener.Start();
            }
            catch (SocketException e)
            {
                Console.WriteLine("Cannot listen on TCP " + ListenAddress + ":" + FirmwarePort + ": " + e.Message);
                return;
            }

            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    Console.WriteLine("TCP " + client.Client.RemoteEndPoint + " connected (firmware update)");
                    NetworkStream stream = client.GetStream();
                    int records = 0;
                    try
                    {
                        byte[] record;
                        while ((record = ReadHexRecord(stream)) != null)
                        {
                            records++;
                            stream.Write(new byte[] { record[0], 0x00 }, 0, 2);
                            Console.WriteLine("<- TCP " + Printable(record));
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("TCP error: " + e.Message);
                    }
                    Console.WriteLine("TCP closed after " + records + " records");
                }
            }
        }

        /// <summary>
        /// Reads one record: the prefix byte, then an Intel HEX record ":LLAAAATT", 2 * LL data
        /// digits and 2 checksum digits. The configurator sends no line end, so the length field
        /// frames the record. Returns null at the end of the stream.
        /// </summary>
        private static byte[] ReadHexRecord(Stream stream)
        {
            int prefix = stream.ReadByte();
            if (prefix < 0)
            {
                return null;
            }

            byte[] head = new byte[3];
            stream.ReadExactly(head, 0, 3);
            if (head[0] != (byte)':')
            {
                throw new InvalidDataException("record does not start with ':'");
            }

            int dataLength = Convert.ToInt32(Encoding.ASCII.GetString(head, 1, 2), 16);
            byte[] record = new byte[1 + 3 + 6 + 2 * dataLength + 2];
            record[0] = (byte)prefix;
            Array.Copy(head, 0, record, 1, 3);
            stream.ReadExactly(record, 4, record.Length - 4);
            return record;
        }

        /// <summary>
        /// Bytes as text, with anything outside printable ASCII shown as \xNN.
        /// </summary>
        private static string Printable(byte[] data)
        {
            StringBuilder text = new StringBuilder();
            foreach (byte b in data)
            {
                if (b >= 0x20 && b < 0x7F)
                {
                    text.Append((char)b);
                }
                else
                {
                    text.Append("\\x" + b.ToString("X2"));
                }
            }
            return text.ToString();
        }
    }
}
