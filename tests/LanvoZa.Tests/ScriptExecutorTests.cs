using System;
using System.Collections.Generic;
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

        [Fact]
        public void ProgressFollowsTheCharactersReadUpToOneHundred()
        {
            // Sixty INSERT batches, each ended by a GO line, push the script past the 3000
            // characters asserted below.
            var script = new StringBuilder("CREATE TABLE [Log] ([ID] INT, [Text] NVARCHAR(100))\nGO\n");
            for (int i = 0; i < 60; i++)
                script.AppendFormat("INSERT INTO [Log] ([ID], [Text]) VALUES ({0}, 'entry number {0}')\nGO\n", i);
            var percents = new List<int>();
            // A fresh name with createDatabase true makes the executor create its own database.
            ScriptExecutor executor = ServerFixture.Executor(ServerFixture.NewDatabaseName(), true);
            executor.Status += (sender, e) => percents.Add(e.Percent);

            ServerFixture.WithScript(script.ToString(), executor.Execute);

            Assert.True(script.Length > 3000);
            Assert.All(percents, percent => Assert.InRange(percent, 0, 100));
            // The last report need only reach 95, not exactly 100.
            Assert.InRange(percents[percents.Count - 1], 95, 100);
        }

        [Fact]
        public void ALastLineWithoutNewlineRuns()
        {
            string name = ServerFixture.NewDatabaseName();

            // The INSERT has no trailing newline or GO, so a count of 1 shows it ran.
            ServerFixture.WithScript("CREATE TABLE [Log] ([ID] INT)\nGO\nINSERT INTO [Log] ([ID]) VALUES (1)", ServerFixture.Executor(name, true).Execute);

            Assert.Equal(1, Convert.ToInt32(server.Scalar(name, "SELECT COUNT(*) FROM [Log]")));
        }
    }
}
