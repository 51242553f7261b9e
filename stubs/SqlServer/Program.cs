// Stand-in for Microsoft SQL Server, which cannot be installed on this machine. It speaks TDS 7.4
// as Mono's System.Data.SqlClient uses it, hands the SQL work to SQLite (Microsoft.Data.Sqlite)
// and answers the SQL Server Browser on UDP 1434. Only what LanvoZa calls is there.
//
// Usage: dotnet SqlServer.dll [port] [data folder] [login] [password]
//   port         TCP port on 127.0.0.1 (default 1433)
//   data folder  where the databases and the catalog live (default ./data)
//   login        the SQL login that SQL Server Authentication accepts (default sa)
//   password     its password (default empty)
// Windows Authentication is checked by the platform's Negotiate package: with Debian's
// gss-ntlmssp, NTLM_USER_FILE names the accounts (lines DOMAIN:user:password).
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn;

static class Program
{
    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
        string folder = Path.GetFullPath(args.Length > 1 ? args[1] : "data");
        string login = args.Length > 2 ? args[2] : "sa";
        string password = args.Length > 3 ? args[3] : string.Empty;

        Directory.CreateDirectory(folder);
        var catalog = new Catalog(folder);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Browser.Start(port);
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:{0}, data in {1}", port, folder);

        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            var session = new Session(client, catalog, login, password);
            new Thread(session.Run) { IsBackground = true }.Start();
        }
    }
}
