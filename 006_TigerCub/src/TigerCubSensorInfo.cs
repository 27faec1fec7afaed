/*
 * Sends cub commands through Station.SendCubMessage, and each CubMessage carries its own reply and
 * timeout handlers. Multi-block jobs (config read and write, code, datalog and upgrade writes,
 * datalog read) keep their position in shared fields: _eeprom_address, _eeprom_offset and
 * _eeprom_length. Each job sends its next block only from the reply handler of the previous one.
 * Because of this, a second job started before the first finishes overwrites its state. Single
 * commands go through DispatchMessage; its handler stores parsed values in properties and then
 * forwards every reply on CubResponse. The end of each job is raised through its own done event,
 * and writes report their outcome in WriteResult.
 */
using System;
using System.Linq;

namespace TigerCub
{
	public partial class TigerCub
	{
		#region IO Direction and State

		/// <summary>
		/// Timeouts of sensor-info requests are dropped; no event is raised for them.
		/// </summary>
		private void m_CubTimeoutEventSensor(CubMessage m)
		{
		}

		/// <summary>
		/// Relabels sensor-info replies on the message itself before forwarding them: 0x82 goes out
		/// as 0xFF and 0x81 as 0xFE. This keeps them apart from the same codes that
		/// m_CubResponseEvent passes on. Any other code besides 0x80 is ignored.
		/// </summary>
		private void m_CubResponseEventSensor(CubMessage m)
		{
			switch (m.Command)
			{
				case 0x80:
					log.Error("Cub Reply Error: " +  m.Data[0]);
					break;
				case 0x82:
					m.Command = 0xFF;
					OnCubResponse(m);
					break;
				case 0x81:
					m.Command = 0xFE;
					OnCubResponse(m);
					break;
			}
		}

		private void m_CubResponseEventName(CubMessage m)
		{
			switch (m.Command)
			{
				case 0x80:
					log.Error("Cub Reply Error: " + m.Data[0]);
					break;
				// A write to the name area is acknowledged here, and the name is then read back so
				// CubNamed reports what the device holds.
				case 0x82:
					ReadName();
					break;
				case 0x81:
					// A first byte of 0xFF counts as no name, so Name falls back to SerialNo.
					if (m.Data[0] == 0xFF)
					{
						_name = "";
					}
					else
					{
						// Strips surrounding whitespace, then the NUL padding of the fixed-size
						// block.
						_name = System.Text.Encoding.ASCII.GetString(m.Data).Trim().Trim(new char[] { '\0' });
					}
					OnCubNamed(Name);
					break;
			}
		}

		void m_CubResponseEventConfig(CubMessage m)
		{
			switch (m.Command)
			{
				// An error reply ends the transfer as a timeout does; only a read holds the file.
				case 0x80:
					log.Error("Cub Reply Error: " + m.Data[0]);
					if (_filestream != null) HandleConfigReadTimeout();
					else HandleConfigWriteTimeout();
					break;
				// An acknowledged write block moves the config write on to its next block.
				case 0x82:
					HandleConfigWrite();
					break;
				case 0x81:
					HandleConfigRead(m.Data);
					break;
			}
		}
		/// <summary>
		/// A timeout carries the original request command: 1 for a read block, 2 for a write block.
		/// </summary>
		void m_CubTimeoutEventConfig(CubMessage m)
		{
			switch (m.Command)
			{
				case 1:
					HandleConfigReadTimeout();
					break;
				case 2:
					HandleConfigWriteTimeout();
					break;
			}
		}

		/// <summary>
		/// Upgrade sequence replies: both 0x8C and 0x8E continue with the next erase or write step,
		/// and 0x8D is ignored.
		/// </summary>
		void m_CubResponseEventInfo(CubMessage m)
		{
			switch (m.Command)
			{
				case 0x80:
					log.Error("Cub Reply Error: " + m.Data[0]);
					HandleUpgradeWriteTimeout();
					break;
				case 0x8C:
				case 0x8E:
					HandleUpgradeWrite();
					break;
				case 0x8D:
					break;
			}
		}
		void m_CubTimeoutEventInfo(CubMessage m)
		{
			switch (m.Command)
			{
				// 12 and 14 are 0x0C and 0x0E, the write and erase commands that
				// WriteUpgradeSection sends.
				case 12:
				case 14:
					HandleUpgradeWriteTimeout();
					break;
				case 13:
					break;
			}
		}

