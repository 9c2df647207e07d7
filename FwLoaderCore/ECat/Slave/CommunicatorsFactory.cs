/*
 * Creates per-slave communicators that read and write registers through a shared IEthercatMaster
 * using position addressing. Each call builds a fresh datagram and sends it with the master's
 * retries.
 */
using System.Linq;
using JetBrains.Annotations;

namespace FwLoaderCore.ECat.Slave
{
	/// <inheritdoc />
	public class CommunicatorsFactory : ICommunicatorsFactory {
		/// <inheritdoc />
		public IEthercatSlaveCommunicator Create(IEthercatMaster master, ushort num) {
			return new EthercatSlaveCommunicator(master, num);
		}

		#region Nested Types

		private class EthercatSlaveCommunicator : IEthercatSlaveCommunicator {
			private readonly IEthercatMaster _master;

			/// <summary>
			/// Конструктор класса <see cref="EthercatSlaveCommunicator"/>
			/// </summary>
			public EthercatSlaveCommunicator([NotNull] IEthercatMaster master, ushort num) {
				_master = master;
				// The position address is the negated slave number wrapped to 16 bits: num 0 gives
				// 0, and num 2 gives 65534 (0xFFFE).
				Adp = (ushort) (0 - num);
			}

			/// <summary>
			/// Продвижение позиции
			/// </summary>
			public ushort Adp { get; }

			/// <inheritdoc />
			public bool Read(ushort regAddr, out byte res) {
				var ecatDatagram = _master.Aprd(Adp, regAddr);
				if (_master.SendPacket(ecatDatagram)) {
					// SendPacket has already copied the reply into Data, so its single byte is the
					// register value.
					res = ecatDatagram.Data.First();
					return true;
				}
				res = 0;
				return false;
			}

			/// <inheritdoc />
			public bool Read(ushort regAddr, ushort len, out byte[] res) {
				var ecatDatagram = _master.Aprd(Adp, regAddr, len);
				if (_master.SendPacket(ecatDatagram)) {
					res = ecatDatagram.Data;
					return true;
				}
				// On failure the caller still gets a zero-filled array of the requested length,
				// never null.
				res = Enumerable.Repeat((byte) 0, len).ToArray();
				return false;
			}

			/// <inheritdoc />
			public bool Write(ushort regAddr, params byte[] data) {
				var ecatDatagram = _master.Apwr(Adp, regAddr, data);
				if (_master.SendPacket(ecatDatagram)) {
					return true;
				}
				return false;
			}

			public override string ToString() {
				return $"ADP: {Adp}";
			}
		}
		#endregion // Nested Types
	}
}
