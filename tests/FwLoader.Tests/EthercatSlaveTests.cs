/*
 * These tests create slaves with EthercatSlavesFactory on an EthercatMaster that is opened over
 * InProcessBus. Slave 0 is a plain module with product 0x40000001, and slave 1 is a CPU module
 * with a sub-module in slot 1 only. The tests cover EEPROM reads with the serial fallback, writing
 * the serial number, SDO access to the module and its sub-module, a file write, and the state
 * reported at a position where no slave exists. xUnit calls Dispose after each test, which
 * disposes that test's master.
 */
using System;
using System.Linq;
using EcatBus;
using FwLoaderCore;
using FwLoaderCore.ECat;
using FwLoaderCore.ECat.Slave;
using FwLoaderCore.ECat.Slave.EEPROM;
using Xunit;
using ZENRIVAN.Tools.Time;

namespace FwLoader.Tests
{
    /// <summary>
    /// The real master, communicators, EEPROM interfaces and slaves on the bus stand-in in-process.
    /// </summary>
    public class EthercatSlaveTests : IDisposable
    {
        private readonly InProcessBus _bus;
        private readonly EthercatMaster _master;
        private readonly EthercatSlavesFactory _factory = new EthercatSlavesFactory(new CommunicatorsFactory(), new EepromInterfacesFactory());

        public EthercatSlaveTests()
        {
            ThreadService.TimeService = new TimeService();
            // Here the CPU's product equals the EEPROM's, unlike in EcatBusHandlerTests.
            var cpuModule = new SimulatedSlave(0x101, 1001) { Cpu = new SimulatedCpu { ProductId = 0x101, FwVersion = 0x01020304, SerialNum = 5001 } };
            cpuModule.SubModules[1] = new SimulatedCpu { ProductId = 0x201, FwVersion = 7, SerialNum = 6001 };
            // Slave 0 is the plain module and slave 1 is the CPU module, which is the order that
            // _slave(num) addresses.
            _bus = new InProcessBus(new SimulatedSlave(0x40000001, 1000), cpuModule);
            _master = new EthercatMaster(_bus);
            // The master is opened once per test, before any slave is created.
            _master.Open();
        }

        public void Dispose()
        {
            _master.Dispose();
        }

        /// <summary>
        /// Each call creates a new slave object for the position. Changes made through one object
        /// are seen by the next because they are kept in the simulated slaves.
        /// </summary>
        private IEthercatSlave _slave(ushort num) => _factory.Create(_master, num);

        [Fact]
        public void ReadEepromGivesTheIdsAndFallsBackToTheRedundantSerial()
        {
            // The simulated slave's constructor writes the product into EEPROM word 10 and the
            // serial into words 14 and 1000.
            var data = _slave(1).ReadEeprom();
            Assert.Equal(0x101u, data.ProductId);
            Assert.Equal(1001u, data.SerialNum);

            // After word 14 is cleared, the serial is still 1001: it is read from the redundant
            // copy at word 1000.
            _bus.Slaves[1].SetEepromValue(SimulatedSlave.SERIAL_WORD, 0);
            Assert.Equal(1001u, _slave(1).ReadEeprom().SerialNum);

            // With word 14 at 0 and the redundant words at 0xFFFF 0xFFFF, no serial is found and 0
            // is returned.
            _bus.Slaves[1].SetEepromValue(SimulatedSlave.REDUNDANT_SERIAL_WORD, 0xFFFFFFFF);
            Assert.Equal(0u, _slave(1).ReadEeprom().SerialNum);
        }

        [Fact]
        public void WriteSerialNumberIsReadBack()
        {
            _slave(0).WriteSerialNumber(4242);

            Assert.Equal(4242u, _slave(0).ReadEeprom().SerialNum);
            Assert.Equal(0x40000001u, _slave(0).ReadEeprom().ProductId);
            Assert.Equal(0x101u, _slave(1).ReadEeprom().ProductId);
        }

        [Fact]
        public void SdoOfModuleAndSubModule()
        {
            // The mailbox sync managers are set up and the slave is moved to PreOp before any SDO
            // call.
            var slave = _slave(1);
            Assert.True(slave.InitMailboxSm(false));
            Assert.True(slave.SetState(State.PreOp, 1000));

            // Object 0x1018 is the CoE identity object: sub-index 3 is the revision number and
            // sub-index 4 the serial number. The simulated CPUs answer them with FwVersion and
            // SerialNum.
            Assert.True(slave.ReadSdo(0x1018, 3, out var version));
            Assert.Equal(0x01020304u, version);
            Assert.True(slave.ReadSdoSubModule(1, 0x1018, 4, out var subSerial));
            Assert.Equal(6001u, subSerial);
            Assert.True(slave.ResetModule());
            Assert.True(slave.ResetSubModule(1));

            // These four calls are each expected to fail. Sub-index 9 of 0x1018 and a write to
            // 0x2000 are refused, and slot 0 holds no sub-module on this slave.
            Assert.False(slave.ReadSdo(0x1018, 9, out _));
            Assert.False(slave.WriteSdo(0x2000, 1, 0));
            Assert.False(slave.ReadSdoSubModule(0, 0x1018, 2, out _));
            Assert.False(slave.WriteSdoSubModule(0, 0x2000, 0, 1));
        }

        [Fact]
        public void WriteFileDeliversTheFile()
        {
            // The file is 1936 bytes of (i * 7) truncated to a byte.
            var length = 968 * 2;
            var file = Enumerable.Range(0, length).Select(i => (byte) (i * 7)).ToArray();
            var slave = _slave(1);
            var last = 0;
            Assert.True(slave.InitMailboxSm(true));

            // The callback keeps transfered only when size equals the full length and sets -1
            // otherwise. The check at 644 therefore shows that the last report gave the whole file
            // with the right size.
            Assert.True(slave.WriteFile("sub.bin", file, 2, (size, transfered) => last = size == length ? transfered : -1));

            Assert.Equal(file, _bus.Burned["slave1_slot1"]);
            Assert.Equal(length, last);
        }

        [Fact]
        public void NoSlaveAtAPositionGivesUnknownState()
        {
            // A slave starts in Init because the simulated slave's constructor writes 1 into AL
            // status register 0x0130.
            Assert.Equal(State.Init, _slave(1).GetState());
            // Position 2 is past the two slaves, so the state is Unknown and SetState fails.
            Assert.Equal(State.Unknown, _slave(2).GetState());
            Assert.False(_slave(2).SetState(State.PreOp, 100));
        }
    }
}
