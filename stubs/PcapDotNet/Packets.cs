// Replacement for PcapDotNet.Packets (PcapDotNet is not served here): the Ethernet frames that
// FwLoaderCore builds and reads, as plain byte buffers.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using PcapDotNet.Packets.Ethernet;

namespace PcapDotNet.Packets
{
    public class Datagram
    {
        public Datagram(byte[] buffer)
        {
            Buffer = buffer ?? throw new ArgumentNullException(nameof(buffer));
        }

        internal byte[] Buffer { get; }

        public MemoryStream ToMemoryStream()
        {
            return new MemoryStream(Buffer, false);
        }
    }

    public class Packet
    {
        public Packet(byte[] buffer)
        {
            Buffer = buffer ?? throw new ArgumentNullException(nameof(buffer));
        }

        public byte[] Buffer { get; }

        public EthernetDatagram Ethernet => new EthernetDatagram(Buffer);
    }

    public abstract class Layer
    {
        internal abstract byte[] ToBytes();
    }

    public class PayloadLayer : Layer
    {
        public Datagram Data { get; set; }

        internal override byte[] ToBytes()
        {
            return Data.Buffer;
        }
    }

    public class PacketBuilder
    {
        private readonly Layer[] _layers;

        public PacketBuilder(params Layer[] layers)
        {
            _layers = layers;
        }

        /// <summary>
        /// The timestamp is ignored and the packet keeps none, unlike PcapDotNet, where Build
        /// stamps the new packet with the given time.
        /// </summary>
        public Packet Build(DateTime timestamp)
        {
            return new Packet(_layers.SelectMany(l => l.ToBytes()).ToArray());
        }
    }

    public static class ByteArrayExtensions
    {
        public static byte[] ReadBytes(this byte[] buffer, int offset, int length)
        {
            var result = new byte[length];
            Array.Copy(buffer, offset, result, 0, length);
            return result;
        }
    }
}

namespace PcapDotNet.Packets.Ethernet
{
    public enum EthernetType : ushort
    {
        None = 0
    }

    public struct MacAddress : IEquatable<MacAddress>
    {
        private readonly ulong _value;

        public MacAddress(string address)
        {
            _value = address.Split(':').Aggregate(0UL, (acc, b) => acc << 8 | byte.Parse(b, NumberStyles.HexNumber));
        }

        internal MacAddress(byte[] buffer, int offset)
        {
            _value = buffer.Skip(offset).Take(6).Aggregate(0UL, (acc, b) => acc << 8 | b);
        }

        internal byte[] ToBytes()
        {
            var value = _value;
            return Enumerable.Range(0, 6).Select(i => (byte)(value >> (8 * (5 - i)))).ToArray();
        }

        public bool Equals(MacAddress other) => _value == other._value;

        public override bool Equals(object obj) => obj is MacAddress other && Equals(other);

        public override int GetHashCode() => _value.GetHashCode();

        public static bool operator ==(MacAddress a, MacAddress b) => a.Equals(b);

        public static bool operator !=(MacAddress a, MacAddress b) => !a.Equals(b);
    }

    public class EthernetLayer : Layer
    {
        public MacAddress Source { get; set; }

        public MacAddress Destination { get; set; }

        public EthernetType EtherType { get; set; }

        internal override byte[] ToBytes()
        {
            return Destination.ToBytes().Concat(Source.ToBytes())
                .Concat(new[] { (byte)((ushort)EtherType >> 8), (byte)EtherType }).ToArray();
        }
    }

    /// <summary>
    /// An Ethernet II frame: destination, source, EtherType, payload.
    /// </summary>
    public class EthernetDatagram : Datagram
    {
        private const int HEADER_SIZE = 14;

        public EthernetDatagram(byte[] buffer) : base(buffer)
        {
        }

        public MacAddress Source => new MacAddress(Buffer, 6);

        public Datagram Payload => new Datagram(Buffer.Skip(HEADER_SIZE).ToArray());
    }
}
