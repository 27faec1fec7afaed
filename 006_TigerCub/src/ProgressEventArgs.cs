namespace TigerCub
{
    /// <summary>
    /// Progress of a device's operation: Offset of Total done, in the given stage.
    /// </summary>
    public class ProgressEventArgs
    {
        public BaseDevice TheCub { get; private set; }
        public int Offset { get; private set; }
        public int Total { get; private set; }
        public CommsStage Stage { get; private set; }

        public ProgressEventArgs(BaseDevice device, int offset, int total, CommsStage stage)
        {
            TheCub = device;
            Offset = offset;
            Total = total;
            Stage = stage;
        }
    }
}
