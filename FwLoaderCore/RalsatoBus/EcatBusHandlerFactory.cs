/*
 * Builds bus handlers bound to an adapter, and carries out bus scans and firmware burns over
 * EtherCAT. Scan opens one master and walks slave positions from 0 until GetState gives Unknown,
 * reading each slave's EEPROM and looking up its product id in the repository. For a module with a
 * CPU, Scan reads identity object 0x1018, then reads each sub-module slot until one fails. A burn
 * opens its own master and runs a fixed chain of steps, each throwing on failure with the module
 * number in the message.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using FwLoaderCore.ECat;
using FwLoaderCore.ECat.Slave;
using FwLoaderCore.PCap;
using FwLoaderCore.Repository;

namespace FwLoaderCore.RalsatoBus
{
    /// <inheritdoc />
    public class EcatBusHandlerFactory : IEcatBusHandlerFactory
    {
        private readonly IEthercatSlavesFactory _slavesFactory;

        public EcatBusHandlerFactory([NotNull] IEthercatSlavesFactory slavesFactory)
        {
            _slavesFactory = slavesFactory ?? throw new ArgumentNullException(nameof(slavesFactory));
        }

        /// <inheritdoc />
        public IEcatBusHandler Create(ILivePacketDeviceWrapper adapter)
        {
            // Adapter is only stored here; nothing is opened until Scan or a burn builds its own
            // master on it.
            return new EcatBusHandler(_slavesFactory) { Adapter = adapter };
        }

        #region Nested Types

        /// <summary>
        /// Each scan or burn opens its own master on the current Adapter and closes it at the end.
        /// </summary>
        private class EcatBusHandler : IEcatBusHandler
        {
            private const int STATE_TIMEOUT = 3000; //[ms]
            /// <summary>
            /// Identity object whose subindices 2, 3 and 4 give product id, firmware version and
            /// serial number, read in that order by _readCpuData.
            /// </summary>
            private const ushort SDO_IDENTITY = 0x1018;
            private const byte SDO_PRODUCT_ID = 2;
            private const byte SDO_FW_VERSION = 3;
            private const byte SDO_SERIAL_NUM = 4;

            private readonly IEthercatSlavesFactory _slavesFactory;

            public EcatBusHandler(IEthercatSlavesFactory slavesFactory)
            {
                _slavesFactory = slavesFactory;
            }

            /// <summary>
            /// Each Scan and burn reads this afresh, so setting it between calls moves the next
            /// operation to another adapter.
            /// </summary>
            public ILivePacketDeviceWrapper Adapter { get; set; }

            /// <inheritdoc />
            public IEnumerable<IModuleInfo> Scan(IModuleRepository<IModuleRecord> repository)
            {
                var modules = new List<IModuleInfo>();
                // The using block disposes the master even when a module throws, so the adapter is
                // released on failure too.
                using (var master = new EthercatMaster(Adapter))
                {
                    master.Open();
                    // Positions are asked one by one until nobody answers at the end of the bus.
                    for (ushort num = 0; ; num++)
                    {
                        var slave = _slavesFactory.Create(master, num);
                        if (slave.GetState() == State.Unknown)
                            break;

                        var eeprom = slave.ReadEeprom();
                        // The lookup uses the EEPROM product id; an unknown id gives the
                        // repository's placeholder record.
                        var record = repository[eeprom.ProductId];
                        // A module without a CPU is listed from its EEPROM alone, and its state is
                        // left as it is.
                        if (!record.HasCPU)
                        {
                            modules.Add(new ModuleInfo(num, eeprom));
                            continue;
                        }

                        // Short-circuit order matters: the mailbox is set up before PreOp and the
                        // SDO reads. The first false throws for the whole scan, and modules
                        // already found are dropped.
                        if (!slave.InitMailboxSm(false) || !slave.SetState(State.PreOp, STATE_TIMEOUT)
                            || !_readCpuData((ushort index, byte subIndex, out uint value) => slave.ReadSdo(index, subIndex, out value), out var cpuData))
                        {
                            throw new Exception($"Модуль #{num} (ProductId: 0x{eeprom.ProductId:X8}) не отвечает на запрос данных ЦПУ");
                        }

                        var module = new ModuleInfo(num, eeprom, cpuData);
                        if (record.HasSubModules)
                        {
                            // Slots are asked from 0 until one does not answer.
                            for (var slot = 0; slot <= byte.MaxValue; slot++)
                            {
                                // The loop counts with an int because a byte counter could never
                                // exceed 255, so the loop would not end. This copy gives each
                                // lambda its own byte slot.
                                var curSlot = (byte) slot;
                                if (!_readCpuData((ushort index, byte subIndex, out uint value) => slave.ReadSdoSubModule(curSlot, index, subIndex, out value), out var subCpuData))
                                    break;
                                module.SubModulesInternal.Add(new SubModuleInfo(curSlot, subCpuData));
                            }
                        }

                        // The result is not checked, so a module that fails to return to Init is
                        // still listed.
                        slave.SetState(State.Init, STATE_TIMEOUT);
                        modules.Add(module);
                    }
                }

                return modules;
            }

            /// <inheritdoc />
            public void BurnMc(IModuleInfo module, string fileName, byte[] data, BurnProgressDelegate progress)
            {
                _burn(module, fileName, data, 0, progress);
            }

            /// <inheritdoc />
            public void BurnMcSub(IModuleInfo module, byte slot, string fileName, byte[] data, BurnProgressDelegate progress)
            {
                // The FoE password names the target: 0 is the module itself, slot + 1 a sub-module.
                _burn(module, fileName, data, (uint) slot + 1, progress);
            }

            /// <summary>
            /// Func cannot declare an out parameter, so this delegate lets ReadSdo and
            /// ReadSdoSubModule be passed in the same way.
            /// </summary>
            private delegate bool SdoReadDelegate(ushort index, byte subIndex, out uint value);

            private static bool _readCpuData(SdoReadDelegate readSdo, out ICpuData cpuData)
            {
                cpuData = null;
                // Stops at the first failed read, returning false with cpuData left null.
                if (!readSdo(SDO_IDENTITY, SDO_PRODUCT_ID, out var productId)
                    || !readSdo(SDO_IDENTITY, SDO_FW_VERSION, out var fwVersion)
                    || !readSdo(SDO_IDENTITY, SDO_SERIAL_NUM, out var serialNum))
                    return false;

                cpuData = new CpuData(productId, fwVersion, serialNum);
                return true;
            }

            private void _burn(IModuleInfo module, string fileName, byte[] data, uint password, BurnProgressDelegate progress)
            {
                using (var master = new EthercatMaster(Adapter))
                {
                    master.Open();
                    var slave = _slavesFactory.Create(master, (ushort) module.SlaveNum);
                    var name = $"Модуль #{module.SlaveNum}: ";

                    // Each step runs only after the previous one succeeded. The first failure
                    // throws with the module and step named, and the using block still disposes
                    // the master.
                    _step(slave.SetState(State.Init, STATE_TIMEOUT), name + "не удалось перевести модуль в состояние Init");
                    _step(slave.InitMailboxSm(true), name + "не удалось настроить почтовый ящик");
                    _step(slave.SetState(State.Boot, STATE_TIMEOUT), name + "не удалось перевести модуль в состояние Boot");
                    _step(slave.WriteFile(fileName, data, password, progress), name + "не удалось передать файл прошивки");
                    _step(slave.SetState(State.Init, STATE_TIMEOUT), name + "не удалось перевести модуль в состояние Init после прошивки");
                    _step(slave.ClearMailboxSm(), name + "не удалось сбросить почтовый ящик");
                }
            }

            private static void _step(bool done, string error)
            {
                if (!done)
                    throw new Exception(error);
            }
        }

        #endregion // Nested Types
    }
}