		void m_CubResponseEventDatalog(CubMessage m)
		{
			switch (m.Command)
			{
				// An error reply ends the datalog read the same way a timeout does: the file is
				// closed and ReadDatalogDone is raised.
				case 0x80:
					log.Error("Cub Reply Error: " + m.Data[0]);
					HandleDatalogReadTimeout();
					break;
				case 0x81:
					HandleDatalogRead(m.Data);
					break;
				case 0x82:
					break;
			}
		}
		void m_CubTimeoutEventDatalog(CubMessage m)
		{
			switch (m.Command)
			{
				case 1:
					HandleDatalogReadTimeout();
					break;
				case 2:
					break;
			}
		}

		/// <summary>
		/// Writes at most 32 bytes at device address 0. Data is the 2-byte address followed by the
		/// payload, so longer input is cut off and shorter input is zero-filled to 34 bytes.
		/// Because the address value is 0, the first two of the four bytes returned from
		/// ReverseBytes are 00 00.
		/// </summary>
		public void WriteSensorInfo(byte[] data)
		{
			CubMessage msg = new CubMessage();
			msg.Timeout = 5000;
			msg.Command = 0x02;
			byte[] addr = CubConnector.ReverseBytes(BitConverter.GetBytes(0));
			msg.Data = new byte[34];
			Array.Copy(addr, 0, msg.Data, 0, 2);
			Array.Copy(data, 0, msg.Data, 2, data.Length > 32 ? 32 : data.Length);
			msg.CubResponseEvent += new CubMessage.CubResponseEventHandler(m_CubResponseEventSensor);
			msg.CubTimeoutEvent += new CubMessage.CubResponseEventHandler(m_CubTimeoutEventSensor);
			Station.SendCubMessage(msg);
		}

		/// <summary>
		/// Frames the line's GetConfig bytes exactly as the byte[] overload does.
		/// </summary>
		public void WriteSensorInfo(SensorTableLine line)
		{
			byte[] data = line.GetConfig();

			CubMessage msg = new CubMessage();
			msg.Timeout = 5000;
			msg.Command = 0x02;
			byte[] addr = CubConnector.ReverseBytes(BitConverter.GetBytes(0));
			msg.Data = new byte[34];
			Array.Copy(addr, 0, msg.Data, 0, 2);
			Array.Copy(data, 0, msg.Data, 2, data.Length > 32 ? 32 : data.Length);
			msg.CubResponseEvent += new CubMessage.CubResponseEventHandler(m_CubResponseEventSensor);
			msg.CubTimeoutEvent += new CubMessage.CubResponseEventHandler(m_CubTimeoutEventSensor);
			Station.SendCubMessage(msg);
		}

		/// <summary>
		/// Reads the block at address 0; its 0x81 reply reaches CubResponse relabelled as 0xFE.
		/// </summary>
		public void ReadSensorInfo()
		{
			CubMessage msg = new CubMessage();
			msg.Command = 0x01;
			ushort addr = 0;
			msg.Data = CubConnector.ReverseBytes(BitConverter.GetBytes(addr));
			msg.CubResponseEvent += new CubMessage.CubResponseEventHandler(m_CubResponseEventSensor);
			msg.CubTimeoutEvent += new CubMessage.CubResponseEventHandler(m_CubTimeoutEventSensor);
			Station.SendCubMessage(msg);
		}

		/// <summary>
		/// Only a reply handler is attached, so if the device never answers, CubNamed is not
		/// raised.
		/// </summary>
		public void ReadName()
		{
			CubMessage msg = new CubMessage();
			msg.Command = 0x01;
			ushort addr = TigerCub.EEPROM_NAME;
			msg.Data = CubConnector.ReverseBytes(BitConverter.GetBytes(addr));
			msg.CubResponseEvent += new CubMessage.CubResponseEventHandler(m_CubResponseEventName);
			Station.SendCubMessage(msg);
		}
		#endregion

		#region Configuration

