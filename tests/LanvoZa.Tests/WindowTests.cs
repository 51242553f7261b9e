using System;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace SelsaRen.Package.Tests
{
    /// <summary>The window's jobs, joined as Main joins them, against the SQL Server stand-in.</summary>
    [Collection("Server")]
    public class WindowTests : IDisposable
    {
        private static readonly Type sqlCommon = typeof(Main).GetNestedType("SQLCommon", BindingFlags.NonPublic);
        private readonly ServerFixture server;

        public WindowTests(ServerFixture server)
        {
            this.server = server;
        }

        public void Dispose()
        {
            // Options builds its DatabaseInfo once and keeps it: the next test starts from the defaults.
            Private.SetStatic(typeof(Options), "databaseInfo", null);
        }

        private static bool Run(ScriptExecutor executor, out string message)
        {
            using (var progressDialog = new ProgressDialog())
            {
                bool result = progressDialog.Run(executor);
                message = progressDialog.OutputMessage;
                return result;
            }
        }

        private void AssertPackageIsIn(string database)
        {
            Assert.Equal(2, Convert.ToInt32(server.Scalar(database, "SELECT COUNT(*) FROM [Owners]")));
            Assert.Equal(3, Convert.ToInt32(server.Scalar(database, "SELECT COUNT(*) FROM [Houses]")));
            Assert.Equal(3, Convert.ToInt32(server.Scalar(database, "SELECT COUNT(*) FROM [HouseList]")));
        }

        [Fact]
        public void RunCreatesTheDatabaseWithTheScriptsTablesAndRows()
        {
            string name = ServerFixture.NewDatabaseName();

            Assert.True(Run(ServerFixture.Executor(name, true), out string message), message);

            Assert.Equal("Package executed successfully.", message);
            AssertPackageIsIn(name);
        }

        [Fact]
        public void RunWithWindowsAuthenticationCreatesTheDatabase()
        {
            string name = ServerFixture.NewDatabaseName();
            ScriptExecutor executor = ServerFixture.Executor(name, true);
            executor.IntegratedSecurity = true;

            Assert.True(Run(executor, out string message), message);

            AssertPackageIsIn(name);
        }

        [Fact]
        public void OptionsSettingsReachTheServer()
        {
            string name = ServerFixture.NewDatabaseName();
            string dataDirectory = Directory.CreateDirectory(Path.Combine(server.DataFolder, name + "-data")).FullName;
            string logDirectory = Directory.CreateDirectory(Path.Combine(server.DataFolder, name + "-log")).FullName;
            ScriptExecutor executor = ServerFixture.Executor(name, true);
            using (var packageOptions = new PackageOptions(executor.DatabaseInfo))
            {
                Private.ShowAndDo(packageOptions, delegate
                {
                    Private.Get<TextBox>(packageOptions, "txtDatabaseLocation").Text = dataDirectory;
                    Private.Get<TextBox>(packageOptions, "txtLogLocation").Text = logDirectory;
                    Private.Get<ComboBox>(packageOptions, "cmbCollation").SelectedItem = "Latin1_General_CS_AS";
                    Private.Get<ComboBox>(packageOptions, "cmbRecoveryMode").SelectedItem = "Bulk-Logged";
                    Private.Get<TextBox>(packageOptions, "txtDatabaseSize").Text = "25";
                    Private.Get<ComboBox>(packageOptions, "cmbSize").SelectedItem = "GB";
                    Private.Get<Button>(packageOptions, "btnOK").PerformClick();
                });
            }

            Assert.True(Run(executor, out string message), message);

            Assert.True(File.Exists(Path.Combine(dataDirectory, name + "_Data.mdf")));
            Assert.True(File.Exists(Path.Combine(logDirectory, name + "_Log.ldf")));
            Assert.Equal(new[] { "Latin1_General_CS_AS", "BULK_LOGGED", "25 GB" }, server.DatabaseRecord(name));
            AssertPackageIsIn(name);
        }

        [Fact]
        public void RunIntoAnExistingDatabaseFromTheDatabaseList()
        {
            string name = ServerFixture.NewDatabaseName();
            server.Scalar("master", "CREATE DATABASE [" + name + "]");

            var databases = (string[])sqlCommon.GetMethod("GetDatabasesList").Invoke(null,
                new object[] { "127.0.0.1", false, ServerFixture.Login, ServerFixture.Password });
            Assert.Contains(name, databases);

            Assert.True(Run(ServerFixture.Executor(name, false), out string message), message);
            AssertPackageIsIn(name);
        }

        [Fact]
        public void ServerBrowseListsTheStandInAndItsDatabases()
        {
            var servers = (string[])sqlCommon.GetMethod("GetServerList").Invoke(null, null);

            string standIn = Environment.MachineName + @"\SQLEXPRESS";
            Assert.Contains(standIn, servers);
            var databases = (string[])sqlCommon.GetMethod("GetDatabasesList").Invoke(null,
                new object[] { standIn, false, ServerFixture.Login, ServerFixture.Password });
            Assert.Contains("master", databases);
        }

        [Fact]
        public void AbortStopsAtTheFirstSqlError()
        {
            string name = server.DatabaseWithOwners();
            ScriptExecutor executor = ServerFixture.Executor(name, false);
            executor.DatabaseInfo.TransactionMode = ErrorHandling.Abort;

            Assert.False(Run(executor, out string message));

            Assert.Contains("Owners", message);
            Assert.Contains("already exists", message);
            Assert.Throws<SqlException>(() => server.Scalar(name, "SELECT COUNT(*) FROM [Houses]"));
        }

        [Fact]
        public void IgnoreRunsTheRestAndEndsWithErrors()
        {
            string name = server.DatabaseWithOwners();
            ScriptExecutor executor = ServerFixture.Executor(name, false);
            executor.DatabaseInfo.TransactionMode = ErrorHandling.Ignore;

            Assert.False(Run(executor, out string message));

            Assert.Equal("Execute SQL script complete with errors", message);
            AssertPackageIsIn(name);
        }

        [Fact]
        public void CancelStopsTheRunAtTheNextGo()
        {
            string name = ServerFixture.NewDatabaseName();
            var script = new StringBuilder("CREATE TABLE [Log] ([ID] INT)\nGO\n");
            for (int i = 0; i < 1000; i++)
                script.AppendFormat("INSERT INTO [Log] ([ID]) VALUES ({0})\nGO\n", i);
            ScriptExecutor executor = ServerFixture.Executor(name, true);
            bool result = true;
            string message = null;
            using (var progressDialog = new ProgressDialog())
            {
                bool clicked = false;
                executor.Status += delegate
                {
                    // The user clicks Cancel while the dialog shows the run under way.
                    if (!clicked && progressDialog.Visible)
                    {
                        clicked = true;
                        progressDialog.BeginInvoke(new MethodInvoker(Private.Get<Button>(progressDialog, "btnCancel").PerformClick));
                    }
                };
                ServerFixture.WithScript(script.ToString(), delegate
                {
                    result = progressDialog.Run(executor);
                    message = progressDialog.OutputMessage;
                });
            }

            Assert.False(result);
            Assert.Equal("Execution cancelled", message);
            Assert.True(Convert.ToInt32(server.Scalar(name, "SELECT COUNT(*) FROM [Log]")) < 1000);
        }

        [Fact]
        public void FailedLoginsAreReported()
        {
            ScriptExecutor wrongPassword = ServerFixture.Executor(ServerFixture.NewDatabaseName(), true);
            wrongPassword.Password = "wrong";
            Assert.False(Run(wrongPassword, out string message));
            Assert.StartsWith("Login failed for user 'sa'.", message);

            string missing = ServerFixture.NewDatabaseName();
            Assert.False(Run(ServerFixture.Executor(missing, false), out message));
            Assert.StartsWith(string.Format("Cannot open database \"{0}\" requested by the login. The login failed.", missing), message);
        }

        [Fact]
        public void CreatingADatabaseThatExistsFails()
        {
            string name = ServerFixture.NewDatabaseName();
            Assert.True(Run(ServerFixture.Executor(name, true), out string message), message);

            Assert.False(Run(ServerFixture.Executor(name, true), out message));

            Assert.StartsWith(string.Format("Database '{0}' already exists. Choose a different database name.", name), message);
        }
    }
}
