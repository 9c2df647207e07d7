/*
 * Shared EtherCAT constants: one fixed byte block, plus register offsets that are passed as the
 * ado or regAddr argument to the master's datagram factories and to slave communicators.
 */
namespace FwLoaderCore.ECat
{
    internal static class EthercatConst
    {
        public static readonly byte[] PDI_MODE_SPI = { 0x05, 0x04, 0x00, 0x00, 0x0A, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x8F, 0x00 };
        public const ushort DL_CONTROL = 0x0100;
        public const ushort DL_CONTROL_PORT_LOOPS = 0x0101;
        public const ushort AL_CONTROL = 0x0120;
        public const ushort AL_STATUS = 0x0130;
        public const ushort EEPROM_STATUS_CONTROL_REGISTER = 0x502;
        public const ushort EEPROM_ADDRESS_REGISTER = 0x0504;
        public const ushort EEPROM_DATA_REGISTER = 0x0508;
    }
}
