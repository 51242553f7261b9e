/*
 * Drives the console launcher as a child process through bash and checks three things: its exit
 * code, its standard output and, through the shared ServerFixture, what landed in the database.
 * Launch quotes each switch, writes the given text to standard input and then closes it, so any
 * prompt sees the end of input. SqlLogin puts the server, database, login and password switches in
 * front of any further switches. The tests cover creating a database under both sign-ins, the
 * three error-handling modes against a database whose Owners table already exists, and the
 * messages for help and malformed switches.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace SelsaRen.Package.Tests
{
    /// <summary>The console jobs: LanvoZa.exe started with switches through its launcher, stubs/LanvoZa.com.</summary>
    [Collection("Server")]
    public class ConsoleTests
    {
        /// <summary>
        /// Shared through the "Server" collection, so every test here sees the same fixture and
        /// none runs in parallel with another class in that collection.
        /// </summary>
        private readonly ServerFixture server;

        public ConsoleTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>Runs the launcher with the arguments and the text on its standard input.</summary>
        private static int Launch(string input, out string output, params string[] arguments)
        {
            // Mono splits Arguments as a POSIX shell would: each argument goes in single quotes.
            var start = new ProcessStartInfo("bash")
            {
                Arguments = string.Join(" ", new[] { Path.Combine(ServerFixture.Root, "stubs", "LanvoZa.com") }
                    .Concat(arguments).Select(argument => "'" + argument.Replace("'", "'\\''") + "'")),
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // Each argument above is wrapped in single quotes and every quote inside it becomes
            // '\'' (close, escaped quote, reopen), so it's becomes 'it'\''s' and bash passes the
            // launcher the original text; the launcher path comes first, so bash runs it with the
            // rest as its arguments.
            using (Process launcher = Process.Start(start))
            {
                launcher.StandardInput.Write(input);
                // Closing standard input lets a prompt that reads past the given text see end of
                // input; the "ask" case with no input relies on this to end as cancelled.
                launcher.StandardInput.Close();
                // A program that does not end fails the test instead of holding up the run.
                Assert.True(launcher.WaitForExit(60000), "The launcher did not end.");
                // Output is read only after the launcher has exited, and the exit code is returned
                // for the caller to compare.
                output = launcher.StandardOutput.ReadToEnd();
                return launcher.ExitCode;
            }
        }

        private static string[] SqlLogin(string database, params string[] more)
        {
            return new[] { "/s:127.0.0.1", "/d:" + database, "/u:" + ServerFixture.Login, "/p:" + ServerFixture.Password }.Concat(more).ToArray();
        }

        [Fact]
        public void CreateWithASqlLoginRunsThePackage()
        {
            // A fresh name, so /c creates a database that did not exist before.
            string name = ServerFixture.NewDatabaseName();

            // Exit code 0 is the success case, and the trimmed output must be exactly the success
            // line with nothing else printed.
            Assert.Equal(0, Launch(string.Empty, out string output, SqlLogin(name, "/c")));

            Assert.Equal("Package executed successfully.", output.Trim());
            // Three HouseList rows show that the package script ran in the new database.
            Assert.Equal(3, Convert.ToInt32(server.Scalar(name, "SELECT COUNT(*) FROM [HouseList]")));
        }

        [Fact]
        public void CreateWithWindowsSignInOnTheLocalServerRunsThePackage()
        {
            string name = ServerFixture.NewDatabaseName();

            // Without /s, /u or /p the launcher falls back to its own defaults for server and
            // sign-in; only the database and /c are given.
            Assert.Equal(0, Launch(string.Empty, out string output, "/d:" + name, "/c"));

            Assert.Equal("Package executed successfully.", output.Trim());
            Assert.Equal(3, Convert.ToInt32(server.Scalar(name, "SELECT COUNT(*) FROM [HouseList]")));
        }

        [Theory]
        [InlineData("abort", "", "Error: SQLite Error 1: 'table [Owners] already exists'.", false)]
        [InlineData("ignore", "", "Ignored.", true)]
        [InlineData("ask", "y\n", "Continue? (y - yes, n - no)", true)]
        [InlineData("ask", "n\n", "Error: Execution of SQL script cancelled.", false)]
        [InlineData("ask", "", "Error: Execution of SQL script cancelled.", false)]
        public void SqlErrorsFollowTheErrorHandlingSwitch(string handling, string input, string expected, bool wentOn)
        {
            // Owners already exists here, so the script's creation of it fails and the /e switch
            // decides what follows.
            string name = server.DatabaseWithOwners();

            // Every row ends with exit code 1, whether the run stopped at the error or carried on
            // past it.
            Assert.Equal(1, Launch(input, out string output, SqlLogin(name, "/e:" + handling)));

            Assert.Contains(expected, output);
            // wentOn is true only when the run carried on past the error: ignore, and ask answered
            // "y", do; abort, ask answered "n", and ask with no input do not.
            Assert.Equal(wentOn, output.Contains("Error: Execute SQL script complete with errors"));
            // Carrying on means the later batches created and filled Houses; stopping means Houses
            // was never made, so querying it raises SqlException.
            if (wentOn)
                Assert.Equal(3, Convert.ToInt32(server.Scalar(name, "SELECT COUNT(*) FROM [Houses]")));
            else
                Assert.Throws<SqlException>(() => server.Scalar(name, "SELECT COUNT(*) FROM [Houses]"));
        }

        [Theory]
        [InlineData("Help options:", "/?")]
        [InlineData("Switch '/x' is not recognized.", "/x")]
        [InlineData("Database is not specified.", "/c")]
        [InlineData("Switch '/p [/password]' use with switch '/u' only", "/d:A", "/p:secret")]
        [InlineData("Argument of /e(/error_handling) is empty or not recognized.", "/d:A", "/e:sometimes")]
        [InlineData("Incorrect format of /c ( /createdatabase ) switch", "/d:A", "/c:yes")]
        [InlineData("Incorrect format of /d(/database)", "/d:\"Unclosed")]
        public void HelpAndArgumentMistakesPrintTheirMessageAndExitWithOne(string message, params string[] arguments)
        {
            // The trailing InlineData values become the params array; the fourth row, for example,
            // passes /d:A /p:secret, a password with no /u.
            Assert.Equal(1, Launch(string.Empty, out string output, arguments));

            Assert.Contains(message, output);
        }
    }
}
