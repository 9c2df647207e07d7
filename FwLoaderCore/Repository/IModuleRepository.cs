namespace FwLoaderCore.Repository
{
    /// <summary>
    /// Module catalogue: the record of a product id, a placeholder for an unknown one.
    /// </summary>
    public interface IModuleRepository<out TRecord> where TRecord : IModuleRecord
    {
        TRecord this[uint id] { get; }
    }
}
