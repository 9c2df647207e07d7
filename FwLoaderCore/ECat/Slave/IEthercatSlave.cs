/*
 * Contract for one bus slave. It covers state changes with a timeout, EEPROM contents as
 * IEepromData records, raw register access, mailbox sync manager setup, file download with
 * password and progress, and SDO access. The sub-module variants also take a slot.
 */
using FwLoaderCore.ECat.Slave.EEPROM;

namespace FwLoaderCore.ECat.Slave
{
    /// <summary>
    /// One slave of the bus: state, EEPROM, registers, mailbox, SDO and FoE.
    /// </summary>
    public interface IEthercatSlave
    {
        ushort Addr { get; }

        State GetState();

        bool SetState(State state, int timeout);

        /// <summary>
        /// Builds a record from separate values, while ParseEepromData takes the byte form.
        /// </summary>
        IEepromData GetEepromData(byte[] pdiMode, uint vendorId, uint productId, uint revision, uint serialNum);

        IEepromData ParseEepromData(byte[] rawData);

        IEepromData ReadEeprom();

        void WritePdiMode(IEepromData data);

        void WriteEeprom(IEepromData data);

        void WriteSerialNumber(uint serNum);

        bool ResetModule();

        bool ResetSubModule(byte slot);

        bool Read(ushort regAddr, out byte res);

        bool Write(ushort regAddr, params byte[] data);

        bool InitMailboxSm(bool setBootState);

        bool ClearMailboxSm();

        /// <summary>
        /// progressDelegate receives the total size and the bytes transferred so far.
        /// </summary>
        bool WriteFile(string name, byte[] data, uint password, BurnProgressDelegate progressDelegate);

        bool ReadSdo(ushort index, byte subIndex, out uint value);

        bool ReadSdoSubModule(byte slot, ushort index, byte subIndex, out uint value);

        bool WriteSdo(ushort index, byte subIndex, uint value);

        bool WriteSdoSubModule(byte slot, ushort index, byte subIndex, uint value);
    }
}
