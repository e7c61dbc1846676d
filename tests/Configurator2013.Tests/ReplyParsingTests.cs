/*
 * Feeds the "Key: value" replies a device would send into ProcessIncomingValueSetting, one at a
 * time, and checks which properties they fill. Each device is made with no constructor run, so
 * every field starts at its default before the replies arrive. Replies are applied in the order
 * given, so a later reply for the same key can replace an earlier result. Timecode and IPv4 checks
 * reach the same kind of bare instance.
 */
using System.Runtime.CompilerServices;
using IxmeRio;
using Xunit;

namespace Configurator2013.Tests
{
    /// <summary>
    /// The "Key: value" replies a device sends, fed to ProcessIncomingValueSetting as the device's
    /// listener does, and the properties the windows then read. Every device constructor names a
    /// WPF type, so instances are made without running one.
    /// </summary>
    public class ReplyParsingTests
    {
        private static T Device<T>(params string[] replies) where T : GalnolorDevice
        {
            // GetUninitializedObject runs no constructor and no field initializer, so any state a
            // constructor would set up is absent.
            T device = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            foreach (string reply in replies)
                device.ProcessIncomingValueSetting(reply);
            return device;
        }

        [Fact]
        public void BaseKeysFillNetworkAndDmxSettings()
        {
            GalnolorProIORelay8 device = Device<GalnolorProIORelay8>(
                "IP-Address: 10.0.0.7", "ProIO IP-Address: 10.0.0.99", "Sub-Net Mask: 255.255.255.0",
                "Port 1: 5000", "Port 2: 5001", "Port 3: 5002", "DMX-In: ON", "DMX-Merge-Mode: DMX-Merge-HTP",
                "DMX-Merge-Start: 1", "DMX-Merge-End: 512", "DMX-Map-Analog: OFF", "DMX-Frames: 40");

            Assert.Equal("10.0.0.7", device.DeviceIPAddress);
            Assert.Equal("255.255.255.0", device.DeviceSubnetMask);
            Assert.Equal(new[] { "5000", "5001", "5002" }, new[] { device.DevicePort1, device.DevicePort2, device.DevicePort3 });
            Assert.True(device.DeviceDMXMappingEnabled);
            Assert.Equal("DMX-Merge-HTP", device.DeviceDMXMergeMode);
            Assert.Equal("512", device.DeviceDMXEndChannel);
            // The "OFF" text of DMX-Map-Analog is expected verbatim in
            // DeviceDMXAnalogStartChannel.
            Assert.Equal("OFF", device.DeviceDMXAnalogStartChannel);
            Assert.Equal("40", device.DeviceDMXFrameRate);

            // A second DMX-In reply on the same instance must flip the flag back, so the flag
            // follows the latest reply.
            device.ProcessIncomingValueSetting("DMX-In: OFF");
            Assert.False(device.DeviceDMXMappingEnabled);
        }

        [Fact]
        public void ProCommanderAudioServoAndSerialReplies()
        {
            // Expected values show a trailing '*' and a "Ch1:" prefix being dropped: "Treble
            // Setting: Ch1: 9*" must give "9".
            GalnolorProCommander device = Device<GalnolorProCommander>(
                "Master Volume: 20*", "Bass Setting: 7", "Treble Setting: Ch1: 9*",
                "AMin05: 100", "AMax05: 900", "RS232-2 Setting: 57600,8,N,1");

            Assert.Equal("20", device.DeviceMasterVolume);
            Assert.Equal("7", device.DeviceMasterBass);
            Assert.Equal("9", device.DeviceMasterTreble);
            Assert.Equal("100", device.ServoChannel1Min);
            Assert.Equal("900", device.ServoChannel1Max);
            // The baud rate is stored as a list index, not as text: 57600 is expected at index 3.
            Assert.Equal(3, device.SerialPort2BaudRateIndex);
        }

        [Fact]
        public void ProCommanderLXChannelVolumeLandsOnItsChannel()
        {
            // The "Ch3:" form must go to the third channel only, leaving the earlier master value
            // of 25 untouched.
            GalnolorProCommanderLX device = Device<GalnolorProCommanderLX>("Master Volume: 25", "Master Volume: Ch3: 12");

            // Convert.ToInt32 lets the check pass whatever numeric or string type DeviceVolume3
            // has.
            Assert.Equal(12, System.Convert.ToInt32(device.DeviceVolume3));
            Assert.Equal("25", device.DeviceMasterVolume);
        }

        [Fact]
        public void ProIOSubDeviceAndSerialBaudIndex()
        {
            GalnolorProIODigital32 device = Device<GalnolorProIODigital32>(
                "Sub-Device ID: 4", "RS232-1 Setting: 115200,8,N,1", "RS232-3 Setting: 19200,8,N,1");

            Assert.Equal("4", device.SubDeviceID);
            // 115200 is expected at index 4 and 19200 at index 1.
            Assert.Equal(4, device.SerialPort1BaudRateIndex);
            Assert.Equal(1, device.SerialPort3BaudRateIndex);
        }

        [Theory]
        [InlineData(typeof(GalnolorProCommander))]
        [InlineData(typeof(GalnolorProCommanderLTC))]
        [InlineData(typeof(GalnolorProCommanderLX))]
        [InlineData(typeof(GalnolorProCommanderMacs))]
        [InlineData(typeof(GalnolorProCommanderPHX))]
        public void TimecodeReplyIsPassedOnWithItsHours(System.Type deviceType)
        {
            // The timecode listener hands each datagram to ProcessTimecodeMessage through the WPF
            // dispatcher, so the method is called here directly.
            object device = RuntimeHelpers.GetUninitializedObject(deviceType);
            string shown = null;
            // The lambda writes into the captured local, so the assertion can read what the event
            // carried.
            System.Action<string> show = message => shown = message;
            System.Reflection.EventInfo timecodeEvent = deviceType.GetEvent("NewTimecodeMessageReceived");
            // CreateDelegate rebinds the lambda to the event's own delegate type; this requires
            // that type to take one string and return void.
            timecodeEvent.AddEventHandler(device, System.Delegate.CreateDelegate(timecodeEvent.EventHandlerType, show.Target, show.Method));

            // ProcessTimecodeMessage is not public, so it is found with NonPublic | Instance.
            deviceType.GetMethod("ProcessTimecodeMessage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(device, new object[] { "TC=01:02:03:04" });

            // The "TC=" prefix must be removed and the hours field kept.
            Assert.Equal("01:02:03:04", shown);
        }

        [Fact]
        public void IsIPv4AcceptsOnlyFourPlainOctets()
        {
            // IsIPv4 needs no reply state, so none is fed.
            GalnolorDevice device = Device<GalnolorProIORelay8>();

            Assert.True(device.IsIPv4("192.168.1.10"));
            Assert.True(device.IsIPv4("0.0.0.0"));
            Assert.True(device.IsIPv4("255.255.255.255"));
            Assert.False(device.IsIPv4("192.168.1"));
            Assert.False(device.IsIPv4("1.2.3.4.5"));
            Assert.False(device.IsIPv4("192.168.1.256"));
            // A leading zero in an octet is rejected even though it parses as a number.
            Assert.False(device.IsIPv4("192.168.01.1"));
            Assert.False(device.IsIPv4("192.168.-1.1"));
            Assert.False(device.IsIPv4("a.b.c.d"));
        }
    }
}
