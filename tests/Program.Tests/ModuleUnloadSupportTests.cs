using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using PedalsProcessing;
using Xunit;

public class ModuleUnloadSupportTests
{
    [Fact]
    public void PedalPressesReachTheEventsWithTheirIdAndState()
    {
        // a USB pedal device that reports: left down, middle down, left up, middle up
        var device = Path.GetTempFileName();
        // Each byte is a bitmask of pressed pedals, bit 0 for pedal 0 and bit 1 for pedal 1: 1, 3,
        // 2, 0 gives 0 down, 1 down, 0 up, 1 up.
        File.WriteAllBytes(device, new byte[] { 1, 3, 2, 0 });
        var changes = new List<string>();
        var left = new List<bool>();
        var done = new ManualResetEventSlim();
        using (var pedals = new FootPedalsProcessor())
        {
            pedals.OnLeftPedalStateChanged += state => left.Add(state);
            pedals.OnPedalStateChanged += (id, state) =>
            {
                changes.Add(id + ":" + state);
                if (changes.Count == 4)
                    done.Set();
            };
            Assert.Equal(ErrorCodes.Success, pedals.Start(new PedalInformation { Type = PedalType.USBPedal, DevicePath = device }));
            Assert.True(pedals.IsActive());
            Assert.True(done.Wait(5000));
            Assert.Equal(new[] { "0:True", "1:True", "0:False", "1:False" }, changes);
            // The left-pedal event fires only for pedal 0.
            Assert.Equal(new[] { true, false }, left);
            pedals.Stop();
            Assert.False(pedals.IsActive());

            // A missing device returns an error code instead of throwing, and the processor stays
            // inactive.
            Assert.Equal(ErrorCodes.DeviceNotFound, pedals.Start(new PedalInformation { Type = PedalType.USBPedal, DevicePath = device + ".none" }));
            Assert.Equal(ErrorCodes.DeviceNotFound, pedals.Start(new PedalInformation { PortName = "COM-none" }));
            Assert.False(pedals.IsActive());

            var list = pedals.GetDeviceList();
            // COM entries carry the port name in both PortName and DevicePath.
            Assert.Equal(SerialPort.GetPortNames(), list.Where(p => p.Type == PedalType.COM).Select(p => p.PortName));
            Assert.Equal(SerialPort.GetPortNames(), list.Where(p => p.Type == PedalType.COM).Select(p => p.DevicePath));
            Assert.All(list.Where(p => p.Type == PedalType.USBPedal), p => Assert.StartsWith("/dev/hidraw", p.DevicePath));
            pedals.Dispose();
            // After Dispose, Start throws instead of returning an error code.
            Assert.Throws<ApplicationException>(() => pedals.Start(new PedalInformation()));
        }
        File.Delete(device);
    }
}
