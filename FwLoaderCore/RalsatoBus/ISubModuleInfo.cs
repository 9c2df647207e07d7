namespace FwLoaderCore.RalsatoBus
{
    /// <summary>
    /// Подключенный/вставной модуль в слоте основного модуля
    /// </summary>
    public interface ISubModuleInfo
    {
        ICpuData CpuData { get; }

        byte Slot { get; }
    }
}
