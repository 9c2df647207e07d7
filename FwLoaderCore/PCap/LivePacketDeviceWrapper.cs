/*
 * Wraps a pcap device to give it a display name and to open it for capture with fixed settings.
 * The name is computed once and cached in _deviceName.
 */
using System;
using JetBrains.Annotations;
using PcapDotNet.Core;
using PcapDotNet.Core.Extensions;

namespace FwLoaderCore.PCap
{
	/// <inheritdoc />
	public class LivePacketDeviceWrapper : ILivePacketDeviceWrapper {
		private string _deviceName;
		private readonly LivePacketDevice _dev;

		public LivePacketDeviceWrapper([NotNull]LivePacketDevice device) {
			_dev = device ?? throw new ArgumentNullException(nameof(device));
		}

		#region Private Methods

		private string _getDeviceName() {
			var networkInterface = _dev.GetNetworkInterface();
			if (networkInterface != null) {
				// Prefers the OS interface name, then its description. If both are null, the line
				// below falls back to the device's own description, then its name, then a fixed
				// text.
				_deviceName = networkInterface.Name ?? networkInterface.Description;
			}

			return _deviceName ?? (_deviceName = _dev.Description ?? _dev.Name ?? "Unknown device");
		}

		#endregion // Private Methods

		/// <inheritdoc />
		public string Name => _deviceName ?? _getDeviceName();

		/// <inheritdoc />
		public IPacketCommunicatorWrapper Open(int readTimeout) {
			const int snapLen = 65536;
			// Promiscuous mode lets the adapter capture replies addressed to other MACs. A snapLen
			// of 65536 keeps whole frames.
			PacketDeviceOpenAttributes devAttrs = PacketDeviceOpenAttributes.Promiscuous |
												PacketDeviceOpenAttributes.NoCaptureRemote |
												PacketDeviceOpenAttributes.NoCaptureLocal |
												PacketDeviceOpenAttributes.MaximumResponsiveness;

			return new PacketCommunicatorWrapper(_dev.Open(snapLen, devAttrs, readTimeout));
		}
	}
}
