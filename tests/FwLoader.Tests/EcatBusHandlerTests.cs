/*
 * These tests build a three-slave simulated bus, pass it through InProcessBus into the handler
 * that EcatBusHandlerFactory creates, and check the results of a scan, a scan that must fail, and
 * firmware burns to a module and to one of its slots. The first slave has a CPU and two
 * sub-modules and the other two are plain. xUnit creates a new instance of the class for each
 * test, so each test starts with its own bus, handler and catalogue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EcatBus;
using FwLoaderCore;
using FwLoaderCore.ECat.Slave;
using FwLoaderCore.ECat.Slave.EEPROM;
using FwLoaderCore.RalsatoBus;
using FwLoaderCore.Repository;
using Xunit;
using ZENRIVAN.Tools.Time;

namespace FwLoader.Tests
{
    /// <summary>
    /// EcatBusHandlerFactory with the real slave factories on the bus stand-in in-process.
    /// </summary>
    public class EcatBusHandlerTests
    {
        private readonly InProcessBus _bus;
        private readonly IEcatBusHandler _handler;
        /// <summary>
        /// Only product 0x101 has a record, and it is marked as having a CPU and sub-modules. Any
        /// other id gets a default Record from the Catalogue indexer, with every flag false.
        /// </summary>
        private readonly Catalogue _catalogue = new Catalogue { [0x101] = new Record { HasCPU = true, HasSubModules = true } };

        public EcatBusHandlerTests()
        {
            // This static setting is assigned before the handler is built; each test class in this
            // document assigns it in its constructor.
            ThreadService.TimeService = new TimeService();
            // The CPU's product 0x111 differs from the EEPROM's 0x101, so the check at 483 can
            // tell CPU data apart from EEPROM data.
            var cpuModule = new SimulatedSlave(0x101, 1001) { Cpu = new SimulatedCpu { ProductId = 0x111, FwVersion = 0x01020304, SerialNum = 5001 } };
            // Slots 0 and 1 are filled and slot 2 stays empty, which BurnIntoAnEmptySlotThrows
            // relies on.
            cpuModule.SubModules[0] = new SimulatedCpu { ProductId = 0x201, FwVersion = 7, SerialNum = 6001 };
            cpuModule.SubModules[1] = new SimulatedCpu { ProductId = 0x202, FwVersion = 8, SerialNum = 6002 };
            // Products 0x40000001 and 0x999 have no catalogue record, so they count as modules
            // without a CPU. CpuModuleWithoutSdoAbortsTheScan changes this for 0x40000001.
            _bus = new InProcessBus(cpuModule, new SimulatedSlave(0x40000001, 1002), new SimulatedSlave(0x999, 1003));
            _handler = new EcatBusHandlerFactory(new EthercatSlavesFactory(new CommunicatorsFactory(), new EepromInterfacesFactory())).Create(_bus);
        }

        [Fact]
        public void ScanGivesEveryModuleAndStopsAtTheEndOfTheBus()
        {
            // ToList runs the whole scan once, so every assertion below reads the same modules.
            var modules = _handler.Scan(_catalogue).ToList();

            Assert.Equal(new uint[] { 0, 1, 2 }, modules.Select(m => m.SlaveNum));
            Assert.Equal(new uint[] { 0x101, 0x40000001, 0x999 }, modules.Select(m => m.EepromData.ProductId));
            Assert.Equal(new uint[] { 1001, 1002, 1003 }, modules.Select(m => m.EepromData.SerialNum));
            // HasCpu follows the catalogue record rather than the simulated slave: only 0x101 is
            // marked.
            Assert.Equal(new[] { true, false, false }, modules.Select(m => m.HasCpu));
            var cpu = modules[0].CpuData;
            Assert.Equal((0x111u, 0x01020304u, 5001u), (cpu.ProductId, cpu.FwVersion, cpu.SerialNum));
            Assert.Equal(new byte[] { 0, 1 }, modules[0].SubModules.Select(s => s.Slot));
            Assert.Equal(new uint[] { 0x201, 0x202 }, modules[0].SubModules.Select(s => s.CpuData.ProductId));
            Assert.Equal(new uint[] { 7, 8 }, modules[0].SubModules.Select(s => s.CpuData.FwVersion));
            Assert.Equal(new uint[] { 6001, 6002 }, modules[0].SubModules.Select(s => s.CpuData.SerialNum));
            Assert.False(modules[1].HasSubModules);
        }

        [Fact]
        public void CpuModuleWithoutSdoAbortsTheScan()
        {
            // This marks slave 1 as a CPU module although its simulated slave has no Cpu. The
            // message must then name its position as "#1" and its product in hex.
            _catalogue[0x40000001] = new Record { HasCPU = true };

            // Assert.Throws<Exception> passes only when the exception's type is exactly Exception,
            // not a subclass of it.
            var e = Assert.Throws<Exception>(() => _handler.Scan(_catalogue));
            Assert.Contains("#1", e.Message);
            Assert.Contains("0x40000001", e.Message);
        }

        [Fact]
        public void BurnDeliversTheBytesToTheModuleAndTheSlot()
        {
            var module = _handler.Scan(_catalogue).First();
            // The two images are 3000 and 500 bytes with different byte patterns, so mixing up the
            // two targets would show in the comparisons at 512 and 513.
            var mc = Enumerable.Range(0, 3000).Select(i => (byte) i).ToArray();
            var sub = Enumerable.Range(0, 500).Select(i => (byte) (i * 3)).ToArray();
            var progress = new List<int>();

            // Each progress report adds the bytes still left. The check at 515 expects exactly two
            // reports with nothing left across both burns.
            _handler.BurnMc(module, "mc.bin", mc, (size, transfered) => progress.Add(size - transfered));
            _handler.BurnMcSub(module, 1, "sub.bin", sub, (size, transfered) => progress.Add(size - transfered));

            // The keys are the target names that BusSimulator hands to InProcessBus, and the count
            // check shows nothing else was written.
            Assert.Equal(mc, _bus.Burned["slave0"]);
            Assert.Equal(sub, _bus.Burned["slave0_slot1"]);
            Assert.Equal(2, _bus.Burned.Count);
            Assert.Equal(2, progress.Count(left => left == 0));
        }

        [Fact]
        public void BurnIntoAnEmptySlotThrows()
        {
            var module = _handler.Scan(_catalogue).First();

            // The null progress callback is passed as it stands. Burned staying empty shows that
            // no file reached the bus.
            var e = Assert.Throws<Exception>(() => _handler.BurnMcSub(module, 2, "sub.bin", new byte[10], null));
            Assert.Contains("Not found", e.Message);
            Assert.Empty(_bus.Burned);
        }

        /// <summary>
        /// This record is a plain settable IModuleRecord; EepromLock is never set here.
        /// </summary>
        private class Record : IModuleRecord
        {
            public uint ProductId { get; set; }

            public bool HasCPU { get; set; }

            public bool HasSubModules { get; set; }

            public bool EepromLock { get; set; }
        }

        /// <summary>
        /// The catalogue is a dictionary whose lookup never fails for an id it does not hold.
        /// </summary>
        private class Catalogue : Dictionary<uint, IModuleRecord>, IModuleRepository<IModuleRecord>
        {
            /// <summary>
            /// This indexer hides Dictionary's own: an id with no entry gives a new Record holding
            /// only that ProductId, where Dictionary would throw.
            /// </summary>
            public new IModuleRecord this[uint id]
            {
                get => TryGetValue(id, out var record) ? record : new Record { ProductId = id };
                set => base[id] = value;
            }
        }
    }
}
