// Stand-in for the EtherCAT bus (a device, not rebuilt): one simulated slave, its registers,
// EEPROM, CPU and sub-modules, and the bus description file that lists them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace EcatBus
{
    public class SimulatedCpu
    {
        public uint ProductId { get; set; }

        public uint FwVersion { get; set; }

        public uint SerialNum { get; set; }
    }

    public class SimulatedSlave
    {
        public const int SERIAL_WORD = 14;
        public const int REDUNDANT_SERIAL_WORD = 1000;

        /// <summary>
        /// Words 0-15 as the master parses them (PDI mode, vendor, product, revision, serial), the
        /// redundant serial at word 1000, the rest 0xFFFF.
        /// </summary>
        public SimulatedSlave(uint productId, uint serialNum)
        {
            Eeprom = Enumerable.Repeat((ushort) 0xFFFF, 1024).ToArray();
            for (var i = 0; i < 16; i++)
                Eeprom[i] = 0;
            SetEepromValue(10, productId);
            SetEepromValue(SERIAL_WORD, serialNum);
            SetEepromValue(REDUNDANT_SERIAL_WORD, serialNum);
            Registers[0x0130] = 1; // Init
        }

        public ushort[] Eeprom { get; }

        public SimulatedCpu Cpu { get; set; }

        public IDictionary<byte, SimulatedCpu> SubModules { get; } = new Dictionary<byte, SimulatedCpu>();

        internal byte[] Registers { get; } = new byte[0x10000];

        /// <summary>
        /// The mailbox reply waiting in SM1, null when it is empty.
        /// </summary>
        internal byte[] Reply { get; set; }

        internal string FoETarget { get; set; }

        internal string FoEName { get; set; }

        internal List<byte> FoEData { get; set; }

        /// <summary>
        /// The number of the last FoE data packet taken for the file under way.
        /// </summary>
        internal uint FoEPacketNum { get; set; }

        public void SetEepromValue(int word, uint value)
        {
            Eeprom[word] = (ushort) value;
            Eeprom[word + 1] = (ushort) (value >> 16);
        }

        /// <summary>
        /// Reads a bus file: &lt;bus&gt;&lt;slave productId="hex" serial="n"&gt; with optional
        /// &lt;cpu productId="hex" version="hex" serial="n"/&gt; and &lt;sub slot="n" …/&gt; items.
        /// </summary>
        public static List<SimulatedSlave> LoadBus(string fileName)
        {
            return XDocument.Load(fileName).Root.Elements("slave").Select(s =>
            {
                var slave = new SimulatedSlave(_hex(s, "productId"), (uint) s.Attribute("serial"));
                var cpu = s.Element("cpu");
                if (cpu != null)
                    slave.Cpu = _cpu(cpu);
                foreach (var sub in s.Elements("sub"))
                    slave.SubModules[(byte) (int) sub.Attribute("slot")] = _cpu(sub);
                return slave;
            }).ToList();
        }

        private static SimulatedCpu _cpu(XElement e)
        {
            return new SimulatedCpu { ProductId = _hex(e, "productId"), FwVersion = _hex(e, "version"), SerialNum = (uint) e.Attribute("serial") };
        }

        private static uint _hex(XElement e, string name)
        {
            return uint.Parse((string) e.Attribute(name) ?? throw new FormatException(name), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }
    }
}
