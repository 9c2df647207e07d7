/*
 * How a module's microcontroller is flashed: skipped, default repository firmware, or user-chosen
 * file.
 */
namespace FwLoader.View
{
    public enum BurnType
    {
        NotBurned,
        Standard,
        Custom
    }
}
