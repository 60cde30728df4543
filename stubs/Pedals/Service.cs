// Stand-in for the native pedal service of PedalsProcessing (002), compiled into that assembly.
// It lists COM ports and USB HID devices (Linux hidraw) as pedal devices. A started device is read
// one byte at a time, each byte the state of the three pedals (bit 0 left, bit 1 middle, bit 2
// right); each change is delivered to FootPedalsProcessor's callbacks with the pedal's id (0, 1, 2)
// and its state.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;

namespace PedalsProcessing
{
    internal unsafe struct Service
    {
        private IntPtr m_device;

        public static Service* create(FootPedalsProcessor _owner)
        {
            Service* service = (Service*)Marshal.AllocHGlobal(sizeof(Service));
            service->m_device = GCHandle.ToIntPtr(GCHandle.Alloc(new PedalDevice(_owner)));
            return service;
        }

        public static void destroy(Service* _service)
        {
            GCHandle handle = GCHandle.FromIntPtr(_service->m_device);
            ((PedalDevice)handle.Target).Stop();
            handle.Free();
            Marshal.FreeHGlobal((IntPtr)_service);
        }

        private PedalDevice Device
        {
            get { return (PedalDevice)GCHandle.FromIntPtr(m_device).Target; }
        }

        /// <summary>Starts the default device, as a new PedalInformation describes it.</summary>
        public ErrorCodes start()
        {
            return start(new PedalInformation());
        }

        public ErrorCodes start(PedalInformation _info)
        {
            return Device.Start(_info);
        }

        public ErrorCodes stop()
        {
            return Device.Stop();
        }

        public bool isActive()
        {
            return Device.IsActive;
        }

        public static PedalInformation[] getDeviceList()
        {
            var list = new List<PedalInformation>();
            foreach (string port in SerialPort.GetPortNames())
                list.Add(new PedalInformation { Type = PedalType.COMPort, PortName = port, DevicePath = port });
            const string hidraw = "/sys/class/hidraw";
            if (Directory.Exists(hidraw))
            {
                foreach (string dir in Directory.GetDirectories(hidraw))
                {
                    var info = new PedalInformation { Type = PedalType.USBPedal, DevicePath = "/dev/" + Path.GetFileName(dir) };
                    string bus = null;
                    foreach (string line in File.ReadAllLines(Path.Combine(dir, "device/uevent")))
                    {
                        // HID_ID=bus:vendor:product in hex, bus 0003 being USB
                        if (line.StartsWith("HID_ID="))
                        {
                            string[] ids = line.Substring(7).Split(':');
                            bus = ids[0];
                            info.VendorID = Convert.ToUInt16(ids[1], 16);
                            info.ProductID = Convert.ToUInt16(ids[2], 16);
                        }
                        else if (line.StartsWith("HID_NAME="))
                            info.ProductString = line.Substring(9);
                    }
                    if (bus == "0003")
                        list.Add(info);
                }
            }
            return list.ToArray();
        }
    }

    internal class PedalDevice
    {
        private readonly FootPedalsProcessor m_owner;
        private IDisposable m_source;

        public PedalDevice(FootPedalsProcessor _owner)
        {
            m_owner = _owner;
        }

        public bool IsActive
        {
            get { return m_source != null; }
        }

        public ErrorCodes Start(PedalInformation _info)
        {
            Stop();
            Stream stream;
            try
            {
                if (_info.Type == PedalType.USBPedal)
                {
                    if (!File.Exists(_info.DevicePath))
                        return ErrorCodes.DeviceNotFound;
                    stream = new FileStream(_info.DevicePath, FileMode.Open, FileAccess.Read);
                    m_source = stream;
                }
                else
                {
                    if (Array.IndexOf(SerialPort.GetPortNames(), _info.PortName) < 0)
                        return ErrorCodes.DeviceNotFound;
                    var port = new SerialPort(_info.PortName);
                    port.Open();
                    stream = port.BaseStream;
                    m_source = port;
                }
            }
            catch (Exception)
            {
                return ErrorCodes.DeviceOpenError;
            }
            IDisposable source = m_source;
            new Thread(() => Read(stream, source)) { IsBackground = true }.Start();
            return ErrorCodes.Success;
        }

        public ErrorCodes Stop()
        {
            IDisposable source = m_source;
            m_source = null;
            if (source != null)
                source.Dispose();
            return ErrorCodes.Success;
        }

        private void Read(Stream _stream, IDisposable _source)
        {
            int previous = 0, state;
            try
            {
                while ((state = _stream.ReadByte()) >= 0 && m_source == _source)
                {
                    for (int id = 0; id < 3; id++)
                    {
                        int bit = 1 << id;
                        if (((state ^ previous) & bit) != 0)
                            Deliver(id, (state & bit) != 0);
                    }
                    previous = state;
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Deliver(int _pedalID, bool _state)
        {
            if (_pedalID == 0)
                m_owner.SetOnLeftPedalStateChanged(_state);
            else if (_pedalID == 1)
                m_owner.SetOnMiddlePedalStateChanged(_state);
            else
                m_owner.SetOnRightPedalStateChanged(_state);
            m_owner.SetOnPedalStateChanged(_pedalID, _state);
        }
    }
}
