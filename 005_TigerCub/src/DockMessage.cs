/*
 * Frames dock-level messages as STX, slave, length, command, data, ETX and a two-byte CRC, and
 * decodes incoming frames one byte at a time with a state machine. One object serves both
 * directions: FormatMessageToSend reads Slave, Command and Data, while ProcessReceive overwrites
 * them as bytes arrive. After the last CRC byte, ProcessReceive raises MessageReceivedEvent or
 * MessageFailedEvent with itself. Both directions run a zero-initialised Crc16Ccitt over slave,
 * length, command and data, leaving out STX and ETX.
 */
using System;
using System.Security.Cryptography;

namespace TigerCub {
    public class DockMessage {
        /// <summary>
        /// One state per frame field in wire order; the receiver returns to AwaitingSTX after each
        /// complete frame or on a bad ETX.
        /// </summary>
        private enum ReceiveStep {
            AwaitingSTX,
            AwaitingSlave,
            AwaitingLength,
            AwaitingCommand,
            AwaitingData,
            AwaitingETX,
            AwaitingCRCH,
            AwaitingCRCL
        }

        public enum MessageStatus {
            Good,
            CRCFailed
        }

        private const byte STX = 2;
        private const byte ETX = 3;

        /// <summary>
        /// Each reply code is its request plus 128, for example MSG_STATUS 3 is answered by 131,
        /// and the enumerate pair 0x70 and 0xf0 follows the same rule.
        /// </summary>
        public const byte MSG_PASSTHROUGH       = 2;
        public const byte MSG_PASSTHROUGHREPLY  = 130;
        public const byte MSG_STATUS            = 3;
        public const byte MSG_STATUSREPLY       = 131;
        public const byte MSG_READFLASH         = 4;
        public const byte MSG_READFLASHREPLY    = 132;
        public const byte MSG_WRITEFLASH        = 5;
        public const byte MSG_WRITEFLASHREPLY   = 133;
        public const byte MSG_ERASEFLASH        = 6;
        public const byte MSG_ERASEFLASHREPLY   = 134;
        public const byte MSG_REPLYEEPROMFAIL   = 10;
        public const byte MSG_CODEINFO          = 7;
        public const byte MSG_CODEINFOREPLY     = 135;
        public const byte MSG_CODEUPGRADE       = 8;
        public const byte MSG_CODEUPGRADEREPLY  = 136;
        public const byte MSG_SETLED            = 9;
        public const byte MSG_SETLEDREPLY       = 137;
        public const byte MSG_ALERTCUB          = 10;
        public const byte MSG_ALERTCUBREPLY     = 138;
        public const byte MSG_ERASE_INFO        = 11;
        public const byte MSG_ERASE_INFOREPLY   = 139;
        public const byte MSG_WRITE_INFO        = 12;
        public const byte MSG_WRITE_INFOREPLY   = 140;
        public const byte MSG_SETVALVES         = 13;
        public const byte MSG_SETVALVESREPLY    = 141;

        public const byte MSG_ENUMERATE_REQUEST  = 0x70;
        public const byte MSG_ENUMERATE_RESPONSE = 0xf0;

        private ReceiveStep _rxstep;
        private int _length;
        private int _rxcount;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(DockMessage));
        private Crc16Ccitt _crc = new Crc16Ccitt(InitialCrcValue.Zeros);
        private ushort _rxcrc;
        /// <summary>
        /// _rxdata collects slave, length, command and data, the same bytes the sender's CRC
        /// covers, so the receive check recomputes over matching input.
        /// </summary>
        private byte[] _rxdata;

        public DockMessage() {
            _rxstep = ReceiveStep.AwaitingSTX;
            TimedOut = false;
            Timeout = 500;
        }

        /// <summary>
        /// TimedOut, Timeout (500 by default) and Cub are not read anywhere in this class.
        /// </summary>
        public bool TimedOut {
            get;
            set;
        }

        public int Timeout {
            get;
            set;
        }

        public byte Slave {
            get;
            set;
        }

        public byte Command {
            get;
            set;
        }

        public byte[] Data {
            get;
            set;
        }

        public MessageStatus Status {
            get;
            set;
        }

        public CubMessage Cub {
            get;
            set;
        }

        // The format is: STX Slave LEN Command <Data> ETX CRCH CRCL
        // where the CRC is computed over Slave through the end of Data
        public byte[] FormatMessageToSend() {
            // Seven framing bytes plus the payload: Slave 5, Command 3 and no Data give {2, 5, 1,
            // 3, 3, CRCH, CRCL}, and two data bytes move ETX to index 6 and the CRC to indices 7
            // and 8.
            byte[] b = new byte[(Data == null ? 0 : Data.Length) + 7];

            b[0] = STX;
            b[1] = Slave;
            b[2] = (byte)(1 + (Data == null ? 0 : Data.Length));
            b[3] = Command;
            if (Data != null) {
                Array.Copy(Data, 0, b, 4, Data.Length);
            }
            b[4 + (Data == null ? 0 : Data.Length)] = ETX;

            // Passing the ETX index as the length makes CRC cover indices 1 through the end of
            // Data, skipping STX and ETX; the result is then stored high byte first.
            var crc = CRC(b, 4 + (Data == null ? 0 : Data.Length));
            b[5 + (Data == null ? 0 : Data.Length)] = (byte)((crc >> 8) & 0xff);
            b[6 + (Data == null ? 0 : Data.Length)] = (byte)((crc     ) & 0xff);

            Status = MessageStatus.Good;
            return b;
        }

