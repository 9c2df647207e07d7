// Stand-in for the EtherCAT bus (a device, not rebuilt): answers the master's frames as a chain of
// simulated slaves, by the wire rules the core and this stand-in share.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EcatBus
{
    public class BusSimulator
    {
        private const int ETH_HEADER = 14;
        private const int DATAGRAM = ETH_HEADER + 2;
        private const int DATAGRAM_HEADER = 10;
        private const byte APRD = 1;
        private const byte APWR = 2;
        private const byte BWR = 8;
        private const int MB_HEADER = 6;
        private const int VOE_SDO = 14; // VoE, VoE frame, MDP and CoE-over-MDP headers
        private const uint SDO_ABORT_NO_OBJECT = 0x06020000;
        private const uint FOE_ERR_NOT_DEFINED = 0x8000;
        private const uint FOE_ERR_NOT_FOUND = 0x8001;

        private static readonly byte[] MASTER_MAC = { 1, 1, 1, 1, 1, 1 };
        private static readonly byte[] REPLY_MAC = { 3, 1, 1, 1, 1, 1 };

        private readonly IList<SimulatedSlave> _slaves;
        private readonly Action<string, string, byte[]> _fileBurned;

        /// <param name="fileBurned">Gets the target ("slave0", "slave0_slot1"), the FoE file name
        /// and the bytes of each file burned.</param>
        public BusSimulator(IList<SimulatedSlave> slaves, Action<string, string, byte[]> fileBurned)
        {
            _slaves = slaves;
            _fileBurned = fileBurned;
        }

        /// <summary>
        /// The reply to one captured frame, or null when the frame is not the master's.
        /// </summary>
        public byte[] Answer(byte[] frame)
        {
            if (frame.Length < DATAGRAM + DATAGRAM_HEADER + 2 || !frame.Skip(6).Take(6).SequenceEqual(MASTER_MAC)
                || frame[12] != 0x88 || frame[13] != 0xA4)
                return null;

            var reply = (byte[]) frame.Clone();
            Array.Copy(REPLY_MAC, 0, reply, 6, 6);
            var cmd = reply[DATAGRAM];
            var adp = BitConverter.ToUInt16(reply, DATAGRAM + 2);
            var ado = BitConverter.ToUInt16(reply, DATAGRAM + 4);
            var len = BitConverter.ToUInt16(reply, DATAGRAM + 6) & 0x7FF;
            var dataPos = DATAGRAM + DATAGRAM_HEADER;
            if (dataPos + len + 2 > reply.Length)
                return null;

            var wkc = BitConverter.ToUInt16(reply, dataPos + len);
            for (var n = 0; n < _slaves.Count; n++)
            {
                // Only APRD, APWR and BWR reach a slave here. Any other command comes back
                // unchanged with its working counter untouched, whereas a real EtherCAT slave also
                // answers commands such as FPRD or BRD.
                var addressed = cmd == BWR || ((cmd == APRD || cmd == APWR) && (ushort) (adp + n) == 0);
                if (!addressed)
                    continue;
                var data = new ArraySegment<byte>(reply, dataPos, len);
                if (cmd == APRD ? _read(_slaves[n], ado, data) : _write(_slaves[n], n, ado, data))
                    wkc++;
            }
            BitConverter.GetBytes(wkc).CopyTo(reply, dataPos + len);
            return reply;
        }

        private static bool _read(SimulatedSlave slave, ushort ado, ArraySegment<byte> data)
        {
            var sm1 = _syncManager(slave, 1);
            if (sm1.Length > 0 && ado == sm1.Start)
            {
                // An empty read mailbox is not handled, so the master sees WKC 0.
                if (slave.Reply == null)
                    return false;
                Array.Copy(slave.Reply, 0, data.Array, data.Offset, Math.Min(slave.Reply.Length, data.Count));
                slave.Reply = null;
                return true;
            }
            Array.Copy(slave.Registers, ado, data.Array, data.Offset, Math.Min(data.Count, slave.Registers.Length - ado));
            return true;
        }

        private bool _write(SimulatedSlave slave, int position, ushort ado, ArraySegment<byte> data)
        {
            var bytes = data.ToArray();
            // Every register is writable here, whereas a real ESC ignores EtherCAT writes to
            // read-only registers such as the AL status.
            Array.Copy(bytes, 0, slave.Registers, ado, Math.Min(bytes.Length, slave.Registers.Length - ado));
            // The requested state is taken at once with no error flag. In a real slave, the
            // slave's own firmware sets the AL status and may refuse or delay a transition.
            if (ado == 0x0120)
                slave.Registers[0x0130] = bytes[0]; // AL status follows AL control
            if (ado == 0x0502 && bytes.Length >= 2)
                _eepromCommand(slave);

            var sm0 = _syncManager(slave, 0);
            if (sm0.Length > 0 && ado == sm0.Start && bytes.Length == sm0.Length)
                slave.Reply = _mailbox(slave, position, bytes, sm0.Length);
            return true;
        }

        private static void _eepromCommand(SimulatedSlave slave)
        {
            var command = BitConverter.ToUInt16(slave.Registers, 0x0502);
            var word = BitConverter.ToUInt32(slave.Registers, 0x0504) % (uint) slave.Eeprom.Length;
            if (command == 0x0100)
                BitConverter.GetBytes(slave.Eeprom[word]).CopyTo(slave.Registers, 0x0508);
            else if (command == 0x0201)
                slave.Eeprom[word] = BitConverter.ToUInt16(slave.Registers, 0x0508);
            // Done at once: the busy bit (15) reads clear.
            slave.Registers[0x0502] = slave.Registers[0x0503] = 0;
        }

        private static (ushort Start, ushort Length) _syncManager(SimulatedSlave slave, int index)
        {
            var reg = 0x0800 + 8 * index;
            return (BitConverter.ToUInt16(slave.Registers, reg), BitConverter.ToUInt16(slave.Registers, reg + 2));
        }

        private byte[] _mailbox(SimulatedSlave slave, int position, byte[] mb, int mbSize)
        {
            var length = Math.Min(BitConverter.ToUInt16(mb, 0), mbSize - MB_HEADER);
            var type = mb[5] & 0x0F;
            var data = mb.Skip(MB_HEADER).Take(length).ToArray();
            byte[] answer;
            switch (type)
            {
                case 3:
                    answer = _coe(slave.Cpu, data);
                    break;
                case 4:
                    answer = _foe(slave, position, data, mbSize);
                    break;
                case 15:
                    answer = _voe(slave, data);
                    break;
                default:
                    return null;
            }

            var reply = new byte[_syncManager(slave, 1).Length];
            BitConverter.GetBytes((ushort) answer.Length).CopyTo(reply, 0);
            reply[5] = mb[5];
            answer.CopyTo(reply, MB_HEADER);
            return reply;
        }

        private static byte[] _coe(SimulatedCpu cpu, byte[] data)
        {
            if (data.Length < 10)
                return new byte[] { 0, 0x30, 0x80, 0, 0, 0, 0, 0, 0, 0 };
            return new byte[] { data[0], 0x30 }.Concat(_sdo(cpu, data.Skip(2).ToArray())).ToArray();
        }

        private static byte[] _voe(SimulatedSlave slave, byte[] data)
        {
            if (data.Length < VOE_SDO + 8)
                return data;
            slave.SubModules.TryGetValue(data[VOE_SDO - 1], out var cpu);
            return data.Take(VOE_SDO).Concat(_sdo(cpu, data.Skip(VOE_SDO).ToArray())).ToArray();
        }

        /// <summary>
        /// SDO header: command, index, subindex, value. Upload 0x40 gives 0x43 and the value,
        /// download 0x23 gives 0x60, anything else or an unknown object the abort 0x80.
        /// </summary>
        private static byte[] _sdo(SimulatedCpu cpu, byte[] sdo)
        {
            var index = BitConverter.ToUInt16(sdo, 1);
            var subIndex = sdo[3];
            var value = BitConverter.ToUInt32(sdo, 4);
            byte command = 0x80;
            var result = SDO_ABORT_NO_OBJECT;
            if (cpu != null && sdo[0] == 0x40 && index == 0x1018 && subIndex >= 2 && subIndex <= 4)
            {
                command = 0x43;
                result = subIndex == 2 ? cpu.ProductId : subIndex == 3 ? cpu.FwVersion : cpu.SerialNum;
            }
            else if (cpu != null && sdo[0] == 0x23 && index == 0x2000 && subIndex == 0 && value == 1)
            {
                command = 0x60;
                result = 0;
            }
            return new[] { command }.Concat(BitConverter.GetBytes(index)).Concat(new[] { subIndex })
                .Concat(BitConverter.GetBytes(result)).ToArray();
        }

        private byte[] _foe(SimulatedSlave slave, int position, byte[] data, int mbSize)
        {
            if (data.Length < 6)
                return _foeReply(5, FOE_ERR_NOT_DEFINED);
            var number = BitConverter.ToUInt32(data, 2);
            switch (data[0])
            {
                case 2: // write request: password 0 is the module's controller, slot + 1 a sub-module
                    var found = number == 0 ? slave.Cpu != null : number <= 256 && slave.SubModules.ContainsKey((byte) (number - 1));
                    if (!found)
                        return _foeReply(5, FOE_ERR_NOT_FOUND);
                    slave.FoETarget = number == 0 ? $"slave{position}" : $"slave{position}_slot{number - 1}";
                    slave.FoEName = Encoding.ASCII.GetString(data, 6, data.Length - 6);
                    slave.FoEData = new List<byte>();
                    slave.FoEPacketNum = 0;
                    return _foeReply(4, 0);
                case 3: // data request: a part shorter than the room ends the file; a resent one is acknowledged again
                    if (number <= slave.FoEPacketNum)
                        return _foeReply(4, number);
                    if (slave.FoEData == null)
                        return _foeReply(5, FOE_ERR_NOT_DEFINED);
                    slave.FoEData.AddRange(data.Skip(6));
                    slave.FoEPacketNum = number;
                    if (data.Length - 6 < mbSize - MB_HEADER - 6)
                    {
                        _fileBurned(slave.FoETarget, slave.FoEName, slave.FoEData.ToArray());
                        slave.FoEData = null;
                    }
                    return _foeReply(4, number);
                default:
                    return _foeReply(5, FOE_ERR_NOT_DEFINED);
            }
        }

        private static byte[] _foeReply(byte opCode, uint number)
        {
            return new byte[] { opCode, 0 }.Concat(BitConverter.GetBytes(number)).ToArray();
        }
    }
}
