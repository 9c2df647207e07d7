using FwLoaderCore.Repository;

namespace FwLoader.Services.FirmwareRepository
{
    /// <summary>
    /// The firmware catalogue: the record of a product id, a placeholder for an unknown one.
    /// </summary>
    public interface IFirmwareRepository : IModuleRepository<IFirmwareModuleRecord>
    {
    }
}
