/*
 * Builds a firmware repository from the named file.
 */
namespace FwLoader.Services.FirmwareRepository
{
    public interface IFirmwareRepoFactory
    {
        IFirmwareRepository Create(string fileName);
    }
}
