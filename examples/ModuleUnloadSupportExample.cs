/*
 * Lists the pedal devices a FootPedalsProcessor finds, then builds a PedalInformation for either a
 * serial port or a USB device path. It prints each press reported through OnPedalStateChanged
 * while the processor runs for the given seconds, then stops it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using PedalsProcessing;

namespace Examples
{
    /// <summary>ModuleUnloadSupport (PedalsProcessing): list the pedal devices, then start a pedal and print its presses.</summary>
    public static class ModuleUnloadSupportExample
    {
        /// <summary>args: [device path | COM port] [seconds]; with none, a recorded device of four presses is played.</summary>
        public static void Run(string[] args)
        {
            using (var pedals = new FootPedalsProcessor())
            {
                var devices = pedals.GetDeviceList();
                foreach (var device in devices)
                    Console.WriteLine("device: {0} {1} {2:X4}:{3:X4} {4}", device.Type, device.Type == PedalType.USBPedal ? device.DevicePath : device.PortName, device.VendorID, device.ProductID, device.ProductString);

                var info = new PedalInformation();
                // An argument not starting with "/" is a port name, as is a "/" path that matches
                // a listed COM port; any other path, or no argument, takes the USB route. For
                // example, "COM3" is a port, and an unlisted "/dev/..." path is a device path.
                if (args.Length > 0 && (!args[0].StartsWith("/") || devices.Any(d => d.Type == PedalType.COMPort && d.PortName == args[0])))
                    info.PortName = args[0];
                else
                {
                    info.Type = PedalType.USBPedal;
                    // With no argument, a temp file is filled with a fixed byte sequence and
                    // opened as the USB device.
                    info.DevicePath = args.Length > 0 ? args[0] : Path.GetTempFileName();
                    if (args.Length == 0)
                        File.WriteAllBytes(info.DevicePath, new byte[] { 4, 0, 1, 0 });
                }
                pedals.OnPedalStateChanged += (id, state) => Console.WriteLine("pedal {0} ({1}): {2}", id, id == 0 ? "left" : id == 1 ? "middle" : "right", state ? "down" : "up");
                Console.WriteLine("start {0}: {1}", info.Type == PedalType.USBPedal ? info.DevicePath : info.PortName, pedals.Start(info));
                // This sleep is the listening window, one second unless a count is given, and Stop
                // follows it before disposal.
                Thread.Sleep(1000 * (args.Length > 1 ? int.Parse(args[1]) : 1));
                pedals.Stop();
            }
        }
    }
}
