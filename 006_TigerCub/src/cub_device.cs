/*
 * Shared communication contracts: a callback for single received bytes, stages of cub operations,
 * and interfaces for a byte link and progress reporting. CommsStage names the steps of reading and
 * writing config and datalogs, upgrades, calibration, bump tests and store clearing, including
 * separate automatic variants. An IComm implementation sends whole byte arrays but delivers
 * incoming data one byte at a time through its event.
 */
using System;
using System.IO.Ports;

namespace TigerCub
{
    public delegate void CommByteReceivedHandler(byte b);

    /// <summary>
    /// Members take consecutive values from 0 in declaration order, so inserting one renumbers
    /// every later member.
    /// </summary>
    public enum CommsStage
    {
        None,
        ReadingConfig,
        ReadConfig,
        ReadingDatalog,
        ReadDatalog,
        WritingConfig,
        WroteConfig,
        WritingUpgrade1,
        WritingUpgrade2,
        WritingUpgrade3,
        WrittenUpgrade,
        ClearingStorePostDownload,
        AutoWritingUpgrade1,
        AutoWritingUpgrade2,
        AutoWritingUpgrade3,
        AutoWrittenUpgrade,
        ClearingStorePreCalibrate,
        CalibratingZero,
        CalibratedZero,
        CalibratingSpan,
        CalibratedSpan,
        ClearingStorePreCalibrateAuto,
        CalibratingZeroAuto,
        CalibratedZeroAuto,
        CalibratingSpanAuto,
        CalibratedSpanAuto,
        CalibrationFailed,
        ClearingStorePreBumpTest,
        DoBumpTest,
        DoBumpTestAuto,
        BumpTestDone,
        BumpTestDoneAuto,
        BumpFailed,
        ReadingBumpDatalog,
        ReadBumpDatalog,
        ReadingBumpDatalogAuto,
        ReadBumpDatalogAuto,
        WritingUpgradeFailed,
        PostDownloadDone,
        ClearingStore,
        ClearingStoreDone,
        ReadingConfigPostCalibrate,
        CalibratePurge,
        BumpPurge,
        BumpPrePurge,
        ClearingStoreFailed,
        ReadingConfigPostAutoCalibrate,
        EraseConfig,
        WritingDatalog,
        WroteDatalog,
        ClearForEraseConfig,
        ClearForWritingDatalog,
        ClearForWritingConfig,
        ClearForWritingUpgrade1,
        ClearForAutoWritingUpgrade1,
        WroteConfigFailed,
        WroteDatalogFailed,
        /// <summary>
        /// This is an alias with the same value as WritingDatalog, so comparisons with either name
        /// match both, and both cannot be used as labels in one switch.
        /// </summary>
        WriteDatalog = WritingDatalog,
    }

    public delegate void DriveDetectorEventHandler(object sender, DriveDetectorEventArgs e);

    public interface IComm
    {
        void Close();
        bool Send(byte[] b);
        event CommByteReceivedHandler CommByteReceived;
    }

    public interface IProgress
    {
        /// <summary>
        /// Offset is the position reached out of total, so 512 of 2048 means a quarter is done.
        /// </summary>
        void Progress(int total, int offset);
    }
}
