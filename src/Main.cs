/*
 * Shows a dialog that collects a SQL Server connection and a target database, then hands them to a
 * ScriptExecutor and runs it behind a progress dialog. The server list is filled on demand by the
 * nested SQLCommon helper, which merges UDP broadcast replies with instances recorded in the local
 * registry. The database list is refilled each time it opens, by querying master over the chosen
 * connection. CheckInterface keeps the login fields and the database input in step with the radio
 * buttons, and the Run handler infers integrated security from whether the user-name box is
 * enabled.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Net.Sockets;
using System.Net;
using Microsoft.Win32;

namespace SelsaRen.Package
{
	internal class Main : System.Windows.Forms.Form
	{
		/// <summary>
		/// Stateless helpers; each call opens and closes its own socket or connection.
		/// </summary>
		private class SQLCommon
		{
			/// <summary>
			/// Retrieve available SQL servers
			/// </summary>
			/// <returns>SQL Servers list</returns>
			public static string[] GetServerList()
			{
				Socket s = new Socket(AddressFamily.InterNetwork,
					SocketType.Dgram,ProtocolType.Udp);
				s.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.Broadcast,1);
				// The first reply may take up to 3000 ms; a timeout raises SocketException, which
				// the empty catch below treats as the end of replies.
				s.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReceiveTimeout,3000);


				ArrayList serverList = new ArrayList();
				try
				{
					byte[] sendData = new byte[] {0x2};
					IPEndPoint ep = new IPEndPoint(System.Net.IPAddress.Broadcast,1434);

					// One request goes to the broadcast address on port 1434; each answering host
					// replies separately, so replies are read in a loop.
					s.SendTo(sendData, ep);
					int ret = 0;
					byte[] rcvBuffer = new byte[1024];
					do
					{
						ret = s.Receive(rcvBuffer);
						// A reply is read as one skipped byte, a 16-bit length at offset 1 in
						// BitConverter's byte order, then that many ASCII characters from offset
						// 3.
						string servers = System.Text.Encoding.ASCII.GetString(rcvBuffer,3,BitConverter.ToInt16(rcvBuffer,1));
						string serverAddress = string.Empty;
						string server = string.Empty;
						string instance = string.Empty;
						string[] settingsList = servers.Split(new char[]{';'});
						// The text is key;value pairs, so keys sit at even indexes; e.g.
						// "ServerName;DBHOST;InstanceName;SQLEXPRESS" yields server DBHOST and
						// instance SQLEXPRESS, listed as DBHOST\SQLEXPRESS. Keys match regardless
						// of case, and a later duplicate key overwrites an earlier one.
						for (int i = 0; i < settingsList.Length; i+=2)
						{
							switch (settingsList[i].ToLower())
							{
								case "servername":
									server = settingsList[i+1];
									break;
								case "instancename":
									instance = settingsList[i+1];
									break;
							}
						}

						// Server and instance give server\instance; if only one of them was found,
						// that one is listed alone; a reply with neither adds nothing.
						if (server != string.Empty && instance != string.Empty)
						{
							serverAddress = server + @"\" + instance;
							serverList.Add(serverAddress);
						}
						else if (server != string.Empty)
						{
							serverAddress = server;
							serverList.Add(serverAddress);
						}
						else if (instance != string.Empty)
						{
							serverAddress = instance;
							serverList.Add(serverAddress);
						}
						
						//speed up for next receive
						s.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReceiveTimeout,300);
					}
					while (ret != 0);
				}
				catch(SocketException)
				{
				}
				finally
				{
					// Runs whether the loop ended by timeout or by a zero-byte receive.
					s.Close();
				}

				{
					//Try get from Registry too.
					RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server");
					// If the key is missing, instances stays null and only broadcast results are
					// returned.
					string[] instances = key == null ? null : (string[])key.GetValue("InstalledInstances");
					if (key != null)
						key.Close();

					if (instances != null && instances.Length > 0)
					{
						foreach (String element in instances)
						{
							string instanceName = string.Empty;
							// The default instance is reached by the machine name alone; named
							// instances become machine\instance.
							if (element.ToUpper() == "MSSQLSERVER")
							{
								instanceName = Environment.MachineName;
							}
							else
							{
								instanceName = Environment.MachineName + @"\" + element;
							}

							bool found = false;
							foreach(string listed in serverList)
							{
								// String.Compare here is case-sensitive, so a broadcast entry
								// differing only in case is not treated as a duplicate.
								if (String.Compare(listed,instanceName) == 0)
								{
									found = true;
									break;
								}
							}
							if (!found)
								serverList.Add(instanceName);
						}
					}
				}
				// Returns an empty array when neither source found anything.
				string[] serverNames = new string[serverList.Count];
				serverList.CopyTo(serverNames);
				return serverNames;
			}

			/// <summary>
			/// Connects to master and returns the names of the databases the login may use, sorted
			/// by name; connection or query errors propagate to the caller.
			/// </summary>
			public static string[] GetDatabasesList(string serverName, bool integratedSecurity, 
				string userName, string password)
			{
				bool skipSystemDatabases = false;
				// The batch is wrapped in sp_executesql, so quotes inside it are doubled, as in
				// ''sysadmin''.
				StringBuilder query = new StringBuilder("EXEC sp_executesql N'\r\n\t\t\t\tSET NOCOUNT ON\r\n\t\t\t\tCREATE TABLE #ls (name sysname NULL, cmptlevel tinyint)\r\n\t\t\t\tDECLARE CRDB CURSOR LOCAL FAST_FORWARD READ_ONLY FOR\r\n\t\t\t\tSELECT name, cmptlevel\r\n\t\t\t\tFROM master.dbo.sysdatabases\r\n\t\t\t\t");
					
				if (skipSystemDatabases)
				{
					query.Append(@"WHERE name NOT IN (''master'',''msdb'',''tempdb'',''model'')");
					query.Append(Environment.NewLine);
				}

				// A sysadmin gets every database; any other login gets only those where
				// has_dbaccess returns 1.
				query.Append(@"OPEN CRDB
				DECLARE @dbname sysname
				DECLARE @cmptlevel tinyint
				FETCH CRDB INTO @dbname, @cmptlevel
				WHILE @@FETCH_STATUS=0
				BEGIN
				IF IS_SRVROLEMEMBER(''sysadmin'')=1 INSERT INTO #ls (name, cmptlevel) VALUES (@dbname, @cmptlevel)
				ELSE IF has_dbaccess(@dbname) = 1 INSERT INTO #ls (name, cmptlevel) VALUES (@dbname, @cmptlevel)
				FETCH CRDB INTO @dbname, @cmptlevel
				END
				CLOSE CRDB DEALLOCATE CRDB
				SELECT name, cmptlevel FROM #ls ORDER BY 1'");

				ArrayList list = new ArrayList();

				SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
				connectionString.InitialCatalog = "master";
				connectionString.DataSource = serverName;
				// With integrated security the user name and password are not placed in the
				// connection string.
				if (integratedSecurity)
				{
					connectionString.IntegratedSecurity = true;
				}
				else
				{
					connectionString.UserID = userName;
					connectionString.Password = password;
				}
				// Pooling is off, so disposing the connection closes it instead of keeping it for
				// reuse.
				connectionString.Pooling = false;

				using (SqlConnection cnn = new SqlConnection(connectionString.ConnectionString))
				{
					cnn.Open();
					SqlCommand command = cnn.CreateCommand();
					command.CommandTimeout = 15;
					command.CommandText = query.ToString();
					command.CommandType = CommandType.Text;
					using (SqlDataReader rdr = command.ExecuteReader())
					{
						while (rdr.Read())
						{
							// Only column 0 is read; the compatibility level is not used.
							string dbName = rdr.GetString(0);
							list.Add(dbName);
						}
					}
				}

				return (string[])list.ToArray(typeof(string));
			}
		}

		/// <summary>
		/// Sentinel item kept at the top of the server list; selecting it triggers a rescan.
		/// </summary>
		private const string refreshServers = "<Refresh Servers>";
		private System.Windows.Forms.ImageList imlMain;
		private System.Windows.Forms.Button btnOK;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox gbxSelectDatabase;
		private System.Windows.Forms.ComboBox cmbDatabase;
		private System.Windows.Forms.Label lblDatabase;
		private System.Windows.Forms.TextBox txtNewDatabaseName;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.TextBox txtUserName;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.RadioButton rbtSQLServerAuthentication;
		private System.Windows.Forms.RadioButton rbtWindowsAuthentication;
		private System.Windows.Forms.ComboBox cmbBoxServer;
		private System.Windows.Forms.Label lblServer;
		private System.Windows.Forms.Panel pnlAuthentication;
		private System.Windows.Forms.GroupBox pnlDatabase;
		private System.Windows.Forms.Button btnOptions;
		private System.Windows.Forms.GroupBox gbxSplitter;
		private System.Windows.Forms.Button btnAbout;
		private System.Windows.Forms.GroupBox gbxOperation;
		private System.Windows.Forms.RadioButton rbtCreateDB;
		private System.Windows.Forms.RadioButton rbtEditDB;
		/// <summary>
		/// Shared with the caller; the constructor sets CreateDatabase, and the Run handler sets
		/// every connection field.
		/// </summary>
		private ScriptExecutor scriptExecutor;

		/// <summary>
		/// InitializeComponent must run first, because the lines after it set properties on the
		/// controls it creates.
		/// </summary>
		public Main( ScriptExecutor scriptExecutor )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.scriptExecutor = scriptExecutor;
			Text = Options.AppName;
			btnAbout.Enabled = btnAbout.Visible = About.IsVisible;

			// With a default database configured the dialog starts in create mode with that name
			// filled in; otherwise it starts in edit mode.
			if (Options.IsDefaultDB)
			{
				txtNewDatabaseName.Text = Options.DefaultDB;
				this.scriptExecutor.CreateDatabase = true;

				rbtCreateDB.Checked = true;
                cmbDatabase.Visible = false;
                txtNewDatabaseName.Visible = true;
				pnlDatabase.Text = string.Format("Default Database: {0}",Options.DefaultDB);

			}
			else
			{
				this.scriptExecutor.CreateDatabase = false;

				rbtEditDB.Checked = true;
                cmbDatabase.Visible = true;
                txtNewDatabaseName.Visible = false;
				pnlDatabase.Text = String.Empty;
			}
			// Brings the login fields in line with the initial authentication choice.
			CheckInterface();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	
		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Form Designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Main));
			this.imlMain = new System.Windows.Forms.ImageList(this.components);
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.gbxSelectDatabase = new System.Windows.Forms.GroupBox();
			this.pnlAuthentication = new System.Windows.Forms.Panel();
			this.rbtWindowsAuthentication = new System.Windows.Forms.RadioButton();
			this.rbtSQLServerAuthentication = new System.Windows.Forms.RadioButton();
			this.lblPassword = new System.Windows.Forms.Label();
			this.lblUserName = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.lblServer = new System.Windows.Forms.Label();
			this.cmbBoxServer = new System.Windows.Forms.ComboBox();
			this.pnlDatabase = new System.Windows.Forms.GroupBox();
			this.txtNewDatabaseName = new System.Windows.Forms.TextBox();
			this.lblDatabase = new System.Windows.Forms.Label();
			this.cmbDatabase = new System.Windows.Forms.ComboBox();
			this.btnOptions = new System.Windows.Forms.Button();
			this.btnAbout = new System.Windows.Forms.Button();
			this.gbxSplitter = new System.Windows.Forms.GroupBox();
			this.gbxOperation = new System.Windows.Forms.GroupBox();
			this.rbtCreateDB = new System.Windows.Forms.RadioButton();
			this.rbtEditDB = new System.Windows.Forms.RadioButton();
			this.gbxSelectDatabase.SuspendLayout();
			this.pnlAuthentication.SuspendLayout();
			this.pnlDatabase.SuspendLayout();
			this.gbxOperation.SuspendLayout();
			this.SuspendLayout();
			// 
			// imlMain
			// 
			this.imlMain.ImageSize = new System.Drawing.Size(16, 16);
			this.imlMain.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(188, 300);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 21);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "&Run";
			this.btnOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(268, 300);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 21);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "&Close";
			this.btnCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// gbxSelectDatabase
			// 
			this.gbxSelectDatabase.Controls.Add(this.pnlAuthentication);
			this.gbxSelectDatabase.Controls.Add(this.lblPassword);
			this.gbxSelectDatabase.Controls.Add(this.lblUserName);
			this.gbxSelectDatabase.Controls.Add(this.txtPassword);
			this.gbxSelectDatabase.Controls.Add(this.txtUserName);
			this.gbxSelectDatabase.Controls.Add(this.lblServer);
			this.gbxSelectDatabase.Controls.Add(this.cmbBoxServer);
			this.gbxSelectDatabase.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbxSelectDatabase.Location = new System.Drawing.Point(8, 68);
			this.gbxSelectDatabase.Name = "gbxSelectDatabase";
			this.gbxSelectDatabase.Size = new System.Drawing.Size(336, 160);
			this.gbxSelectDatabase.TabIndex = 3;
			this.gbxSelectDatabase.TabStop = false;
			this.gbxSelectDatabase.Text = "Connect to SQL Server";
			// 
			// pnlAuthentication
			// 
			this.pnlAuthentication.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlAuthentication.Controls.Add(this.rbtWindowsAuthentication);
			this.pnlAuthentication.Controls.Add(this.rbtSQLServerAuthentication);
			this.pnlAuthentication.Location = new System.Drawing.Point(84, 53);
			this.pnlAuthentication.Name = "pnlAuthentication";
			this.pnlAuthentication.Size = new System.Drawing.Size(240, 48);
			this.pnlAuthentication.TabIndex = 1;
			// 
			// rbtWindowsAuthentication
			// 
			this.rbtWindowsAuthentication.Checked = true;
			this.rbtWindowsAuthentication.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbtWindowsAuthentication.Location = new System.Drawing.Point(12, 4);
			this.rbtWindowsAuthentication.Name = "rbtWindowsAuthentication";
			this.rbtWindowsAuthentication.Size = new System.Drawing.Size(172, 16);
			this.rbtWindowsAuthentication.TabIndex = 0;
			this.rbtWindowsAuthentication.TabStop = true;
			this.rbtWindowsAuthentication.Text = "&Windows Authentication";
			this.rbtWindowsAuthentication.CheckedChanged += new System.EventHandler(this.radioButtonWindowsAuthentication_CheckedChanged);
			// 
			// rbtSQLServerAuthentication
			// 
			this.rbtSQLServerAuthentication.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbtSQLServerAuthentication.Location = new System.Drawing.Point(12, 24);
			this.rbtSQLServerAuthentication.Name = "rbtSQLServerAuthentication";
			this.rbtSQLServerAuthentication.Size = new System.Drawing.Size(172, 16);
			this.rbtSQLServerAuthentication.TabIndex = 1;
			this.rbtSQLServerAuthentication.Text = "S&QL Server Authentication";
			this.rbtSQLServerAuthentication.CheckedChanged += new System.EventHandler(this.radioButtonSQLServerAuthentication_CheckedChanged);
			// 
			// lblPassword
			// 
			this.lblPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblPassword.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblPassword.Location = new System.Drawing.Point(8, 136);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(64, 16);
			this.lblPassword.TabIndex = 3;
			this.lblPassword.Text = "&Password";
			// 
			// lblUserName
			// 
			this.lblUserName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblUserName.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblUserName.Location = new System.Drawing.Point(8, 108);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(64, 16);
			this.lblUserName.TabIndex = 2;
			this.lblUserName.Text = "&User name";
			// 
			// txtPassword
			// 
			this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtPassword.Location = new System.Drawing.Point(84, 128);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(240, 21);
			this.txtPassword.TabIndex = 3;
			this.txtPassword.Text = "";
			// 
			// txtUserName
			// 
			this.txtUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtUserName.Location = new System.Drawing.Point(84, 105);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(240, 21);
			this.txtUserName.TabIndex = 2;
			this.txtUserName.Text = "";
			// 
			// lblServer
			// 
			this.lblServer.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblServer.Location = new System.Drawing.Point(8, 28);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(64, 16);
			this.lblServer.TabIndex = 0;
			this.lblServer.Text = "&Server";
			// 
			// cmbBoxServer
			// 
			this.cmbBoxServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cmbBoxServer.Location = new System.Drawing.Point(84, 25);
			this.cmbBoxServer.Name = "cmbBoxServer";
			this.cmbBoxServer.Size = new System.Drawing.Size(244, 21);
			this.cmbBoxServer.TabIndex = 0;
			this.cmbBoxServer.Text = "(local)";
			this.cmbBoxServer.DropDown += new System.EventHandler(this.comboBoxServer_DropDown);
			this.cmbBoxServer.SelectedIndexChanged += new System.EventHandler(this.cmbBoxServer_SelectedIndexChanged);
			// 
			// pnlDatabase
			// 
			this.pnlDatabase.Controls.Add(this.txtNewDatabaseName);
			this.pnlDatabase.Controls.Add(this.lblDatabase);
			this.pnlDatabase.Controls.Add(this.cmbDatabase);
			this.pnlDatabase.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.pnlDatabase.Location = new System.Drawing.Point(8, 232);
			this.pnlDatabase.Name = "pnlDatabase";
			this.pnlDatabase.Size = new System.Drawing.Size(336, 48);
			this.pnlDatabase.TabIndex = 4;
			this.pnlDatabase.TabStop = false;
			// 
			// txtNewDatabaseName
			// 
			this.txtNewDatabaseName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtNewDatabaseName.Location = new System.Drawing.Point(84, 16);
			this.txtNewDatabaseName.Name = "txtNewDatabaseName";
			this.txtNewDatabaseName.Size = new System.Drawing.Size(244, 21);
			this.txtNewDatabaseName.TabIndex = 5;
			this.txtNewDatabaseName.Text = "";
			// 
			// lblDatabase
			// 
			this.lblDatabase.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblDatabase.Location = new System.Drawing.Point(8, 20);
			this.lblDatabase.Name = "lblDatabase";
			this.lblDatabase.Size = new System.Drawing.Size(64, 16);
			this.lblDatabase.TabIndex = 5;
			this.lblDatabase.Text = "&Database";
			// 
			// cmbDatabase
			// 
			this.cmbDatabase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cmbDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDatabase.Location = new System.Drawing.Point(84, 17);
			this.cmbDatabase.Name = "cmbDatabase";
			this.cmbDatabase.Size = new System.Drawing.Size(244, 21);
			this.cmbDatabase.TabIndex = 5;
			this.cmbDatabase.DropDown += new System.EventHandler(this.comboBoxDatabase_DropDown);
			this.cmbDatabase.Click += new System.EventHandler(this.comboBoxDatabase_Click);
			// 
			// btnOptions
			// 
			this.btnOptions.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOptions.Location = new System.Drawing.Point(108, 300);
			this.btnOptions.Name = "btnOptions";
			this.btnOptions.Size = new System.Drawing.Size(72, 21);
			this.btnOptions.TabIndex = 3;
			this.btnOptions.Text = "&Options";
			this.btnOptions.Click += new System.EventHandler(this.buttonOptions_Click);
			// 
			// btnAbout
			// 
			this.btnAbout.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnAbout.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAbout.Location = new System.Drawing.Point(8, 300);
			this.btnAbout.Name = "btnAbout";
			this.btnAbout.Size = new System.Drawing.Size(72, 21);
			this.btnAbout.TabIndex = 2;
			this.btnAbout.Text = "&About";
			this.btnAbout.Click += new System.EventHandler(this.buttonAbout_Click);
			// 
			// gbxSplitter
			// 
			this.gbxSplitter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbxSplitter.Location = new System.Drawing.Point(0, 284);
			this.gbxSplitter.Name = "gbxSplitter";
			this.gbxSplitter.Size = new System.Drawing.Size(352, 8);
			this.gbxSplitter.TabIndex = 5;
			this.gbxSplitter.TabStop = false;
			// 
			// gbxOperation
			// 
			this.gbxOperation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbxOperation.Controls.Add(this.rbtCreateDB);
			this.gbxOperation.Controls.Add(this.rbtEditDB);
			this.gbxOperation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbxOperation.Location = new System.Drawing.Point(8, 4);
			this.gbxOperation.Name = "gbxOperation";
			this.gbxOperation.Size = new System.Drawing.Size(336, 60);
			this.gbxOperation.TabIndex = 6;
			this.gbxOperation.TabStop = false;
			this.gbxOperation.Text = "Operation";
			// 
			// rbtCreateDB
			// 
			this.rbtCreateDB.Checked = true;
			this.rbtCreateDB.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbtCreateDB.Location = new System.Drawing.Point(12, 16);
			this.rbtCreateDB.Name = "rbtCreateDB";
			this.rbtCreateDB.Size = new System.Drawing.Size(172, 16);
			this.rbtCreateDB.TabIndex = 0;
			this.rbtCreateDB.TabStop = true;
			this.rbtCreateDB.Text = "Create &New Database";
			this.rbtCreateDB.CheckedChanged += new System.EventHandler(this.radioButtonOperation_CheckedChanged);
			// 
			// rbtEditDB
			// 
			this.rbtEditDB.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbtEditDB.Location = new System.Drawing.Point(12, 36);
			this.rbtEditDB.Name = "rbtEditDB";
			this.rbtEditDB.Size = new System.Drawing.Size(172, 16);
			this.rbtEditDB.TabIndex = 1;
			this.rbtEditDB.Text = "&Edit Existing Database";
			this.rbtEditDB.CheckedChanged += new System.EventHandler(this.radioButtonOperation_CheckedChanged);
			// 
			// Main
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(350, 328);
			this.Controls.Add(this.gbxOperation);
			this.Controls.Add(this.gbxSplitter);
			this.Controls.Add(this.btnAbout);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.gbxSelectDatabase);
			this.Controls.Add(this.pnlDatabase);
			this.Controls.Add(this.btnOptions);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Main";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SQL Script Executor";
			this.gbxSelectDatabase.ResumeLayout(false);
			this.pnlAuthentication.ResumeLayout(false);
			this.pnlDatabase.ResumeLayout(false);
			this.gbxOperation.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void radioButtonSQLServerAuthentication_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckInterface();
		}

		/// <summary>
		/// Called from every radio-button handler and the constructor; txtUserName.Enabled set here
		/// is what the Run and database handlers read as the authentication mode.
		/// </summary>
		private void CheckInterface()
		{
			// Windows authentication disables the login fields.
			bool windowsAuthentication = rbtWindowsAuthentication.Checked;
			txtUserName.Enabled = !windowsAuthentication; 
			txtPassword.Enabled = !windowsAuthentication; 
			lblUserName.Enabled = !windowsAuthentication; 
			lblPassword.Enabled = !windowsAuthentication; 
			if (rbtEditDB.Checked)
			{
				cmbDatabase.Visible = true;
				txtNewDatabaseName.Visible = false;
			}
			else
			{
				cmbDatabase.Visible = false;
				txtNewDatabaseName.Visible = true;
			}
		}

		private void radioButtonWindowsAuthentication_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckInterface();
		}

		private void comboBoxDatabase_Click(object sender, System.EventArgs e)
		{
			// When nothing is selected, clicking shows the first database, so a selection exists
			// without opening the list.
			if (cmbDatabase.SelectedIndex < 0 && cmbDatabase.Items.Count > 0)
				cmbDatabase.Text = (string)cmbDatabase.Items[0];
		}

		private void comboBoxDatabase_DropDown(object sender, System.EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// Cleared on every open, so a failed query leaves the list empty rather than
				// stale.
				cmbDatabase.Items.Clear();
				string serverName = cmbBoxServer.Text;
				string username = txtUserName.Text;
				string password = txtPassword.Text;
				// Derived from the enabled state that CheckInterface sets, not from the radio
				// button directly.
				bool integratedSecurity = !txtUserName.Enabled;
				string[] databases = SQLCommon.GetDatabasesList(serverName, integratedSecurity, username, password);
				foreach(string dbName in databases)
					cmbDatabase.Items.Add(dbName);
			}
			catch (Exception ex)
			{
				// Errors are reported and the drop-down stays open with no items.
				OutputHelper.ShowException(ex);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Validates the name, copies the form into the shared ScriptExecutor, and runs it through
		/// ProgressDialog.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			string databaseName = String.Empty;
			if (rbtEditDB.Checked)
				databaseName = cmbDatabase.Text;
			else
				databaseName = txtNewDatabaseName.Text;

			// Empty name stops here; whitespace-only text is passed on unchanged.
			if (databaseName == String.Empty)
			{
				MessageBox.Show("Please enter a database name",OutputHelper.GetPackageName(),MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}

			scriptExecutor.ServerName = cmbBoxServer.Text;
			scriptExecutor.DatabaseName	= databaseName;
			scriptExecutor.UserName = txtUserName.Text;
			scriptExecutor.Password	= txtPassword.Text;
			// Same rule as the database query: a disabled user-name box means Windows
			// authentication.
			scriptExecutor.IntegratedSecurity = !txtUserName.Enabled;
			scriptExecutor.CreateDatabase = rbtCreateDB.Checked;

			using (ProgressDialog progressDialog = new ProgressDialog())
			{
				// Run returning true shows the output as information; false wraps the same output
				// text in an exception for display.
				if (progressDialog.Run(scriptExecutor))
				{
					OutputHelper.ShowInfo(progressDialog.OutputMessage);
				}
				else
				{
					OutputHelper.ShowException(new Exception(progressDialog.OutputMessage));
				}
			}
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult before Close lets a caller of ShowDialog see Cancel.
			DialogResult = DialogResult.Cancel;  
			Close();
		}

		/// <summary>
		/// Scans only while the list is empty, so later openings reuse the earlier result until the
		/// sentinel is chosen.
		/// </summary>
		private void comboBoxServer_DropDown(object sender, System.EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				//refresh combobox list
				if (cmbBoxServer.Items.Count == 0)
				{
					// The sentinel is added before the results, so it stays at index 0.
					cmbBoxServer.Items.Add(refreshServers);
					string[] servers = SQLCommon.GetServerList();
					foreach(string s in servers)
						cmbBoxServer.Items.Add(s);

					int result;
					//try to find a (local) server
					result = cmbBoxServer.FindStringExact("(local)");
					// If a listed entry matches "(local)" exactly, the box shows it; otherwise the
					// typed text stays.
					if (result >=0)
						cmbBoxServer.Text = (string)cmbBoxServer.Items[result];
				}
			}
			catch (Exception ex)
			{
				OutputHelper.ShowException(ex);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		private void buttonAbout_Click(object sender, System.EventArgs e)
		{
			using (About about = new About())
			{
				about.ShowDialog();
			}
		}

		private void buttonOptions_Click(object sender, System.EventArgs e)
		{
			// The options dialog edits the executor's DatabaseInfo object it is given.
			DatabaseInfo databaseInfo = scriptExecutor.DatabaseInfo;
			using (PackageOptions packageOptions = new PackageOptions(databaseInfo))
			{
				packageOptions.ShowDialog();
			}
		}

		private void radioButtonOperation_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckInterface();
		}

		private void cmbBoxServer_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Choosing the sentinel empties the list and calls the drop-down handler, which
			// rebuilds it because the item count is now zero.
			if (cmbBoxServer.SelectedItem != null && (cmbBoxServer.SelectedItem as string) == refreshServers)
			{
				cmbBoxServer.Items.Clear();
				comboBoxServer_DropDown(sender, e);
			}
		}
	}
}