		/// <summary>
		/// State shared by every block transfer. _write_config_data is a private copy of the
		/// outgoing bytes, _eeprom_address is the device address of the current block,
		/// _eeprom_offset counts bytes already moved, and _eeprom_length is the total.
		/// </summary>
		byte[] _write_config_data;
		ushort _eeprom_address;
		int _eeprom_length;
		int _eeprom_offset;
		/// <summary>
		/// Set by an erase step so that the next WriteUpgradeSection call writes instead of erasing
		/// again.
		/// </summary>
		bool _erased_flash = false;
		IProgress _progress;
		public void WriteConfig(byte[] data, IProgress progress)
		{
			_progress = progress;
			// Input of any other length returns without sending anything and without raising
			// WriteConfigDone.
			if (data.Length != CONFIG_LENGTH) return;

			_eeprom_address = 0;
			_eeprom_length = CONFIG_LENGTH;
			_eeprom_offset = 0;
			_write_config_data = new byte[CONFIG_LENGTH];
			Array.Copy(data, _write_config_data, CONFIG_LENGTH);

			WriteConfigSection();
		}
		/// <summary>
		/// Needs exactly 16384 bytes and writes them as 512 blocks of 32 from address 0x4000.
		/// </summary>
		public void WriteCodeFile(byte[] data, IProgress progress)
		{
			_progress = progress;
			if (data.Length != CODE_LENGTH) return;

			_eeprom_address = CODE_LENGTH;
			_eeprom_length = CODE_LENGTH;
			_eeprom_offset = 0;
			_write_config_data = new byte[CODE_LENGTH];
			Array.Copy(data, _write_config_data, CODE_LENGTH);

			WriteConfigSection();
		}
		/// <summary>
		/// Accepts any length from EEPROM_STORESTART. Empty data still sends one all-zero block at
		/// 1024 before completing.
		/// </summary>
		public void WriteDatalog(byte[] data, IProgress progress)
		{
			_progress = progress;
			_eeprom_address = TigerCub.EEPROM_STORESTART;
			_eeprom_length = data.Length;
			_eeprom_offset = 0;
			_write_config_data = new byte[data.Length];
			Array.Copy(data, _write_config_data, data.Length);

			WriteConfigSection();
		}

		/// <summary>
		/// Reports progress, pauses 50 ms on the calling thread (which may be the thread running
		/// the reply handler), then sends one 32-byte write. The last block is zero-padded: with a
		/// length of 100 at offset 96, bytes2write is 4, so 4 bytes are copied and 28 zeros follow.
		/// The address only advances when HandleConfigWrite receives the acknowledgement.
		/// </summary>
		private void WriteConfigSection()
		{
			log.Debug("Writing data to " + _eeprom_address);
			if (_progress != null)
			{
				_progress.Progress(_eeprom_length, _eeprom_offset);
			}
			System.Threading.Thread.Sleep(50);

			CubMessage msg = new CubMessage();
			msg.Timeout = 5000;
			msg.Command = 0x02;
			byte[] addr = CubConnector.ReverseBytes(BitConverter.GetBytes(_eeprom_address));
			msg.Data = new byte[34];
			Array.Copy(addr, 0, msg.Data, 0, 2);
			int bytes2write = _eeprom_length - _eeprom_offset;
			Array.Copy(_write_config_data, _eeprom_offset, msg.Data, 2, bytes2write > 32 ? 32 : bytes2write);
			msg.CubResponseEvent += new CubMessage.CubResponseEventHandler(m_CubResponseEventConfig);
			msg.CubTimeoutEvent += new CubMessage.CubResponseEventHandler(m_CubTimeoutEventConfig);
			Station.SendCubMessage(msg);
		}

		/// <summary>
		/// Set just before WriteConfigDone or WriteUpgradeDone is raised; true when every block was
		/// acknowledged.
		/// </summary>
		public bool WriteResult { get; set; }

		public void HandleConfigWriteTimeout()
		{
			// The address logged is that of the failed block, because the address only advances on
			// acknowledgement.
			log.Error("Writing data timeout at " + _eeprom_address);
			WriteResult = false;
			OnWriteConfigDone();
		}

