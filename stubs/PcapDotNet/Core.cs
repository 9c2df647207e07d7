// Replacement for PcapDotNet.Core (PcapDotNet is not served here): the members FwLoaderCore calls,
// handed on to SharpPcap, which sends and captures through libpcap.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using PcapDotNet.Packets;
using SharpPcap;
using SharpPcap.LibPcap;

namespace PcapDotNet.Core
{
    [Flags]
    public enum PacketDeviceOpenAttributes
    {
        None = 0,
        Promiscuous = 1,
        NoCaptureRemote = 4,
        NoCaptureLocal = 8,
        MaximumResponsiveness = 16
    }

    public enum PacketCommunicatorReceiveResult
    {
        Ok,
        Timeout
    }

    public class LivePacketDevice
    {
        private readonly LibPcapLiveDevice _device;

        private LivePacketDevice(LibPcapLiveDevice device)
        {
            _device = device;
        }

        /// <summary>
        /// The machine's network adapters: pseudo-devices without a MAC address (any, nflog, dbus…)
        /// are left out.
        /// </summary>
        public static ReadOnlyCollection<LivePacketDevice> AllLocalMachine =>
            LibPcapLiveDeviceList.New().Where(d => d.MacAddress != null)
                .Select(d => new LivePacketDevice(d)).ToList().AsReadOnly();

        public string Name => _device.Name;

        public string Description => _device.Description;

        public PacketCommunicator Open(int snapshotLength, PacketDeviceOpenAttributes attributes, int readTimeout)
        {
            // SharpPcap on Linux refuses NoCaptureLocal and NoCaptureRemote (remote capture flags), so
            // neither is passed on: the sender's own frames are captured too.
            var mode = DeviceModes.None;
            if (attributes.HasFlag(PacketDeviceOpenAttributes.Promiscuous)) mode |= DeviceModes.Promiscuous;
            if (attributes.HasFlag(PacketDeviceOpenAttributes.MaximumResponsiveness)) mode |= DeviceModes.MaxResponsiveness;
            _device.Open(new DeviceConfiguration { Snaplen = snapshotLength, Mode = mode, ReadTimeout = readTimeout });
            return new PacketCommunicator(_device);
        }
    }

    public class PacketCommunicator : IDisposable
    {
        private readonly LibPcapLiveDevice _device;

        internal PacketCommunicator(LibPcapLiveDevice device)
        {
            _device = device;
        }

        public void SendPacket(Packet packet)
        {
            _device.SendPacket(packet.Buffer);
        }

        public PacketCommunicatorReceiveResult ReceivePacket(out Packet packet)
        {
            if (_device.GetNextPacket(out var capture) == GetPacketStatus.PacketRead)
            {
                packet = new Packet(capture.Data.ToArray());
                return PacketCommunicatorReceiveResult.Ok;
            }
            packet = null;
            return PacketCommunicatorReceiveResult.Timeout;
        }

        public void Dispose()
        {
            _device.Close();
        }
    }
}

namespace PcapDotNet.Core.Extensions
{
    public static class LivePacketDeviceExtensions
    {
        /// <summary>
        /// The operating system's interface of the device's name, or null.
        /// </summary>
        public static NetworkInterface GetNetworkInterface(this LivePacketDevice device)
        {
            return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.Name == device.Name);
        }
    }
}
