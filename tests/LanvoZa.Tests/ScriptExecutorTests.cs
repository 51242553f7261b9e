using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace SelsaRen.Package.Tests
{
    /// <summary>How ScriptExecutor reads a script, on scripts of the tests' own.</summary>
    [Collection("Server")]
    public class ScriptExecutorTests
    {
        private readonly ServerFixture server;

        public ScriptExecutorTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>Runs a plain, uncompressed script in place of the package, then puts the package back.</summary>
        private static void Execute(ScriptExecutor executor, string script)
        {
            Options.UseCompression = false;
            File.WriteAllText(ServerFixture.InstalledScript, script);
            try
            {
                executor.Execute();
            }
            finally
            {
                Options.UseCompression = true;
                File.Copy(ServerFixture.Package, ServerFixture.InstalledScript, true);
            }
        }

        private static ScriptExecutor NewDatabase(string name)
        {
            return new ScriptExecutor
            {
                ServerName = "127.0.0.1",
                DatabaseName = name,
                UserName = ServerFixture.Login,
                Password = ServerFixture.Password,
                IntegratedSecurity = false,
                CreateDatabase = true,
            };
        }

        [Fact]
        public void ProgressFollowsTheCharactersReadUpToOneHundred()
        {
            var script = new StringBuilder("CREATE TABLE [Log] ([ID] INT, [Text] NVARCHAR(100))\nGO\n");
            for (int i = 0; i < 60; i++)
                script.AppendFormat("INSERT INTO [Log] ([ID], [Text]) VALUES ({0}, 'entry number {0}')\nGO\n", i);
            var percents = new List<int>();
            ScriptExecutor executor = NewDatabase(ServerFixture.NewDatabaseName());
            executor.Status += (sender, e) => percents.Add(e.Percent);

            Execute(executor, script.ToString());

            Assert.True(script.Length > 3000);
            Assert.All(percents, percent => Assert.InRange(percent, 0, 100));
            Assert.InRange(percents[percents.Count - 1], 95, 100);
        }

        [Fact]
        public void ALastLineWithoutNewlineRuns()
        {
            string name = ServerFixture.NewDatabaseName();

            Execute(NewDatabase(name), "CREATE TABLE [Log] ([ID] INT)\nGO\nINSERT INTO [Log] ([ID]) VALUES (1)");

            Assert.Equal(1, Convert.ToInt32(server.Scalar(name, "SELECT COUNT(*) FROM [Log]")));
        }
    }
}
