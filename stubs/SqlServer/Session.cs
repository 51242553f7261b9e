// Part of the SQL Server stand-in (see Program.cs): one client connection, from PRELOGIN and
// LOGIN7 to the SQL batches that follow.
using System.Buffers.Binary;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

sealed class Session
{
    private readonly TcpClient client;
    private readonly Catalog catalog;
    private readonly string login;
    private readonly string password;
    private TdsStream tds;
    private SqliteConnection database;

    public Session(TcpClient client, Catalog catalog, string login, string password)
    {
        this.client = client;
        this.catalog = catalog;
        this.login = login;
        this.password = password;
    }

    public void Run()
    {
        try
        {
            using (client)
            {
                tds = new TdsStream(client.GetStream());
                if (!LogIn())
                    return;
                using (database)
                {
                    while (true)
                    {
                        byte[] message = tds.ReadMessage(out byte type);
                        if (message == null)
                            return;
                        // Only SQL batches are answered; any other message, such as an RPC request
                        // or an attention, is read and dropped without a reply, where SQL Server
                        // answers it.
                        if (type == MessageType.SqlBatch)
                            tds.WriteMessage(MessageType.Reply, new Batch(catalog, database).Run(BatchText(message)));
                    }
                }
            }
        }
        catch (IOException)
        {
            // The client went away.
        }
    }

    private bool LogIn()
    {
        byte[] message = tds.ReadMessage(out byte type);
        if (message == null || type != MessageType.PreLogin)
            return false;
        tds.WriteMessage(MessageType.Reply, PreLoginResponse());

        message = tds.ReadMessage(out type);
        if (message == null || type != MessageType.Login7)
            return false;

        string user;
        bool integratedSecurity = (message[25] & 0x80) != 0;
        if (integratedSecurity)
        {
            user = CheckWindowsLogin(SspiData(message));
            if (user == null)
                return Fail(18456, 14, "Login failed for user ''.");
        }
        else
        {
            user = Field(message, 40);
            if (!string.Equals(user, login, StringComparison.OrdinalIgnoreCase) || Unscramble(message, 44) != password)
                return Fail(18456, 14, string.Format("Login failed for user '{0}'.", user));
        }

        string name = Field(message, 68);
        if (name.Length == 0)
            name = Catalog.Master;
        var found = catalog.Find(name);
        if (found == null)
            return Fail(4060, 11, string.Format("Cannot open database \"{0}\" requested by the login. The login failed.", name));
        string databaseName = found.Value.Name;
        // The session stays on this database; a USE batch goes to SQLite instead of switching
        // databases as SQL Server does.
        database = catalog.Open(found.Value.FileName);

        var reply = new TokenWriter();
        reply.EnvChange(1, databaseName, Catalog.Master);
        // The packet size is always 4096, whatever the client asked for in LOGIN7, where SQL
        // Server takes the client's size.
        reply.EnvChange(4, "4096", "4096");
        reply.LoginAck();
        reply.Done(TokenWriter.DoneFinal, 0);
        tds.WriteMessage(MessageType.Reply, reply.ToArray());
        Console.WriteLine("{0} logged in to {1}", user, databaseName);
        return true;
    }

    /// <summary>
    /// Runs the SSPI exchange through the platform's Negotiate package; returns the client's
    /// identity, or null when the exchange fails.
    /// </summary>
    private string CheckWindowsLogin(byte[] token)
    {
        using (var authentication = new NegotiateAuthentication(new NegotiateAuthenticationServerOptions()))
        {
            while (true)
            {
                byte[] answer = authentication.GetOutgoingBlob(token, out NegotiateAuthenticationStatusCode status);
                if (status == NegotiateAuthenticationStatusCode.Completed)
                    return authentication.RemoteIdentity.Name;
                if (status != NegotiateAuthenticationStatusCode.ContinueNeeded)
                {
                    Console.WriteLine("Windows login refused: {0}", status);
                    return null;
                }

                var reply = new TokenWriter();
                reply.Sspi(answer);
                tds.WriteMessage(MessageType.Reply, reply.ToArray());
                token = tds.ReadMessage(out byte type);
                if (token == null || type != MessageType.Sspi)
                    return null;
            }
        }
    }

    private bool Fail(int number, byte severity, string message)
    {
        var reply = new TokenWriter();
        reply.Error(number, severity, message);
        reply.Done(TokenWriter.DoneError, 0);
        tds.WriteMessage(MessageType.Reply, reply.ToArray());
        Console.WriteLine("Login refused: {0}", message);
        return false;
    }

    /// <summary>
    /// Options VERSION, ENCRYPTION (not supported: no TLS), INSTOPT, THREADID and MARS, each as
    /// token, offset and length, then their data.
    /// </summary>
    private static byte[] PreLoginResponse()
    {
        byte[][] options =
        {
            new byte[] { 11, 0, 2100 >> 8, 2100 & 0xFF, 0, 0 },
            new byte[] { 0x02 },
            new byte[] { 0x00 },
            new byte[0],
            new byte[] { 0x00 },
        };
        var response = new List<byte>();
        int offset = options.Length * 5 + 1;
        for (int i = 0; i < options.Length; i++)
        {
            response.Add((byte)i);
            response.Add((byte)(offset >> 8));
            response.Add((byte)offset);
            response.Add(0);
            response.Add((byte)options[i].Length);
            offset += options[i].Length;
        }
        response.Add(0xFF);
        foreach (byte[] data in options)
            response.AddRange(data);
        return response.ToArray();
    }

    /// <summary>A LOGIN7 string: its offset and its length in characters stand at the given place.</summary>
    private static string Field(byte[] login7, int at)
    {
        int offset = BinaryPrimitives.ReadUInt16LittleEndian(login7.AsSpan(at));
        int length = BinaryPrimitives.ReadUInt16LittleEndian(login7.AsSpan(at + 2));
        return Encoding.Unicode.GetString(login7, offset, length * 2);
    }

    /// <summary>The client swaps the two halves of each password byte and XORs it with 0xA5.</summary>
    private static string Unscramble(byte[] login7, int at)
    {
        int offset = BinaryPrimitives.ReadUInt16LittleEndian(login7.AsSpan(at));
        int length = BinaryPrimitives.ReadUInt16LittleEndian(login7.AsSpan(at + 2));
        byte[] data = new byte[length * 2];
        for (int i = 0; i < data.Length; i++)
        {
            int b = login7[offset + i] ^ 0xA5;
            data[i] = (byte)((b >> 4) | (b << 4));
        }
        return Encoding.Unicode.GetString(data);
    }

    private static byte[] SspiData(byte[] login7)
    {
        int offset = BinaryPrimitives.ReadUInt16LittleEndian(login7.AsSpan(78));
        int length = BinaryPrimitives.ReadUInt16LittleEndian(login7.AsSpan(80));
        if (length == 0xFFFF)
            length = BinaryPrimitives.ReadInt32LittleEndian(login7.AsSpan(90));
        return login7.AsSpan(offset, length).ToArray();
    }

    /// <summary>A SQL batch starts with its ALL_HEADERS block, whose first four bytes give its length.</summary>
    private static string BatchText(byte[] message)
    {
        // The headers, such as the transaction descriptor, are skipped and have no effect here.
        int headers = BinaryPrimitives.ReadInt32LittleEndian(message);
        return Encoding.Unicode.GetString(message, headers, message.Length - headers);
    }
}