        /// <summary>
        /// Copies d[1] through d[len - 1] into a new array before checksumming, so len must be at
        /// least 1 and no more than d.Length.
        /// </summary>
        private ushort CRC(byte[] d, int len) {
            byte[] b = new byte[len - 1];
            Array.Copy(d, 1, b, 0, b.Length);
            return _crc.ComputeChecksum(b);
        }

        /// <summary>
        /// Feed every received byte in order. Bytes before an STX are discarded, and a partial
        /// frame simply waits for more bytes, since no count or time limit is enforced here.
        /// </summary>
        public void ProcessReceive(byte b) {
            switch (_rxstep) {
                case ReceiveStep.AwaitingSTX:
                    if (b == STX) {
                        _rxstep = ReceiveStep.AwaitingSlave;
                    }
                    break;

                case ReceiveStep.AwaitingSlave:
                    Slave = b;
                    _rxstep = ReceiveStep.AwaitingLength;
                    break;

                case ReceiveStep.AwaitingLength:
                    _length = b & 0xff;
                    _rxstep = ReceiveStep.AwaitingCommand;
                    // The buffer is LEN + 2 bytes: slave, length, command, then LEN - 1 data
                    // bytes. A LEN of zero still reserves a slot for the command.
                    _rxdata = new byte[Math.Max(_length, 1) + 2];
                    _rxdata[0] = Slave;
                    _rxdata[1] = b;
                    break;

                case ReceiveStep.AwaitingCommand:
                    // Removing the command from the count leaves the number of data bytes; a LEN
                    // of 1 or 0 goes straight to AwaitingETX with Data null.
                    _length--;
                    Command = b;
                    _rxdata[2] = b;
                    if (_length > 0) {
                        _rxcount = 0;
                        Data = new byte[_length];
                        _rxstep = ReceiveStep.AwaitingData;
                    } else {
                        Data = null;
                        _rxstep = ReceiveStep.AwaitingETX;
                    }
                    break;

                case ReceiveStep.AwaitingData:
                    // Data bytes start at index 3 of _rxdata, after slave, length and command.
                    _rxdata[_rxcount + 3] = b;
                    Data[_rxcount] = b;
                    _rxcount++;

                    if (_rxcount == _length) {
                        _rxstep = ReceiveStep.AwaitingETX;
                    }
                    break;

                case ReceiveStep.AwaitingETX:
                    if (b == ETX) {
                        _rxstep = ReceiveStep.AwaitingCRCH;
                    } else {
                        // A missing ETX drops the frame without raising either event, and the
                        // receiver resynchronises on the next STX.
                        _rxstep = ReceiveStep.AwaitingSTX;
                    }
                    break;

                case ReceiveStep.AwaitingCRCH:
                    _rxcrc = (byte)b;
                    _rxcrc <<= 8;
                    _rxstep = ReceiveStep.AwaitingCRCL;
                    break;

                case ReceiveStep.AwaitingCRCL:
                    _rxcrc |= b;
                    var crc = _crc.ComputeChecksum(_rxdata);

                    // Handlers run synchronously, and later frames overwrite Slave, Command and
                    // Data on this same object, so subscribers that need those values afterwards
                    // must copy them.
                    if (crc == _rxcrc) {
                        // complete message - dispatch to event subscribers
                        Status = MessageStatus.Good;
                        OnMessageReceived();

                    } else {
                        log.Debug("CRC fail - read: " + _rxcrc + " calc: " + crc);
                        // Slave, Command and Data still hold the unverified decoded values when
                        // MessageFailedEvent fires.
                        Status = MessageStatus.CRCFailed;
                        OnMessageFailed();
                    }
                    _rxstep = ReceiveStep.AwaitingSTX;
                    break;
            }
        }

        public delegate void MessageReceivedEventHandler(DockMessage m);

        private MessageReceivedEventHandler messageReceivedHandler;
        public event MessageReceivedEventHandler MessageReceivedEvent {
            add {
                messageReceivedHandler += value;
            }

            remove {
                messageReceivedHandler -= value;
            }
        }

        private void OnMessageReceived() {
            if (messageReceivedHandler != null) {
                messageReceivedHandler(this);
            }
        }

        private MessageReceivedEventHandler messageFailedHandler;
        public event MessageReceivedEventHandler MessageFailedEvent {
            add {
                    messageFailedHandler += value;
            }

            remove {
                messageFailedHandler -= value;
            }
        }

        private void OnMessageFailed() {
            if (messageFailedHandler != null) {
                messageFailedHandler(this);
            }
        }

        public override string ToString() {
            // For passthrough frames the first data byte is shown, which is where a CubMessage
            // places its own command.
            if (Command == MSG_PASSTHROUGH || Command == MSG_PASSTHROUGHREPLY) {
                return "Cub Msg: " + Data[0].ToString("X2");
            } else {
                return "Dock Msg: " + Command.ToString("X2");
            }
        }
    }
}