		/// <summary>
		/// Advances one block per acknowledgement and stops once every byte is sent. For the
		/// 256-byte config, the eighth acknowledgement brings the offset to 256 and ends the write.
		/// </summary>
		public void HandleConfigWrite()
		{
			_eeprom_offset += 32;
			_eeprom_address += 32;
			if (_eeprom_offset < _eeprom_length && _eeprom_address < 0xFFFF)
			{
				WriteConfigSection();
			}
			else
			{
				log.Debug("Writing data complete");
				WriteResult = true;
				OnWriteConfigDone();
			}
		}

		#endregion

		#region Upgrade

		public void WriteUpgradeFile(byte[] data, IProgress progress)
		{
			_progress = progress;
			// 0x1000 is a multiple of 64 and the flag is cleared, so the first step is always an
			// erase.
			_eeprom_address = 0x1000;
			_eeprom_length = data.Length;
			_eeprom_offset = 0;
			_write_config_data = new byte[_eeprom_length];
			Array.Copy(data, _write_config_data, _eeprom_length);
			_erased_flash = false;

			WriteUpgradeSection();
		}

		/// <summary>
		/// Interleaves erases with writes. At each address that is a multiple of 64, an erase
		/// (0x0E) goes out first, and the two following calls each write 32 bytes. Trace: erase
		/// 0x1000, write 0x1000, write 0x1020, erase 0x1040, and so on. Unlike the config write,
		/// the offset and address advance when the write is sent, not when it is acknowledged.
		/// </summary>
		private void WriteUpgradeSection()
		{
			CubMessage msg;

			if ((_eeprom_address & 0x3F) == 0 && !_erased_flash)
			{ //erase memory
				log.Debug("Erasing info memory at " + _eeprom_address);
				msg = new CubMessage();
				msg.Timeout = 5000;
				msg.Command = 0x0E;
				msg.Data = CubConnector.ReverseBytes(BitConverter.GetBytes(_eeprom_address));
				_erased_flash = true;
			}
			else
			{
				log.Debug("Writing info memory at " + _eeprom_address);
				_erased_flash = false;
				msg = new CubMessage();
				msg.Timeout = 5000;
				msg.Command = 0x0C;
				byte[] addr = CubConnector.ReverseBytes(BitConverter.GetBytes(_eeprom_address));
				msg.Data = new byte[34];
				Array.Copy(addr, 0, msg.Data, 0, 2);
				int bytes2write = _eeprom_length - _eeprom_offset;
				Array.Copy(_write_config_data, _eeprom_offset, msg.Data, 2, bytes2write > 32 ? 32 : bytes2write);
				if (_progress != null)
				{
					_progress.Progress(_eeprom_length, _eeprom_offset);
				}
				_eeprom_offset += 32;
				_eeprom_address += 32;
			}

			msg.CubResponseEvent += new CubMessage.CubResponseEventHandler(m_CubResponseEventInfo);
			msg.CubTimeoutEvent += new CubMessage.CubResponseEventHandler(m_CubTimeoutEventInfo);
			Station.SendCubMessage(msg);
		}

		public void HandleUpgradeWriteTimeout()
		{
			WriteResult = false;
			OnWriteUpgradeDone();
		}

		/// <summary>
		/// Runs after every erase or write reply. For 64 bytes: the erase leaves offset 0, the
		/// writes bring it to 32 and then 64, and the third reply finishes without erasing again.
		/// </summary>
		public void HandleUpgradeWrite()
		{
			if (_eeprom_offset < _eeprom_length && _eeprom_address < 0xFFFF)
			{
				WriteUpgradeSection();
			}
			else
			{
				log.Debug("Writing info memory complete");
				WriteResult = true;
				OnWriteUpgradeDone();
			}
		}

		#endregion

		#region Download Work
		/// <summary>
		/// Open output file of a config or datalog read. m_CubResponseEventConfig uses it being
		/// non-null to tell a read from a write.
		/// </summary>
		System.IO.FileStream _filestream = null;
		string _currentFilepath;
		public void CloseOpenFiles()
		{
			if (_filestream != null)
			{
				_filestream.Close();
				_filestream = null;
			}
		}
		#endregion

		#region Datalog

