namespace FwLoaderCore.RalsatoBus
{
    /// <summary>
    /// Данные об устройстве CPU
    /// </summary>
    public interface ICpuData
    {
        uint ProductId { get; }

        uint FwVersion { get; }

        uint SerialNum { get; }
    }
}
