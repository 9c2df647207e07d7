using System;
using JetBrains.Annotations;
using FwLoaderCore.RalsatoBus;

namespace FwLoaderCore.RalsatoBus
{
	/// <summary>
	/// Подключенный/вставной модуль к основному модулю
	/// </summary>
	class SubModuleInfo : ISubModuleInfo
	{
		/// <summary>
		/// Данные об устройстве
		/// </summary>
		public ICpuData CpuData { get; }

		/// <summary>
		/// Номер слота модуля
		/// </summary>
		public byte Slot { get; }

		public SubModuleInfo(byte slot, [NotNull]ICpuData cpuData)
		{
			// CpuData is required for every submodule; a null argument throws before Slot is
			// assigned.
			CpuData = cpuData ?? throw new ArgumentNullException(nameof(cpuData));
			Slot = slot;
		}
	}
}
