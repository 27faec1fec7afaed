/*
 * Represents one docking station reached through a CubConnector, together with a TigerCub object
 * for the unit docked in it. Commands are built as numbered DockMessage objects and queued on the
 * connector. Replies, failures and timeouts come back either through the connector's events, which
 * drive the status, code-info and flash events, or through handlers attached to individual
 * messages, which drive firmware writing. An upgrade is a chain of asynchronous steps that share
 * the _eeprom_* fields and _stage: a 32 KB image goes out in 32-byte chunks, then a second file is
 * written into info memory with an erase at each 128-byte boundary, then command 8 requests the
 * transfer. Because each step is sent only after the previous reply arrives and all steps share
 * those fields, only one write sequence can be in progress at a time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Configuration;
using log4net;
using System.Threading;
using static Upgrade.WSClient;

namespace TigerCub
{
    public class DockingStation : BaseDevice, IDisposable, IProgress
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DockingStation));
        #region Constants
        public delegate void TimeoutHandler(byte c );
        public delegate void StatusUpdateHandler(DockingStation sender);
        public delegate void CubStatusUpdateHandler(DockingStation sender,bool status);
        public delegate void ReadFlashUpdateHandler(byte[] data);
        public delegate void WriteFlashUpdateHandler(byte[] data);
        public delegate void CodeInfoUpdateHandler(DockingStation station);
        /// <summary>
        /// Exact size WriteCodeFile accepts; 32768 bytes is 1024 chunks of 32, and it still fits
        /// the UInt16 length that SendUpgrade sends.
        /// </summary>
        const int CODE_LENGTH = 32768;
        #endregion
        #region Members
        /// <summary>
        /// Cleared by Remove. CubDockMonitor checks it both before and after each sleep, so no
        /// status request is queued after Remove, though the loop may still wait out one poll
        /// interval.
        /// </summary>
        bool running = true;
        int poll_rate = 1000;
        /// <summary>
        /// Stays false until EnableDock; while false, the IsCubDocked setter forces the flag to
        /// false and raises no event.
        /// </summary>
        bool _enable_dock = false;
        bool _isCubDocked = false;
        byte _led1colour = 0;
        byte _led2colour = 0;
        IProgress _progress = null;
        // write code data
        int _eeprom_address = 0;
        /// <summary>
        /// Together with _eeprom_address and _eeprom_offset, this is the cursor of the current
        /// chunked write; WriteCodeFile and WriteUpgradeFile reset all three, and the write and
        /// reply handlers advance them.
        /// </summary>
        int _eeprom_length = 0;
        int _eeprom_offset = 0;
        byte[] _write_code_data = null;
        System.IO.FileStream _tempfile = null;
        bool _erased_flash = false;
        public enum ValveConfiguration { G1=0, G2=1, G3=2 };
        /// <summary>
        /// These values go straight out as the LED2 colour byte, and all of them stay within the 0
        /// to 7 range that LED2Colour keeps.
        /// </summary>
        public enum StatusColours { RED = 4, YELLOW = 6, GREEN = 2 };
        /// <summary>
        /// Last colour passed to SetStatusLED, which AlertCub sends again; it holds 0 until
        /// SetStatusLED is first called.
        /// </summary>
        StatusColours _statusColour;
        /// <summary>
        /// Upgrade step, included in every progress event and checked by HandleCodeWrite and
        /// HandleUpgradeWrite to decide whether the next step starts; it is set to WritingUpgrade1
        /// only by SendUpgrade(path, filename, autostarted).
        /// </summary>
        CommsStage _stage;
        #endregion
        #region constructor
        /// <summary>
        /// SerialNo starts as the connector name and is replaced once a code-info reply arrives.
        /// The connector events are hooked here and unhooked again in Remove.
        /// </summary>
        public DockingStation(CubConnector connector)
            : base()
        {
            running = true;
            this.Name = connector.Name;
            this.SerialNo = Name;
            this.Connector = connector;
            FirmwareVersion = "";
            Present = true;
            _enable_dock = false;
            log.Debug("Creating DockingStation " + Name);
            Cub = new TigerCub(this);
            log.Debug("DockingStation " + Name + " has Cub " + Cub.ToString());
            Connector.MessageReceivedEvent += new DockMessage.MessageReceivedEventHandler(DockingStation_MessageReceivedEvent);
            Connector.MessageFailedEvent += new DockMessage.MessageReceivedEventHandler(DockingStation_MessageFailedEvent);
            Connector.MessageTimeoutEvent += new DockMessage.MessageReceivedEventHandler(DockingStation_MessageTimeoutEvent);
            {
                poll_rate = 1000;
                try
                {
                    // A missing CubMonitorRate setting makes int.Parse throw
                    // ArgumentNullException, and a non-numeric one throws FormatException; both
                    // are swallowed, so the rate stays at 1000 ms.
                    poll_rate = int.Parse(ConfigurationSettings.AppSettings["CubMonitorRate"]);
                }
                catch (FormatException) 
                { 
                }
                catch (ArgumentNullException)
                {
                }
                log.Info("Cub Poll Rate: " + poll_rate);
            }
        } 
        /// <summary>
        /// Unsubscribing with new delegate instances works because delegates compare equal by
        /// target and method. After this the Connector is null.
        /// </summary>
        public void Remove()
        {
            running = false;
            // close down connection
            Connector.MessageReceivedEvent -= new DockMessage.MessageReceivedEventHandler(DockingStation_MessageReceivedEvent);
            Connector.MessageFailedEvent -= new DockMessage.MessageReceivedEventHandler(DockingStation_MessageFailedEvent);
            Connector.MessageTimeoutEvent -= new DockMessage.MessageReceivedEventHandler(DockingStation_MessageTimeoutEvent);
            Connector.Close();
            Connector = null;
        }
        /// <summary>
        /// Enables dock tracking and requests status at once, so a Cub already in the dock is
        /// reported by the next status reply.
        /// </summary>
        public void EnableDock()
        {
            _enable_dock = true;
            ReadStatus();
        }
        /// <summary>
        /// Blocks the calling thread, sleeping poll_rate milliseconds between status requests,
        /// until Remove clears running.
        /// </summary>
        public void CubDockMonitor()
        {
            while (running)
            {
                Thread.Sleep(poll_rate);
                if (running) ReadStatus();
            }
        }

        /// <summary>
        /// Connector-level events are forwarded to the private handlers in the Commands region; the
        /// failure handler there is empty, so connector-level failures change nothing here.
        /// </summary>
        void DockingStation_MessageFailedEvent(DockMessage m)
        {
            m_MessageFailedEvent(m);
        }

        private void DockingStation_MessageReceivedEvent(DockMessage m)
        {
             m_MessageReceivedEvent(m);
        }

        private void DockingStation_MessageTimeoutEvent(DockMessage m)
        {
            m_MessageTimeoutEvent(m);
        }




        public UInt16 DockCodeVersion { get; set; }
        public UInt16 DockCodeCRC { get; set; }
        /// <summary>
        /// Setting the same value again raises nothing; only a change raises CubDocked, and only
        /// while docking is enabled.
        /// </summary>
        public bool IsCubDocked 
        {
            get
            {
                return _isCubDocked;
            }
            set
            {
                if (_enable_dock)
                {
                    if (_isCubDocked != value)
                    {
                        _isCubDocked = value;
                        OnCubDocked(_isCubDocked);
                    }
                }
                else
                {
                    log.Debug("Cub dock ignored as not ready");
                    _isCubDocked = false;
                }
            }
        }
        public double ChargeCurrent { get; set; }
        public bool MainsPowerStatus { get; set; }
        public bool FuseStatus { get; set; }
        public bool CanCalibrate { get; set; }

        public TigerCub Cub { get; set; }
        public CubConnector Connector { get; private set; }
        /// <summary>
        /// Values above 7 are stored as 0, so assigning 9 leaves the colour at 0; LED2Colour
        /// follows the same rule.
        /// </summary>
        public byte LED1Colour
        {
            get
            {
                return _led1colour;
            }
            set
            {
                _led1colour = value;
                if (_led1colour > 7) _led1colour = 0;
            }
        }
        public byte LED2Colour
        {
            get
            {
                return _led2colour;
            }
            set
            {
                _led2colour = value;
                if (_led2colour > 7) _led2colour = 0;
            }
        }
        public bool LEDGreenStatus { get; set; }
        public bool LEDRedStatus { get; set; }

        #endregion
        #region EEPROM Commands
        /// <summary>
        /// Command 4 with the address as four bytes run through CubConnector.ReverseBytes; a 132
        /// reply is passed to ReadFlash subscribers.
        /// </summary>
        public void ReadEEPROM(int address)
        {
            DockMessage m = new DockMessage();
            m.Command = 4;
            m.Data = CubConnector.ReverseBytes(BitConverter.GetBytes(address));
            m.Timeout = 5000;
            Connector.SendMessage(m);
        }
        /// <summary>
        /// The payload is always 36 bytes: four address bytes followed by up to 32 data bytes.
        /// Longer data is cut to 32 bytes, and shorter data leaves the remaining bytes zero.
        /// </summary>
        public void WriteEEPROM(int address, byte[] data)
        {
            DockMessage m = new DockMessage();
            m.Command = 5;
            byte[] a = CubConnector.ReverseBytes(BitConverter.GetBytes(address));
            m.Data = new byte[4 + 32];
            m.Timeout = 10000;
            Array.Copy(a, 0, m.Data, 0, 4);
            Array.Copy(data, 0, m.Data, 4, data.Length > 32 ? 32 : data.Length);
            Connector.SendMessage(m);
        }

        public delegate void WriteDoneDelegate(DockingStation station);
        public bool WriteResult { get; set; }
        /// <summary>
        /// Returns without sending anything unless the image is exactly CODE_LENGTH bytes.
        /// Otherwise it copies the image, resets the cursor to address 0, and sends the first
        /// chunk; the rest follow one per reply through HandleCodeWrite.
        /// </summary>
        public void WriteCodeFile(byte[] data, IProgress progress)
        {
            _tempfile = null;
            _progress = progress;
            if (data.Length != CODE_LENGTH) return;
            _eeprom_address = 0;
            _eeprom_length = CODE_LENGTH;
            _eeprom_offset = 0;
            _write_code_data = new byte[CODE_LENGTH];
            Array.Copy(data, _write_code_data, CODE_LENGTH);
            WriteCodeSection();
        }
        /// <summary>
        /// Sends the chunk at the current cursor with command 5, reporting progress before the
        /// send; progress therefore reaches total only in the completion or failure handlers.
        /// </summary>
        private void WriteCodeSection()
        {
            log.Debug("Writing data to " + _eeprom_address);

			if (_progress != null)
			{
				_progress.Progress(_eeprom_length, _eeprom_offset);
			}
			DockMessage m = new DockMessage();
            m.Command = 5;
            byte[] a = CubConnector.ReverseBytes(BitConverter.GetBytes(_eeprom_address));
            m.Data = new byte[4 + 32];
            m.Timeout = 10000;
            Array.Copy(a, 0, m.Data, 0, 4);
            // For the final chunk fewer than 32 bytes may remain; with 40 bytes left after offset
            // 0, the second call copies 8 and leaves the other 24 zero.
            int l = (_eeprom_length - _eeprom_offset);
            Array.Copy(_write_code_data, _eeprom_offset, m.Data, 4, l > 32 ? 32 : l);
			// Handlers are attached per message, so only messages of the write sequences reach the
			// code-write state machine.
			m.MessageReceivedEvent+=new DockMessage.MessageReceivedEventHandler(m_CodeMessageReceivedEvent);
			m.MessageFailedEvent+=new DockMessage.MessageReceivedEventHandler(m_CodeMessageFailedEvent);
			Connector.SendMessage(m);
        }
		
		/// <summary>
		/// Routes a failed write-sequence message by its command number: 5 ends a code write, 11
		/// and 12 end an info-memory write, and 8 ends the transfer request.
		/// </summary>
		private void m_CodeMessageFailedEvent(DockMessage m)
		{
            switch (m.Command)
            {
                case 5:
                    HandleCodeWriteTimeout();
                    break;
                case 11:
                case 12:
                    HandleUpgradeWriteTimeout();
                    break;
                case 8:
                  HandleUpgradeTimeout();
                    break;
            }
      }


        /// <summary>
        /// 133 continues a code write, 139 and 140 continue an info-memory write, and 10 is treated
        /// as upgrade failure.
        /// </summary>
        private void m_CodeMessageReceivedEvent(DockMessage m)
        {
            switch (m.Command)
            {
                case 133:
                    if (_tempfile!=null) _tempfile.Write(m.Data, 0, m.Data.Length);
                    HandleCodeWrite(); 
                    break;
                case 139:
                case 140:
                    HandleUpgradeWrite();
                    break;
                case 136: // outcome of the reprogram process
                    HandleUpgradeReply();
                    break;
                case 10:
                    HandleUpgradeFail();
                    break;
            }

        }
        /// <summary>
        /// Resets _stage so the upgrade chain goes no further, then reports full progress and
        /// raises WriteCodeDone with WriteResult false.
        /// </summary>
        public void HandleCodeWriteTimeout()
        {
            log.Error("Writing data timeout at " + _eeprom_address);
            WriteResult = false;
            _stage = CommsStage.None;
            if (_tempfile != null)
            {
                _tempfile.Close();
                _tempfile = null;
            }
            if (_progress != null)
            {
                _progress.Progress(100, 100);
            }
            OnWriteCodeDone();
        }
        /// <summary>
        /// The cursor advances only after the reply, so a chunk counts as written only once it is
        /// acknowledged. Writing stops at the end of the data or below address 65535, whichever
        /// comes first.
        /// </summary>
        public void HandleCodeWrite()
        {
            // command completed
            _eeprom_offset += 32;
            _eeprom_address += 32;
            // For a full image, offsets 0, 32, … 32736 are sent, which is 1024 chunks; after the
            // last reply the offset reaches 32768 and the loop ends.
            if (_eeprom_offset < _eeprom_length && _eeprom_address<65535)
            {
                WriteCodeSection();
                return;
            }
            if(_tempfile!=null)
            {
                _tempfile.Close();
                _tempfile = null;
            }
            log.Debug("Writing data complete");
            WriteResult = true;
            // In an upgrade, the info-memory write is started before WriteCodeDone is raised, so
            // subscribers see stage WritingUpgrade2 already in progress.
            if (_stage == CommsStage.WritingUpgrade1)
            {
                _stage = CommsStage.WritingUpgrade2;
                WriteUpgradeFile(UpgradeBin, this);
            }
            OnWriteCodeDone();
        }
        public event WriteDoneDelegate WriteCodeDone;
        private void OnWriteCodeDone()
        {
            WriteDoneDelegate del = WriteCodeDone;
            if (del != null)
            {
                del(this);
            }
        }
        public event WriteDoneDelegate WriteUpgradeDone;
        private void OnWriteUpgradeDone()
        {
            WriteDoneDelegate del = WriteUpgradeDone;
            if (del != null)
            {
                del(this);
            }
        }

        public event WriteDoneDelegate UpgradeDone;
        private void OnUpgradeDone()
        {
            WriteDoneDelegate del = UpgradeDone;
            if (del != null)
            {
                del(this);
            }
        }



        /// <summary>
        /// Starts at 0x1800 with the erase flag cleared; 0x1800 is a multiple of 128, so the first
        /// message is an erase.
        /// </summary>
        public void WriteUpgradeFile(byte[] data, IProgress progress)
        {
            _progress = progress;
            _eeprom_address = 0x1800;
            _eeprom_length = data.Length;

            _eeprom_offset = 0;
            _write_code_data = new byte[_eeprom_length];
            Array.Copy(data, _write_code_data, _eeprom_length);
            _erased_flash = false;
            WriteUpgradeSection();
        }
        private void WriteUpgradeSection()
        {
            DockMessage m;
            // At each address that is a multiple of 128, an erase (command 11) is sent first and
            // the flag is set, so the next call writes (command 12) at the same address. Example:
            // erase 0x1800, write 0x1800, 0x1820, 0x1840, 0x1860, then erase 0x1880.
            if ((_eeprom_address & 0x7f) == 0 && !_erased_flash)
            {
                log.Debug("Erasing info memory at " + _eeprom_address);
                // need to erase each new 128 byte segment, followed by the write command
                m = new DockMessage();
                m.Timeout = 5000;
                m.Command = 11;
                m.Data = CubConnector.ReverseBytes(BitConverter.GetBytes((UInt16)_eeprom_address));
                _erased_flash = true; // next time to write
            }
            else
            {
                log.Debug("Writing info memory at " + _eeprom_address);

                _erased_flash = false; // next time in case still in that 128 byte segment so no erase
                m = new DockMessage();
                m.Timeout = 5000;
                m.Command = 12;
                byte[] a = CubConnector.ReverseBytes(BitConverter.GetBytes((UInt16)_eeprom_address));
                m.Data = new byte[2 + 32];
                Array.Copy(a, 0, m.Data, 0, 2);
                int l = (_eeprom_length - _eeprom_offset);
                Array.Copy(_write_code_data, _eeprom_offset, m.Data, 2, l > 32 ? 32 : l);

                if (_progress!=null)
                {
                    _progress.Progress(_eeprom_length, _eeprom_offset);
                }
                // The cursor moves only on writes, so an erase reply leads straight to the write
                // for the same address.
                _eeprom_offset += 32;
                _eeprom_address += 32;  
            }
            m.MessageReceivedEvent += new DockMessage.MessageReceivedEventHandler(m_CodeMessageReceivedEvent);
            m.MessageFailedEvent += new DockMessage.MessageReceivedEventHandler(m_CodeMessageFailedEvent);
            Connector.SendMessage(m);
        }




        /// <summary>
        /// Ends the info-memory step with WriteResult false and clears _stage, so no transfer
        /// request is sent.
        /// </summary>
        public void HandleUpgradeWriteTimeout()
        {
            WriteResult = false;
            _stage = CommsStage.None;
            if (_progress != null)
            {
                _progress.Progress(100, 100);
            }
            OnWriteUpgradeDone();
        }
        /// <summary>
        /// Unlike HandleCodeWrite, this does not move the cursor, because WriteUpgradeSection
        /// already did when it sent the write.
        /// </summary>
        public void HandleUpgradeWrite()
        {
            // command completed
                if (_eeprom_offset < _eeprom_length && _eeprom_address<65535)
                {
                    WriteUpgradeSection();
                    return;
                }
            log.Debug("Writing info memory complete");
            WriteResult = true;
            if (_stage == CommsStage.WritingUpgrade2)
            {
				_stage=CommsStage.WritingUpgrade3;
                // The transfer request covers the whole code image from address 0: a 32768-byte
                // image is sent as length 32768, which fits a UInt16.
                SendUpgrade(0, (UInt16)FirmwareData.Length, FileCsum);
            }
            OnWriteUpgradeDone();
        }
		
		
		/// <summary>
		/// Sends the instruction to transfer the section of code to the main code
		/// </summary>
		/// <param name="address">address of section in firmware</param>
		/// <param name="length">length of section</param>
		/// <param name="csum">checksum of firmware</param>
        public void SendUpgrade(UInt16 address, UInt16 length, UInt16 csum)
        {
            DockMessage m = new DockMessage();
            m.Timeout = 10000; // takes a second or so for Cub to reset and recheck the code
            m.Command = 8;
            byte[] a = CubConnector.ReverseBytes(BitConverter.GetBytes(address));
            byte[] l = CubConnector.ReverseBytes(BitConverter.GetBytes(length));
            byte[] c = CubConnector.ReverseBytes(BitConverter.GetBytes(csum));
            // The payload is six bytes: address, length and checksum, each as two bytes taken
            // after CubConnector.ReverseBytes.
            m.Data = new byte[6];
            Array.Copy(a, 0, m.Data, 0, 2);
            Array.Copy(l, 0, m.Data, 2, 2);
            Array.Copy(c, 0, m.Data, 4, 2);
            m.MessageReceivedEvent += new DockMessage.MessageReceivedEventHandler(m_CodeMessageReceivedEvent);
            m.MessageFailedEvent += new DockMessage.MessageReceivedEventHandler(m_CodeMessageFailedEvent);
            Connector.SendMessage(m);
        }

        /// <summary>
        /// A 10 reply during the chain ends it: _stage becomes WritingUpgradeFailed, progress is
        /// reported as complete, and UpgradeDone is raised with WriteResult false.
        /// </summary>
        public void HandleUpgradeFail()
        {
            log.Error("Writing upgrade eeprom faail ");
            WriteResult = false;
            _stage = CommsStage.WritingUpgradeFailed;
            if (_tempfile != null)
            {
                _tempfile.Close();
                _tempfile = null;
            }
            if (_progress != null)
            {
                _progress.Progress(100, 100);
            }
            OnUpgradeDone();
        }
        public void HandleUpgradeTimeout()
        {
            log.Error("Writing upgrade timeout ");
            WriteResult = false;
            _stage = CommsStage.WritingUpgradeFailed;
            if (_tempfile != null)
            {
                _tempfile.Close();
                _tempfile = null;
            }
            if (_progress != null)
            {
                _progress.Progress(100, 100);
            }
            OnUpgradeDone();
        }
        /// <summary>
        /// The 136 reply to command 8 finishes the chain with stage WrittenUpgrade and WriteResult
        /// true.
        /// </summary>
        public void HandleUpgradeReply()
        {
            // command completed
            log.Debug("Writing upgrade complete");
            WriteResult = true;
            _stage = CommsStage.WrittenUpgrade;
           
            if (_progress != null)
            {
                _progress.Progress(100, 100);
            }
            OnUpgradeDone();
        }


        #endregion
        #region Commands
        /// <summary>
        /// The 135 reply fills DockCodeVersion, FirmwareVersion, DockCodeCRC and SerialNo and then
        /// raises CodeInfoUpdate.
        /// </summary>
        public void ReadCodeInfo()
        {
            DockMessage m = new DockMessage();
            m.Slave = 0; // does not matter
            m.Command = 7;
            Connector.SendMessage(m);
        }
        /// <summary>
        /// The 131 reply updates the dock and power flags and the charge current, and raises
        /// StatusUpdate.
        /// </summary>
        public void ReadStatus()
        {
            DockMessage m = new DockMessage();
            m.Slave = 0; // does not matter
            m.Command = 3;
            Connector.SendMessage(m);
        }
        public void SetLED()
        {
            DockMessage m = new DockMessage();
            m.Slave = 0; // does not matter
            m.Data = new byte[3];
            m.Data[0] = LED1Colour;
            m.Data[1] = LED2Colour;
            // Third byte: bit 0 set for the green status, bit 1 for the red; both true gives 3.
            m.Data[2] = (byte)((LEDGreenStatus ? 1 : 0) | (LEDRedStatus ? 2 : 0));
            m.Command = 9;
            Connector.SendMessage(m);
        }
        /// <summary>
        /// Sets LED1 to 2, green on and red off, and LED2 to the colour's value, then sends all of
        /// it together.
        /// </summary>
        public void SetStatusLED(StatusColours colour)
        {
            _statusColour = colour;
            LED1Colour = 2;
            LEDGreenStatus = true;
            LEDRedStatus = false;
            LED2Colour = (byte)colour;
            SetLED();
        }
        /// <summary>
        /// Maps each configuration to a valve byte: G1 sends 0, G2 sends 0x0A (p2 and v2), G3 sends
        /// 0x05 (p1 and v1).
        /// </summary>
        public void SetValves(ValveConfiguration config)
        {
            switch (config)
            {
                case ValveConfiguration.G1:
                    SetValves(false, false, false, false);
                    break;
                case ValveConfiguration.G2:
                    SetValves(false, true, false, true);
                    break;
                case ValveConfiguration.G3:
                    SetValves(true, false, true, false);
                    break;
            }
        }
        public void SetValves(bool p1, bool p2, bool v1, bool v2 )
        {
            DockMessage m = new DockMessage();
            m.Slave = 0; // does not matter
            m.Data = new byte[1];
            // Bits from low to high are p1, p2, v1, v2.
            m.Data[0] = (byte)((p1 ? 1 : 0) | (p2 ? 2 : 0) | (v1 ? 4 : 0) | (v2 ? 8 : 0));
            m.Command = 13;
            Connector.SendMessage(m);
        }
        /// <summary>
        /// After the alert is queued, the last status colour is sent again when a Cub is docked.
        /// </summary>
        public void AlertCub()
        {
            DockMessage m = new DockMessage();
            m.Slave = 0; // does not matter
            m.Timeout = 5000;
            m.Command = 10;
            Connector.SendMessage(m);
            if (_isCubDocked && Cub != null)
            {
                SetStatusLED(_statusColour);
            }
        }

        /// <summary>
        /// Wraps a CubMessage in command 2 and uses its timeout; a 130 reply is handed back through
        /// m.Cub.ProcessResponse, and a timeout goes to m.Cub.MessageTimeout.
        /// </summary>
        public void SendCubMessage(CubMessage cub)
        {
            log.Debug("Queue Cub message " + cub.Command.ToString("X2"));
            DockMessage m = new DockMessage();
            m.Cub = cub;
            m.Slave = 0; // does not matter
            m.Data = cub.FormatMessageToSend();
            m.Command = 2;
            m.Timeout = cub.Timeout;
            Connector.SendMessage(m);
        }

        /// <summary>
        /// Timeouts of wrapped Cub messages are reported to their own CubMessage; any other command
        /// is raised through Timeout with its command number.
        /// </summary>
        private void m_MessageTimeoutEvent(DockMessage m)
        {
            switch (m.Command)
            {
                case 2:
                    {
                        if (m.Cub != null)
                        {
                            m.Cub.MessageTimeout();
                        }
                        break;
                    }
                default:
                    OnTimeout(m.Command);
                    break;
            }
        }
        private void m_MessageFailedEvent(DockMessage m)
        {

        }
        private void m_MessageReceivedEvent(DockMessage m)
        {
            switch (m.Command)
            {
                default:
                    break;
                case 135:
                    DockCodeVersion = BitConverter.ToUInt16(m.Data, 0);
                    // The high byte becomes the middle part and the low byte the last: a value of
                    // 0x0203 (515) gives "0.2.3".
                    FirmwareVersion = "0." + (DockCodeVersion / 256).ToString("0") + "." + (DockCodeVersion % 256).ToString("0");
                    DockCodeCRC = BitConverter.ToUInt16(m.Data,2);
                    // Bytes 4 to 11 form a hex serial prefixed with D; shorter replies fall back
                    // to the connector name.
                    if (m.Data.Length >= 12)
                    {
                        byte[] s = new byte[8];
                        Array.Copy(m.Data, 4, s, 0, s.Length);
                        SerialNo = "D" + BitConverter.ToString(s).Replace("-", "");
                    }
                    else
                    {
                        SerialNo = Name;
                    }
                    OnCodeInfoUpdate();
                    break;
                case 131:
                    // Bits 1 and 2 have inverted sense: set means MainsPowerStatus or FuseStatus
                    // false. For example, a first byte of 0x09 gives docked, mains true, fuse true
                    // and CanCalibrate true.
                    IsCubDocked = (m.Data[0] & 1) == 1;
                    MainsPowerStatus = ((m.Data[0] & 2) == 0);
                    FuseStatus = ((m.Data[0] & 4) == 0);
                    CanCalibrate = ((m.Data[0] & 8) == 8);
                    // The raw 16-bit value is multiplied by the fixed factor on the next line
                    // before StatusUpdate is raised.
                    ChargeCurrent = BitConverter.ToUInt16(CubConnector.ReverseBytes(m.Data), 0);
                    ChargeCurrent *= 0.632265303119482;
                    OnStatusUpdate();
                    break;
                case 130:
                    if (m.Cub != null) m.Cub.ProcessResponse(m.Data);
                    break;
                case 133:
                    OnWriteFlash(m.Data);
                    break;
                case 132:
                    OnReadFlash(m.Data);
                    break;
            }
        }

        public event ReadFlashUpdateHandler ReadFlash;
        private void OnReadFlash(byte[] data)
        {
            ReadFlashUpdateHandler del = ReadFlash;
            if (del != null)
            {
                del(data);
            }
        }
        public event WriteFlashUpdateHandler WriteFlash;
        private void OnWriteFlash(byte[] data)
        {
            WriteFlashUpdateHandler del = WriteFlash;
            if (del != null)
            {
                del(data);
            }
        }
        public event CodeInfoUpdateHandler CodeInfoUpdate;
        private void OnCodeInfoUpdate()
        {
            CodeInfoUpdateHandler del = CodeInfoUpdate;
            if (del != null)
            {
                del(this);
            }
        }
        public event TimeoutHandler Timeout;
        private void OnTimeout(byte c)
        {
            TimeoutHandler del = Timeout;
            if (del != null)
            {
                del(c);
            }
        }
        public event StatusUpdateHandler StatusUpdate;
        private void OnStatusUpdate()
        {
            StatusUpdateHandler del = StatusUpdate;
            if (del != null)
            {
                del(this);
            }
        }
        public event CubStatusUpdateHandler CubDocked;
        private void OnCubDocked(bool status )
        {
            CubStatusUpdateHandler del = CubDocked;
            if (del != null)
            {
                del(this, status);
            }

            // On docking, subscribers are told first. The thread that delivered the status reply
            // then blocks for a second before the ID, code info and battery requests are queued;
            // on undocking, all valve bits are cleared.
            if (status)
            {
                log.Debug("DockingStation seen Cub arrived - queuing initial messages");
                // a bit of a cheat - allow a second for the code to switch from upgrade to normal mode before
                // polling the Cub
                Thread.Sleep(1000);
                if (Cub != null)
                {
                    Cub.ReadID();
                    Cub.ReadCodeInfo();
                    Cub.GetBattery();
                }
            }
            else
            {
                // Same byte as ValveConfiguration.G1.
                SetValves(false,false,false,false); 
            }
            
        }
        #endregion

        public override TigerSoftwareType FirmwareType()
        {
            return TigerSoftwareType.DotCubDockBin;
        }

        public override bool StartUpgrade(bool autostarted)
        {
            return StartUpgrade(autostarted, TigerSoftwareType.DotCubDockBin);
        }

        /// <summary>
        /// Loads the image through FirmwareLoad, sets stage WritingUpgrade1, and starts the code
        /// write. The rest of the chain runs from the reply handlers, so true here means only that
        /// the first step was started.
        /// </summary>
        public override bool SendUpgrade(string path, string filename, bool autostarted)
        {
            try
            {
                if (!FirmwareLoad(path, filename, 0, "dockupgrader.bin"))
                {
                    UpgradeFailReason = "Invalid or incomplete upgrade file";
                    return false;
                }
                _stage = CommsStage.WritingUpgrade1;
                WriteCodeFile(this.FirmwareData, this);
                return true;
            }
            catch (Exception ex)
            {
                UpgradeFailReason = "Invalid or incomplete upgrade file " + ex.Message;
                log.Error("Problem loading updrade " + filename + " from " + path + " : " + ex.Message);
            }
            return false;
        }


        /// <summary>
        /// Disposing unhooks and closes the connector through Remove, so the station cannot send
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            Remove();
        }

        /// <summary>
        /// The station passes itself as the progress sink when it starts an upgrade, so chunk
        /// progress arrives here. The arguments are reordered into ProgressEventArgs as offset then
        /// total, with the current _stage attached.
        /// </summary>
        public void Progress(int total,int offset)
        {
            OnProgress(new ProgressEventArgs(this,offset,total,_stage));
        }

        public event ProgressEventHandler ProgessEvent;
        public delegate void ProgressEventHandler(ProgressEventArgs args);
        private void OnProgress(ProgressEventArgs args)
        {
            ProgressEventHandler del = ProgessEvent;
            if (del != null)
            {
                del(args);
            }
        }

    }
}