		/// <summary>
		/// FileMode.Create truncates an existing file. A file left open by an earlier read is
		/// closed first.
		/// </summary>
		public void ReadDatalog(string filepath, IProgress progress)
		{
			_progress = progress;
			_eeprom_address = TigerCub.EEPROM_STORESTART;
			// EEPROM_STOREEND − EEPROM_STORESTART, so a full read ends at the top of the store.
			_eeprom_length = 64448;
			_eeprom_offset = 0;
			_currentFilepath = filepath;
			log.Debug("Ready to read datalog to " + filepath);
			CloseOpenFiles();
			_filestream = new System.IO.FileStream(filepath, System.IO.FileMode.Create);
			log.Debug("Opened file to write datalog to " + filepath);
			ReadDatalogSection();
		}

		/// <summary>
		/// Reads one block at the current address. The length of the reply decides how far the
		/// address advances.
		/// </summary>
		private void ReadDatalogSection()
		{
			CubMessage msg = new CubMessage();
			msg.Command = 0x01;
			msg.Data = CubConnector.ReverseBytes(BitConverter.GetBytes(_eeprom_address));
			msg.Timeout = 4000;
			msg.CubResponseEvent += new CubMessage.CubResponseEventHandler(m_CubResponseEventDatalog);
			msg.CubTimeoutEvent += new CubMessage.CubResponseEventHandler(m_CubTimeoutEventDatalog);
			Station.SendCubMessage(msg);
		}


		/// <summary>
		/// Raises the same ReadDatalogDone as a successful read; no separate failure flag is set.
		/// </summary>
		public void HandleDatalogReadTimeout()
		{ 
			if (_filestream != null)
			{
				_filestream.Close();
				_filestream = null;
			}
			OnReadDatalogDone();
		}

		public void HandleDatalogRead(byte[] data)
		{
			if (_filestream == null)
			{
				log.Error("Read Datalog when File closed");
				return;
			}
			// The block is saved before the end check, so the terminating block is kept in the
			// file too.
			_filestream.Write(data, 0, data.Length);
			// The command line is scanned on every block; a "-k" argument turns off end detection
			// so the whole store is read.
			var args = System.Environment.GetCommandLineArgs();
			bool writeAll = false;
			for (var index = 0; index < args.Length; index++)
				if (args[index] == "-k")
					writeAll = true;
			// End of log is only tested at 1024-byte boundaries measured from the store start. A
			// block that begins FF FF at offset 2048 ends the read, but the same block at offset
			// 2080 is saved and the read continues.
			if (!writeAll && (_eeprom_offset & 0x3FF) == 0 && data[0] == 0xFF && data[1] == 0xFF)
			{
				log.Debug("End of datalog at " + _eeprom_offset); 
				_filestream.Close();
				_filestream = null;
				OnReadDatalogDone();
			}
			else
			{
				log.Debug("Downloaded data from " + _eeprom_address);
				_eeprom_offset += data.Length;
				_eeprom_address += (ushort)data.Length;
				if (_progress != null)
				{
					_progress.Progress(_eeprom_length, _eeprom_offset);
				}
				if (_eeprom_offset < _eeprom_length && _eeprom_address < 0xFFFF)
				{
					ReadDatalogSection();
				}
				else
				{
					_filestream.Close();
					_filestream = null;
					OnReadDatalogDone();
				}
			}
		}
		#endregion

		#region Config

		/// <summary>
		/// Reads the 256-byte config from address 0 into the file, using a 2 s timeout per block.
		/// </summary>
		public void ReadConfig(string filepath, IProgress progress)
		{
			_progress = progress;

			_eeprom_address = 0;
			_eeprom_length = CONFIG_LENGTH;
			_eeprom_offset = 0;
			_currentFilepath = filepath;
			CloseOpenFiles();
			_filestream = new System.IO.FileStream(filepath, System.IO.FileMode.Create);

			ReadConfigSection();
		}

		private void ReadConfigSection()
		{
			CubMessage msg = new CubMessage();
			msg.Command = 0x01;
			msg.Data = CubConnector.ReverseBytes(BitConverter.GetBytes(_eeprom_address));
			msg.Timeout = 2000;
			msg.CubResponseEvent += new CubMessage.CubResponseEventHandler(m_CubResponseEventConfig);
			msg.CubTimeoutEvent += new CubMessage.CubResponseEventHandler(m_CubTimeoutEventConfig);
			Station.SendCubMessage(msg);
		}

