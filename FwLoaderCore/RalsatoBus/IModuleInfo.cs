/*
 * A module found by Scan: its bus position, its EEPROM data and, where it has a CPU, identity data
 * and sub-modules by slot.
 */
using System.Collections.Generic;
using FwLoaderCore.ECat.Slave.EEPROM;

namespace FwLoaderCore.RalsatoBus
{
    /// <summary>
    /// Модуль шины, найденный при сканировании
    /// </summary>
    public interface IModuleInfo
    {
        bool HasCpu { get; }

        ICpuData CpuData { get; }

        IEepromData EepromData { get; }

        uint SlaveNum { get; }

        IReadOnlyList<ISubModuleInfo> SubModules { get; }

        bool HasSubModules { get; }
    }
}
