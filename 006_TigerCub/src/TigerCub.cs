/*
 * Holds the identity and live state of one cub attached to a DockingStation, plus the device
 * memory addresses its transfers use. The identity is a serial number built from the ID bytes and
 * an optional display name; the state is battery level, IO state, clock and firmware version. The
 * command methods and reply handlers in the same partial class fill these values.
 */
using System;
using log4net;

namespace TigerCub
{
	/// <summary>
	/// Summary description for TigerCub.
	/// </summary>
	public partial class TigerCub
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(TigerCub));

		/// <summary>
		/// Byte addresses in device memory. All of those below 256 lie inside the CONFIG_LENGTH
		/// block that WriteConfig and ReadConfig transfer from address 0.
		/// </summary>
		public const ushort EEPROM_SENSOR = 0;
		public const ushort EEPROM_AUDIOCONFIG = 22;
		public const ushort EEPROM_UNITS = 26;
		public const ushort EEPROM_SCREENENABLES = 28;
		public const ushort EEPROM_HOMESCREEN = 31;
		public const ushort EEPROM_SENSITIVITY = 32;
		public const ushort EEPROM_AUTOSTART = 33;
		public const ushort EEPROM_CALDATE = 60;

		public const ushort EEPROM_STORERATE = 66;
		public const ushort EEPROM_LOWALARM = 68;
		public const ushort EEPROM_HIGHALARM = 76;
		public const ushort EEPROM_STELALARM = 84;
		public const ushort EEPROM_TWAALARM = 92;
		public const ushort EEPROM_CALVALID = 100;
		public const ushort EEPROM_CALIB = 102;
		public const ushort EEPROM_NAME = 128;
		public const ushort EEPROM_PIDGAS = 160;
		public const ushort EEPROM_PIDGASCAL = 192;
		public const ushort EEPROM_PIDGASFACTOR = 224;
		public const ushort EEPROM_PIDCALGASFACTOR = 228;
		public const ushort EEPROM_PIDLAMP = 233;
		public const ushort EEPROM_STELTABLE = 234;
		public const ushort EEPROM_GASMW1 = 236;
		public const ushort EEPROM_GASMW2 = 238;
		public const ushort EEPROM_STEL = 240;
		public const ushort EEPROM_TWA = 244;
		public const int CONFIG_LENGTH = 256;
		/// <summary>
		/// 16384 bytes. WriteCodeFile needs exactly this many and starts writing at address 0x4000,
		/// which is the same value.
		/// </summary>
		private const int CODE_LENGTH = 0x4000;
		/// <summary>
		/// ReadDatalog reads 64448 bytes from here, which is EEPROM_STOREEND minus this start
		/// (65472 − 1024).
		/// </summary>
		public const ushort EEPROM_STORESTART = 1024;
		public const ushort EEPROM_STOREEND  = 65472;

		public DockingStation Station { get; set; }
		public ushort Battery { get; set; }
		public delegate void CubNamedEventHandler(TigerCub cub, string name);
		public delegate void CubResponseEventHandler(TigerCub cub, CubMessage m);
		public delegate void ReadBatteryDelegate(TigerCub cub, ushort level);
		public delegate void ReadDoneDelegate(TigerCub cub);
		private string _name;
		/// <summary>
		/// Falls back to SerialNo when no name is set or the device reported an empty one.
		/// </summary>
		public string Name { 
			get
			{
				if ( string.IsNullOrEmpty(_name))
				{
					return SerialNo;
				}
				return _name;
			}
			set
			{
				_name = value; 
			} 
		}
		
		private DateTime _clock;
		/// <summary>
		/// Only HandleClockValue sets this, from a clock reply; until then it holds DateTime's
		/// default.
		/// </summary>
		public DateTime Clock 
		{
			get 
			{ return _clock; }
		}
		public string FirmwareVersion { get; private set; }
		public byte[] ID { get; set; }
		public ushort IO_State { get; set; }
		/// <summary>
		/// A leading C followed by the ID bytes in hex with the dashes removed. For example, ID
		/// {0x12, 0xAB} gives "C12AB", and the constructor's single zero byte gives "C00".
		/// </summary>
		public string SerialNo 
		{
			get 
			{ 
				return "C" + System.BitConverter.ToString(ID).Replace("-",""); }
		}

		/// <summary>
		/// Starts with a one-byte zero ID so SerialNo works before a 0x84 reply replaces ID with
		/// six bytes.
		/// </summary>
		public TigerCub(DockingStation station)
		{
			ID = new byte[1];
			ID[0] = 0;
			_name = "";
			Station = station;
		}
	}
}
