namespace TigerCub
{
    /// <summary>
    /// Bits of Cub.ScreenEnables (config offset 0x1C): bit n-1 turns on the instrument's screen n.
    /// </summary>
    public enum ScreenEnable : ushort
    {
        Instant = 0x0001,
        StatsMinMax = 0x0002,
        StatsStel = 0x0004,
        StatsTwa = 0x0008,
        ProxFlamImg = 0x0040,
        ProxPidImg = 0x0080,
        Oxygen = 0x0800,
        OxygenImg = 0x1000
    }

    /// <summary>
    /// Sound bits of Cub.AudioConfig, the low four bits of config byte 0x16.
    /// </summary>
    public enum AudioConfig : byte
    {
        Alarm = 0x01,
        Key = 0x02,
        Threshold = 0x04
    }
}
