/*
 * Sends EtherCAT datagrams through a pcap adapter and waits for their replies. Open must run
 * before SendPacket, because it stores the communicator that SendPacket and _receive share; Close
 * or Dispose releases it. Aprd, Apwr and Bwr only build datagrams. SendPacket wraps one in a
 * broadcast Ethernet frame and tries up to three times. On success, the datagram's Data and WKC
 * hold the reply.
 */
using System;
using System.Linq;
using System.Threading;
using PcapDotNet.Core;
using PcapDotNet.Packets;
using PcapDotNet.Packets.Ethernet;
using JetBrains.Annotations;
using FwLoaderCore.PCap;

namespace FwLoaderCore.ECat
{
	/// <inheritdoc />
	class EthercatMaster : IEthercatMaster {
		private static readonly MacAddress SOURCE_TX_MAC;
		private static readonly MacAddress SOURCE_RX_MAC;
		private static readonly MacAddress BROADCAST_MAC;
		private static readonly EthernetLayer ETHERNET_LAYER;

		private const byte APRD_CMD = 1;
		private const byte APWR_CMD = 2;
		private const byte BWR_CMD = 8;

		#region Constructors

		static EthercatMaster() {
			SOURCE_TX_MAC = new MacAddress("01:01:01:01:01:01");
			SOURCE_RX_MAC = new MacAddress("03:01:01:01:01:01");
			BROADCAST_MAC = new MacAddress("FF:FF:FF:FF:FF:FF");
			// Every outgoing frame uses EtherType 0x88A4, the EtherCAT type, and goes from
			// SOURCE_TX_MAC to broadcast. Replies are recognised by SOURCE_RX_MAC instead.
			ETHERNET_LAYER = new EthernetLayer {
				Source = SOURCE_TX_MAC,
				Destination = BROADCAST_MAC,
				EtherType = (EthernetType)0x88A4
			};
		}

		public EthercatMaster([NotNull]ILivePacketDeviceWrapper adapter) {
			_adapter = adapter ?? throw new ArgumentNullException(nameof(adapter));
		}

		#endregion Constructors

		#region Methods

		/// <inheritdoc />
		public void Open() {
			if (_communicator != null) return;
			// A repeated Open call keeps the existing communicator. The value 10 is the read
			// timeout handed to the adapter.
			_communicator = _adapter.Open(10);
		}

		/// <inheritdoc />
		public void Close() {
			if (_communicator == null) return;
			_communicator.Dispose();
			_communicator = null;
		}

		public void Dispose() {
			Close();
		}

		/// <inheritdoc />
		public bool SendPacket(IEcatDatagram datagram) {
			if (_communicator == null) throw new InvalidOperationException("Невозможно выполнить операцию на закрытом устройстве.");

			int tries = 0;
			do {
				var builder = new PacketBuilder(ETHERNET_LAYER, new PayloadLayer { Data = new Datagram(datagram.BuildPacket()) });

				// sendtime control
				if ((DateTime.UtcNow - _lastPduTime).Ticks < TimeSpan.TicksPerMillisecond) {
					Thread.Sleep(1);
				}
				_lastPduTime = DateTime.UtcNow;

				_communicator.Send(builder.Build(DateTime.Now));

				if (_receive(datagram)) {
					return true;
				}

			} while (++tries < 3);

			return false;
		}

		private bool _receive(IEcatDatagram datagram) {
			return ThreadService.InvokeTimeout(() => {
				Packet packet;
				// Rejects a failed read and any frame whose source is not SOURCE_RX_MAC, such as
				// unrelated traffic on the adapter.
				if (PacketCommunicatorReceiveResult.Ok != _communicator.ReceivePacket(out packet) || packet.Ethernet.Source != SOURCE_RX_MAC) {
					return false;
				}

				using (var data = packet.Ethernet.Payload.ToMemoryStream()) {
					var rawData = data.ToArray();
					// A reply counts only if it is long enough for UpdateData and its working
					// counter is non-zero, meaning at least one slave processed the datagram.
					return datagram.UpdateData(rawData) && datagram.WKC != 0;
				}
			}, 10, 0);
		}

		public IEcatDatagram Aprd(ushort adp, ushort ado) {
			// Uses a one-byte read buffer. Every factory here uses datagram index 0.
			return new EcatDatagram(APRD_CMD, 0, adp, ado, new byte[1]);
		}

		public IEcatDatagram Aprd(ushort adp, ushort ado, ushort length) {
			return new EcatDatagram(APRD_CMD, 0, adp, ado, Enumerable.Repeat((byte)0, length).ToArray());
		}

		public IEcatDatagram Apwr(ushort adp, ushort ado, byte[] data) {
			return new EcatDatagram(APWR_CMD, 0, adp, ado, data);
		}

		public IEcatDatagram Bwr(ushort ado, params byte[] data) {
			return new EcatDatagram(BWR_CMD, 0, 0, ado, data);
		}
		#endregion Methods

		#region Private Fields

		[NotNull]
		private readonly ILivePacketDeviceWrapper _adapter;
		private IPacketCommunicatorWrapper _communicator;
		private DateTime _lastPduTime = DateTime.MinValue;
		#endregion Private Fields
	}

	}
