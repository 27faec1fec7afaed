/*
 * Computes a 16-bit CRC from a 256-entry lookup table built once in the constructor from the poly
 * constant. ComputeChecksum then folds in input bytes most significant bit first, starting from
 * the chosen initial value, so empty input returns that initial value.
 */
using System;
using System.Text;

namespace TigerCub {
    public enum InitialCrcValue {Zeros, NonZero1 = 0xffff, NonZero2 = 0x1D0F}

    public class Crc16Ccitt {
        const ushort poly = 4129;
        ushort[] table = new ushort[256];
        ushort initialValue;

        public ushort ComputeChecksum(byte[] bytes) {
            ushort crc = this.initialValue;
            for (int i = 0; i < bytes.Length; ++i) {
                crc = (ushort)((crc << 8) ^ table[((crc >> 8) ^ (0xff & bytes[i]))]);
            }
            return crc;
        }

        public byte[] ComputeChecksumBytes(byte[] bytes) {
            ushort crc = ComputeChecksum(bytes);
            return BitConverter.GetBytes(crc);
        }

        /// <summary>
        /// Each entry is the CRC of byte i run through eight steps from zero. For i = 1 only the
        /// last step finds the top bit set, so table[1] equals poly.
        /// </summary>
        public Crc16Ccitt(InitialCrcValue initialValue) {
            this.initialValue = (ushort)initialValue;
            ushort temp, a;
            for (int i = 0; i < table.Length; ++i) {
                temp = 0;
                a = (ushort)(i << 8);
                for (int j = 0; j < 8; ++j) {
                    if (((temp ^ a) & 0x8000) != 0) {
                        temp = (ushort)((ushort)(temp << 1) ^ poly);
                    }
                    else {
                        temp <<= 1;
                    }
                    a <<= 1;
                }
                table[i] = temp;
            }
        }
    }
}
