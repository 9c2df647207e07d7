using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using FwLoaderCore.ECat.Slave.EEPROM;

namespace FwLoaderCore.RalsatoBus {
	/// <summary>
	/// Модуль шины Ralsato-Bus
	/// </summary>
	class ModuleInfo : IModuleInfo {
		/// <summary>
		/// Признак наличия модуля ЦПУ в составе модуля
		/// </summary>
		public bool HasCpu => CpuData != null;

		/// <summary>
		/// Данные центрального процессора
		/// </summary>
		[CanBeNull]
		public ICpuData CpuData { get; }

		/// <summary>
		/// Данные EEPROM модуля
		/// </summary>
		[NotNull]
		public IEepromData EepromData { get; }

		/// <summary>
		/// Номер слейва на шине EtherCAT
		/// </summary>
		public uint SlaveNum { get; }

		/// <summary>
		/// Подчиненные модули
		/// </summary>
		[ItemNotNull]
		[NotNull]
		public IReadOnlyList<ISubModuleInfo> SubModules => SubModulesInternal;

		/// <summary>
		/// Признак наличия подключенных (встроенных) модулей
		/// </summary>
		public bool HasSubModules => SubModules.Any();

		/// <summary>
		/// Коллекция встроенных модулей
		/// </summary>
		[ItemCanBeNull]
		[NotNull]
		public List<ISubModuleInfo> SubModulesInternal { get; } = new List<ISubModuleInfo>();

		/// <summary>
		/// Конструктор класса <see cref="ModuleInfo"/>
		/// </summary>
		public ModuleInfo(uint slaveNum, [NotNull] IEepromData eepromData, [CanBeNull] ICpuData cpuData = null) {
			// SlaveNum is stored as given; zero and any other value are accepted without a range
			// check.
			SlaveNum = slaveNum;
			// EepromData must never be null, because HasCpu and the other members assume a fully
			// described module; a null argument throws here.
			EepromData = eepromData ?? throw new ArgumentNullException(nameof(eepromData));
			// A null CpuData is allowed and means the module has no CPU, which is exactly what
			// HasCpu reports.
			CpuData = cpuData;
		}
	}
}
