// Stand-in for SQL Server, which can't be had here. It listens on 127.0.0.1:1433, speaks the part of
// TDS 7.4 that Mono's SqlClient sends for TaxiService (prelogin, login, SQL batches and RPC calls) and
// hands every statement and procedure call on to MariaDB through MySqlConnector.
// Usage: SqlServer "<MySqlConnector connection string to dbtaxiservice>"
using System.Data;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

var listener = new TcpListener(IPAddress.Loopback, 1433);
listener.Start();
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    new Thread(() => Tds.Serve(client, args[0])) { IsBackground = true }.Start();
}

static class Tds
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0, 0x34 }; // Latin1_General, code page 1252

    /// <summary>
    /// Answers one client's messages until it hangs up.
    /// </summary>
    public static void Serve(TcpClient client, string connectionString)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                while (true)
                {
                    (byte type, byte[] data) = ReadMessage(stream);
                    var reply = new BinaryWriter(new MemoryStream());
                    try
                    {
                        Answer(reply, type, data, connectionString);
                    }
                    catch (Exception ex)
                    {
                        reply.BaseStream.SetLength(0);
                        Token(reply, 0xAA, t =>
                        {
                            t.Write(50000); // number
                            t.Write((byte)1); // state
                            t.Write((byte)16); // class: an error the client throws
                            t.Write((ushort)ex.Message.Length);
                            t.Write(Encoding.Unicode.GetBytes(ex.Message));
                            BVarChar(t, "SqlServer");
                            BVarChar(t, "");
                            t.Write(1); // line
                        });
                        Done(reply, 0x02, 0);
                    }
                    Send(stream, ((MemoryStream)reply.BaseStream).ToArray());
                }
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// Reads the packets of one message up to the one marked last.
    /// </summary>
    static (byte, byte[]) ReadMessage(Stream stream)
    {
        var data = new MemoryStream();
        var header = new byte[8];
        do
        {
            stream.ReadExactly(header);
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(body);
            data.Write(body);
        } while ((header[1] & 1) == 0);
        return (header[0], data.ToArray());
    }

    /// <summary>
    /// Sends data as a tabular result, in packets of at most 4096 bytes.
    /// </summary>
    static void Send(Stream stream, byte[] data)
    {
        int at = 0;
        do
        {
            int n = Math.Min(4088, data.Length - at);
            bool last = at + n == data.Length;
            stream.Write([0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, 1, 0]);
            stream.Write(data, at, n);
            at += n;
        } while (at < data.Length);
    }

    static void Answer(BinaryWriter w, byte type, byte[] data, string connectionString)
    {
        var r = new BinaryReader(new MemoryStream(data));
        if (type == 0x12) // PRELOGIN: version 16.0, encryption not supported
        {
            w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2 });
            return;
        }
        if (type == 0x10) // LOGIN7: every login is accepted
        {
            Token(w, 0xAD, t =>
            {
                t.Write(new byte[] { 1, 0x74, 0, 0, 4 }); // SQL interface, TDS 7.4
                BVarChar(t, "SqlServer");
                t.Write(new byte[] { 16, 0, 0, 0 });
            });
            Token(w, 0xE3, t =>
            {
                t.Write((byte)1); // database
                BVarChar(t, new MySqlConnectionStringBuilder(connectionString).Database);
                BVarChar(t, "");
            });
            Token(w, 0xE3, t =>
            {
                t.Write(new byte[] { 7, 5 }); // collation, 5 bytes
                t.Write(Collation);
                t.Write((byte)0);
            });
            Token(w, 0xE3, t =>
            {
                t.Write((byte)4); // packet size
                BVarChar(t, "4096");
                BVarChar(t, "4096");
            });
            Done(w, 0, 0);
            return;
        }
        r.ReadBytes(r.ReadInt32() - 4); // ALL_HEADERS
        var values = new List<(string, object)>();
        if (type == 0x01) // SQL batch
        {
            Execute(w, connectionString, CommandType.Text, Text(r, (data.Length - (int)r.BaseStream.Position) / 2), values);
            return;
        }
        if (type != 0x03)
            throw new NotSupportedException("TDS message type " + type);
        ushort nameLength = r.ReadUInt16();
        string procedure = nameLength == 0xFFFF ? null : Text(r, nameLength);
        if (procedure == null && r.ReadUInt16() != 10)
            throw new NotSupportedException("Only sp_executesql is called by id");
        r.ReadUInt16(); // option flags
        while (r.BaseStream.Position < data.Length)
        {
            string name = Text(r, r.ReadByte());
            r.ReadByte(); // status flags
            values.Add((name, ReadValue(r)));
        }
        if (procedure != null)
            Execute(w, connectionString, CommandType.StoredProcedure, procedure, values);
        else // sp_executesql: the statement, its declarations, then the values
            Execute(w, connectionString, CommandType.Text, (string)values[0].Item2, values.Skip(2).ToList());
    }

    /// <summary>
    /// Reads a parameter's type and value: INTN, DATE or NVARCHAR, where any may be null.
    /// </summary>
    static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        if (type == 0x26)
        {
            r.ReadByte(); // maximum length
            return r.ReadByte() switch { 0 => DBNull.Value, 1 => r.ReadByte(), 2 => r.ReadInt16(), 4 => r.ReadInt32(), _ => r.ReadInt64() };
        }
        if (type == 0x28)
            return r.ReadByte() == 0 ? DBNull.Value : DateOnly.FromDayNumber(r.ReadUInt16() | r.ReadByte() << 16);
        if (type != 0xE7)
            throw new NotSupportedException("TDS parameter type " + type);
        ushort maximum = r.ReadUInt16();
        r.ReadBytes(5); // collation
        if (maximum != 0xFFFF)
        {
            ushort length = r.ReadUInt16();
            return length == 0xFFFF ? DBNull.Value : Text(r, length / 2);
        }
        if (r.ReadUInt64() == ulong.MaxValue)
            return DBNull.Value;
        var text = new StringBuilder();
        for (int chunk; (chunk = r.ReadInt32()) > 0;)
            text.Append(Text(r, chunk / 2));
        return text.ToString();
    }

    /// <summary>
    /// Runs the command on MariaDB and writes its rows and counts as TDS tokens.
    /// </summary>
    static void Execute(BinaryWriter w, string connectionString, CommandType kind, string sql, List<(string, object)> values)
    {
        using var db = new MySqlConnection(connectionString);
        db.Open();
        using var command = new MySqlCommand(sql, db) { CommandType = kind };
        foreach ((string name, object value) in values)
            command.Parameters.AddWithValue(name, value);
        using MySqlDataReader reader = command.ExecuteReader();
        do
        {
            if (reader.FieldCount > 0)
                WriteRows(w, reader);
        } while (reader.NextResult());
        int affected = reader.RecordsAffected;
        Done(w, (ushort)(affected < 0 ? 0 : 0x10), Math.Max(affected, 0));
    }

    /// <summary>
    /// Integers go as INTN, dates as DATE and all else as NVARCHAR(MAX).
    /// </summary>
    static void WriteRows(BinaryWriter w, MySqlDataReader reader)
    {
        var sizes = new int[reader.FieldCount]; // 4 or 8: INTN; 3: DATE; 0: NVARCHAR(MAX)
        w.Write((byte)0x81);
        w.Write((ushort)sizes.Length);
        for (int i = 0; i < sizes.Length; i++)
        {
            TypeCode code = Type.GetTypeCode(reader.GetFieldType(i));
            sizes[i] = code == TypeCode.Int32 ? 4 : code >= TypeCode.SByte && code <= TypeCode.Int64 ? 8
                : reader.GetDataTypeName(i) == "DATE" ? 3 : 0;
            w.Write(0); // user type
            w.Write((ushort)1); // nullable
            if (sizes[i] == 3)
                w.Write((byte)0x28);
            else if (sizes[i] > 0)
                w.Write(new byte[] { 0x26, (byte)sizes[i] });
            else
            {
                w.Write(new byte[] { 0xE7, 0xFF, 0xFF }); // NVARCHAR(MAX)
                w.Write(Collation);
            }
            BVarChar(w, reader.GetName(i));
        }
        int count = 0;
        while (reader.Read())
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < sizes.Length; i++)
            {
                object value = reader.GetValue(i);
                if (sizes[i] == 0)
                {
                    if (value is DBNull)
                    {
                        w.Write(ulong.MaxValue);
                        continue;
                    }
                    byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                    w.Write((long)text.Length);
                    if (text.Length > 0)
                    {
                        w.Write(text.Length);
                        w.Write(text);
                    }
                    w.Write(0);
                }
                else if (value is DBNull)
                    w.Write((byte)0);
                else
                {
                    w.Write((byte)sizes[i]);
                    if (sizes[i] == 4)
                        w.Write(Convert.ToInt32(value));
                    else if (sizes[i] == 8)
                        w.Write(Convert.ToInt64(value));
                    else
                    {
                        int day = DateOnly.FromDateTime((DateTime)value).DayNumber;
                        w.Write((ushort)day);
                        w.Write((byte)(day >> 16));
                    }
                }
            }
            count++;
        }
        Done(w, 0x11, count); // more results follow: the statement's own DONE
    }

    static void Done(BinaryWriter w, ushort status, long count)
    {
        w.Write((byte)0xFD);
        w.Write(status);
        w.Write((ushort)0); // current command
        w.Write(count);
    }

    /// <summary>
    /// Writes a token whose body is preceded by its length.
    /// </summary>
    static void Token(BinaryWriter w, byte type, Action<BinaryWriter> body)
    {
        var buffer = new MemoryStream();
        body(new BinaryWriter(buffer));
        w.Write(type);
        w.Write((ushort)buffer.Length);
        w.Write(buffer.ToArray());
    }

    static void BVarChar(BinaryWriter w, string text)
    {
        w.Write((byte)text.Length);
        w.Write(Encoding.Unicode.GetBytes(text));
    }

    static string Text(BinaryReader r, int characters)
    {
        return Encoding.Unicode.GetString(r.ReadBytes(characters * 2));
    }
}
