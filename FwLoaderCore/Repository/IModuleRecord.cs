namespace FwLoaderCore.Repository
{
    /// <summary>
    /// Catalogue entry of a module's EEPROM product id: what the bus scan needs to know of it.
    /// </summary>
    public interface IModuleRecord
    {
        uint ProductId { get; }

        bool HasCPU { get; }

        bool HasSubModules { get; }

        bool EepromLock { get; }
    }
}
