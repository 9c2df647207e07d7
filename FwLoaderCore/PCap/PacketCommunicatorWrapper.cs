/*
 * Thin pass-through over a PacketCommunicator so that callers work with an interface. It owns the
 * communicator and disposes it in Dispose.
 */
using System;
using JetBrains.Annotations;
using PcapDotNet.Core;
using PcapDotNet.Packets;

namespace FwLoaderCore.PCap
{
	/// <inheritdoc />
	public class PacketCommunicatorWrapper : IPacketCommunicatorWrapper {
		#region Construct

		public PacketCommunicatorWrapper([NotNull] PacketCommunicator communicator) {
			_communicator = communicator ?? throw new ArgumentNullException(nameof(communicator));
		}
		#endregion // Construct

		/// <inheritdoc />
		public void Dispose() {
			_communicator.Dispose();
		}

		/// <inheritdoc />
		public void Send(Packet pkt) {
			_communicator.SendPacket(pkt);
		}

		/// <inheritdoc />
		public PacketCommunicatorReceiveResult ReceivePacket(out Packet packet) {
			// Returns the pcap result unchanged. The packet is meaningful only when the result is
			// Ok, which is the check EthercatMaster makes.
			return _communicator.ReceivePacket(out packet);
		}

		#region Private Fields

		[NotNull]
		private readonly PacketCommunicator _communicator;
		#endregion // Private Fields
	}
}
