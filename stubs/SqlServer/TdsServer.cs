// Stand-in for Microsoft SQL Server: a small TDS 7.4 server (PRELOGIN, LOGIN7, SQL batch, RPC, MARS/SMP) for System.Data.SqlClient (stubs/, not product code)
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono SqlServerStandIn.exe <port> <datafile>");
                return 2;
            }
            DataStore store = new DataStore(args[1]);
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            Console.Out.Flush();
            int spid = 50;
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Connection connection = new Connection(client, store, (ushort)Interlocked.Increment(ref spid));
                new Thread(connection.Run) { IsBackground = true }.Start();
            }
        }
    }

    // One client connection: TDS packets, optionally inside SMP (MARS) sessions.
    internal sealed class Connection
    {
        private const byte SmpId = 0x53, SmpSyn = 0x01, SmpAck = 0x02, SmpFin = 0x04, SmpData = 0x08;
        private const byte PreLogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Rpc = 0x03, Attention = 0x06, Reply = 0x04;

        // A stream of TDS messages: the plain connection, or one SMP session.
        private sealed class Channel
        {
            public bool Smp;
            public ushort Sid;
            public uint SendSeq;
            public uint ClientWindow;
            public uint ReceivedSeq;
            public List<byte> Incoming = new List<byte>();
            public MemoryStream Message = new MemoryStream();
            public bool InMessage;
            public byte MessageType;
            public byte MessageStatus;
        }

        private readonly TcpClient _client;
        private readonly Stream _stream;
        private readonly DataStore _store;
        private readonly ushort _spid;
        private readonly Channel _plain = new Channel();
        private readonly Dictionary<ushort, Channel> _sessions = new Dictionary<ushort, Channel>();
        private readonly Queue<byte[]> _pendingFrames = new Queue<byte[]>();
        private SqlEngine _engine;
        private int _packetSize = 4096;

        public Connection(TcpClient client, DataStore store, ushort spid)
        {
            _client = client;
            _stream = client.GetStream();
            _store = store;
            _spid = spid;
        }

        public void Run()
        {
            try
            {
                using (_client)
                {
                    while (true)
                    {
                        byte[] frame = _pendingFrames.Count > 0 ? _pendingFrames.Dequeue() : ReadFrame();
                        if (frame == null || !(frame[0] == SmpId ? HandleSmp(frame) : HandlePacket(_plain, frame)))
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (!(e is IOException || e is SocketException || e is ObjectDisposedException))
                {
                    Console.Error.WriteLine("connection " + _spid + ": " + e);
                }
            }
        }

        // Reads one SMP frame or one plain TDS packet; null at end of stream. Window updates apply at once.
        private byte[] ReadFrame()
        {
            byte[] head = new byte[16];
            if (!ReadInto(head, 0, 1, true))
            {
                return null;
            }
            int headerLength = head[0] == SmpId ? 16 : 8;
            ReadInto(head, 1, headerLength - 1, false);
            int length = headerLength == 16 ? BitConverter.ToInt32(head, 4) : (head[2] << 8) | head[3];
            if (length < headerLength)
            {
                throw new IOException("bad frame length");
            }
            byte[] frame = new byte[length];
            Buffer.BlockCopy(head, 0, frame, 0, headerLength);
            ReadInto(frame, headerLength, length - headerLength, false);
            Channel session;
            if (headerLength == 16 && frame[1] != SmpSyn && _sessions.TryGetValue(BitConverter.ToUInt16(frame, 2), out session))
            {
                session.ClientWindow = BitConverter.ToUInt32(frame, 12);
            }
            return frame;
        }

        private bool ReadInto(byte[] buffer, int offset, int count, bool endAllowed)
        {
            for (int done = 0, n; done < count; done += n)
            {
                n = _stream.Read(buffer, offset + done, count - done);
                if (n <= 0)
                {
                    return endAllowed && done == 0 ? false : throw new IOException("connection closed mid-frame");
                }
            }
            return true;
        }

        private bool HandleSmp(byte[] frame)
        {
            byte flags = frame[1];
            ushort sid = BitConverter.ToUInt16(frame, 2);
            Channel session;
            if (flags == SmpSyn && _engine != null)
            {
                _sessions[sid] = new Channel { Smp = true, Sid = sid, ClientWindow = BitConverter.ToUInt32(frame, 12) };
                return true;
            }
            if (!_sessions.TryGetValue(sid, out session) || flags != SmpData)
            {
                // ACK: its window is taken already; FIN: the session ends.
                return session != null && (flags == SmpAck || (flags == SmpFin && _sessions.Remove(sid)));
            }
            session.ReceivedSeq = BitConverter.ToUInt32(frame, 8);
            session.Incoming.AddRange(frame.Skip(16));
            while (session.Incoming.Count >= 8)
            {
                int length = (session.Incoming[2] << 8) | session.Incoming[3];
                if (length < 8 || session.Incoming.Count < length)
                {
                    break;
                }
                byte[] packet = session.Incoming.GetRange(0, length).ToArray();
                session.Incoming.RemoveRange(0, length);
                if (!HandlePacket(session, packet))
                {
                    return false;
                }
            }
            if (session.InMessage || session.Incoming.Count > 0)
            {
                // The request goes on in further packets: open the client's send window.
                WriteSmpHeader(SmpAck, session, 16);
                _stream.Flush();
            }
            return true;
        }

        // Collects TDS packets into a message and answers the message once its last packet is in.
        private bool HandlePacket(Channel channel, byte[] packet)
        {
            if (!channel.InMessage)
            {
                channel.InMessage = true;
                channel.MessageType = packet[0];
                channel.MessageStatus = packet[1];
                channel.Message.SetLength(0);
            }
            channel.Message.Write(packet, 8, packet.Length - 8);
            if ((packet[1] & 0x01) == 0)
            {
                return true;
            }
            channel.InMessage = false;
            byte[] payload = channel.Message.ToArray();
            byte type = channel.MessageType;
            if (type == PreLogin && _engine == null)
            {
                Send(channel, PreLoginResponse(payload));
                return true;
            }
            if (type == Login7 && _engine == null)
            {
                return Login(channel, payload);
            }
            if (_engine == null || (type != SqlBatch && type != Rpc && type != Attention))
            {
                return false;
            }
            Send(channel, Execute(type, channel.MessageStatus, payload));
            return true;
        }

        private byte[] Execute(byte type, byte status, byte[] payload)
        {
            TokenWriter w = new TokenWriter();
            if (type == Attention)
            {
                w.Done(TokenWriter.DoneToken, TokenWriter.DoneAttn, 0, 0);
                return w.ToArray();
            }
            if ((status & 0x18) != 0)
            {
                // RESETCONNECTION(SKIPTRAN) from pooling: nothing here outlives a request (no USE, no SET); acknowledge it.
                w.Raw(0xE3, 3, 0, 18, 0, 0); // ENVCHANGE 18: reset connection acknowledged
            }
            // ALL_HEADERS (TDS 7.2+): a total length, then the headers (transaction descriptor etc.), skipped.
            int offset = payload.Length >= 4 ? BitConverter.ToInt32(payload, 0) : 0;
            offset = offset >= 4 && offset <= payload.Length ? offset : 0;
            try
            {
                if (type == SqlBatch)
                {
                    _engine.ExecuteBatch(Encoding.Unicode.GetString(payload, offset, payload.Length - offset), w);
                }
                else
                {
                    _engine.ExecuteRpc(payload, offset, w);
                }
            }
            catch (Exception e) when (!(e is IOException))
            {
                // Every exception the engine throws comes back as error 8009, state 1, severity
                // 16, carrying the exception text. SQL Server instead reports the specific number
                // and message of each failure, such as a syntax error.
                w.Error(8009, 1, 16, "The incoming tabular data stream (TDS) protocol stream is incorrect: " + e.Message, "", 0);
                w.Done(TokenWriter.DoneToken, TokenWriter.DoneError, 0, 0);
            }
            return w.ToArray();
        }

        private static byte[] PreLoginResponse(byte[] request)
        {
            byte mars = 0;
            for (int i = 0; i + 4 < request.Length && request[i] != 0xFF; i += 5)
            {
                int offset = (request[i + 1] << 8) | request[i + 2];
                if (request[i] == 4 && offset < request.Length)
                {
                    mars = request[offset];
                }
            }
            // Options (token, offset, length): VERSION 15.0.2000.0, ENCRYPTION NOT_SUP, INSTOPT 0, THREADID (empty), MARS as asked.
            return new byte[]
            {
                0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF,
                15, 0, 0x07, 0xD0, 0, 0, 2, 0, mars
            };
        }

        private bool Login(Channel channel, byte[] payload)
        {
            int requestedPacketSize = BitConverter.ToInt32(payload, 8);
            bool integrated = (payload[25] & 0x80) != 0;
            string user = LoginString(payload, 40, false);
            string password = LoginString(payload, 44, true);
            string database = LoginString(payload, 68, false);
            if (database.Length == 0)
            {
                database = "master";
            }
            TokenWriter w = new TokenWriter();
            Database db = _store.Find(database);
            // A login asking for integrated (Windows) security is never accepted here: it gets
            // 18456 with an empty user name, whereas SQL Server authenticates Windows logins. SQL
            // logins are checked by the store's CheckLogin.
            if (integrated || !_store.CheckLogin(user, password) || db == null)
            {
                if (!integrated && db == null && _store.CheckLogin(user, password))
                {
                    w.Error(4060, 1, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.", "", 1);
                }
                w.Error(18456, 1, 14, "Login failed for user '" + (integrated ? "" : user) + "'.", "", 1);
                w.Done(TokenWriter.DoneToken, TokenWriter.DoneError, 0, 0);
                Send(channel, w.ToArray());
                return false;
            }
            _engine = new SqlEngine(_store, db);
            int packetSize = requestedPacketSize >= 512 && requestedPacketSize <= 32767 ? requestedPacketSize : 4096;
            w.EnvChange(1, db.Name, "master");
            w.Raw(0xE3, 8, 0, 7, 5); // ENVCHANGE: SQL collation, no old value
            w.Raw(TokenWriter.Collation);
            w.Raw(0);
            w.LoginAck();
            w.EnvChange(4, packetSize.ToString(), _packetSize.ToString());
            w.Done(TokenWriter.DoneToken, TokenWriter.DoneFinal, 0, 0);
            Send(channel, w.ToArray());
            _packetSize = packetSize;
            return true;
        }

        // A LOGIN7 variable field: offset and length (in characters) at 'at'; passwords are obfuscated.
        private static string LoginString(byte[] payload, int at, bool password)
        {
            int offset = BitConverter.ToUInt16(payload, at);
            int length = BitConverter.ToUInt16(payload, at + 2) * 2;
            byte[] bytes = new byte[length];
            Buffer.BlockCopy(payload, offset, bytes, 0, length);
            if (password)
            {
                for (int i = 0; i < length; i++)
                {
                    int b = bytes[i] ^ 0xA5;
                    bytes[i] = (byte)(((b << 4) | (b >> 4)) & 0xFF);
                }
            }
            return Encoding.Unicode.GetString(bytes);
        }

        // Sends a reply message as TDS packets, each wrapped in SMP DATA on a MARS session.
        private void Send(Channel channel, byte[] payload)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int n = Math.Min(_packetSize - 8, payload.Length - offset);
                bool last = offset + n == payload.Length;
                if (channel.Smp)
                {
                    while (channel.SendSeq + 1 > channel.ClientWindow)
                    {
                        byte[] frame = ReadFrame();
                        if (frame == null)
                        {
                            throw new IOException("connection closed while waiting for the client's window");
                        }
                        _pendingFrames.Enqueue(frame);
                    }
                    channel.SendSeq++;
                    WriteSmpHeader(SmpData, channel, 16 + 8 + n);
                }
                byte[] header = { Reply, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), (byte)(_spid >> 8), (byte)_spid, packetId++, 0 };
                _stream.Write(header, 0, 8);
                _stream.Write(payload, offset, n);
                offset += n;
            }
            while (offset < payload.Length);
            _stream.Flush();
        }

        private void WriteSmpHeader(byte flags, Channel channel, int length)
        {
            byte[] header = new byte[16];
            header[0] = SmpId;
            header[1] = flags;
            BitConverter.GetBytes(channel.Sid).CopyTo(header, 2);
            BitConverter.GetBytes(length).CopyTo(header, 4);
            BitConverter.GetBytes(channel.SendSeq).CopyTo(header, 8);
            BitConverter.GetBytes(channel.ReceivedSeq + 4).CopyTo(header, 12);
            _stream.Write(header, 0, 16);
        }
    }

    internal struct Column
    {
        public readonly string Name;
        public readonly SqlDbType Type;

        public Column(string name, SqlDbType type)
        {
            Name = name;
            Type = type;
        }
    }

    // Builds the token stream of one reply.
    internal sealed class TokenWriter
    {
        public const byte DoneToken = 0xFD, DoneProcToken = 0xFE, DoneInProcToken = 0xFF;
        public const ushort DoneFinal = 0x00, DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS

        private readonly BinaryWriter _w = new BinaryWriter(new MemoryStream());

        public byte[] ToArray()
        {
            return ((MemoryStream)_w.BaseStream).ToArray();
        }

        public void Raw(params byte[] bytes)
        {
            _w.Write(bytes);
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            _w.Write((byte)0xE3);
            _w.Write((ushort)(3 + 2 * (newValue.Length + oldValue.Length)));
            _w.Write(type);
            BVarChar(newValue);
            BVarChar(oldValue);
        }

        public void LoginAck()
        {
            const string program = "Microsoft SQL Server";
            _w.Write((byte)0xAD);
            _w.Write((ushort)(1 + 4 + 1 + 2 * program.Length + 4));
            _w.Write((byte)1);
            // TDS 7.4 and version 15.0.2000 are sent whatever the client put in LOGIN7. SQL Server
            // acknowledges the TDS version it agrees on and reports its own build.
            _w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar(program);
            _w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        }

        public void Error(int number, byte state, byte severity, string message, string proc, int line)
        {
            string server = Environment.MachineName;
            _w.Write((byte)0xAA);
            _w.Write((ushort)(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * server.Length + 1 + 2 * proc.Length + 4));
            _w.Write(number);
            _w.Write(state);
            _w.Write(severity);
            _w.Write((ushort)message.Length);
            _w.Write(Encoding.Unicode.GetBytes(message));
            BVarChar(server);
            BVarChar(proc);
            _w.Write(line);
        }

        public void ColMetadata(Column[] columns)
        {
            _w.Write((byte)0x81);
            _w.Write((ushort)columns.Length);
            foreach (Column column in columns)
            {
                _w.Write((uint)0);
                _w.Write((ushort)0x0001);
                // Every nvarchar column is described as 8000 bytes in the fixed collation with
                // fixed nullable flags, and any type other than int or nvarchar is sent as a bit
                // column. SQL Server describes each column by its declared type, length,
                // nullability and collation.
                if (column.Type == SqlDbType.NVarChar)
                {
                    _w.Write((byte)0xE7);
                    _w.Write((ushort)8000);
                    _w.Write(Collation);
                }
                else
                {
                    _w.Write(column.Type == SqlDbType.Int ? (byte)0x26 : (byte)0x68);
                    _w.Write(column.Type == SqlDbType.Int ? (byte)4 : (byte)1);
                }
                BVarChar(column.Name);
            }
        }

        public void Row(Column[] columns, object[] values)
        {
            _w.Write((byte)0xD1);
            for (int i = 0; i < columns.Length; i++)
            {
                object value = values[i];
                if (columns[i].Type == SqlDbType.NVarChar)
                {
                    byte[] bytes = value == null ? null : Encoding.Unicode.GetBytes((string)value);
                    _w.Write(bytes == null ? (ushort)0xFFFF : (ushort)bytes.Length);
                    if (bytes != null)
                    {
                        _w.Write(bytes);
                    }
                }
                else if (value == null)
                {
                    _w.Write((byte)0);
                }
                else if (columns[i].Type == SqlDbType.Int)
                {
                    _w.Write((byte)4);
                    _w.Write((int)value);
                }
                else
                {
                    _w.Write((byte)1);
                    _w.Write((bool)value ? (byte)1 : (byte)0);
                }
            }
        }

        public void ReturnStatus(int status)
        {
            _w.Write((byte)0x79);
            _w.Write(status);
        }

        public void Done(byte token, ushort status, ushort command, long rows)
        {
            _w.Write(token);
            _w.Write(status);
            _w.Write(command);
            _w.Write(rows);
        }

        private void BVarChar(string s)
        {
            _w.Write((byte)s.Length);
            _w.Write(Encoding.Unicode.GetBytes(s));
        }
    }
}
