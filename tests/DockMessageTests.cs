/*
 * Builds a dock frame, parses it back byte by byte, and checks that a corrupted byte raises the
 * failure event with CRCFailed and that a zero LEN byte parses as a frame without data.
 */
using System.Linq;
using TigerCub;
using Xunit;

namespace TigerCubPC.Tests
{
    public class DockMessageTests
    {
        /// <summary>
        /// Feeds the frame one byte at a time, as a port would, and reports which of the two events
        /// fired.
        /// </summary>
        static DockMessage Parse(byte[] frame, out bool received, out bool failed)
        {
            bool r = false, f = false;
            var m = new DockMessage();
            m.MessageReceivedEvent += x => r = true;
            m.MessageFailedEvent += x => f = true;
            foreach (byte b in frame) m.ProcessReceive(b);
            received = r; failed = f;
            return m;
        }

        [Fact]
        public void FrameIsBuiltAndParsedBackWithItsCrc()
        {
            var send = new DockMessage { Slave = 1, Command = DockMessage.MSG_SETVALVES, Data = new byte[] { 1, 0, 1 } };
            byte[] frame = send.FormatMessageToSend();

            // Only the first 8 bytes are compared; the command sits at index 3 and the two CRC
            // bytes follow these.
            Assert.Equal(new byte[] { 2, 1, 4, 13, 1, 0, 1, 3 }, frame.Take(8).ToArray());
            var got = Parse(frame, out bool received, out bool failed);
            Assert.True(received);
            Assert.False(failed);
            Assert.Equal(DockMessage.MSG_SETVALVES, got.Command);
            Assert.Equal(new byte[] { 1, 0, 1 }, got.Data);

            // Flips a bit in the second data byte after the CRC was computed, so the received CRC
            // no longer matches.
            frame[5] ^= 0x40;
            got = Parse(frame, out received, out failed);
            Assert.False(received);
            Assert.True(failed);
            Assert.Equal(DockMessage.MessageStatus.CRCFailed, got.Status);

            // A frame whose LEN byte is zero is taken as one with no data.
            ushort crc = new Crc16Ccitt(InitialCrcValue.Zeros).ComputeChecksum(new byte[] { 1, 0, DockMessage.MSG_STATUSREPLY });
            // The CRC covers slave, LEN and command here, and is appended high byte first.
            got = Parse(new byte[] { 2, 1, 0, DockMessage.MSG_STATUSREPLY, 3, (byte)(crc >> 8), (byte)crc }, out received, out failed);
            Assert.True(received);
            Assert.Equal(DockMessage.MSG_STATUSREPLY, got.Command);
            Assert.Null(got.Data);
        }
    }
}
