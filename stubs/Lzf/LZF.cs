// Stand-in for the LZF compression class Lzf.LZF: compresses and decompresses whole buffers in
// the LZF block format (literal runs of up to 32 bytes; back references of 3 to 264 bytes up to
// 8192 bytes back). Both methods return the number of bytes written, or 0 when the output buffer
// is too small.
using System;

namespace Lzf
{
    public sealed class LZF
    {
        private const int HashBits = 14;
        private const int MaxOffset = 1 << 13;
        private const int MaxLiteral = 32;
        private const int MaxMatch = 264;

        private readonly int[] _table = new int[1 << HashBits];

        public int Compress(byte[] input, int inputLength, byte[] output, int outputLength)
        {
            for (int i = 0; i < _table.Length; i++)
                _table[i] = -1;

            int ip = 0;
            int op = 1;          // output[0] is the control byte of the first literal run
            int runStart = 0;    // where the current run's control byte goes
            int run = 0;         // literals in the current run

            while (ip < inputLength)
            {
                int reference = -1;
                if (ip + 2 < inputLength)
                {
                    int hash = (int)(((uint)(input[ip] << 16 | input[ip + 1] << 8 | input[ip + 2]) * 2654435761u) >> (32 - HashBits));
                    reference = _table[hash];
                    _table[hash] = ip;
                    if (reference >= 0 && (ip - reference - 1 >= MaxOffset
                        || input[reference] != input[ip] || input[reference + 1] != input[ip + 1] || input[reference + 2] != input[ip + 2]))
                        reference = -1;
                }

                if (reference < 0)
                {
                    if (op >= outputLength)
                        return 0;
                    output[op++] = input[ip++];
                    if (++run == MaxLiteral)
                    {
                        output[runStart] = MaxLiteral - 1;
                        runStart = op++;
                        run = 0;
                    }
                    continue;
                }

                int length = 3;
                int maxLength = Math.Min(MaxMatch, inputLength - ip);
                while (length < maxLength && input[reference + length] == input[ip + length])
                    length++;

                // Close the literal run (or take back its unused control byte).
                if (run > 0)
                    output[runStart] = (byte)(run - 1);
                else
                    op--;

                int offset = ip - reference - 1;
                int code = length - 2;
                if (op + 4 > outputLength)
                    return 0;
                if (code < 7)
                    output[op++] = (byte)(code << 5 | offset >> 8);
                else
                {
                    output[op++] = (byte)(7 << 5 | offset >> 8);
                    output[op++] = (byte)(code - 7);
                }
                output[op++] = (byte)offset;

                runStart = op++;
                run = 0;
                ip += length;
            }

            if (run > 0)
                output[runStart] = (byte)(run - 1);
            else
                op--;
            return op;
        }

        public int Decompress(byte[] input, int inputLength, byte[] output, int outputLength)
        {
            int ip = 0;
            int op = 0;
            while (ip < inputLength)
            {
                int control = input[ip++];
                if (control < MaxLiteral)
                {
                    int count = control + 1;
                    if (op + count > outputLength)
                        return 0;
                    if (ip + count > inputLength)
                        throw new InvalidOperationException("LZF data ends inside a literal run");
                    Buffer.BlockCopy(input, ip, output, op, count);
                    ip += count;
                    op += count;
                }
                else
                {
                    int length = control >> 5;
                    if (length == 7)
                        length += NextByte(input, ref ip, inputLength);
                    length += 2;
                    int reference = op - ((control & 0x1f) << 8) - 1 - NextByte(input, ref ip, inputLength);
                    // A back reference that points before the start of the output throws here,
                    // whereas the library's Lzf.LZF returns 0 in that case.
                    if (reference < 0)
                        throw new InvalidOperationException("LZF back reference before the start of the data");
                    if (op + length > outputLength)
                        return 0;
                    // Byte by byte: the copy may overlap the bytes it produces.
                    for (int i = 0; i < length; i++)
                        output[op++] = output[reference++];
                }
            }
            return op;
        }

        private static int NextByte(byte[] input, ref int ip, int inputLength)
        {
            if (ip >= inputLength)
                throw new InvalidOperationException("LZF data ends inside a back reference");
            return input[ip++];
        }
    }
}
