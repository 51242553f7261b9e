// Part of the SQL Server stand-in (see Program.cs): TDS 7.4 packets and the tokens that the
// stand-in answers with.
using System.Buffers.Binary;
using System.Text;

namespace SqlServerStandIn;

/// <summary>TDS message types as they appear in the packet header.</summary>
static class MessageType
{
    public const byte SqlBatch = 0x01;
    public const byte Reply = 0x04;
    public const byte Login7 = 0x10;
    public const byte Sspi = 0x11;
    public const byte PreLogin = 0x12;
}

/// <summary>Reads and writes whole TDS messages, each split into packets with an 8-byte header.</summary>
sealed class TdsStream
{
    private const int PacketSize = 4096;
    private readonly Stream stream;

    public TdsStream(Stream stream)
    {
        this.stream = stream;
    }

    /// <summary>Reads packets up to the one marked end-of-message; null when the client has gone.</summary>
    public byte[] ReadMessage(out byte type)
    {
        type = 0;
        var message = new MemoryStream();
        byte[] header = new byte[8];
        while (true)
        {
            if (!ReadExactly(header))
                return null;
            type = header[0];
            int length = BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2));
            byte[] body = new byte[length - header.Length];
            if (!ReadExactly(body))
                return null;
            message.Write(body);
            // Only the end-of-message bit of the status is read; a reset-connection flag, for
            // example, is ignored, while SQL Server resets the session.
            if ((header[1] & 0x01) != 0)
                return message.ToArray();
        }
    }

    public void WriteMessage(byte type, byte[] payload)
    {
        int offset = 0;
        byte packetId = 1;
        do
        {
            int chunk = Math.Min(PacketSize - 8, payload.Length - offset);
            bool last = offset + chunk == payload.Length;
            byte[] packet = new byte[chunk + 8];
            packet[0] = type;
            packet[1] = (byte)(last ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            packet[6] = packetId++;
            Array.Copy(payload, offset, packet, 8, chunk);
            stream.Write(packet);
            offset += chunk;
        }
        while (offset < payload.Length);
        stream.Flush();
    }

    private bool ReadExactly(byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n == 0)
                return false;
            read += n;
        }
        return true;
    }
}

/// <summary>A column of a result set, with the TDS type that carries its values.</summary>
sealed class Column
{
    public enum Kind { Integer, Text }

    public string Name;
    public Kind Type;
}

/// <summary>Builds the tokens of one reply message.</summary>
sealed class TokenWriter
{
    public const ushort DoneFinal = 0x00;
    public const ushort DoneMore = 0x01;
    public const ushort DoneError = 0x02;
    public const ushort DoneCount = 0x10;

    public const string ProgramName = "Microsoft SQL Server";
    public const string Version = "11.0.2100.60";

    // SQL_Latin1_General_CP1_CI_AS: LCID 0x0409, case- and width-insensitive flags, sort id 52.
    private static readonly byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    private readonly MemoryStream buffer = new MemoryStream();

    public byte[] ToArray()
    {
        return buffer.ToArray();
    }

    public void EnvChange(byte type, string newValue, string oldValue)
    {
        Byte(0xE3);
        UShort((ushort)(3 + 2 * (newValue.Length + oldValue.Length)));
        Byte(type);
        ByteLengthString(newValue);
        ByteLengthString(oldValue);
    }

    public void LoginAck()
    {
        Byte(0xAD);
        UShort((ushort)(10 + 2 * ProgramName.Length));
        Byte(1);
        Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        ByteLengthString(ProgramName);
        Bytes(new byte[] { 11, 0, 2100 >> 8, 2100 & 0xFF });
    }

    public void Sspi(byte[] token)
    {
        Byte(0xED);
        UShort((ushort)token.Length);
        Bytes(token);
    }

    public void Error(int number, byte severity, string message)
    {
        string server = Environment.MachineName;
        Byte(0xAA);
        UShort((ushort)(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * server.Length + 1 + 4));
        Int(number);
        // State and line number are always 1, where SQL Server reports the real ones.
        Byte(1);
        Byte(severity);
        UShort((ushort)message.Length);
        Bytes(Encoding.Unicode.GetBytes(message));
        ByteLengthString(server);
        ByteLengthString(string.Empty);
        Int(1);
    }

    public void Done(ushort status, long rowCount)
    {
        Byte(0xFD);
        UShort(status);
        // The current command is always 0xC1, the code for SELECT, while SQL Server sends the
        // command that the DONE belongs to.
        UShort(0xC1);
        Bytes(BitConverter.GetBytes(rowCount));
    }

    public void ColumnMetadata(IList<Column> columns)
    {
        Byte(0x81);
        UShort((ushort)columns.Count);
        foreach (Column column in columns)
        {
            // Every column is described as nullable with user type 0; whole numbers go as 8-byte
            // INTN and everything else as NVARCHAR of up to 8000 bytes, instead of the declared
            // types that SQL Server reports.
            Int(0);
            UShort(0x0001); // nullable
            switch (column.Type)
            {
                case Column.Kind.Integer:
                    Byte(0x26); // INTN
                    Byte(8);
                    break;
                default:
                    Byte(0xE7); // NVARCHAR
                    UShort(8000);
                    Bytes(collation);
                    break;
            }
            ByteLengthString(column.Name);
        }
    }

    public void Row(IList<Column> columns, object[] values)
    {
        Byte(0xD1);
        for (int i = 0; i < columns.Count; i++)
        {
            object value = values[i];
            switch (columns[i].Type)
            {
                case Column.Kind.Integer:
                    if (value == null)
                    {
                        Byte(0);
                        break;
                    }
                    Byte(8);
                    Bytes(BitConverter.GetBytes(Convert.ToInt64(value)));
                    break;
                default:
                    if (value == null)
                    {
                        UShort(0xFFFF);
                        break;
                    }
                    byte[] data = Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                    UShort((ushort)data.Length);
                    Bytes(data);
                    break;
            }
        }
    }

    private void ByteLengthString(string text)
    {
        Byte((byte)text.Length);
        Bytes(Encoding.Unicode.GetBytes(text));
    }

    private void Byte(byte value)
    {
        buffer.WriteByte(value);
    }

    private void Bytes(byte[] value)
    {
        buffer.Write(value);
    }

    private void UShort(ushort value)
    {
        Bytes(BitConverter.GetBytes(value));
    }

    private void Int(int value)
    {
        Bytes(BitConverter.GetBytes(value));
    }
}
