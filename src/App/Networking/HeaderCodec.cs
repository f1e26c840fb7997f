/*
 * Turns raw byte blocks into display strings, taking every label, separator and format from
 * App2.ResourceStrings. DecodeLengthPrefixedBlock reads a two-byte big-endian length, copies that
 * many bytes and hands them to DecodeLengthPrefixed, which walks one-byte length-prefixed ASCII
 * entries. The other decoders map fixed-width codes to names and fall back to a formatted
 * unknown-value string, and FormatVersion labels a major/minor pair. The methods are static and
 * keep no state. A buffer shorter than its own length fields claim makes array indexing, BlockCopy
 * or Encoding.GetString throw.
 */
namespace App.Networking
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    #region Utility

    // A class which contains shared code.
    internal class HeaderCodec
    {
        // Each entry is prefixed with its length in one byte.
        internal static string DecodeLengthPrefixed(byte[] data)
        {
            // Byte i gives the entry length n, the next n bytes are decoded, and i then moves on
            // by 1 + n. For {2,'a','b',1,'c'} it reads "ab" at i=0, jumps to i=3, reads "c" and
            // stops at i=5, so the result is "ab" and "c" joined by ListSeparator. An empty array
            // gives an empty string, and a zero length byte adds an empty entry.
            List<string> domains = new List<string>();

            for (int i = 0; i < data.Length;)
            {
                int iLen = (int)data[i];
                domains.Add(Encoding.ASCII.GetString(data, i + 1, iLen));

                i += (1 + iLen);
            }

            return String.Join(App2.ResourceStrings.ListSeparator(), domains.ToArray());
        }

        // The block starts with a two-byte length.
        internal static string DecodeLengthPrefixedBlock(byte[] data)
        {
            // The length is big-endian, so {0x01,0x02,...} gives 258. Exactly that many bytes from
            // offset 2 are decoded and anything after them is ignored.
            int nameListLen = (data[0] << 8) + data[1];
            byte[] nameList = new byte[nameListLen];
            Buffer.BlockCopy(data, 2, nameList, 0, nameList.Length);
            return DecodeLengthPrefixed(nameList);
        }

        internal static string DecodeTokenPairs(byte[] data)
        {
            // iLen counts bytes after the two-byte big-endian length, not pairs. Each pass
            // consumes two bytes, so a length of 4 covers data[2..5] as two pairs, and bytes past
            // iLen + 2 are never read.
            int iLen = (data[0] << 8) + data[1];
            StringBuilder sb = new StringBuilder();
            for (int i = 2; i < iLen + 2; i += 2)
            {
                // The first byte of a pair selects one of seven names (0-6) and the second selects
                // one of four (0-3), with PairSeparator between them. Other values are written
                // through UnknownByteFormat.
                byte b1 = data[i];
                switch (b1)
                {
                    case 0:
                        sb.Append(App2.ResourceStrings.PairFirstName0());
                        break;

                    case 1:
                        sb.Append(App2.ResourceStrings.PairFirstName1());
                        break;

                    case 2:
                        sb.Append(App2.ResourceStrings.PairFirstName2());
                        break;

                    case 3:
                        sb.Append(App2.ResourceStrings.PairFirstName3());
                        break;

                    case 4:
                        sb.Append(App2.ResourceStrings.PairFirstName4());
                        break;

                    case 5:
                        sb.Append(App2.ResourceStrings.PairFirstName5());
                        break;

                    case 6:
                        sb.Append(App2.ResourceStrings.PairFirstName6());
                        break;

                    default:
                        sb.AppendFormat(App2.ResourceStrings.UnknownByteFormat(), data[i]);
                        break;
                }

                sb.AppendFormat(App2.ResourceStrings.PairSeparator());

                byte b2 = data[i + 1];
                switch (b2)
                {
                    case 0:
                        sb.Append(App2.ResourceStrings.PairSecondName0());
                        break;

                    case 1:
                        sb.Append(App2.ResourceStrings.PairSecondName1());
                        break;

                    case 2:
                        sb.Append(App2.ResourceStrings.PairSecondName2());
                        break;

                    case 3:
                        sb.Append(App2.ResourceStrings.PairSecondName3());
                        break;

                    default:
                        sb.AppendFormat(App2.ResourceStrings.UnknownByteFormat(), data[i + 1]);
                        break;
                }

                sb.AppendFormat(App2.ResourceStrings.ListSeparator());
            }

            // Every pair, the last included, ends with ListSeparator, and two characters are cut
            // from the end. With no pairs the builder stays empty and nothing is cut.
            if (sb.Length > 1)
                sb.Length = sb.Length - 2; // Back off the last separator.

            return sb.ToString();
        }

        internal static string DecodeCodeList(byte[] data)
        {
            List<string> retVal = new List<string>();

            // Arrays shorter than two bytes return before anything is read.
            if (data.Length < 2)
                return String.Empty;

            // The first two bytes are skipped and not used as a length. The rest is read as
            // big-endian 16-bit codes, and the bound drops an odd trailing byte: for 7 bytes,
            // codes come from offsets 2 and 4 and byte 6 is ignored. A 2-byte array gives an empty
            // string.
            for (int i = 2; i < data.Length - 1; i += 2)
            {
                // Codes 1-25, 0xFF01 and 0xFF02 have names. Any other value, 0 included, is shown
                // through UnknownCodeFormat with the number.
                ushort us1 = (ushort)((data[i] << 8) | data[i + 1]);
                switch (us1)
                {
                    case 1:
                        retVal.Add(App2.ResourceStrings.CodeName1());
                        break;

                    case 2:
                        retVal.Add(App2.ResourceStrings.CodeName2());
                        break;

                    case 3:
                        retVal.Add(App2.ResourceStrings.CodeName3());
                        break;

                    case 4:
                        retVal.Add(App2.ResourceStrings.CodeName4());
                        break;

                    case 5:
                        retVal.Add(App2.ResourceStrings.CodeName5());
                        break;

                    case 6:
                        retVal.Add(App2.ResourceStrings.CodeName6());
                        break;

                    case 7:
                        retVal.Add(App2.ResourceStrings.CodeName7());
                        break;

                    case 8:
                        retVal.Add(App2.ResourceStrings.CodeName8());
                        break;

                    case 9:
                        retVal.Add(App2.ResourceStrings.CodeName9());
                        break;

                    case 10:
                        retVal.Add(App2.ResourceStrings.CodeName10());
                        break;

                    case 11:
                        retVal.Add(App2.ResourceStrings.CodeName11());
                        break;

                    case 12:
                        retVal.Add(App2.ResourceStrings.CodeName12());
                        break;

                    case 13:
                        retVal.Add(App2.ResourceStrings.CodeName13());
                        break;

                    case 14:
                        retVal.Add(App2.ResourceStrings.CodeName14());
                        break;

                    case 15:
                        retVal.Add(App2.ResourceStrings.CodeName15());
                        break;

                    case 16:
                        retVal.Add(App2.ResourceStrings.CodeName16());
                        break;

                    case 17:
                        retVal.Add(App2.ResourceStrings.CodeName17());
                        break;

                    case 18:
                        retVal.Add(App2.ResourceStrings.CodeName18());
                        break;

                    case 19:
                        retVal.Add(App2.ResourceStrings.CodeName19());
                        break;

                    case 20:
                        retVal.Add(App2.ResourceStrings.CodeName20());
                        break;

                    case 21:
                        retVal.Add(App2.ResourceStrings.CodeName21());
                        break;

                    case 22:
                        retVal.Add(App2.ResourceStrings.CodeName22());
                        break;

                    case 23:
                        retVal.Add(App2.ResourceStrings.CodeName23());
                        break;

                    case 24:
                        retVal.Add(App2.ResourceStrings.CodeName24());
                        break;

                    case 25:
                        retVal.Add(App2.ResourceStrings.CodeName25());
                        break;

                    case 0xFF01:
                        retVal.Add(App2.ResourceStrings.CodeNameFF01());
                        break;

                    case 0xFF02:
                        retVal.Add(App2.ResourceStrings.CodeNameFF02());
                        break;

                    default:
                        retVal.Add(String.Format(App2.ResourceStrings.UnknownCodeFormat(), us1));
                        break;
                }
            }

            return String.Join(App2.ResourceStrings.ListSeparator(), retVal.ToArray());
        }

        internal static string DecodeByteCodes(byte[] data)
        {
            List<string> retVal = new List<string>();

            // data[0] is skipped and each later byte becomes one entry: 0-2 are named and the rest
            // go through UnknownByteCodeFormat. A one-byte array therefore joins nothing and
            // returns an empty string.
            if (data.Length < 1)
                return String.Empty;
            for (int i = 1; i < data.Length; i++)
            {
                switch (data[i])
                {
                    case 0: retVal.Add(App2.ResourceStrings.ByteCodeName0()); break;
                    case 1: retVal.Add(App2.ResourceStrings.ByteCodeName1()); break;
                    case 2: retVal.Add(App2.ResourceStrings.ByteCodeName2()); break;

                    default:
                        retVal.Add(string.Format(App2.ResourceStrings.UnknownByteCodeFormat(), data[i]));
                        break;
                }
            }

            return String.Join(App2.ResourceStrings.ListSeparator(), retVal.ToArray());
        }

        internal static string FormatVersion(int major, int minor)
        {
            // Starts from UnknownVersionName and replaces it only for the five listed pairs. The
            // raw numbers are always formatted next to the name, so an unlisted pair such as 4.0
            // still shows its numbers.
            string s = App2.ResourceStrings.UnknownVersionName();
            if (major == 3 && minor == 3)
                s = App2.ResourceStrings.VersionName33();
            else if (major == 3 && minor == 2)
                s = App2.ResourceStrings.VersionName32();
            else if (major == 3 && minor == 1)
                s = App2.ResourceStrings.VersionName31();
            else if (major == 3 && minor == 0)
                s = App2.ResourceStrings.VersionName30();
            else if (major == 2 && minor == 0)
                s = App2.ResourceStrings.VersionName20();

            return String.Format(App2.ResourceStrings.VersionFormat(), major, minor, s);
        }
    }
    #endregion
}