		public void HandleConfigReadTimeout()
		{ 
			if (_filestream != null)
			{
				_filestream.Close();
				_filestream = null;
			}
			OnReadConfigDone();
		}
		public void HandleConfigRead(byte[] data)
		{
			// If the file was closed, for example by CloseOpenFiles, it is reopened in Append mode
			// so the blocks already written are kept.
			if (_filestream == null)
			{
				log.Warn("Having to reopen file " + _currentFilepath);
				_filestream = new System.IO.FileStream(_currentFilepath, System.IO.FileMode.Append);
			}
			_filestream.Write(data, 0, data.Length);
			_eeprom_offset += data.Length;
			_eeprom_address += (ushort)data.Length;
			if (_progress != null)
			{
				_progress.Progress(_eeprom_length, _eeprom_offset);
			}
			if (_eeprom_offset < _eeprom_length && _eeprom_address < 0xFFFF)
			{
				ReadConfigSection();
			}
			else
			{
				_filestream.Close();
				_filestream = null;
				OnReadConfigDone();
			}
		}
		#endregion

		#region Cub Commands
		/// <summary>
		/// Every command below goes through DispatchMessage, so its reply ends up in
		/// m_CubResponseEvent.
		/// </summary>
		public void ClearDatastore()
		{
			CubMessage msg = new CubMessage();
			msg.Command = 0xF;
			msg.Timeout = 20000;
			DispatchMessage(msg);
		}
		public void ReadID()
		{
			CubMessage msg = new CubMessage();
			msg.Command = 0x04;
			msg.Timeout = 5000;
			DispatchMessage(msg);
		}

		public void ReadCodeInfo()
		{
			CubMessage msg = new CubMessage();
			msg.Command = 0x03;
			DispatchMessage(msg);
		}

		public void ReadClock()
		{
			CubMessage msg = new CubMessage();
			msg.Command = 0x0A;
			DispatchMessage(msg);
		}

		/// <summary>
		/// Sends seven bytes: the year's high and low bytes, then month, day, hour, minute and
		/// second. For example, 2015 becomes 0x07, 0xDF.
		/// </summary>
		public void SetClock(DateTime clock)
		{
			CubMessage msg = new CubMessage();
			msg.Command = 0x0B;
			msg.Data = new byte[7];
			msg.Data[0] = (byte)(clock.Year >> 8 & 0xFF);
			msg.Data[1] = (byte)(clock.Year & 0xFF);
			msg.Data[2] = (byte)(clock.Month & 0xFF);
			msg.Data[3] = (byte)(clock.Day & 0xFF);
			msg.Data[4] = (byte)(clock.Hour & 0xFF);
			msg.Data[5] = (byte)(clock.Minute & 0xFF);
			msg.Data[6] = (byte)(clock.Second & 0xFF);
			DispatchMessage(msg);
		}

		public void ReadEEPROM(ushort address)
		{
			log.Debug("Requesting read from EEPROM at " + address);
			CubMessage msg = new CubMessage();
			msg.Command = 0x01;
			msg.Data = CubConnector.ReverseBytes(BitConverter.GetBytes(address));
			DispatchMessage(msg);
		}
		/// <summary>
		/// Writes up to 32 bytes at any address, with the same framing as WriteConfigSection.
		/// </summary>
		public void WriteEEPROM(ushort address, byte[] data)
		{
			CubMessage msg = new CubMessage();
			msg.Timeout = 5000;
			msg.Command = 0x02;

			byte[] addr = CubConnector.ReverseBytes(BitConverter.GetBytes(address));
			msg.Data = new byte[34];
			Array.Copy(addr, 0, msg.Data, 0, 2);
			Array.Copy(data, 0, msg.Data, 2, data.Length > 32 ? 32 : data.Length);

			// At the name address, the name handler is attached too, so the acknowledgement leads
			// to ReadName and CubNamed as well as the generic reply.
			if (address == TigerCub.EEPROM_NAME)
				msg.CubResponseEvent += new CubMessage.CubResponseEventHandler(m_CubResponseEventName);

			DispatchMessage(msg);
		}

