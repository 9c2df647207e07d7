namespace FwLoaderCore.PCap
{
    /// <summary>
    /// A network adapter; Open starts sending and capturing on it.
    /// </summary>
    public interface ILivePacketDeviceWrapper
    {
        string Name { get; }

        IPacketCommunicatorWrapper Open(int readTimeout);
    }
}
