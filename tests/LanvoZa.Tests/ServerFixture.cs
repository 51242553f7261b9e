using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SelsaRen.Package.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer) with a SQL login and a Windows account,
    /// and puts the package where the program looks for it: beside the running executable, which
    /// under dotnet test is the test host.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public const string Login = "sa";
        public const string Password = "Lanvo_Za1";

        // xunit runs a shadow copy of this assembly: its code base is where it was built.
        public static readonly string Output = Path.GetDirectoryName(new Uri(typeof(ServerFixture).Assembly.CodeBase).LocalPath);
        public static readonly string Root = FindRoot();
        public static readonly string Package = Path.Combine(Output, "LanvoZa.dat");
        public static readonly string InstalledScript = Path.Combine(Application.StartupPath, "LanvoZa.dat");

        public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "lanvoza-tests-" + Guid.NewGuid().ToString("N"));
        private readonly Process server;

        public ServerFixture()
        {
            Directory.CreateDirectory(DataFolder);
            string users = Path.Combine(DataFolder, "ntlm-users");
            File.WriteAllText(users, "WORKGROUP:tester:Passw0rd_1\n");
            Environment.SetEnvironmentVariable("NTLM_USER_FILE", users);
            File.Copy(Package, InstalledScript, true);

            string configuration = Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(Package)));
            var start = new ProcessStartInfo("dotnet")
            {
                Arguments = string.Format("\"{0}\" 1433 \"{1}\" {2} {3}",
                    Path.Combine(Root, "stubs", "SqlServer", "bin", configuration, "net10.0", "SqlServer.dll"),
                    Path.Combine(DataFolder, "server"), Login, Password),
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            var listening = new ManualResetEvent(false);
            server = new Process { StartInfo = start };
            server.OutputDataReceived += (sender, e) =>
            {
                if (e.Data != null && e.Data.Contains("listening"))
                    listening.Set();
            };
            server.Start();
            server.BeginOutputReadLine();
            if (!listening.WaitOne(30000))
                throw new InvalidOperationException("The SQL Server stand-in did not start.");
        }

        /// <summary>What Main's Run button hands the executor for SQL Server Authentication.</summary>
        internal static ScriptExecutor Executor(string database, bool createDatabase)
        {
            return new ScriptExecutor
            {
                ServerName = "127.0.0.1",
                DatabaseName = database,
                UserName = Login,
                Password = Password,
                IntegratedSecurity = false,
                CreateDatabase = createDatabase,
            };
        }

        /// <summary>Runs with a plain, uncompressed script in place of the package, then puts the package back.</summary>
        public static void WithScript(string script, Action run)
        {
            Options.UseCompression = false;
            File.WriteAllText(InstalledScript, script);
            try
            {
                run();
            }
            finally
            {
                Options.UseCompression = true;
                File.Copy(Package, InstalledScript, true);
            }
        }

        /// <summary>Runs a query on the stand-in with the SQL login and returns its first value.</summary>
        public object Scalar(string database, string sql)
        {
            using (SqlConnection connection = Connect(database))
            {
                SqlCommand command = connection.CreateCommand();
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
        }

        /// <summary>What the stand-in records about a database: collation, recovery model and size.</summary>
        public string[] DatabaseRecord(string name)
        {
            using (SqlConnection connection = Connect("master"))
            {
                SqlCommand command = connection.CreateCommand();
                command.CommandText = "SELECT name, collation_name, recovery_model_desc, size FROM databases";
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (reader.GetString(0) == name)
                            return new[] { reader.GetString(1), reader.GetString(2), reader.GetString(3) };
                    }
                }
            }
            return null;
        }

        /// <summary>A new database that already holds the package's first table: its first batch fails.</summary>
        public string DatabaseWithOwners()
        {
            string name = NewDatabaseName();
            Scalar("master", "CREATE DATABASE [" + name + "]");
            Scalar(name, "CREATE TABLE [Owners] ([OwnerID] INT NOT NULL PRIMARY KEY, [Name] NVARCHAR(100) NOT NULL, [Phone] NVARCHAR(20) NULL)");
            return name;
        }

        private static SqlConnection Connect(string database)
        {
            var builder = new SqlConnectionStringBuilder { DataSource = "127.0.0.1", InitialCatalog = database, UserID = Login, Password = Password, Pooling = false };
            var connection = new SqlConnection(builder.ConnectionString);
            connection.Open();
            return connection;
        }

        public static string NewDatabaseName()
        {
            return "Houses_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
            File.Delete(InstalledScript);
            Directory.Delete(DataFolder, true);
        }

        private static string FindRoot()
        {
            string folder = Output;
            while (!File.Exists(Path.Combine(folder, "LanvoZa.sln")))
                folder = Path.GetDirectoryName(folder);
            return folder;
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