		/// <summary>
		/// Data is three 2-byte fields in order: address, length, checksum.
		/// </summary>
		public void SendUpgrade(ushort address, ushort length, ushort csum)
		{
			CubMessage msg = new CubMessage();
			msg.Timeout = 10000;
			msg.Command = 0x05;
			byte[] addr = CubConnector.ReverseBytes(BitConverter.GetBytes(address));
			byte[] len = CubConnector.ReverseBytes(BitConverter.GetBytes(length));
			byte[] sum = CubConnector.ReverseBytes(BitConverter.GetBytes(csum));
			msg.Data = new byte[6];
			Array.Copy(addr, 0, msg.Data, 0, 2);
			Array.Copy(len, 0, msg.Data, 2, 2);
			Array.Copy(sum, 0, msg.Data, 4, 2);
			DispatchMessage(msg);
		}

		/// <summary>
		/// Single-step versions of the upgrade commands, sent without the sequencing that
		/// WriteUpgradeSection does.
		/// </summary>
		public void EraseFlash(ushort address)
		{
			CubMessage msg = new CubMessage();
			msg.Timeout = 5000;
			msg.Command = 0x0E;
			msg.Data = CubConnector.ReverseBytes(BitConverter.GetBytes(address));
			DispatchMessage(msg);
		}

		public void ReadFlash(ushort address)
		{
			CubMessage msg = new CubMessage();
			msg.Command = 0x0D;
			msg.Data = CubConnector.ReverseBytes(BitConverter.GetBytes(address));
			DispatchMessage(msg);
		}

		public void WriteFlash(ushort address, byte[] data)
		{
			CubMessage msg = new CubMessage();
			msg.Timeout = 5000;
			msg.Command = 0x0C;

			byte[] addr = CubConnector.ReverseBytes(BitConverter.GetBytes(address));
			msg.Data = new byte[34];
			Array.Copy(addr, 0, msg.Data, 0, 2);
			Array.Copy(data, 0, msg.Data, 2, data.Length > 32 ? 32 : data.Length);

			DispatchMessage(msg);
		}

		public void GetBattery()
		{
			CubMessage msg = new CubMessage();
			msg.Command = 0x10;
			DispatchMessage(msg);
		}

		public void CalibrateZero()
		{
			CubMessage msg = new CubMessage();
			msg.Command = 0x11;
			msg.Timeout = 15000;
			DispatchMessage(msg);
		}
		public void CalibrateSpan()
		{
			CubMessage msg = new CubMessage();
			msg.Command = 0x12;
			msg.Timeout = 15000;
			DispatchMessage(msg);
		}

		public void BumpTest(int delay){
			CubMessage msg = new CubMessage();
			msg.Command = 0x13;
			msg.Data = new byte[1];
			msg.Data[0] = (byte)delay;
			// The timeout allows 20 s beyond the delay: a delay of 10 gives 30000 ms.
			msg.Timeout = (delay+20) * 1000;
			DispatchMessage(msg);
		}
		#endregion

		#region Cub Message Handler
		private void DispatchMessage(CubMessage m)
		{
			m.CubResponseEvent += new CubMessage.CubResponseEventHandler(m_CubResponseEvent);
			m.CubTimeoutEvent += new CubMessage.CubResponseEventHandler(m_CubTimeoutEvent);
			Station.SendCubMessage(m);
		}
		/// <summary>
		/// Reads the first four bytes as a count of seconds since 2010-01-01 00:00. A TimeSpan tick
		/// is 100 ns, so the count is multiplied by 10^7; for example, 86400 gives 2010-01-02
		/// 00:00. BitConverter.ToUInt32 throws when fewer than four bytes are present.
		/// </summary>
		public void HandleClockValue(byte[] data)
		{
			DateTime clock = new DateTime(2010, 1, 1, 0, 0, 0);
			uint r = System.BitConverter.ToUInt32(data, 0);
			TimeSpan ts = new TimeSpan(r * 10000000L);
			clock = clock.Add(ts);
			_clock = clock;
		}

		private void m_CubTimeoutEvent(CubMessage m)
		{
			log.Debug("Cub timeout: " + m.Command.ToString("X2"));
			OnCubTimeout(m);
		}

