// Part of the SQL Server stand-in (see Program.cs): the databases it holds. Each database is an
// SQLite file; what the stand-in knows about them is kept in the table databases of master.mdf in
// its data folder, so it lasts across restarts.
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>An error that the stand-in reports with SQL Server's number and severity.</summary>
sealed class SqlError : Exception
{
    public SqlError(int number, byte severity, string message) : base(message)
    {
        Number = number;
        Severity = severity;
    }

    public int Number { get; }
    public byte Severity { get; }
}

sealed class Catalog
{
    public const string Master = "master";
    public const string DefaultCollation = "SQL_Latin1_General_CP1_CI_AS";
    /// <summary>
    /// Every database reports this one level, where SQL Server keeps a level for each database.
    /// </summary>
    public const int CompatibilityLevel = 110;

    private readonly string folder;
    private readonly string masterFile;

    public Catalog(string folder)
    {
        this.folder = folder;
        masterFile = Path.Combine(folder, "master.mdf");
        using (SqliteConnection master = ConnectMaster())
        {
            Execute(master, @"CREATE TABLE IF NOT EXISTS databases (
                name TEXT NOT NULL PRIMARY KEY COLLATE NOCASE,
                filename TEXT NOT NULL,
                log_filename TEXT NOT NULL,
                size TEXT NULL,
                collation_name TEXT NOT NULL,
                recovery_model_desc TEXT NOT NULL)");
            Execute(master, "INSERT OR IGNORE INTO databases VALUES ($name, $filename, '', NULL, $collation, 'SIMPLE')",
                ("$name", Master), ("$filename", masterFile), ("$collation", DefaultCollation));
        }
    }

    /// <summary>The name as the database was created, and its file; null when there is none.</summary>
    public (string Name, string FileName)? Find(string name)
    {
        using (SqliteConnection master = ConnectMaster())
        using (SqliteCommand command = Command(master, "SELECT name, filename FROM databases WHERE name = $name", ("$name", name)))
        using (SqliteDataReader reader = command.ExecuteReader())
        {
            if (!reader.Read())
                return null;
            return (reader.GetString(0), reader.GetString(1));
        }
    }

    public SqliteConnection Open(string fileName)
    {
        return Connect(fileName);
    }

    /// <summary>
    /// CREATE DATABASE: the data file becomes an SQLite database and the log file an empty file;
    /// without FILENAME both go into the data folder.
    /// </summary>
    public void Create(string name, string fileName, string logFileName, string size, string collation)
    {
        if (Find(name) != null)
            throw new SqlError(1801, 16, string.Format("Database '{0}' already exists. Choose a different database name.", name));

        fileName = fileName ?? Path.Combine(folder, name + ".mdf");
        logFileName = logFileName ?? Path.Combine(folder, name + "_log.ldf");
        foreach (string file in new[] { fileName, logFileName })
        {
            if (File.Exists(file))
                throw new SqlError(5170, 16, string.Format("Cannot create file '{0}' because it already exists. Change the file path or the file name, and retry the operation.", file));
            if (!Directory.Exists(Path.GetDirectoryName(file)))
                throw new SqlError(5123, 16, string.Format("CREATE FILE encountered operating system error 3(The system cannot find the path specified.) while attempting to open or create the physical file '{0}'.", file));
        }

        using (SqliteConnection data = Connect(fileName))
            Execute(data, "PRAGMA user_version = 1");
        // SIZE is only stored in the catalog; neither file is given that size, as SQL Server would
        // do.
        File.WriteAllBytes(logFileName, new byte[0]);

        // The collation name is stored unchecked, unlike SQL Server, which rejects an unknown
        // collation.
        using (SqliteConnection master = ConnectMaster())
            Execute(master, "INSERT INTO databases VALUES ($name, $filename, $log, $size, $collation, 'FULL')",
                ("$name", name), ("$filename", fileName), ("$log", logFileName), ("$size", size), ("$collation", collation ?? DefaultCollation));
    }

    /// <summary>
    /// A name with no database updates no row and gives no error, and any model text is stored; SQL
    /// Server raises an error in both cases.
    /// </summary>
    public void SetRecoveryModel(string name, string model)
    {
        using (SqliteConnection master = ConnectMaster())
            Execute(master, "UPDATE databases SET recovery_model_desc = $model WHERE name = $name", ("$model", model), ("$name", name));
    }

    /// <summary>The names of the databases, ordered by name.</summary>
    public List<string> Names()
    {
        var names = new List<string>();
        using (SqliteConnection master = ConnectMaster())
        using (SqliteCommand command = Command(master, "SELECT name FROM databases ORDER BY name"))
        using (SqliteDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
                names.Add(reader.GetString(0));
        }
        return names;
    }

    private SqliteConnection ConnectMaster()
    {
        return Connect(masterFile);
    }

    private static SqliteConnection Connect(string fileName)
    {
        var builder = new SqliteConnectionStringBuilder { DataSource = fileName, Pooling = false };
        var connection = new SqliteConnection(builder.ConnectionString);
        connection.Open();
        return connection;
    }

    private static SqliteCommand Command(SqliteConnection connection, string sql, params (string Name, object Value)[] parameters)
    {
        SqliteCommand command = connection.CreateCommand();
        command.CommandText = sql;
        foreach (var parameter in parameters)
            command.Parameters.AddWithValue(parameter.Name, parameter.Value ?? DBNull.Value);
        return command;
    }

    private static void Execute(SqliteConnection connection, string sql, params (string Name, object Value)[] parameters)
    {
        using (SqliteCommand command = Command(connection, sql, parameters))
            command.ExecuteNonQuery();
    }
}
