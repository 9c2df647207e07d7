/*
 * Reads, writes and reloads a slave's EEPROM through the ESC's EEPROM registers over a slave
 * communicator. Each access sets the word address, writes a command to the control/status
 * register, then polls that register until the busy bit clears. Any failed bus access or a busy
 * state longer than 1000 ms throws, with the word or command and the communicator in the message.
 */
using System;
using JetBrains.Annotations;

namespace FwLoaderCore.ECat.Slave.EEPROM
{
    /// <inheritdoc />
    public class EepromInterfacesFactory : IEepromInterfacesFactory
    {
        /// <inheritdoc />
        public IEepromInterface Create(IEthercatSlaveCommunicator communicator)
        {
            // The null check is done here, so the nested class can rely on a non-null
            // communicator.
            return new EepromInterface(communicator ?? throw new ArgumentNullException(nameof(communicator)));
        }

        #region Nested Types

        /// <summary>
        /// EEPROM access over the ESC registers: address, command, wait while busy, data.
        /// </summary>
        private class EepromInterface : IEepromInterface
        {
            private const ushort CMD_READ = 0x0100;
            private const ushort CMD_WRITE = 0x0201; // write with write enable
            private const ushort CMD_RELOAD = 0x0400;
            /// <summary>
            /// Bit 15 of the control/status register; while it is set, the EEPROM is still busy
            /// with the last command.
            /// </summary>
            private const ushort BUSY = 0x8000;
            private const int BUSY_TIMEOUT = 1000; //[ms]

            [NotNull]
            private readonly IEthercatSlaveCommunicator _communicator;

            public EepromInterface([NotNull] IEthercatSlaveCommunicator communicator)
            {
                _communicator = communicator;
            }

            /// <inheritdoc />
            public ushort Read(uint word)
            {
                // The data register is read only after _command has seen the busy bit clear, so it
                // holds the finished result.
                _command(word, CMD_READ);
                if (!_communicator.Read(EthercatConst.EEPROM_DATA_REGISTER, 2, out var data))
                    throw new Exception($"EEPROM: не удалось прочитать слово {word} ({_communicator})");
                // The two register bytes are taken as a little-endian word, for example bytes
                // 0x34, 0x12 give 0x1234.
                return BitConverter.ToUInt16(data, 0);
            }

            /// <inheritdoc />
            public void Write(uint word, ushort value)
            {
                // The value is put into the data register before the write command is issued, so
                // the command finds it there; swapping the two steps would break that.
                if (!_communicator.Write(EthercatConst.EEPROM_DATA_REGISTER, BitConverter.GetBytes(value)))
                    throw new Exception($"EEPROM: не удалось записать слово {word} ({_communicator})");
                _command(word, CMD_WRITE);
            }

            /// <inheritdoc />
            public void Reload()
            {
                _writeCommand(CMD_RELOAD);
            }

            private void _command(uint word, ushort command)
            {
                // GetBytes of a uint writes four little-endian bytes, so the whole 32-bit word
                // address is set.
                if (!_communicator.Write(EthercatConst.EEPROM_ADDRESS_REGISTER, BitConverter.GetBytes(word)))
                    throw new Exception($"EEPROM: не удалось задать адрес {word} ({_communicator})");
                _writeCommand(command);
            }

            private void _writeCommand(ushort command)
            {
                if (!_communicator.Write(EthercatConst.EEPROM_STATUS_CONTROL_REGISTER, BitConverter.GetBytes(command)))
                    throw new Exception($"EEPROM: не удалось выполнить команду 0x{command:X4} ({_communicator})");

                // Ready only when the status read succeeds and bit 15 is clear. For example,
                // 0x8100 & 0x8000 is nonzero and counts as busy, while 0x0100 counts as ready. A
                // failed read counts as not ready.
                var ready = ThreadService.InvokeTimeout(() =>
                    _communicator.Read(EthercatConst.EEPROM_STATUS_CONTROL_REGISTER, 2, out var status)
                    && (BitConverter.ToUInt16(status, 0) & BUSY) == 0, BUSY_TIMEOUT);
                if (!ready)
                    throw new Exception($"EEPROM: занято дольше {BUSY_TIMEOUT} мс ({_communicator})");
            }
        }

        #endregion // Nested Types
    }
}
