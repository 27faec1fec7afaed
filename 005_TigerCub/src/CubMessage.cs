/*
 * Holds one cub-level command and its payload, serialises it to the <CMD> <LEN> <DATA> layout, and
 * parses a reply in that layout back into Command and Data. ProcessResponse overwrites this
 * object's own fields and then synchronously calls CubResponseEvent subscribers with it.
 * MessageTimeout instead raises CubTimeoutEvent with the same object. Timeout defaults to 1000,
 * but nothing in this class reads it.
 */
using System;

namespace TigerCub {
    // A CubMessage is defined by the ICD.  There are two sets of messages defined in the ICD
    // which is why there are two sets of IDs below.  The CubMessage is sent by the command
    // MSG_PASSTHROUGH and is received by the command MSG_PASSTHROUGHREPLY.

    public class CubMessage {
        private const byte STX = 2;
        private const byte ETX = 3;

        // Requests
        public const byte MSG_READ_EEPROM   = 1;
        public const byte MSG_WRITE_EEPROM  = 2;
        public const byte MSG_READ_VERSION  = 3;
        public const byte MSG_READ_ID       = 4;
        public const byte MSG_UPGRADE       = 5;
        public const byte MSG_READ_AD       = 6;

        public const byte MSG_READCLOCK     = 10;
        public const byte MSG_SETCLOCK      = 11;

        public const byte MSG_WRITEINFO     = 12;
        public const byte MSG_READINFO      = 13;
        public const byte MSG_ERASEINFO     = 14;

        public const byte MSG_CLEARDATA     = 15;
        public const byte MSG_READBATTERY   = 16;
        public const byte MSG_CALZERO       = 17;
        public const byte MSG_CALSPAN       = 18;
        public const byte MSG_BUMP          = 19;

        // Responses
        public const byte RPLY_READ_EEPROM  = 0x81;
        public const byte RPLY_WRITE_EEPROM = 0x82;
        public const byte RPLY_READ_VERSION = 0x83;
        public const byte RPLY_READ_ID      = 0x84;
        public const byte RPLY_UPGRADE      = 0x85;
        public const byte RPLY_READ_AD      = 0x86;
        public const byte RPLY_SET_IO       = 0x87;
        public const byte RPLY_READ_IO      = 0x88;
        public const byte RPLY_LED          = 0x89;

        public const byte RPLY_READCLOCK    = 0x8A;
        public const byte RPLY_SETCLOCK     = 0x8B;

        public const byte RPLY_WRITEINFO    = 0x8C;
        public const byte RPLY_READINFO     = 0x8D;
        public const byte RPLY_ERASEINFO    = 0x8E;
        public const byte RPLY_CLEARDATA    = 0x8F;

        public const byte RPLY_READBATTERY  = 0x90;
        public const byte RPLY_CALZERO      = 0x91;
        public const byte RPLY_CALSPAN      = 0x92;

        public const byte RPLY_BUMP         = 0x93;

        /// <summary>
        /// Each reply code above is its request code with the high bit set, for example 0x0A
        /// becomes 0x8A; 0x80 carries the high bit with no request behind it.
        /// </summary>
        public const byte RPLY_ERROR        = 0x80;

        // Error Codes
        public const byte ERR_NONE              = 0;
        public const byte ERR_INVALIDLENGTH     = 1;
        public const byte ERR_EEPROMFAIL        = 10;
        public const byte ERR_IDFAIL            = 11;
        public const byte ERR_BADCSUM           = 12;
        public const byte ERR_I2CFAIL           = 13;
        public const byte ERR_BADCAL            = 14; 

        // Internal to SPR firmware
        public const byte RPLY_WRITE_SENSOR     = 0xff;
        public const byte RPLY_READ_SENSOR      = 0xfe;

        public delegate void CubResponseEventHandler(CubMessage m);

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(CubMessage));
        private CubResponseEventHandler messageHandler;
        private CubResponseEventHandler timeoutHandler;

        public byte[] Data {
            get;
            set;
        }

        public byte Command {
            get;
            set;
        }

        public int Timeout {
            get;
            set;
        }

        public CubMessage() {
            Timeout = 1000;
        }

        // create a byte sequence of cub command and data suitable for sending to the cub
        // The format is: <CMD> <LEN> <DATA>
        public byte[] FormatMessageToSend() {
            // The buffer is two header bytes plus the payload, so a null Data yields just
            // {Command, 0}, while Command 11 with four data bytes gives six bytes {11, 4, d0, d1,
            // d2, d3}.
            byte[] b = new byte[(Data == null ? 0 : Data.Length) + 2];

            b[0] = (byte)Command;
            // The length byte counts payload bytes only, not the command or itself.
            b[1] = (byte)(Data == null ? 0 : Data.Length);
            // Testing the written length byte rather than Data means a null or empty Data is never
            // copied.
            if (b[1] > 0) {
                Array.Copy(Data, 0, b, 2, Data.Length);
            }

            return b;
        }

        /// <summary>
        /// Expects data[0] to be the command and data[1] the payload length, followed by at least
        /// that many bytes. A zero length leaves Data null, so subscribers must check for null
        /// before reading it.
        /// </summary>
        public void ProcessResponse(byte[] data) {
            Command = data[0];
            if (data[1] > 0) {
                Data = new byte[data[1]];
                Array.Copy(data, 2, Data, 0, data[1]);
            } else {
                Data = null;
            }

            // complete message - dispatch to event subscribers
            OnCubResponse();
        }

        /// <summary>
        /// Reports that no reply arrived; CubTimeoutEvent subscribers receive this message with
        /// Command and Data still as they were last set.
        /// </summary>
        public void MessageTimeout() {
            OnCubTimeout();
        }

        /// <summary>
        /// Explicit accessors combine handlers into the private delegate, so several subscribers
        /// are all called, in subscription order.
        /// </summary>
        public event CubResponseEventHandler CubResponseEvent {
            add {
                messageHandler += value;
            }

            remove {
                messageHandler -= value;
            }
        }

        /// <summary>
        /// With no subscribers the delegate is null and the response is dropped silently.
        /// </summary>
        private void OnCubResponse() {
            if (messageHandler != null) {
                messageHandler(this);
            }
        }

 
        public event CubResponseEventHandler CubTimeoutEvent {
            add {
                timeoutHandler += value;
            }

            remove {
                timeoutHandler -= value;
            }
        }

        private void OnCubTimeout() {
            if (timeoutHandler != null) {
                timeoutHandler(this);
            }
        }
    }
}
