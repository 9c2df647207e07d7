using JetBrains.Annotations;

namespace FwLoaderCore.RalsatoBus
{
	/// <summary>
	/// Данные об устройстве CPU 
	/// </summary>
	class CpuData : ICpuData {
		/// <summary>
		/// ProductID
		/// </summary>
		public uint ProductId { get; }

		/// <summary>
		/// Версия ПО
		/// </summary>
		public uint FwVersion { get; }

		/// <summary>
		/// Серийный номер
		/// </summary>
		public uint SerialNum { get; }

		/// <summary>
		/// Конструктор класса <see cref="CpuData"/>
		/// </summary>
		public CpuData(uint productId, uint fwVersion, uint serialNum) {
			// All three values are stored unchanged and cannot be altered after construction.
			ProductId = productId;
			FwVersion = fwVersion;
			SerialNum = serialNum;
		}
	}
}
