using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

namespace SelsaRen.Package
{
	/// <summary>
	/// Sets all package executor settings
	/// </summary>
	internal class ScriptExecutor: IDisposable
	{
		private SqlConnection sqlConnection;
		private SqlCommand sqlCommand;
		private bool createDatabase;
		private bool cancelExecution;
		private DatabaseInfo databaseInfo;
		private ErrorHandling errorHandling;
		private ErrorHandling errorHandlingCLI;

		public ScriptExecutor()
		{
			
			// Database file, collation, recovery and error-handling defaults come from Options;
			// the DatabaseInfo property can replace them before Execute.
			databaseInfo = Options.DatabaseInfo;
		}

		#region Properties

		private string serverName = "(local)";
		public string ServerName
		{
			get { return serverName; }
			set { serverName = value; }
		}

		private string databaseName = string.Empty;
		public string DatabaseName
		{
			get { return databaseName; }
			set { databaseName = value; }
		}

		private string userName = string.Empty;
		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		private string password = string.Empty;
		public string Password
		{
			get { return password; }
			set { password = value; }
		}

		private bool integratedSecurity = true;
		public bool IntegratedSecurity
		{
			get { return integratedSecurity; }
			set { integratedSecurity = value; }
		}

		public bool CreateDatabase
		{
			get { return createDatabase; }
			set { createDatabase = value; }
		}

	    public ErrorHandling ErrorHandlingCLI
        {
			get { return errorHandlingCLI; }
			set { errorHandlingCLI = value; }
	    }

		public DatabaseInfo DatabaseInfo
		{
			get { return databaseInfo; }
			set { databaseInfo = value; }
		}

		#endregion

		#region Functions and Methods

		/// <summary>
		/// Only sets a flag; the script stops at the next GO boundary, so the batch already running
		/// finishes first.
		/// </summary>
		public void CancelExecution()
		{
			cancelExecution = true;
		}

		#region Events declaration

		public event ProgressStatusEventHandler Status;
		public event ProgressStatusEventHandler Error;

		private void OnStatus(ProgressEventArgs e)
		{
			if (Status != null)
				Status(this, e);
		}

		private void OnError(ProgressEventArgs e)
		{
			if (Error != null)
				Error(this, e);
		}

		#endregion

		#region Database connecting

		/// <summary>
		/// With includeDatabase false the connection targets the server only, which CREATE DATABASE
		/// needs because the database does not exist yet.
		/// </summary>
		private string BuildConnectionString(bool includeDatabase)
		{
			SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
			
			connectionString.DataSource = serverName;
			
			if(includeDatabase)
				connectionString.InitialCatalog = databaseName;

			if(integratedSecurity)
				connectionString.IntegratedSecurity = true;
			else
			{
				connectionString.UserID = userName;
				connectionString.Password = password;
			}
			
			// Pooling is off so closing the server-level connection really ends it before the
			// database-level one opens.
			connectionString.Pooling = false;
			return connectionString.ConnectionString;
		}

