namespace FwLoaderCore.ECat
{
    /// <summary>
    /// Состояние слейва (AL status); Unknown - состояние не прочитано
    /// </summary>
    public enum State : byte
    {
        Unknown = 0,
        Init = 1,
        PreOp = 2,
        Boot = 3,
        SafeOp = 4,
        Op = 8
    }
}
