namespace TigerCub
{
    /// <summary>
    /// The instrument codes that Cub reacts to. A response carries the reply code (the request
    /// | 0x80); a timeout carries the code of the request that went unanswered.
    /// </summary>
    public static class CubCommand
    {
        /// <summary>
        /// Clear store request (0x0F): the clear that comes before writing a config, datalog or
        /// upgrade, or before calibrating.
        /// </summary>
        public const byte ReadConfig = CubMessage.MSG_CLEARDATA;
        /// <summary>
        /// Clear store reply (0x8F)
        /// </summary>
        public const byte WriteConfigDone = CubMessage.RPLY_CLEARDATA;
        /// <summary>
        /// Zero calibration request (0x11)
        /// </summary>
        public const byte CalibrateZero = CubMessage.MSG_CALZERO;
        /// <summary>
        /// Span calibration request (0x12)
        /// </summary>
        public const byte StartCalibration = CubMessage.MSG_CALSPAN;
        public const byte ZeroCalibrationResult = CubMessage.RPLY_CALZERO;
        public const byte SpanCalibrationResult = CubMessage.RPLY_CALSPAN;
        public const byte StartBump = CubMessage.MSG_BUMP;
        public const byte BumpResult = CubMessage.RPLY_BUMP;
        /// <summary>
        /// Code upgrade reply (0x85)
        /// </summary>
        public const byte ReceivedCode = CubMessage.RPLY_UPGRADE;
    }
}