		/// <summary>
		/// When creating, the database is made and its recovery mode set on a temporary server
		/// connection, then a second connection opens on the new database. If CREATE fails, the
		/// exception propagates and the second connection is never opened.
		/// </summary>
		private void ConnectToDatabase()
		{
			if(createDatabase)
			{
				try
				{
					sqlConnection = new SqlConnection(BuildConnectionString(false));
					sqlConnection.Open();	
				
					string databaseDetails = string.Empty;
				
					string dataLocation = databaseInfo.Location;
					string logLocation = databaseInfo.LogLocation;
					string collate = databaseInfo.Collate;
					string recoveryMode = databaseInfo.RecoveryMode;
					// Doubling ']' keeps the name valid inside the square-bracket identifiers used
					// below, e.g. a]b becomes [a]]b].
					string quotedName = databaseName.Replace("]", "]]");
				
					// Data and log file clauses are added only for a real path; an empty value or
					// "{Server default}" leaves placement to the server.
					if(dataLocation.Length !=0 || logLocation.Length !=0)
					{
						string dataDefinition = quotedName + "_Data";
						// Physical file names use the unquoted name, and the whole path has its
						// single quotes doubled for the string literal.
						string dataFilename = databaseName + "_Data.mdf";
						string logDefinition = quotedName + "_Log";
						string logFilename = databaseName + "_Log.ldf";
						
						if(dataLocation.Length !=0 && dataLocation != "{Server default}")
						{							
							string dataString = string.Empty;
							dataString = dataString + "NAME= [" + dataDefinition +"], ";
							dataString = dataString + "SIZE=" + databaseInfo.Size + ", ";
							dataString = dataString + "FILENAME='" + Path.Combine(dataLocation, dataFilename).Replace("'", "''") + "'";
							databaseDetails = databaseDetails + "\r\n ON (" + dataString + ")";
						}
						
						if(logLocation.Length !=0 && logLocation != "{Server default}")
						{
							string logString = string.Empty;
							logString = logString + "NAME= [" + logDefinition + "], ";
							logString = logString + "FILENAME='" + Path.Combine(logLocation, logFilename).Replace("'", "''") + "'";
							databaseDetails = databaseDetails + "\r\n LOG ON (" + logString + ")";
						}
					}

					// The collation is appended as given; an empty value or "(Server default)"
					// leaves the server collation.
					if(collate.Length != 0 && collate != "(Server default)")
					{
						databaseDetails = databaseDetails + "\r\n COLLATE " + collate;
					}
				
					if(databaseDetails == string.Empty)
						ExecuteSQLCommand("CREATE DATABASE [" + quotedName + "]");
					else
						ExecuteSQLCommand("CREATE DATABASE [" + quotedName + "]" + databaseDetails);
				
					// An empty recovery mode falls back to SIMPLE, and the ALTER always runs after
					// CREATE.
					string recMode = "SIMPLE"; //By Default
					if(recoveryMode.Length != 0)
						recMode = recoveryMode;
					ExecuteSQLCommand("ALTER DATABASE [" + quotedName + "]\r\n SET RECOVERY " + recMode);
				}
				finally
				{
					sqlConnection.Close();
				}
			}
			sqlConnection = new SqlConnection(BuildConnectionString(true));
			sqlConnection.Open();	
		}

		/// <summary>
		/// One command object is reused for every batch; each access rebinds it to the current
		/// connection, because ConnectToDatabase replaces the connection after creating the
		/// database.
		/// </summary>
		private SqlCommand SqlCommand
		{
			get
			{
				
				if(sqlCommand == null)
				{
					sqlCommand = new SqlCommand();
					// 6000 seconds per batch, so long batches do not hit the default timeout.
					sqlCommand.CommandTimeout = 6000;
				}

				sqlCommand.Connection = sqlConnection;
				return sqlCommand;
			}
		}  
 
		private void ExecuteSQLCommand(string sql)
		{
			SqlCommand.CommandText = sql;
			SqlCommand.ExecuteNonQuery();
		}

		#endregion

		private void ExitIfCancel()
		{
			if (cancelExecution)
				throw new Exception("Execution cancelled");
		}
		
		/// <summary>
		/// Reads the script one character at a time, collects lines into a batch until a line that
		/// is only GO, then runs the batch. Progress is raised roughly every 100 characters.
		/// </summary>
		public void Execute()
		{					
			cancelExecution = false;			
			errorHandling = databaseInfo.TransactionMode;
			
			OnStatus(new ProgressEventArgs("Execute SQL script", 0));
			
			ConnectToDatabase();
			
			long currentPosition = 0;
			long onePercentOfLength = 0;
			long charactersSinceStatus = 0;
			bool errors = false;

			string scriptPath = Path.Combine(Application.StartupPath, Options.ScriptName);

			try
			{		
				using ( FileStream fileStream = File.OpenRead(scriptPath) )
				{		
					// For a file under 100 bytes this is 0, and the percentage division below
					// would divide by zero.
					onePercentOfLength = fileStream.Length / 100;

					using (StreamReader reader = new StreamReader(fileStream) )
					{					
						StringBuilder lineBuilder = new StringBuilder();
						StringBuilder statementBuilder = new StringBuilder();
						string line = string.Empty;
						bool goFound = false;

						while(!reader.EndOfStream)
						{					
							char symbol = (char)reader.Read();						
							
							//=========================================================STATUS [begin]
							charactersSinceStatus++;
							if(charactersSinceStatus > 99)
							{
								charactersSinceStatus = 0;
								// Each event adds 1 to the position for about 100 characters, so
								// with a 10000-byte file (one percent = 100) the value is 100 *
								// 100 / 100 = 100 after 100 events.
								currentPosition = currentPosition + 1;
								OnStatus(new ProgressEventArgs("Execute SQL script", (int)((currentPosition * 100) / onePercentOfLength)));
							}						

							//=========================================================STATUS [end]
														
							switch(symbol)
							{
								// Only '\n' ends a line, so with CRLF endings the '\r' stays at
								// the end of the line text; Trim removes it for the GO test.
								case '\n':
									// One string readed 
									line = lineBuilder.ToString();
						
									// GO found
									if(line.ToUpper().Trim() == "GO")
									{
										goFound = true;
										// The GO line itself is not added to the batch, only a
										// newline in its place.
										statementBuilder.Append(symbol);
									}

									// Writing of readed string to statment's buffer
									if(goFound == false)
										statementBuilder.Append(line);	

									// Drop string buffer
									lineBuilder.Length = 0;
								break;
							}

							// GO found - sql statement must be executed
							if(goFound == true)
							{
								// Cancellation is checked only between batches and surfaces as an
								// exception out of Execute.
								ExitIfCancel();

								goFound = false;
							
								bool result = ExecuteStatement(ref errors, statementBuilder);

								if(result == false)
									break;
							}    
							else
								lineBuilder.Append(symbol);						
						}

						// Text after the last GO still runs as a final batch, with its last line
						// when no newline ends that line.
						if(lineBuilder.ToString().ToUpper().Trim() != "GO")
							statementBuilder.Append(lineBuilder.ToString());

						if (statementBuilder.Length > 0)
						{
							ExecuteStatement(ref errors, statementBuilder);
						}
					}
				}


				// In console mode errors that were ignored or confirmed still end in an exception
				// so the process returns a failure code; in the window they are only reported.
				if (errors)
				{
				    string text = "Execute SQL script complete with errors";
                    if (OutputHelper.ConsoleMode)
				        throw new Exception(text);
				    else
				        OnError(new ProgressEventArgs(text, 0));
				}

			}
			finally
			{
				// With compression the script is a temporary unpacked copy and is deleted whether
				// or not execution succeeded.
				if (Options.UseCompression)
					File.Delete(scriptPath);
			}
		}

