namespace FwLoaderCore
{
    /// <summary>
    /// Reports a burn's progress: transfered of size bytes.
    /// </summary>
    public delegate void BurnProgressDelegate(int size, int transfered);
}
