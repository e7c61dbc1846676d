using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using IxmeRio;
using Xunit;

namespace Configurator2013.Tests
{
    /// <summary>
    /// MainWindow's "Manual IP" scan, through GalnolorConfigurator as MainWindow calls it. The test
    /// stands where a device would, on 127.0.0.1:22202, and reads what the scan sends.
    /// </summary>
    public class ScanTests
    {
        private static string ReceiveQuery(string typedAddress)
        {
            using (UdpClient device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 22202)))
            {
                device.Client.ReceiveTimeout = 1500;
                new GalnolorConfigurator().ScanForDevices("Manual", typedAddress);
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    return Encoding.ASCII.GetString(device.Receive(ref from));
                }
                catch (SocketException)
                {
                    return null;
                }
            }
        }

        [Fact]
        public void ManualScanQueriesTypedAddressAndSkipsMistypedOne()
        {
            Assert.Equal("!?#", ReceiveQuery("127.0.0.1"));
            // Parses to 127.0.0.1 but is not a well-formed address, so no query is sent.
            Assert.Null(ReceiveQuery("127.0.0.01"));
            Assert.Null(ReceiveQuery("127.0.1"));
        }
    }
}
