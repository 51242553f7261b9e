// Part of the SQL Server stand-in (see Program.cs): one SQL batch. CREATE DATABASE, ALTER
// DATABASE ... SET RECOVERY and the query on master.dbo.sysdatabases are answered from the
// catalog; any other batch runs in SQLite on the connection's database.
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

sealed class Batch
{
    /// <summary>
    /// Only a bracketed name matches; SQL Server also takes a plain identifier such as CREATE
    /// DATABASE Shop, which here falls through to SQLite.
    /// </summary>
    private const string Name = @"\[(?:[^\]]|\]\])*\]";
    private const string FileOptions = @"(?:'(?:[^']|'')*'|\[(?:[^\]]|\]\])*\]|[^'\[)])*";

    private static readonly Regex createDatabase = new Regex(
        @"^\s*CREATE\s+DATABASE\s+(?<name>" + Name + ")" +
        @"(?:\s+ON\s*\((?<data>" + FileOptions + @")\))?" +
        @"(?:\s+LOG\s+ON\s*\((?<log>" + FileOptions + @")\))?" +
        @"(?:\s+COLLATE\s+(?<collation>\w+))?\s*;?\s*$",
        RegexOptions.IgnoreCase | RegexOptions.Singleline);

    private static readonly Regex fileOption = new Regex(
        @"(?<key>\w+)\s*=\s*(?<value>'(?:[^']|'')*'|\[(?:[^\]]|\]\])*\]|[^,]*)");

    private static readonly Regex alterDatabase = new Regex(
        @"^\s*ALTER\s+DATABASE\s+(?<name>" + Name + @")\s+SET\s+RECOVERY\s+(?<model>\w+)\s*;?\s*$",
        RegexOptions.IgnoreCase | RegexOptions.Singleline);

    private static readonly Regex databaseList = new Regex(@"\bmaster\.dbo\.sysdatabases\b", RegexOptions.IgnoreCase);

    private readonly Catalog catalog;
    private readonly SqliteConnection database;

    public Batch(Catalog catalog, SqliteConnection database)
    {
        this.catalog = catalog;
        this.database = database;
    }

    public byte[] Run(string sql)
    {
        var reply = new TokenWriter();
        try
        {
            Match match;
            if ((match = createDatabase.Match(sql)).Success)
            {
                string size = null, fileName = null, logFileName = null;
                // Only SIZE and FILENAME of the data file are read, and other options such as
                // MAXSIZE or FILEGROWTH are ignored, where SQL Server applies them.
                foreach (Match option in fileOption.Matches(match.Groups["data"].Value))
                {
                    if (option.Groups["key"].Value.Equals("SIZE", StringComparison.OrdinalIgnoreCase))
                        size = option.Groups["value"].Value.Trim();
                    else if (option.Groups["key"].Value.Equals("FILENAME", StringComparison.OrdinalIgnoreCase))
                        fileName = Unquote(option.Groups["value"].Value);
                }
                foreach (Match option in fileOption.Matches(match.Groups["log"].Value))
                {
                    if (option.Groups["key"].Value.Equals("FILENAME", StringComparison.OrdinalIgnoreCase))
                        logFileName = Unquote(option.Groups["value"].Value);
                }
                string collation = match.Groups["collation"].Success ? match.Groups["collation"].Value : null;
                catalog.Create(Unquote(match.Groups["name"].Value), fileName, logFileName, size, collation);
                reply.Done(TokenWriter.DoneFinal, 0);
            }
            else if ((match = alterDatabase.Match(sql)).Success)
            {
                catalog.SetRecoveryModel(Unquote(match.Groups["name"].Value), match.Groups["model"].Value.ToUpperInvariant());
                reply.Done(TokenWriter.DoneFinal, 0);
            }
            else if (databaseList.IsMatch(sql))
            {
                var columns = new List<Column>
                {
                    new Column { Name = "name", Type = Column.Kind.Text },
                    new Column { Name = "cmptlevel", Type = Column.Kind.Integer },
                };
                List<string> names = catalog.Names();
                reply.ColumnMetadata(columns);
                foreach (string name in names)
                    reply.Row(columns, new object[] { name, Catalog.CompatibilityLevel });
                reply.Done(TokenWriter.DoneCount, names.Count);
            }
            else
            {
                RunInSqlite(sql, reply);
            }
        }
        catch (SqlError error)
        {
            reply.Error(error.Number, error.Severity, error.Message);
            reply.Done(TokenWriter.DoneError, 0);
        }
        catch (SqliteException error)
        {
            // The SQLite error code goes out as the error number, with severity 16, so the numbers
            // differ from SQL Server's.
            reply.Error(error.SqliteErrorCode, 16, error.Message);
            reply.Done(TokenWriter.DoneError, 0);
        }
        return reply.ToArray();
    }

    /// <summary>Each statement that returns rows gives a result set; the last DONE counts the changed rows.</summary>
    private void RunInSqlite(string sql, TokenWriter reply)
    {
        if (string.IsNullOrWhiteSpace(sql))
        {
            reply.Done(TokenWriter.DoneFinal, 0);
            return;
        }

        using (SqliteCommand command = database.CreateCommand())
        {
            command.CommandText = sql;
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                do
                {
                    if (reader.FieldCount == 0)
                        continue;
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var values = new object[reader.FieldCount];
                        for (int i = 0; i < values.Length; i++)
                            values[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        rows.Add(values);
                    }
                    var columns = new List<Column>();
                    for (int i = 0; i < reader.FieldCount; i++)
                        columns.Add(new Column { Name = reader.GetName(i), Type = KindOf(rows, i) });
                    reply.ColumnMetadata(columns);
                    foreach (object[] row in rows)
                        reply.Row(columns, row);
                    reply.Done(TokenWriter.DoneMore | TokenWriter.DoneCount, rows.Count);
                }
                while (reader.NextResult());
                reply.Done(TokenWriter.DoneCount, Math.Max(0, reader.RecordsAffected));
            }
        }
    }

    /// <summary>SQLite types values, not columns: a column whose values are all integers is an integer column.</summary>
    private static Column.Kind KindOf(List<object[]> rows, int column)
    {
        bool any = false, allIntegers = true;
        foreach (object[] row in rows)
        {
            object value = row[column];
            if (value == null)
                continue;
            any = true;
            allIntegers &= value is long;
        }
        return any && allIntegers ? Column.Kind.Integer : Column.Kind.Text;
    }

    /// <summary>[a]]b] is the name a]b, and 'it''s' the text it's.</summary>
    private static string Unquote(string text)
    {
        text = text.Trim();
        if (text.StartsWith("[") && text.EndsWith("]"))
            return text.Substring(1, text.Length - 2).Replace("]]", "]");
        if (text.StartsWith("'") && text.EndsWith("'"))
            return text.Substring(1, text.Length - 2).Replace("''", "'");
        return text;
    }
}
