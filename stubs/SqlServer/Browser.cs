// Part of the SQL Server stand-in (see Program.cs): the SQL Server Browser. A broadcast request
// (0x02) and a request for this instance (0x04 and its name) are answered with 0x05, the length
// of the text and the text that names the server, the instance and its TCP port.
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

static class Browser
{
    public const string Instance = "SQLEXPRESS";

    public static void Start(int tcpPort)
    {
        var udp = new UdpClient(new IPEndPoint(IPAddress.Any, 1434));
        new Thread(() => Serve(udp, tcpPort)) { IsBackground = true }.Start();
    }

    private static void Serve(UdpClient udp, int tcpPort)
    {
        string text = string.Format("ServerName;{0};InstanceName;{1};IsClustered;No;Version;{2};tcp;{3};;",
            Environment.MachineName, Instance, TokenWriter.Version, tcpPort);
        byte[] data = Encoding.ASCII.GetBytes(text);
        byte[] reply = new byte[3 + data.Length];
        reply[0] = 0x05;
        BinaryPrimitives.WriteUInt16LittleEndian(reply.AsSpan(1), (ushort)data.Length);
        data.CopyTo(reply, 3);

        while (true)
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            byte[] request = udp.Receive(ref from);
            if (request.Length > 0 && (request[0] == 0x02 || request[0] == 0x04 && IsThisInstance(request)))
                udp.Send(reply, reply.Length, from);
        }
    }

    private static bool IsThisInstance(byte[] request)
    {
        string name = Encoding.ASCII.GetString(request, 1, request.Length - 1).TrimEnd('\0');
        return string.Equals(name, Instance, StringComparison.OrdinalIgnoreCase);
    }
}