		/// <summary>
		/// Runs and clears the collected batch. Returns false only when the user chose to stop;
		/// errors is set when a SQL error was let through. Non-SQL exceptions end the run.
		/// </summary>
		private bool ExecuteStatement(ref bool errors, StringBuilder statementBuilder)
		{
			string statement = statementBuilder.ToString();
			statementBuilder.Length = 0;

			try
			{
				// If statement empty - do nothing
				if(!string.IsNullOrEmpty(statement))
					ExecuteSQLCommand(statement); 
			}						
			catch(SqlException ex)
			{									
				// Get Error handling process		
				if(ErrorHandlingProcess(ex) == false)
				{
                    string text = "Execution of SQL script cancelled.";

					if (OutputHelper.ConsoleMode)
                        throw new Exception(text);
					else
					    OnError(new ProgressEventArgs(text, 0));
								
					// Close main cycle
					return false;
				}

                errors = true;
			}
            catch (Exception)
            {
                throw;
            }

		    //Open main cycle
			return true;
		}

		/// <summary>
		/// Returns true to go on, false to stop, or rethrows for Abort. Console mode uses the
		/// command-line setting and the window uses the TransactionMode setting.
		/// </summary>
		private bool ErrorHandlingProcess(Exception exception)
		{
			if(OutputHelper.ConsoleMode)
			{
				if(errorHandlingCLI == ErrorHandling.Abort)			
					throw exception;
			
				else if(errorHandlingCLI == ErrorHandling.Ignore)
					OutputHelper.ShowInfo(exception.Message + "\r\nIgnored.");
			
				else
				{			
					OutputHelper.ShowInfo(exception.Message + "\r\nContinue? (y - yes, n - no)");
				
					string key = string.Empty;
				
					// This method does not continue until token assign		
					do
					{
						// Repeats until the answer is y or n, compared case-insensitively; any
						// other input asks again, and the end of the input answers n.
						key = OutputHelper.ReadLineFromConsole();
						if(key == null || string.Compare(key, "n", true) == 0)
							return false;
					}
					while (string.Compare(key, "y", true) != 0);
                
					return true;
				}
			}
			else
			{
				if(errorHandling == ErrorHandling.Abort)			
					throw exception;
			
                else if(errorHandling != ErrorHandling.Ignore)
                {
					DialogResult result = MessageBox.Show(exception.Message + "\r\nContinue?", OutputHelper.GetPackageName(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if(result == DialogResult.No)
                        return false;
                }
			}

            return true;
		}

		private class SqlStatement
		{
			public int Line = 0;
            public string Statement = string.Empty;
		}

		/// <summary>
		/// Splits a whole script into statements at lines holding only GO, recording the row count
		/// at each split.
		/// </summary>
		private SqlStatement[] SplitScriptByGo(string script)
		{
            //  Sample script for split:
            //
            //  1    --Some comments
            //  2    SELECT some_sql FROM some_table
            //  3    GO
            //  4    
            //  5    INSERT INTO some_table (column1) VALUES ('some value')
            //  6    
            //  7    SELECT @@SERVERNAME
            //  8    -- /* some comments about GO
            //  9    GO
            // 10    
            // 11    SELECT @@VERSION
            // 12    
            // 13    UPDATE some_table SET column1 = 'some value'


            // Scans script symbol for symbol
		    int symbol = 0;
            
            //  Counts the rows of the script
            int rowCounter = 1;

            // Count of all symbols of the script
		    int allSymbolsCount = script.Length;
            
            // Position of first symbol of current row  
            int beginSymbolPosition = 0;

            // Position of last symbol of current row
            int endSymbolPosition = 0;
            
            // The position of first symbol of current SQL statement (not includes GO)
            int beginStatment = 0;   
            
            // Count of symbols of row delimiter 1 - if '\n' - Unix, 2 - if '\r\n' - MS
            int rowDelimiterLength = 0;
            
            //Defines the list of sql statements
		    ArrayList retValue = new ArrayList();
            
            
		    for(; symbol < allSymbolsCount; symbol++)
		    {
                // Search delimiter '\r\n'
			    if((symbol+1 < allSymbolsCount) && script.Substring(symbol, 2) == "\r\n")
			    {
				    endSymbolPosition = symbol;
				    symbol = symbol + 2; 
				    rowDelimiterLength = 2;
				    rowCounter++;
			    }
                // Search delimiter '\n'
			    else if(script.Substring(symbol, 1) == "\n")
			    {
				    endSymbolPosition = symbol;
				    symbol++;
				    rowDelimiterLength = 1;
				    rowCounter++;
			    }

                // Have row by delimiter '\n' or '\r\n'
			    if(endSymbolPosition-beginSymbolPosition > 0)
			    {
                // Extract row
				    string testRow = script.Substring(beginSymbolPosition, endSymbolPosition-beginSymbolPosition+1);
                
				    if(testRow.ToUpper().Trim() == "GO")
				    {
					    SqlStatement retStruct = new SqlStatement();
                    
                        // beginStatment < beginSymbolPosition if last sql statement not empty
					    if(beginSymbolPosition >= beginStatment)
						    retStruct.Statement = script.Substring(
                            beginStatment, beginSymbolPosition-beginStatment+1);
                    
                        // +1 becouse for viewing real rows number.
					    retStruct.Line = rowCounter;
					    retValue.Add(retStruct);
                    
                        // Next statement will begin 
						    
					    beginStatment = endSymbolPosition + rowDelimiterLength;
				    }
			    }

                // Symbol was stoped on row delimiter
			    beginSymbolPosition = endSymbolPosition;
		    }
            
            // Last string
            // allSymbolsCount-1 becouse in script end no 'token' '\n' or '\r\n'
		    if(allSymbolsCount-1-beginStatment > 0)
		    {
                // Extract last row
			    string testRow = script.Substring(beginSymbolPosition, allSymbolsCount-1-beginSymbolPosition+1);
                
			    if(testRow.ToUpper().Trim() == "GO")
			    {
				    SqlStatement retStruct = new SqlStatement();
                
				    if(beginSymbolPosition >= beginStatment)
					    retStruct.Statement = script.Substring(beginStatment, 
                    beginSymbolPosition-beginStatment+1);
                
				    retStruct.Line = rowCounter;
				    retValue.Add(retStruct);
                
				    beginStatment = endSymbolPosition;
			    }
			    else if(allSymbolsCount-1-beginStatment > 0)
			    {
				    SqlStatement retStruct = new SqlStatement();
                
				    retStruct.Statement = script.Substring(beginStatment, allSymbolsCount - beginStatment);
				    retStruct.Line = rowCounter;
				    retValue.Add(retStruct);
				    
				    beginStatment = endSymbolPosition;
			    }
            }
            
            // If this is button's script
		    if(retValue.Count == 0)
		    {
			    SqlStatement retStruct = new SqlStatement();
			    retStruct.Statement = script;
			    retStruct.Line = rowCounter;
			    retValue.Add(retStruct);
		    }            
            
            // our array structre
		    return (SqlStatement[])retValue.ToArray(typeof(SqlStatement));
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if(sqlCommand != null)
				sqlCommand.Dispose();
			if(sqlConnection != null)
			{	if(sqlConnection.State == ConnectionState.Open)
					sqlConnection.Close();
				sqlConnection.Dispose();
			}
		}

		#endregion
	}
}
