/*
 * Provides the firmware repository, or null when none could be loaded.
 */
using FwLoader.Services.FirmwareRepository;

namespace FwLoader.Services.FirmwareRepoFinder
{
    public interface IFirmwareRepoFinder
    {
        IFirmwareRepository Repo { get; }
    }
}
