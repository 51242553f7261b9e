/*
 * Exercises the main window, the progress dialog and the options dialog together against the
 * fixture's SQL Server, driving private controls by name. RunMain fills Main, clicks Run and
 * collects the texts of the message boxes it raises, answering each one from a timer. Run passes a
 * ScriptExecutor straight to a ProgressDialog and returns its result and final message. The tests
 * cover both sign-ins, a missing name, a wrong password, Options settings, the error-handling
 * modes, reusing a dialog and cancelling mid-run. xUnit disposes the class after each test, and
 * that is when the cached Options settings are cleared.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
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
        /// <summary>
        /// SQLCommon is a non-public nested type, so its static list methods are reached by
        /// reflection and invoked with a null target.
        /// </summary>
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
            Private.RunFinalizers();
        }

        /// <summary>
        /// prepare runs before Run starts, so a test can hook the dialog's events first; the result
        /// and OutputMessage are read before the dialog is disposed.
        /// </summary>
        private static bool Run(ScriptExecutor executor, out string message, Action<ProgressDialog> prepare = null)
        {
            using (var progressDialog = new ProgressDialog())
            {
                prepare?.Invoke(progressDialog);
                bool result = progressDialog.Run(executor);
                message = progressDialog.OutputMessage;
                return result;
            }
        }

        /// <summary>
        /// Two owners, three houses and three HouseList rows are the package script's data.
        /// </summary>
        private void AssertPackageIsIn(string database)
        {
            Assert.Equal(2, Convert.ToInt32(server.Scalar(database, "SELECT COUNT(*) FROM [Owners]")));
            Assert.Equal(3, Convert.ToInt32(server.Scalar(database, "SELECT COUNT(*) FROM [Houses]")));
            Assert.Equal(3, Convert.ToInt32(server.Scalar(database, "SELECT COUNT(*) FROM [HouseList]")));
        }

        /// <summary>
        /// Makes Main as Startup does, lets the user fill it in and click Run, and returns the texts
        /// of the message boxes that the program shows. Each box is answered on its own thread:
        /// a Yes/No box with No, any other with OK.
        /// </summary>
        private static List<string> RunMain(Action<Main> fill)
        {
            // Filled by the timer on the UI thread, in the order the boxes were seen.
            var messages = new List<string>();
            // Answered boxes stay listed, so a box still open at a later tick is not recorded or
            // answered twice.
            var answered = new List<Form>();
            using (var main = new Main(new ScriptExecutor()))
            using (var timer = new Timer { Interval = 50 })
            {
                // A modal message box keeps pumping messages, so these 50 ms ticks still arrive
                // while a box shown inside the click is waiting.
                timer.Tick += delegate
                {
                    Form[] forms;
                    try
                    {
                        // The collection is copied to an array at once, because it can change
                        // while it is being read.
                        forms = Application.OpenForms.Cast<Form>().ToArray();
                    }
                    catch (InvalidOperationException)
                    {
                        return; // a box opened or closed on the worker thread meanwhile: look again at the next tick
                    }
                    // Only boxes whose handle exists are taken, so that BeginInvoke on them has a
                    // window to post to.
                    foreach (Form box in forms.Where(form => form.GetType().Name == "MessageBoxForm" && form.IsHandleCreated && !answered.Contains(form)))
                    {
                        answered.Add(box);
                        messages.Add(Private.Get<string>(box, "msgbox_text"));
                        // Answering No to every Yes/No question makes any "Continue?" prompt
                        // cancel the run, while other boxes are simply acknowledged.
                        DialogResult answer = Private.Get<MessageBoxButtons>(box, "msgbox_buttons") == MessageBoxButtons.YesNo ? DialogResult.No : DialogResult.OK;
                        // The answer is posted to the box's own thread, and setting DialogResult
                        // closes the modal box.
                        box.BeginInvoke(new MethodInvoker(delegate { box.DialogResult = answer; }));
                    }
                };
                timer.Start();
                Private.ShowAndDo(main, delegate
                {
                    // fill runs before the click, so Run starts with the test's settings; main is
                    // closed afterwards.
                    fill(main);
                    Private.Get<Button>(main, "btnOK").PerformClick();
                    main.Close();
                });
            }
            return messages;
        }

        private static void SqlLogin(Main main, string password)
        {
            // The server is typed into the combo's text rather than chosen from its list.
            Private.Get<ComboBox>(main, "cmbBoxServer").Text = "127.0.0.1";
            Private.Get<RadioButton>(main, "rbtSQLServerAuthentication").Checked = true;
            Private.Get<TextBox>(main, "txtUserName").Text = ServerFixture.Login;
            Private.Get<TextBox>(main, "txtPassword").Text = password;
        }

        private static void CreateWithSqlLogin(Main main, string name, string password)
        {
            SqlLogin(main, password);
            // rbtCreateDB with a fresh name makes Run create the database before running the
            // package.
            Private.Get<RadioButton>(main, "rbtCreateDB").Checked = true;
            Private.Get<TextBox>(main, "txtNewDatabaseName").Text = name;
        }

        [Fact]
        public void RunCreatesTheDatabaseWithTheScriptsTablesAndRows()
        {
            string name = ServerFixture.NewDatabaseName();

            List<string> messages = RunMain(main => CreateWithSqlLogin(main, name, ServerFixture.Password));

            // Only the success box is expected, so any other message fails the test.
            Assert.Equal(new[] { "Package executed successfully." }, messages);
            AssertPackageIsIn(name);
        }

        [Fact]
        public void RunWithWindowsAuthenticationCreatesTheDatabase()
        {
            string name = ServerFixture.NewDatabaseName();

            List<string> messages = RunMain(main =>
            {
                // Checking the SQL radio button first makes the Windows one change from unchecked
                // to checked, so its CheckedChanged handlers run whichever button the form started
                // on.
                Private.Get<RadioButton>(main, "rbtSQLServerAuthentication").Checked = true;
                Private.Get<RadioButton>(main, "rbtWindowsAuthentication").Checked = true;
                Private.Get<ComboBox>(main, "cmbBoxServer").Text = "127.0.0.1";
                Private.Get<RadioButton>(main, "rbtCreateDB").Checked = true;
                Private.Get<TextBox>(main, "txtNewDatabaseName").Text = name;
            });

            Assert.Equal(new[] { "Package executed successfully." }, messages);
            AssertPackageIsIn(name);
        }

        [Fact]
        public void RunWithoutADatabaseNameAsksForOne()
        {
            // The row count of databases is taken before and after, so the final assertion shows
            // that an empty name created no database.
            object databases = server.Scalar("master", "SELECT COUNT(*) FROM databases");

            List<string> messages = RunMain(main => CreateWithSqlLogin(main, "", ServerFixture.Password));

            Assert.Equal(new[] { "Please enter a database name" }, messages);
            Assert.Equal(databases, server.Scalar("master", "SELECT COUNT(*) FROM databases"));
        }

        [Fact]
        public void AWrongPasswordIsReported()
        {
            List<string> messages = RunMain(main => CreateWithSqlLogin(main, ServerFixture.NewDatabaseName(), "wrong"));

            // Assert.Single also shows that the failed login raised no second box.
            Assert.StartsWith("Login failed for user 'sa'.", Assert.Single(messages));
        }

        [Fact]
        public void AskAnsweredNoCancelsTheRun()
        {
            string name = server.DatabaseWithOwners();

            List<string> messages = RunMain(main =>
            {
                SqlLogin(main, ServerFixture.Password);
                // An existing database that already has Owners is chosen with rbtEditDB, so
                // nothing is created and the script's creation of Owners fails.
                Private.Get<RadioButton>(main, "rbtEditDB").Checked = true;
                var databases = Private.Get<ComboBox>(main, "cmbDatabase");
                // The item is chosen while the list is dropped down, and the list is closed
                // afterwards, the same steps a user takes.
                databases.DroppedDown = true;
                databases.SelectedItem = name;
                databases.DroppedDown = false;
            });

            // With the defaults restored by Dispose, the error raises a Yes/No question; the timer
            // answers No, a second box reports the cancellation, and Houses is never created.
            Assert.Equal(2, messages.Count);
            Assert.Contains("Owners", messages[0]);
            Assert.EndsWith("Continue?", messages[0]);
            Assert.Equal("Execution of SQL script cancelled.", messages[1]);
            Assert.Throws<SqlException>(() => server.Scalar(name, "SELECT COUNT(*) FROM [Houses]"));
        }

        [Fact]
        public void OptionsSettingsReachTheServer()
        {
            string name = ServerFixture.NewDatabaseName();
            // Separate data and log folders are made under the fixture's data folder before the
            // run, so the files have somewhere to go.
            string dataDirectory = Directory.CreateDirectory(Path.Combine(server.DataFolder, name + "-data")).FullName;
            string logDirectory = Directory.CreateDirectory(Path.Combine(server.DataFolder, name + "-log")).FullName;
            ScriptExecutor executor = ServerFixture.Executor(name, true);
            // The dialog edits the executor's own DatabaseInfo, so OK writes the choices straight
            // into what the executor runs with.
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

            // The message is passed as the failure text, so a failed run shows its reason.
            Assert.True(Run(executor, out string message), message);

            // Each file name is the database name plus _Data.mdf or _Log.ldf, placed in the folder
            // chosen for it.
            Assert.True(File.Exists(Path.Combine(dataDirectory, name + "_Data.mdf")));
            Assert.True(File.Exists(Path.Combine(logDirectory, name + "_Log.ldf")));
            // DatabaseRecord is compared as collation, recovery model and size, so "25" with GB
            // must reach the server as "25 GB".
            Assert.Equal(new[] { "Latin1_General_CS_AS", "BULK_LOGGED", "25 GB" }, server.DatabaseRecord(name));
            AssertPackageIsIn(name);
        }

        [Fact]
        public void RunIntoAnExistingDatabaseFromTheDatabaseList()
        {
            string name = ServerFixture.NewDatabaseName();
            // The database is created directly on the server, outside the program, so only the
            // listing and the executor's run are under test.
            server.Scalar("master", "CREATE DATABASE [" + name + "]");

            // GetDatabasesList takes the server, a flag passed as false, the login and the
            // password, and its result must include the database just created.
            var databases = (string[])sqlCommon.GetMethod("GetDatabasesList").Invoke(null,
                new object[] { "127.0.0.1", false, ServerFixture.Login, ServerFixture.Password });
            Assert.Contains(name, databases);

            Assert.True(Run(ServerFixture.Executor(name, false), out string message), message);
            AssertPackageIsIn(name);
        }

        [Fact]
        public void ServerBrowseListsTheStandInAndItsDatabases()
        {
            // GetServerList takes no arguments; the list must contain this machine's SQLEXPRESS
            // instance, whose databases must include master.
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
            // Abort stops at the first failing batch: Run returns false with the server's error in
            // the message, and Houses, created later, never exists.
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
            // Ignore carries on past the Owners error, so every table and row is in place, yet Run
            // still returns false and reports that it finished with errors.
            executor.DatabaseInfo.TransactionMode = ErrorHandling.Ignore;

            Assert.False(Run(executor, out string message));

            Assert.Equal("Execute SQL script complete with errors", message);
            AssertPackageIsIn(name);
        }

        [Fact]
        public void IgnoreEndsWithErrorsEvenWhenTheRunEndsBeforeTheDialogLoads()
        {
            string name = server.DatabaseWithOwners();
            ScriptExecutor executor = ServerFixture.Executor(name, false);
            executor.DatabaseInfo.TransactionMode = ErrorHandling.Ignore;

            // The dialog's handle comes before its Load: hold it there until the run has ended.
            Assert.False(Run(executor, out string message, progressDialog => progressDialog.HandleCreated += delegate
            {
                // Blocking the UI thread here until finishedEvent is set makes the worker finish
                // before Load runs; the result must still reflect the error.
                Private.Get<System.Threading.ManualResetEvent>(progressDialog, "finishedEvent").WaitOne();
            }));

            Assert.Equal("Execute SQL script complete with errors", message);
        }

        [Fact]
        public void TheSameDialogRunsASecondTime()
        {
            string name = ServerFixture.NewDatabaseName();
            using (var progressDialog = new ProgressDialog())
            {
                // The first run creates the database, and the second passes false with a one-batch
                // script, so only a leftover OutputMessage could make it fail.
                Assert.True(progressDialog.Run(ServerFixture.Executor(name, true)), progressDialog.OutputMessage);
                // The first run's "Package executed successfully." must not read as an error now.
                bool again = false;
                // The second run happens inside WithScript's delegate, with a single SELECT batch
                // as the script.
                ServerFixture.WithScript("SELECT 1\nGO\n", delegate { again = progressDialog.Run(ServerFixture.Executor(name, false)); });
                Assert.True(again, progressDialog.OutputMessage);
                Assert.Equal("Package executed successfully.", progressDialog.OutputMessage);
            }
        }

        [Fact]
        public void CancelStopsTheRunAtTheNextGo()
        {
            string name = ServerFixture.NewDatabaseName();
            // One CREATE TABLE batch is followed by a thousand single-row INSERT batches, each
            // ended by GO, which gives many points at which a cancel can stop the run.
            var script = new StringBuilder("CREATE TABLE [Log] ([ID] INT)\nGO\n");
            for (int i = 0; i < 1000; i++)
                script.AppendFormat("INSERT INTO [Log] ([ID]) VALUES ({0})\nGO\n", i);
            ScriptExecutor executor = ServerFixture.Executor(name, true);
            bool result = true;
            string message = null;
            using (var progressDialog = new ProgressDialog())
            {
                bool clicked = false;
                int statuses = 0;
                // The handler counts Status events and clicks Cancel only once.
                executor.Status += delegate
                {
                    // The user clicks Cancel while the dialog shows the run under way. The first
                    // Status comes before the connection; the next ones every 100 characters of
                    // the script, after the CREATE TABLE batch has run.
                    if (!clicked && ++statuses > 1 && progressDialog.IsHandleCreated)
                    {
                        clicked = true;
                        // The click is posted through BeginInvoke so that it runs on the dialog's
                        // thread rather than on the thread raising Status.
                        progressDialog.BeginInvoke(new MethodInvoker(Private.Get<Button>(progressDialog, "btnCancel").PerformClick));
                    }
                };
                ServerFixture.WithScript(script.ToString(), delegate
                {
                    result = progressDialog.Run(executor);
                    message = progressDialog.OutputMessage;
                });
            }

            // A cancelled run returns false with "Execution cancelled", and fewer than a thousand
            // rows shows that it stopped before the last INSERT batch.
            Assert.False(result);
            Assert.Equal("Execution cancelled", message);
            Assert.True(Convert.ToInt32(server.Scalar(name, "SELECT COUNT(*) FROM [Log]")) < 1000);
        }
    }
}
