using System;
using System.IO;
using JetBrains.Annotations;
using PcapDotNet.Packets;

namespace FwLoaderCore.ECat
{
	/// <summary>
	/// Дейтаграмма EtherCAT
	/// </summary>
	class EcatDatagram : IEcatDatagram {
		//--------------------------------
		// 2b		11b			1b		1b		16b	16b		11b		3b		16b		*b		16b
		// LEN		reserved	"0""	type	addr adr	len		rs		Irq		data	arr		wkc
		private const int HEADER_SIZE = 12;

		/// <summary>
		/// Конструктор класса <see cref="EcatDatagram"/>
		/// </summary>
		public EcatDatagram(byte cmd, byte index, ushort addr, ushort offset, [NotNull]byte[] data) {
			Cmd = cmd;
			Index = index;
			Addr = addr;
			Offset = offset;
			WKC = 0;
			Data = data ?? throw new ArgumentNullException(nameof(data));
		}

		/// <summary>
		/// Команда дейтаграммы
		/// </summary>
		public byte Cmd { get; }

		/// <summary>
		/// Порядковый номер дейтаграммы
		/// </summary>
		public byte Index { get; }

		/// <summary>
		/// Адрес при позиционной адресации
		/// </summary>
		public ushort Addr { get; }

		/// <summary>
		/// Смещение регистра
		/// </summary>
		public ushort Offset { get; }

		/// <summary>
		/// Длина
		/// </summary>
		public ushort LenAndMore => Convert.ToUInt16(Data.Length & 0b111_11111111);

		/// <summary>
		/// Флаг IRQ
		/// </summary>
		public ushort Irq => 0;

        /// <summary>
        /// Данные
        /// </summary>
        [NotNull]
		public byte[] Data { get; }

        /// <summary>
        /// Рабочий счетчик
        /// </summary>
        public ushort WKC { get; private set; }

        /// <inheritdoc />
        public byte[] BuildPacket() {
			using(var stream = new MemoryStream()) {
				using(var writer = new BinaryWriter(stream)) {
					// The upper nibble 0001 marks an EtherCAT command frame. The low bits carry
					// the datagram length; for example, 1 data byte gives 0x1000 | 13 = 0x100D.
					var len = (ushort)(0b0001 << 12 | (HEADER_SIZE + Data.Length));
					writer.Write(len);
					writer.Write(Cmd);
					writer.Write(Index);
					writer.Write(Addr);
					writer.Write(Offset);
					// The length field holds only the lower 11 bits of the data length, so data
					// longer than 2047 bytes would wrap.
					writer.Write(LenAndMore);
					writer.Write(Irq);
					writer.Write(Data);
					writer.Write(WKC);
					// The frame is zero-padded to 46 bytes, the minimum Ethernet payload. Longer
					// frames are left unpadded.
					for (var i = stream.Length; i < 46; i++)	// align
						writer.Write((byte)0);
				}
				return stream.ToArray();
			}
        }

		public bool UpdateData(byte[] rawData) {
			// The reply must hold the header, the data and a 2-byte working counter; anything
			// shorter is rejected and leaves Data unchanged.
			if (rawData == null || rawData.Length < HEADER_SIZE + Data.Length + 2) {
				return false;
			}
			var data = rawData.ReadBytes(HEADER_SIZE, Data.Length);
			for (var i = 0; i < data.Length; i++) {
				// Data is copied in place, so callers holding the Data array see the reply values.
				Data[i] = data[i];
			}

			// The working counter follows the data. It is zero when no slave processed the
			// datagram.
			WKC = BitConverter.ToUInt16(rawData, HEADER_SIZE + Data.Length);
			return true;
		}
	}
}
