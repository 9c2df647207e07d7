/*
 * Repository entry for a module: firmware file path and display description.
 */
using FwLoaderCore.Repository;

namespace FwLoader.Services.FirmwareRepository
{
    public interface IFirmwareModuleRecord: IModuleRecord
    {
        string FwFilePath { get; }

        string Description { get; }
    }
}
