using System;
using System.IO;
using System.Text;

namespace App.Networking
{
    /// <summary>
    /// Reads a TLS ClientHello: the version offered, the cipher count and the server name (SNI).
    /// </summary>
    internal class HttpRequestParser
    {
        private int major;
        private int minor;
        private int cipherCount;
        private string serverName;

        /// <summary>
        /// Whether the stream starts with a ClientHello.
        /// </summary>
        internal bool fre(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            if (reader.ReadByte() != 22)
            {
                return false;
            }
            reader.ReadBytes(4);
            if (reader.ReadByte() != 1)
            {
                return false;
            }
            reader.ReadBytes(3);
            major = reader.ReadByte();
            minor = reader.ReadByte();
            reader.ReadBytes(32);
            reader.ReadBytes(reader.ReadByte());
            int cipherBytes = ReadUInt16(reader);
            cipherCount = cipherBytes / 2;
            reader.ReadBytes(cipherBytes);
            reader.ReadBytes(reader.ReadByte());
            if (stream.Position + 2 > stream.Length)
            {
                return true;
            }
            long extensionsEnd = stream.Position + 2 + ReadUInt16(reader);
            while (stream.Position + 4 <= Math.Min(extensionsEnd, stream.Length))
            {
                int type = ReadUInt16(reader);
                int length = ReadUInt16(reader);
                byte[] data = reader.ReadBytes(length);
                // Extension 0: the list length (2), the name type (1, 0 = host) and the name.
                if (type == 0 && data.Length > 5 && data[2] == 0)
                {
                    serverName = Encoding.ASCII.GetString(data, 5, Math.Min((data[3] << 8) | data[4], data.Length - 5));
                }
            }
            return true;
        }

        /// <summary>
        /// The server name the client asked for, or null.
        /// </summary>
        internal string fre()
        {
            return serverName;
        }

        /// <summary>
        /// The version offered.
        /// </summary>
        internal string frf()
        {
            return TlsVersion(major, minor);
        }

        internal static int ReadUInt16(BinaryReader reader)
        {
            return (reader.ReadByte() << 8) | reader.ReadByte();
        }

        internal static string TlsVersion(int major, int minor)
        {
            if (major == 3 && minor > 0)
            {
                return "TLS 1." + (minor - 1);
            }
            return major == 3 ? "SSL 3.0" : "SSL " + major + "." + minor;
        }

        public override string ToString()
        {
            return string.Format("ClientHello {0}, {1} cipher suites, server name {2}", frf(), cipherCount, serverName ?? "(none)");
        }
    }

    /// <summary>
    /// Reads a TLS ServerHello: the version chosen, the session id and the cipher suite.
    /// </summary>
    internal class HttpResponseParser
    {
        private int major;
        private int minor;
        private string sessionId;
        private int cipherSuite;

        internal bool frs(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            if (reader.ReadByte() != 22)
            {
                return false;
            }
            reader.ReadBytes(4);
            if (reader.ReadByte() != 2)
            {
                return false;
            }
            reader.ReadBytes(3);
            major = reader.ReadByte();
            minor = reader.ReadByte();
            reader.ReadBytes(32);
            sessionId = BitConverter.ToString(reader.ReadBytes(reader.ReadByte()));
            cipherSuite = HttpRequestParser.ReadUInt16(reader);
            return true;
        }

        /// <summary>
        /// The chosen cipher suite.
        /// </summary>
        internal string frw()
        {
            return "0x" + cipherSuite.ToString("X4");
        }

        /// <summary>
        /// The session id.
        /// </summary>
        internal string frx()
        {
            return sessionId;
        }

        public override string ToString()
        {
            return string.Format("ServerHello {0}, cipher suite {1}, session {2}", HttpRequestParser.TlsVersion(major, minor), frw(), sessionId);
        }
    }
}