		/// <summary>
		/// Updates state for the codes it recognises and then always forwards the reply on
		/// CubResponse, including error and unlisted codes.
		/// </summary>
		private void m_CubResponseEvent(CubMessage m)
		{
			log.Debug("Cub response: " + m.Command.ToString("X2"));
			switch (m.Command)
			{
				case 0x04:
					// retry serial
					ReadID();
					break;
				case 0x80:
					log.Error("Cub Reply Error: " + m.Data[0]);
					break;
				// A reply that is not exactly six bytes is discarded and the ID is requested
				// again.
				case 0x84:
					{
						if (m.Data != null && m.Data.Length == 6)
						{
							ID = m.Data;
							OnCubSerialNumber();
						}
						else
						{
							ReadID();
						}
						break;
					}
				case 0x83:
					// Stored as dash-separated hex; for example, bytes {1, 2} give "01-02".
					FirmwareVersion = System.BitConverter.ToString(m.Data);
					log.Debug("Cub " + this.SerialNo + " version " + FirmwareVersion);
					break;
				case 0x88:
					if (m.Data != null && m.Data.Length == 2)
					{
						IO_State = System.BitConverter.ToUInt16(m.Data, 0);
					}
					break;
				case 0x87:
					if (m.Data != null && m.Data.Length == 2)
					{
						IO_State = System.BitConverter.ToUInt16(m.Data, 0);
					}
					break;
				case 0x8A:
				case 0x8B:
					HandleClockValue(m.Data);
					break;
				case 0x90:
					if (m.Data != null && m.Data.Length == 2)
					{
						Battery = System.BitConverter.ToUInt16(m.Data, 0);
						OnBatteryUpdate();
					}
					break;
				// These codes need no parsing here; they are passed on unchanged by the forward
				// below.
				case 0x81:
					break;
				case 0x82:
					break;
				case 0x85:
					break;
				case 0x86:
					break;
				case 0x89:
					break;
				case 0x8C:
					break;
				case 0x8d:
					break;
				case 0x8e:
					break;
				case 0x8f:
					break;
			}
			OnCubResponse(m);
		}
		#endregion

		#region Event handling
		public event CubNamedEventHandler CubSerialNumberArrived;
		/// <summary>
		/// Logs an error instead when nobody has subscribed, because the serial number would
		/// otherwise go unnoticed.
		/// </summary>
		private void OnCubSerialNumber()
		{
			if (CubSerialNumberArrived != null)
			{
				CubSerialNumberArrived(this, this.SerialNo);
			}
			else
			{
				log.Error("Got Cub serial number but nobody is listening");
			}
		}

		public event CubResponseEventHandler CubResponse;
	
		private void OnCubResponse(CubMessage m)
		{
			if (CubResponse != null)
				CubResponse(this, m);
		}

		public event CubResponseEventHandler CubTimeout;
		private void OnCubTimeout(CubMessage m)
		{
			if (CubTimeout != null)
				CubTimeout(this, m);
		}

		public event CubNamedEventHandler CubNamed;
		private void OnCubNamed(string name)
		{
			if (CubNamed != null)
			{
				CubNamed(this, name);
			}
			else
			{
				log.Error("Cub named but nobody is listening");
			}
		}

		public event ReadBatteryDelegate ReadBattery;
		private void OnBatteryUpdate()
		{
			if (ReadBattery != null)
				ReadBattery(this, Battery);
		}
		/// <summary>
		/// The done events carry no result. Writes report success through WriteResult, and reads
		/// raise the same event whether they stop at a timeout, an error reply or the normal end.
		/// </summary>
		public event ReadDoneDelegate ReadConfigDone;
		private void OnReadConfigDone()
		{
			if (ReadConfigDone != null)
				ReadConfigDone(this);
		}

		public event ReadDoneDelegate WriteConfigDone;
		private void OnWriteConfigDone()
		{
			if (WriteConfigDone != null)
				WriteConfigDone(this);
		}

		public event ReadDoneDelegate WriteUpgradeDone;
		private void OnWriteUpgradeDone()
		{
			if (WriteUpgradeDone != null)
				WriteUpgradeDone(this);
		}

		public event ReadDoneDelegate ReadDatalogDone;
		private void OnReadDatalogDone()
		{
			if (ReadDatalogDone != null)
				ReadDatalogDone(this);
		}

		#endregion

		/// <summary>
		/// Only clears the station's docked flag; nothing is sent to the cub here.
		/// </summary>
		public void Reload()
		{
			Station.IsCubDocked = false;
		}

	}
}
