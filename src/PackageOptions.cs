/*
 * A modal dialog that edits a DatabaseInfo object in place. The constructor copies the object's
 * size, directories, collation, recovery mode and error-handling choice into the controls. The OK
 * handler writes the edited values back and then closes with DialogResult.OK. Collation and
 * recovery mode go through paired converters that map between the stored identifiers and the list
 * entries shown. The caller can hide the database-properties tab through
 * IsDatabasePropertiesVisible, and while it is hidden OK leaves those fields of the object
 * untouched.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace SelsaRen.Package
{
	internal class PackageOptions : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.TabControl tabMain;
		private System.Windows.Forms.TabPage tpDBProperties;
		private System.Windows.Forms.TabPage tpErrorHandling;
		private System.Windows.Forms.Label lblRecoveryMode;
		private System.Windows.Forms.Label lblCollation;
		private System.Windows.Forms.Label lblLogLocation;
		private System.Windows.Forms.Label lblDatabaseLocation;
		private System.Windows.Forms.Label lblDatabaseSize;
		private System.Windows.Forms.ComboBox cmbRecoveryMode;
		private System.Windows.Forms.ComboBox cmbCollation;
		private System.Windows.Forms.TextBox txtLogLocation;
		private System.Windows.Forms.TextBox txtDatabaseLocation;
		private System.Windows.Forms.TextBox txtDatabaseSize;
		private System.Windows.Forms.RadioButton rbtAsk;
		private System.Windows.Forms.RadioButton rbtIgnore;
		private System.Windows.Forms.RadioButton rbtAbort;
		private System.Windows.Forms.ComboBox cmbSize;
		/// <summary>
		/// The caller's object. The dialog reads it at construction and changes it only in
		/// buttonOK_Click, so the caller sees the edits through its own reference.
		/// </summary>
		private DatabaseInfo databaseInfo;

		public PackageOptions(DatabaseInfo databaseInfo)
		{
			// Must run first, since it creates every control that the lines below fill in.
			InitializeComponent();
		
			this.databaseInfo = databaseInfo;

			// Size is held as "number unit" text: "10 MB" splits into "10" and "MB", and "MB" is
			// matched against the KB/MB/GB list ignoring case. A bare "500" has no unit and gets
			// the first entry, KB. A unit not in the list leaves the unit box with no selection.
			string[] parts = this.databaseInfo.Size.Split(' ');
			if (parts.Length == 1)
			{
				txtDatabaseSize.Text = parts[0];
				cmbSize.SelectedIndex = 0;
			}
			else
			{
				txtDatabaseSize.Text = parts[0];
				foreach(object item in cmbSize.Items)
				{
					if (string.Compare(item.ToString(), parts[1], true) == 0)
					{
						cmbSize.SelectedItem = item;
						break;
					}
				}
			}
			txtDatabaseLocation.Text = this.databaseInfo.Location;
			txtLogLocation.Text = this.databaseInfo.LogLocation;
			cmbCollation.Text = GetTextFromCollationID(this.databaseInfo.Collate);
			cmbRecoveryMode.Text = GetTextFromRecoveryModeID(this.databaseInfo.RecoveryMode);

			// If no case matches, Ask stays checked, because the designer sets it as the default.
			if (this.databaseInfo.TransactionMode == ErrorHandling.Abort)
				rbtAbort.Checked = true;
			else if (this.databaseInfo.TransactionMode == ErrorHandling.Ignore)
				rbtIgnore.Checked = true;
			else if (this.databaseInfo.TransactionMode == ErrorHandling.Ask)
				rbtAsk.Checked = true;
		}

		#region dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region private methods
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.tabMain = new System.Windows.Forms.TabControl();
			this.tpErrorHandling = new System.Windows.Forms.TabPage();
			this.rbtAbort = new System.Windows.Forms.RadioButton();
			this.rbtIgnore = new System.Windows.Forms.RadioButton();
			this.rbtAsk = new System.Windows.Forms.RadioButton();
			this.tpDBProperties = new System.Windows.Forms.TabPage();
			this.lblRecoveryMode = new System.Windows.Forms.Label();
			this.lblCollation = new System.Windows.Forms.Label();
			this.lblLogLocation = new System.Windows.Forms.Label();
			this.lblDatabaseLocation = new System.Windows.Forms.Label();
			this.lblDatabaseSize = new System.Windows.Forms.Label();
			this.cmbRecoveryMode = new System.Windows.Forms.ComboBox();
			this.cmbCollation = new System.Windows.Forms.ComboBox();
			this.txtLogLocation = new System.Windows.Forms.TextBox();
			this.txtDatabaseLocation = new System.Windows.Forms.TextBox();
			this.txtDatabaseSize = new System.Windows.Forms.TextBox();
			this.cmbSize = new System.Windows.Forms.ComboBox();
			this.tabMain.SuspendLayout();
			this.tpErrorHandling.SuspendLayout();
			this.tpDBProperties.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(364, 204);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 21);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "&Cancel";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(284, 204);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 21);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// tabMain
			// 
			this.tabMain.Controls.Add(this.tpErrorHandling);
			this.tabMain.Controls.Add(this.tpDBProperties);
			this.tabMain.Location = new System.Drawing.Point(4, 4);
			this.tabMain.Name = "tabMain";
			this.tabMain.SelectedIndex = 0;
			this.tabMain.Size = new System.Drawing.Size(436, 192);
			this.tabMain.TabIndex = 2;
			// 
			// tpErrorHandling
			// 
			this.tpErrorHandling.Controls.Add(this.rbtAbort);
			this.tpErrorHandling.Controls.Add(this.rbtIgnore);
			this.tpErrorHandling.Controls.Add(this.rbtAsk);
			this.tpErrorHandling.Location = new System.Drawing.Point(4, 22);
			this.tpErrorHandling.Name = "tpErrorHandling";
			this.tpErrorHandling.Size = new System.Drawing.Size(428, 166);
			this.tpErrorHandling.TabIndex = 1;
			this.tpErrorHandling.Text = "Error Handling";
			// 
			// rbtAbort
			// 
			this.rbtAbort.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbtAbort.Location = new System.Drawing.Point(16, 16);
			this.rbtAbort.Name = "rbtAbort";
			this.rbtAbort.Size = new System.Drawing.Size(200, 24);
			this.rbtAbort.TabIndex = 3;
			this.rbtAbort.Text = "&Abort";
			// 
			// rbtIgnore
			// 
			this.rbtIgnore.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbtIgnore.Location = new System.Drawing.Point(16, 40);
			this.rbtIgnore.Name = "rbtIgnore";
			this.rbtIgnore.Size = new System.Drawing.Size(200, 24);
			this.rbtIgnore.TabIndex = 2;
			this.rbtIgnore.Text = "&Ignore";
			// 
			// rbtAsk
			// 
			this.rbtAsk.Checked = true;
			this.rbtAsk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbtAsk.Location = new System.Drawing.Point(16, 64);
			this.rbtAsk.Name = "rbtAsk";
			this.rbtAsk.Size = new System.Drawing.Size(200, 24);
			this.rbtAsk.TabIndex = 1;
			this.rbtAsk.TabStop = true;
			this.rbtAsk.Text = "A&sk for Confirmation";
			// 
			// tpDBProperties
			// 
			this.tpDBProperties.Controls.Add(this.cmbSize);
			this.tpDBProperties.Controls.Add(this.lblRecoveryMode);
			this.tpDBProperties.Controls.Add(this.lblCollation);
			this.tpDBProperties.Controls.Add(this.lblLogLocation);
			this.tpDBProperties.Controls.Add(this.lblDatabaseLocation);
			this.tpDBProperties.Controls.Add(this.lblDatabaseSize);
			this.tpDBProperties.Controls.Add(this.cmbRecoveryMode);
			this.tpDBProperties.Controls.Add(this.cmbCollation);
			this.tpDBProperties.Controls.Add(this.txtLogLocation);
			this.tpDBProperties.Controls.Add(this.txtDatabaseLocation);
			this.tpDBProperties.Controls.Add(this.txtDatabaseSize);
			this.tpDBProperties.Location = new System.Drawing.Point(4, 22);
			this.tpDBProperties.Name = "tpDBProperties";
			this.tpDBProperties.Size = new System.Drawing.Size(428, 166);
			this.tpDBProperties.TabIndex = 0;
			this.tpDBProperties.Text = "Database Properties";
			// 
			// lblRecoveryMode
			// 
			this.lblRecoveryMode.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblRecoveryMode.Location = new System.Drawing.Point(20, 101);
			this.lblRecoveryMode.Name = "lblRecoveryMode";
			this.lblRecoveryMode.Size = new System.Drawing.Size(128, 16);
			this.lblRecoveryMode.TabIndex = 13;
			this.lblRecoveryMode.Text = "&Recovery Mode:";
			// 
			// lblCollation
			// 
			this.lblCollation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblCollation.Location = new System.Drawing.Point(20, 73);
			this.lblCollation.Name = "lblCollation";
			this.lblCollation.Size = new System.Drawing.Size(128, 16);
			this.lblCollation.TabIndex = 12;
			this.lblCollation.Text = "Colla&tion:";
			// 
			// lblLogLocation
			// 
			this.lblLogLocation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblLogLocation.Location = new System.Drawing.Point(20, 45);
			this.lblLogLocation.Name = "lblLogLocation";
			this.lblLogLocation.Size = new System.Drawing.Size(128, 16);
			this.lblLogLocation.TabIndex = 10;
			this.lblLogLocation.Text = "&Log Directory:";
			// 
			// lblDatabaseLocation
			// 
			this.lblDatabaseLocation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblDatabaseLocation.Location = new System.Drawing.Point(20, 17);
			this.lblDatabaseLocation.Name = "lblDatabaseLocation";
			this.lblDatabaseLocation.Size = new System.Drawing.Size(128, 16);
			this.lblDatabaseLocation.TabIndex = 7;
			this.lblDatabaseLocation.Text = "&Database Directory:";
			// 
			// lblDatabaseSize
			// 
			this.lblDatabaseSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblDatabaseSize.Location = new System.Drawing.Point(20, 129);
			this.lblDatabaseSize.Name = "lblDatabaseSize";
			this.lblDatabaseSize.Size = new System.Drawing.Size(128, 16);
			this.lblDatabaseSize.TabIndex = 16;
			this.lblDatabaseSize.Text = "Database &Size:";
			// 
			// cmbRecoveryMode
			// 
			this.cmbRecoveryMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbRecoveryMode.Items.AddRange(new object[] {
																 "Bulk-Logged",
																 "Full",
																 "Simple"});
			this.cmbRecoveryMode.Location = new System.Drawing.Point(156, 101);
			this.cmbRecoveryMode.Name = "cmbRecoveryMode";
			this.cmbRecoveryMode.Size = new System.Drawing.Size(252, 21);
			this.cmbRecoveryMode.TabIndex = 14;
			// 
			// cmbCollation
			// 
			this.cmbCollation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCollation.Items.AddRange(new object[] {
															  "(Server default)",
															  "Albanian_BIN",
															  "Albanian_CI_AI",
															  "Albanian_CI_AI_WS",
															  "Albanian_CI_AI_KS",
															  "Albanian_CI_AI_KS_WS",
															  "Albanian_CI_AS",
															  "Albanian_CI_AS_WS",
															  "Albanian_CI_AS_KS",
															  "Albanian_CI_AS_KS_WS",
															  "Albanian_CS_AI",
															  "Albanian_CS_AI_WS",
															  "Albanian_CS_AI_KS",
															  "Albanian_CS_AI_KS_WS",
															  "Albanian_CS_AS",
															  "Albanian_CS_AS_WS",
															  "Albanian_CS_AS_KS",
															  "Albanian_CS_AS_KS_WS",
															  "Arabic_BIN",
															  "Arabic_CI_AI",
															  "Arabic_CI_AI_WS",
															  "Arabic_CI_AI_KS",
															  "Arabic_CI_AI_KS_WS",
															  "Arabic_CI_AS",
															  "Arabic_CI_AS_WS",
															  "Arabic_CI_AS_KS",
															  "Arabic_CI_AS_KS_WS",
															  "Arabic_CS_AI",
															  "Arabic_CS_AI_WS",
															  "Arabic_CS_AI_KS",
															  "Arabic_CS_AI_KS_WS",
															  "Arabic_CS_AS",
															  "Arabic_CS_AS_WS",
															  "Arabic_CS_AS_KS",
															  "Arabic_CS_AS_KS_WS",
															  "Chinese_PRC_BIN",
															  "Chinese_PRC_CI_AI",
															  "Chinese_PRC_CI_AI_WS",
															  "Chinese_PRC_CI_AI_KS",
															  "Chinese_PRC_CI_AI_KS_WS",
															  "Chinese_PRC_CI_AS",
															  "Chinese_PRC_CI_AS_WS",
															  "Chinese_PRC_CI_AS_KS",
															  "Chinese_PRC_CI_AS_KS_WS",
															  "Chinese_PRC_CS_AI",
															  "Chinese_PRC_CS_AI_WS",
															  "Chinese_PRC_CS_AI_KS",
															  "Chinese_PRC_CS_AI_KS_WS",
															  "Chinese_PRC_CS_AS",
															  "Chinese_PRC_CS_AS_WS",
															  "Chinese_PRC_CS_AS_KS",
															  "Chinese_PRC_CS_AS_KS_WS",
															  "Chinese_PRC_Stroke_BIN",
															  "Chinese_PRC_Stroke_CI_AI",
															  "Chinese_PRC_Stroke_CI_AI_WS",
															  "Chinese_PRC_Stroke_CI_AI_KS",
															  "Chinese_PRC_Stroke_CI_AI_KS_WS",
															  "Chinese_PRC_Stroke_CI_AS",
															  "Chinese_PRC_Stroke_CI_AS_WS",
															  "Chinese_PRC_Stroke_CI_AS_KS",
															  "Chinese_PRC_Stroke_CI_AS_KS_WS",
															  "Chinese_PRC_Stroke_CS_AI",
															  "Chinese_PRC_Stroke_CS_AI_WS",
															  "Chinese_PRC_Stroke_CS_AI_KS",
															  "Chinese_PRC_Stroke_CS_AI_KS_WS",
															  "Chinese_PRC_Stroke_CS_AS",
															  "Chinese_PRC_Stroke_CS_AS_WS",
															  "Chinese_PRC_Stroke_CS_AS_KS",
															  "Chinese_PRC_Stroke_CS_AS_KS_WS",
															  "Chinese_Taiwan_Bopomofo_BIN",
															  "Chinese_Taiwan_Bopomofo_CI_AI",
															  "Chinese_Taiwan_Bopomofo_CI_AI_WS",
															  "Chinese_Taiwan_Bopomofo_CI_AI_KS",
															  "Chinese_Taiwan_Bopomofo_CI_AI_KS_WS",
															  "Chinese_Taiwan_Bopomofo_CI_AS",
															  "Chinese_Taiwan_Bopomofo_CI_AS_WS",
															  "Chinese_Taiwan_Bopomofo_CI_AS_KS",
															  "Chinese_Taiwan_Bopomofo_CI_AS_KS_WS",
															  "Chinese_Taiwan_Bopomofo_CS_AI",
															  "Chinese_Taiwan_Bopomofo_CS_AI_WS",
															  "Chinese_Taiwan_Bopomofo_CS_AI_KS",
															  "Chinese_Taiwan_Bopomofo_CS_AI_KS_WS",
															  "Chinese_Taiwan_Bopomofo_CS_AS",
															  "Chinese_Taiwan_Bopomofo_CS_AS_WS",
															  "Chinese_Taiwan_Bopomofo_CS_AS_KS",
															  "Chinese_Taiwan_Bopomofo_CS_AS_KS_WS",
															  "Chinese_Taiwan_Stroke_BIN",
															  "Chinese_Taiwan_Stroke_CI_AI",
															  "Chinese_Taiwan_Stroke_CI_AI_WS",
															  "Chinese_Taiwan_Stroke_CI_AI_KS",
															  "Chinese_Taiwan_Stroke_CI_AI_KS_WS",
															  "Chinese_Taiwan_Stroke_CI_AS",
															  "Chinese_Taiwan_Stroke_CI_AS_WS",
															  "Chinese_Taiwan_Stroke_CI_AS_KS",
															  "Chinese_Taiwan_Stroke_CI_AS_KS_WS",
															  "Chinese_Taiwan_Stroke_CS_AI",
															  "Chinese_Taiwan_Stroke_CS_AI_WS",
															  "Chinese_Taiwan_Stroke_CS_AI_KS",
															  "Chinese_Taiwan_Stroke_CS_AI_KS_WS",
															  "Chinese_Taiwan_Stroke_CS_AS",
															  "Chinese_Taiwan_Stroke_CS_AS_WS",
															  "Chinese_Taiwan_Stroke_CS_AS_KS",
															  "Chinese_Taiwan_Stroke_CS_AS_KS_WS",
															  "Croatian_BIN",
															  "Croatian_CI_AI",
															  "Croatian_CI_AI_WS",
															  "Croatian_CI_AI_KS",
															  "Croatian_CI_AI_KS_WS",
															  "Croatian_CI_AS",
															  "Croatian_CI_AS_WS",
															  "Croatian_CI_AS_KS",
															  "Croatian_CI_AS_KS_WS",
															  "Croatian_CS_AI",
															  "Croatian_CS_AI_WS",
															  "Croatian_CS_AI_KS",
															  "Croatian_CS_AI_KS_WS",
															  "Croatian_CS_AS",
															  "Croatian_CS_AS_WS",
															  "Croatian_CS_AS_KS",
															  "Croatian_CS_AS_KS_WS",
															  "Cyrillic_General_BIN",
															  "Cyrillic_General_CI_AI",
															  "Cyrillic_General_CI_AI_WS",
															  "Cyrillic_General_CI_AI_KS",
															  "Cyrillic_General_CI_AI_KS_WS",
															  "Cyrillic_General_CI_AS",
															  "Cyrillic_General_CI_AS_WS",
															  "Cyrillic_General_CI_AS_KS",
															  "Cyrillic_General_CI_AS_KS_WS",
															  "Cyrillic_General_CS_AI",
															  "Cyrillic_General_CS_AI_WS",
															  "Cyrillic_General_CS_AI_KS",
															  "Cyrillic_General_CS_AI_KS_WS",
															  "Cyrillic_General_CS_AS",
															  "Cyrillic_General_CS_AS_WS",
															  "Cyrillic_General_CS_AS_KS",
															  "Cyrillic_General_CS_AS_KS_WS",
															  "Czech_BIN",
															  "Czech_CI_AI",
															  "Czech_CI_AI_WS",
															  "Czech_CI_AI_KS",
															  "Czech_CI_AI_KS_WS",
															  "Czech_CI_AS",
															  "Czech_CI_AS_WS",
															  "Czech_CI_AS_KS",
															  "Czech_CI_AS_KS_WS",
															  "Czech_CS_AI",
															  "Czech_CS_AI_WS",
															  "Czech_CS_AI_KS",
															  "Czech_CS_AI_KS_WS",
															  "Czech_CS_AS",
															  "Czech_CS_AS_WS",
															  "Czech_CS_AS_KS",
															  "Czech_CS_AS_KS_WS",
															  "Danish_Norwegian_BIN",
															  "Danish_Norwegian_CI_AI",
															  "Danish_Norwegian_CI_AI_WS",
															  "Danish_Norwegian_CI_AI_KS",
															  "Danish_Norwegian_CI_AI_KS_WS",
															  "Danish_Norwegian_CI_AS",
															  "Danish_Norwegian_CI_AS_WS",
															  "Danish_Norwegian_CI_AS_KS",
															  "Danish_Norwegian_CI_AS_KS_WS",
															  "Danish_Norwegian_CS_AI",
															  "Danish_Norwegian_CS_AI_WS",
															  "Danish_Norwegian_CS_AI_KS",
															  "Danish_Norwegian_CS_AI_KS_WS",
															  "Danish_Norwegian_CS_AS",
															  "Danish_Norwegian_CS_AS_WS",
															  "Danish_Norwegian_CS_AS_KS",
															  "Danish_Norwegian_CS_AS_KS_WS",
															  "Estonian_BIN",
															  "Estonian_CI_AI",
															  "Estonian_CI_AI_WS",
															  "Estonian_CI_AI_KS",
															  "Estonian_CI_AI_KS_WS",
															  "Estonian_CI_AS",
															  "Estonian_CI_AS_WS",
															  "Estonian_CI_AS_KS",
															  "Estonian_CI_AS_KS_WS",
															  "Estonian_CS_AI",
															  "Estonian_CS_AI_WS",
															  "Estonian_CS_AI_KS",
															  "Estonian_CS_AI_KS_WS",
															  "Estonian_CS_AS",
															  "Estonian_CS_AS_WS",
															  "Estonian_CS_AS_KS",
															  "Estonian_CS_AS_KS_WS",
															  "Finnish_Swedish_BIN",
															  "Finnish_Swedish_CI_AI",
															  "Finnish_Swedish_CI_AI_WS",
															  "Finnish_Swedish_CI_AI_KS",
															  "Finnish_Swedish_CI_AI_KS_WS",
															  "Finnish_Swedish_CI_AS",
															  "Finnish_Swedish_CI_AS_WS",
															  "Finnish_Swedish_CI_AS_KS",
															  "Finnish_Swedish_CI_AS_KS_WS",
															  "Finnish_Swedish_CS_AI",
															  "Finnish_Swedish_CS_AI_WS",
															  "Finnish_Swedish_CS_AI_KS",
															  "Finnish_Swedish_CS_AI_KS_WS",
															  "Finnish_Swedish_CS_AS",
															  "Finnish_Swedish_CS_AS_WS",
															  "Finnish_Swedish_CS_AS_KS",
															  "Finnish_Swedish_CS_AS_KS_WS",
															  "French_BIN",
															  "French_CI_AI",
															  "French_CI_AI_WS",
															  "French_CI_AI_KS",
															  "French_CI_AI_KS_WS",
															  "French_CI_AS",
															  "French_CI_AS_WS",
															  "French_CI_AS_KS",
															  "French_CI_AS_KS_WS",
															  "French_CS_AI",
															  "French_CS_AI_WS",
															  "French_CS_AI_KS",
															  "French_CS_AI_KS_WS",
															  "French_CS_AS",
															  "French_CS_AS_WS",
															  "French_CS_AS_KS",
															  "French_CS_AS_KS_WS",
															  "Georgian_Modern_sort_BIN",
															  "Georgian_Modern_sort_CI_AI",
															  "Georgian_Modern_sort_CI_AI_WS",
															  "Georgian_Modern_sort_CI_AI_KS",
															  "Georgian_Modern_sort_CI_AI_KS_WS",
															  "Georgian_Modern_sort_CI_AS",
															  "Georgian_Modern_sort_CI_AS_WS",
															  "Georgian_Modern_sort_CI_AS_KS",
															  "Georgian_Modern_sort_CI_AS_KS_WS",
															  "Georgian_Modern_sort_CS_AI",
															  "Georgian_Modern_sort_CS_AI_WS",
															  "Georgian_Modern_sort_CS_AI_KS",
															  "Georgian_Modern_sort_CS_AI_KS_WS",
															  "Georgian_Modern_sort_CS_AS",
															  "Georgian_Modern_sort_CS_AS_WS",
															  "Georgian_Modern_sort_CS_AS_KS",
															  "Georgian_Modern_sort_CS_AS_KS_WS",
															  "German_PhoneBook_BIN",
															  "German_PhoneBook_CI_AI",
															  "German_PhoneBook_CI_AI_WS",
															  "German_PhoneBook_CI_AI_KS",
															  "German_PhoneBook_CI_AI_KS_WS",
															  "German_PhoneBook_CI_AS",
															  "German_PhoneBook_CI_AS_WS",
															  "German_PhoneBook_CI_AS_KS",
															  "German_PhoneBook_CI_AS_KS_WS",
															  "German_PhoneBook_CS_AI",
															  "German_PhoneBook_CS_AI_WS",
															  "German_PhoneBook_CS_AI_KS",
															  "German_PhoneBook_CS_AI_KS_WS",
															  "German_PhoneBook_CS_AS",
															  "German_PhoneBook_CS_AS_WS",
															  "German_PhoneBook_CS_AS_KS",
															  "German_PhoneBook_CS_AS_KS_WS",
															  "Greek_BIN",
															  "Greek_CI_AI",
															  "Greek_CI_AI_WS",
															  "Greek_CI_AI_KS",
															  "Greek_CI_AI_KS_WS",
															  "Greek_CI_AS",
															  "Greek_CI_AS_WS",
															  "Greek_CI_AS_KS",
															  "Greek_CI_AS_KS_WS",
															  "Greek_CS_AI",
															  "Greek_CS_AI_WS",
															  "Greek_CS_AI_KS",
															  "Greek_CS_AI_KS_WS",
															  "Greek_CS_AS",
															  "Greek_CS_AS_WS",
															  "Greek_CS_AS_KS",
															  "Greek_CS_AS_KS_WS",
															  "Hebrew_BIN",
															  "Hebrew_CI_AI",
															  "Hebrew_CI_AI_WS",
															  "Hebrew_CI_AI_KS",
															  "Hebrew_CI_AI_KS_WS",
															  "Hebrew_CI_AS",
															  "Hebrew_CI_AS_WS",
															  "Hebrew_CI_AS_KS",
															  "Hebrew_CI_AS_KS_WS",
															  "Hebrew_CS_AI",
															  "Hebrew_CS_AI_WS",
															  "Hebrew_CS_AI_KS",
															  "Hebrew_CS_AI_KS_WS",
															  "Hebrew_CS_AS",
															  "Hebrew_CS_AS_WS",
															  "Hebrew_CS_AS_KS",
															  "Hebrew_CS_AS_KS_WS",
															  "Hindi_BIN",
															  "Hindi_CI_AI",
															  "Hindi_CI_AI_WS",
															  "Hindi_CI_AI_KS",
															  "Hindi_CI_AI_KS_WS",
															  "Hindi_CI_AS",
															  "Hindi_CI_AS_WS",
															  "Hindi_CI_AS_KS",
															  "Hindi_CI_AS_KS_WS",
															  "Hindi_CS_AI",
															  "Hindi_CS_AI_WS",
															  "Hindi_CS_AI_KS",
															  "Hindi_CS_AI_KS_WS",
															  "Hindi_CS_AS",
															  "Hindi_CS_AS_WS",
															  "Hindi_CS_AS_KS",
															  "Hindi_CS_AS_KS_WS",
															  "Hungarian_BIN",
															  "Hungarian_CI_AI",
															  "Hungarian_CI_AI_WS",
															  "Hungarian_CI_AI_KS",
															  "Hungarian_CI_AI_KS_WS",
															  "Hungarian_CI_AS",
															  "Hungarian_CI_AS_WS",
															  "Hungarian_CI_AS_KS",
															  "Hungarian_CI_AS_KS_WS",
															  "Hungarian_CS_AI",
															  "Hungarian_CS_AI_WS",
															  "Hungarian_CS_AI_KS",
															  "Hungarian_CS_AI_KS_WS",
															  "Hungarian_CS_AS",
															  "Hungarian_CS_AS_WS",
															  "Hungarian_CS_AS_KS",
															  "Hungarian_CS_AS_KS_WS",
															  "Hungarian_Technical_BIN",
															  "Hungarian_Technical_CI_AI",
															  "Hungarian_Technical_CI_AI_WS",
															  "Hungarian_Technical_CI_AI_KS",
															  "Hungarian_Technical_CI_AI_KS_WS",
															  "Hungarian_Technical_CI_AS",
															  "Hungarian_Technical_CI_AS_WS",
															  "Hungarian_Technical_CI_AS_KS",
															  "Hungarian_Technical_CI_AS_KS_WS",
															  "Hungarian_Technical_CS_AI",
															  "Hungarian_Technical_CS_AI_WS",
															  "Hungarian_Technical_CS_AI_KS",
															  "Hungarian_Technical_CS_AI_KS_WS",
															  "Hungarian_Technical_CS_AS",
															  "Hungarian_Technical_CS_AS_WS",
															  "Hungarian_Technical_CS_AS_KS",
															  "Hungarian_Technical_CS_AS_KS_WS",
															  "Icelandic_BIN",
															  "Icelandic_CI_AI",
															  "Icelandic_CI_AI_WS",
															  "Icelandic_CI_AI_KS",
															  "Icelandic_CI_AI_KS_WS",
															  "Icelandic_CI_AS",
															  "Icelandic_CI_AS_WS",
															  "Icelandic_CI_AS_KS",
															  "Icelandic_CI_AS_KS_WS",
															  "Icelandic_CS_AI",
															  "Icelandic_CS_AI_WS",
															  "Icelandic_CS_AI_KS",
															  "Icelandic_CS_AI_KS_WS",
															  "Icelandic_CS_AS",
															  "Icelandic_CS_AS_WS",
															  "Icelandic_CS_AS_KS",
															  "Icelandic_CS_AS_KS_WS",
															  "Japanese_BIN",
															  "Japanese_CI_AI",
															  "Japanese_CI_AI_WS",
															  "Japanese_CI_AI_KS",
															  "Japanese_CI_AI_KS_WS",
															  "Japanese_CI_AS",
															  "Japanese_CI_AS_WS",
															  "Japanese_CI_AS_KS",
															  "Japanese_CI_AS_KS_WS",
															  "Japanese_CS_AI",
															  "Japanese_CS_AI_WS",
															  "Japanese_CS_AI_KS",
															  "Japanese_CS_AI_KS_WS",
															  "Japanese_CS_AS",
															  "Japanese_CS_AS_WS",
															  "Japanese_CS_AS_KS",
															  "Japanese_CS_AS_KS_WS",
															  "Japanese_Unicode_BIN",
															  "Japanese_Unicode_CI_AI",
															  "Japanese_Unicode_CI_AI_WS",
															  "Japanese_Unicode_CI_AI_KS",
															  "Japanese_Unicode_CI_AI_KS_WS",
															  "Japanese_Unicode_CI_AS",
															  "Japanese_Unicode_CI_AS_WS",
															  "Japanese_Unicode_CI_AS_KS",
															  "Japanese_Unicode_CI_AS_KS_WS",
															  "Japanese_Unicode_CS_AI",
															  "Japanese_Unicode_CS_AI_WS",
															  "Japanese_Unicode_CS_AI_KS",
															  "Japanese_Unicode_CS_AI_KS_WS",
															  "Japanese_Unicode_CS_AS",
															  "Japanese_Unicode_CS_AS_WS",
															  "Japanese_Unicode_CS_AS_KS",
															  "Japanese_Unicode_CS_AS_KS_WS",
															  "Korean_Wansung_BIN",
															  "Korean_Wansung_CI_AI",
															  "Korean_Wansung_CI_AI_WS",
															  "Korean_Wansung_CI_AI_KS",
															  "Korean_Wansung_CI_AI_KS_WS",
															  "Korean_Wansung_CI_AS",
															  "Korean_Wansung_CI_AS_WS",
															  "Korean_Wansung_CI_AS_KS",
															  "Korean_Wansung_CI_AS_KS_WS",
															  "Korean_Wansung_CS_AI",
															  "Korean_Wansung_CS_AI_WS",
															  "Korean_Wansung_CS_AI_KS",
															  "Korean_Wansung_CS_AI_KS_WS",
															  "Korean_Wansung_CS_AS",
															  "Korean_Wansung_CS_AS_WS",
															  "Korean_Wansung_CS_AS_KS",
															  "Korean_Wansung_CS_AS_KS_WS",
															  "Korean_Wansung_Unicode_BIN",
															  "Korean_Wansung_Unicode_CI_AI",
															  "Korean_Wansung_Unicode_CI_AI_WS",
															  "Korean_Wansung_Unicode_CI_AI_KS",
															  "Korean_Wansung_Unicode_CI_AI_KS_WS",
															  "Korean_Wansung_Unicode_CI_AS",
															  "Korean_Wansung_Unicode_CI_AS_WS",
															  "Korean_Wansung_Unicode_CI_AS_KS",
															  "Korean_Wansung_Unicode_CI_AS_KS_WS",
															  "Korean_Wansung_Unicode_CS_AI",
															  "Korean_Wansung_Unicode_CS_AI_WS",
															  "Korean_Wansung_Unicode_CS_AI_KS",
															  "Korean_Wansung_Unicode_CS_AI_KS_WS",
															  "Korean_Wansung_Unicode_CS_AS",
															  "Korean_Wansung_Unicode_CS_AS_WS",
															  "Korean_Wansung_Unicode_CS_AS_KS",
															  "Korean_Wansung_Unicode_CS_AS_KS_WS",
															  "Latin1_General_BIN",
															  "Latin1_General_CI_AI",
															  "Latin1_General_CI_AI_WS",
															  "Latin1_General_CI_AI_KS",
															  "Latin1_General_CI_AI_KS_WS",
															  "Latin1_General_CI_AS",
															  "Latin1_General_CI_AS_WS",
															  "Latin1_General_CI_AS_KS",
															  "Latin1_General_CI_AS_KS_WS",
															  "Latin1_General_CS_AI",
															  "Latin1_General_CS_AI_WS",
															  "Latin1_General_CS_AI_KS",
															  "Latin1_General_CS_AI_KS_WS",
															  "Latin1_General_CS_AS",
															  "Latin1_General_CS_AS_WS",
															  "Latin1_General_CS_AS_KS",
															  "Latin1_General_CS_AS_KS_WS",
															  "Latvian_BIN",
															  "Latvian_CI_AI",
															  "Latvian_CI_AI_WS",
															  "Latvian_CI_AI_KS",
															  "Latvian_CI_AI_KS_WS",
															  "Latvian_CI_AS",
															  "Latvian_CI_AS_WS",
															  "Latvian_CI_AS_KS",
															  "Latvian_CI_AS_KS_WS",
															  "Latvian_CS_AI",
															  "Latvian_CS_AI_WS",
															  "Latvian_CS_AI_KS",
															  "Latvian_CS_AI_KS_WS",
															  "Latvian_CS_AS",
															  "Latvian_CS_AS_WS",
															  "Latvian_CS_AS_KS",
															  "Latvian_CS_AS_KS_WS",
															  "Lithuanian_BIN",
															  "Lithuanian_CI_AI",
															  "Lithuanian_CI_AI_WS",
															  "Lithuanian_CI_AI_KS",
															  "Lithuanian_CI_AI_KS_WS",
															  "Lithuanian_CI_AS",
															  "Lithuanian_CI_AS_WS",
															  "Lithuanian_CI_AS_KS",
															  "Lithuanian_CI_AS_KS_WS",
															  "Lithuanian_CS_AI",
															  "Lithuanian_CS_AI_WS",
															  "Lithuanian_CS_AI_KS",
															  "Lithuanian_CS_AI_KS_WS",
															  "Lithuanian_CS_AS",
															  "Lithuanian_CS_AS_WS",
															  "Lithuanian_CS_AS_KS",
															  "Lithuanian_CS_AS_KS_WS",
															  "Lithuanian_Classic_BIN",
															  "Lithuanian_Classic_CI_AI",
															  "Lithuanian_Classic_CI_AI_WS",
															  "Lithuanian_Classic_CI_AI_KS",
															  "Lithuanian_Classic_CI_AI_KS_WS",
															  "Lithuanian_Classic_CI_AS",
															  "Lithuanian_Classic_CI_AS_WS",
															  "Lithuanian_Classic_CI_AS_KS",
															  "Lithuanian_Classic_CI_AS_KS_WS",
															  "Lithuanian_Classic_CS_AI",
															  "Lithuanian_Classic_CS_AI_WS",
															  "Lithuanian_Classic_CS_AI_KS",
															  "Lithuanian_Classic_CS_AI_KS_WS",
															  "Lithuanian_Classic_CS_AS",
															  "Lithuanian_Classic_CS_AS_WS",
															  "Lithuanian_Classic_CS_AS_KS",
															  "Lithuanian_Classic_CS_AS_KS_WS",
															  "Macedonian_BIN",
															  "Macedonian_CI_AI",
															  "Macedonian_CI_AI_WS",
															  "Macedonian_CI_AI_KS",
															  "Macedonian_CI_AI_KS_WS",
															  "Macedonian_CI_AS",
															  "Macedonian_CI_AS_WS",
															  "Macedonian_CI_AS_KS",
															  "Macedonian_CI_AS_KS_WS",
															  "Macedonian_CS_AI",
															  "Macedonian_CS_AI_WS",
															  "Macedonian_CS_AI_KS",
															  "Macedonian_CS_AI_KS_WS",
															  "Macedonian_CS_AS",
															  "Macedonian_CS_AS_WS",
															  "Macedonian_CS_AS_KS",
															  "Macedonian_CS_AS_KS_WS",
															  "Modern_Spanish_BIN",
															  "Modern_Spanish_CI_AI",
															  "Modern_Spanish_CI_AI_WS",
															  "Modern_Spanish_CI_AI_KS",
															  "Modern_Spanish_CI_AI_KS_WS",
															  "Modern_Spanish_CI_AS",
															  "Modern_Spanish_CI_AS_WS",
															  "Modern_Spanish_CI_AS_KS",
															  "Modern_Spanish_CI_AS_KS_WS",
															  "Modern_Spanish_CS_AI",
															  "Modern_Spanish_CS_AI_WS",
															  "Modern_Spanish_CS_AI_KS",
															  "Modern_Spanish_CS_AI_KS_WS",
															  "Modern_Spanish_CS_AS",
															  "Modern_Spanish_CS_AS_WS",
															  "Modern_Spanish_CS_AS_KS",
															  "Modern_Spanish_CS_AS_KS_WS",
															  "Polish_BIN",
															  "Polish_CI_AI",
															  "Polish_CI_AI_WS",
															  "Polish_CI_AI_KS",
															  "Polish_CI_AI_KS_WS",
															  "Polish_CI_AS",
															  "Polish_CI_AS_WS",
															  "Polish_CI_AS_KS",
															  "Polish_CI_AS_KS_WS",
															  "Polish_CS_AI",
															  "Polish_CS_AI_WS",
															  "Polish_CS_AI_KS",
															  "Polish_CS_AI_KS_WS",
															  "Polish_CS_AS",
															  "Polish_CS_AS_WS",
															  "Polish_CS_AS_KS",
															  "Polish_CS_AS_KS_WS",
															  "Romanian_BIN",
															  "Romanian_CI_AI",
															  "Romanian_CI_AI_WS",
															  "Romanian_CI_AI_KS",
															  "Romanian_CI_AI_KS_WS",
															  "Romanian_CI_AS",
															  "Romanian_CI_AS_WS",
															  "Romanian_CI_AS_KS",
															  "Romanian_CI_AS_KS_WS",
															  "Romanian_CS_AI",
															  "Romanian_CS_AI_WS",
															  "Romanian_CS_AI_KS",
															  "Romanian_CS_AI_KS_WS",
															  "Romanian_CS_AS",
															  "Romanian_CS_AS_WS",
															  "Romanian_CS_AS_KS",
															  "Romanian_CS_AS_KS_WS",
															  "Slovak_BIN",
															  "Slovak_CI_AI",
															  "Slovak_CI_AI_WS",
															  "Slovak_CI_AI_KS",
															  "Slovak_CI_AI_KS_WS",
															  "Slovak_CI_AS",
															  "Slovak_CI_AS_WS",
															  "Slovak_CI_AS_KS",
															  "Slovak_CI_AS_KS_WS",
															  "Slovak_CS_AI",
															  "Slovak_CS_AI_WS",
															  "Slovak_CS_AI_KS",
															  "Slovak_CS_AI_KS_WS",
															  "Slovak_CS_AS",
															  "Slovak_CS_AS_WS",
															  "Slovak_CS_AS_KS",
															  "Slovak_CS_AS_KS_WS",
															  "Slovenian_BIN",
															  "Slovenian_CI_AI",
															  "Slovenian_CI_AI_WS",
															  "Slovenian_CI_AI_KS",
															  "Slovenian_CI_AI_KS_WS",
															  "Slovenian_CI_AS",
															  "Slovenian_CI_AS_WS",
															  "Slovenian_CI_AS_KS",
															  "Slovenian_CI_AS_KS_WS",
															  "Slovenian_CS_AI",
															  "Slovenian_CS_AI_WS",
															  "Slovenian_CS_AI_KS",
															  "Slovenian_CS_AI_KS_WS",
															  "Slovenian_CS_AS",
															  "Slovenian_CS_AS_WS",
															  "Slovenian_CS_AS_KS",
															  "Slovenian_CS_AS_KS_WS",
															  "Thai_BIN",
															  "Thai_CI_AI",
															  "Thai_CI_AI_WS",
															  "Thai_CI_AI_KS",
															  "Thai_CI_AI_KS_WS",
															  "Thai_CI_AS",
															  "Thai_CI_AS_WS",
															  "Thai_CI_AS_KS",
															  "Thai_CI_AS_KS_WS",
															  "Thai_CS_AI",
															  "Thai_CS_AI_WS",
															  "Thai_CS_AI_KS",
															  "Thai_CS_AI_KS_WS",
															  "Thai_CS_AS",
															  "Thai_CS_AS_WS",
															  "Thai_CS_AS_KS",
															  "Thai_CS_AS_KS_WS",
															  "Traditional_Spanish_BIN",
															  "Traditional_Spanish_CI_AI",
															  "Traditional_Spanish_CI_AI_WS",
															  "Traditional_Spanish_CI_AI_KS",
															  "Traditional_Spanish_CI_AI_KS_WS",
															  "Traditional_Spanish_CI_AS",
															  "Traditional_Spanish_CI_AS_WS",
															  "Traditional_Spanish_CI_AS_KS",
															  "Traditional_Spanish_CI_AS_KS_WS",
															  "Traditional_Spanish_CS_AI",
															  "Traditional_Spanish_CS_AI_WS",
															  "Traditional_Spanish_CS_AI_KS",
															  "Traditional_Spanish_CS_AI_KS_WS",
															  "Traditional_Spanish_CS_AS",
															  "Traditional_Spanish_CS_AS_WS",
															  "Traditional_Spanish_CS_AS_KS",
															  "Traditional_Spanish_CS_AS_KS_WS",
															  "Turkish_BIN",
															  "Turkish_CI_AI",
															  "Turkish_CI_AI_WS",
															  "Turkish_CI_AI_KS",
															  "Turkish_CI_AI_KS_WS",
															  "Turkish_CI_AS",
															  "Turkish_CI_AS_WS",
															  "Turkish_CI_AS_KS",
															  "Turkish_CI_AS_KS_WS",
															  "Turkish_CS_AI",
															  "Turkish_CS_AI_WS",
															  "Turkish_CS_AI_KS",
															  "Turkish_CS_AI_KS_WS",
															  "Turkish_CS_AS",
															  "Turkish_CS_AS_WS",
															  "Turkish_CS_AS_KS",
															  "Turkish_CS_AS_KS_WS",
															  "Ukrainian_BIN",
															  "Ukrainian_CI_AI",
															  "Ukrainian_CI_AI_WS",
															  "Ukrainian_CI_AI_KS",
															  "Ukrainian_CI_AI_KS_WS",
															  "Ukrainian_CI_AS",
															  "Ukrainian_CI_AS_WS",
															  "Ukrainian_CI_AS_KS",
															  "Ukrainian_CI_AS_KS_WS",
															  "Ukrainian_CS_AI",
															  "Ukrainian_CS_AI_WS",
															  "Ukrainian_CS_AI_KS",
															  "Ukrainian_CS_AI_KS_WS",
															  "Ukrainian_CS_AS",
															  "Ukrainian_CS_AS_WS",
															  "Ukrainian_CS_AS_KS",
															  "Ukrainian_CS_AS_KS_WS",
															  "Vietnamese_BIN",
															  "Vietnamese_CI_AI",
															  "Vietnamese_CI_AI_WS",
															  "Vietnamese_CI_AI_KS",
															  "Vietnamese_CI_AI_KS_WS",
															  "Vietnamese_CI_AS",
															  "Vietnamese_CI_AS_WS",
															  "Vietnamese_CI_AS_KS",
															  "Vietnamese_CI_AS_KS_WS",
															  "Vietnamese_CS_AI",
															  "Vietnamese_CS_AI_WS",
															  "Vietnamese_CS_AI_KS",
															  "Vietnamese_CS_AI_KS_WS",
															  "Vietnamese_CS_AS",
															  "Vietnamese_CS_AS_WS",
															  "Vietnamese_CS_AS_KS",
															  "Vietnamese_CS_AS_KS_WS",
															  "SQL_1xCompat_CP850_CI_AS",
															  "SQL_AltDiction_CP1253_CS_AS",
															  "SQL_AltDiction_CP850_CI_AI",
															  "SQL_AltDiction_CP850_CI_AS",
															  "SQL_AltDiction_CP850_CS_AS",
															  "SQL_AltDiction_Pref_CP850_CI_AS",
															  "SQL_Croatian_CP1250_CI_AS",
															  "SQL_Croatian_CP1250_CS_AS",
															  "SQL_Czech_CP1250_CI_AS",
															  "SQL_Czech_CP1250_CS_AS",
															  "SQL_Danish_Pref_CP1_CI_AS",
															  "SQL_EBCDIC037_CP1_CS_AS",
															  "SQL_EBCDIC297_CP1_CS_AS",
															  "SQL_Estonian_CP1257_CI_AS",
															  "SQL_Estonian_CP1257_CS_AS",
															  "SQL_EBCDIC273_CP1_CS_AS",
															  "SQL_EBCDIC277_CP1_CS_AS",
															  "SQL_EBCDIC278_CP1_CS_AS",
															  "SQL_EBCDIC280_CP1_CS_AS",
															  "SQL_EBCDIC284_CP1_CS_AS",
															  "SQL_EBCDIC285_CP1_CS_AS",
															  "SQL_Hungarian_CP1250_CI_AS",
															  "SQL_Hungarian_CP1250_CS_AS",
															  "SQL_Icelandic_Pref_CP1_CI_AS",
															  "SQL_Latin1_General_CP1_CI_AI",
															  "SQL_Latin1_General_CP1_CI_AS",
															  "SQL_Latin1_General_CP1_CS_AS",
															  "SQL_Latin1_General_CP1250_CI_AS",
															  "SQL_Latin1_General_CP1250_CS_AS",
															  "SQL_Latin1_General_CP1251_CI_AS",
															  "SQL_Latin1_General_CP1251_CS_AS",
															  "SQL_Polish_CP1250_CS_AS",
															  "SQL_Romanian_CP1250_CI_AS",
															  "SQL_Romanian_CP1250_CS_AS",
															  "SQL_Latin1_General_CP1253_CI_AI",
															  "SQL_Latin1_General_CP1253_CI_AS",
															  "SQL_Latin1_General_CP1253_CS_AS",
															  "SQL_Latin1_General_CP1254_CI_AS",
															  "SQL_Latin1_General_CP1254_CS_AS",
															  "SQL_Latin1_General_CP1255_CI_AS",
															  "SQL_Latin1_General_CP1255_CS_AS",
															  "SQL_Latin1_General_CP1256_CI_AS",
															  "SQL_Latin1_General_CP1256_CS_AS",
															  "SQL_Latin1_General_CP1257_CI_AS",
															  "SQL_Latin1_General_CP1257_CS_AS",
															  "SQL_Latin1_General_CP437_BIN",
															  "SQL_Latin1_General_CP437_CI_AI",
															  "SQL_Latin1_General_CP437_CI_AS",
															  "SQL_Latin1_General_CP437_CS_AS",
															  "SQL_Latin1_General_CP850_BIN",
															  "SQL_Latin1_General_CP850_CI_AI",
															  "SQL_Latvian_CP1257_CI_AS",
															  "SQL_Latvian_CP1257_CS_AS",
															  "SQL_Polish_CP1250_CI_AS",
															  "SQL_Latin1_General_CP850_CI_AS",
															  "SQL_Latin1_General_CP850_CS_AS",
															  "SQL_Latin1_General_Pref_CP1_CI_AS",
															  "SQL_Latin1_General_Pref_CP437_CI_AS",
															  "SQL_Latin1_General_Pref_CP850_CI_AS",
															  "SQL_Lithuanian_CP1257_CI_AS",
															  "SQL_Lithuanian_CP1257_CS_AS",
															  "SQL_MixDiction_CP1253_CS_AS",
															  "SQL_Scandinavian_CP850_CI_AS",
															  "SQL_Scandinavian_CP850_CS_AS",
															  "SQL_Scandinavian_Pref_CP850_CI_AS",
															  "SQL_Slovak_CP1250_CI_AS",
															  "SQL_Slovak_CP1250_CS_AS",
															  "SQL_Slovenian_CP1250_CI_AS",
															  "SQL_Slovenian_CP1250_CS_AS",
															  "SQL_SwedishPhone_Pref_CP1_CI_AS",
															  "SQL_SwedishStd_Pref_CP1_CI_AS",
															  "SQL_Ukrainian_CP1251_CI_AS",
															  "SQL_Ukrainian_CP1251_CS_AS"});
			this.cmbCollation.Location = new System.Drawing.Point(156, 73);
			this.cmbCollation.Name = "cmbCollation";
			this.cmbCollation.Size = new System.Drawing.Size(252, 21);
			this.cmbCollation.TabIndex = 11;
			// 
			// txtLogLocation
			// 
			this.txtLogLocation.Location = new System.Drawing.Point(156, 45);
			this.txtLogLocation.Name = "txtLogLocation";
			this.txtLogLocation.Size = new System.Drawing.Size(252, 21);
			this.txtLogLocation.TabIndex = 9;
			this.txtLogLocation.Text = "";
			// 
			// txtDatabaseLocation
			// 
			this.txtDatabaseLocation.Location = new System.Drawing.Point(156, 17);
			this.txtDatabaseLocation.Name = "txtDatabaseLocation";
			this.txtDatabaseLocation.Size = new System.Drawing.Size(252, 21);
			this.txtDatabaseLocation.TabIndex = 8;
			this.txtDatabaseLocation.Text = "";
			// 
			// txtDatabaseSize
			// 
			this.txtDatabaseSize.Location = new System.Drawing.Point(156, 129);
			this.txtDatabaseSize.Name = "txtDatabaseSize";
			this.txtDatabaseSize.Size = new System.Drawing.Size(64, 21);
			this.txtDatabaseSize.TabIndex = 15;
			this.txtDatabaseSize.Text = "";
			// 
			// cmbSize
			// 
			this.cmbSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSize.Items.AddRange(new object[] {
														 "KB",
														 "MB",
														 "GB"});
			this.cmbSize.Location = new System.Drawing.Point(228, 129);
			this.cmbSize.Name = "cmbSize";
			this.cmbSize.Size = new System.Drawing.Size(68, 21);
			this.cmbSize.TabIndex = 17;
			// 
			// PackageOptions
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(442, 232);
			this.Controls.Add(this.tabMain);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PackageOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Package Options";
			this.tabMain.ResumeLayout(false);
			this.tpErrorHandling.ResumeLayout(false);
			this.tpDBProperties.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// When the tab is hidden, all property fields are skipped and only the error-handling
			// choice below is saved.
			if (IsDatabasePropertiesVisible)
			{
				try
				{
					string origSize = txtDatabaseSize.Text.Trim();
					StringBuilder sb = new StringBuilder();
					// Keeps only the characters '0' to '9' ('/' and ':' bound them in ASCII) before
					// a decimal comma or point, so "1,5 GB" typed in the box becomes "1": a size
					// is a whole number.
					foreach (char c in origSize)
						if (c > '/' && c < ':')
							sb.Append(c);
						else if (c == ',' || c == '.')
							break;

					// Size is stored before the check so that the catch below can replace it. Text
					// "abc" leaves an empty digit string, and "99999999999" overflows an int;
					// either way int.Parse throws and Size becomes "10 MB".
					databaseInfo.Size = string.Format("{0} {1}", sb.ToString(), cmbSize.Text);

					int.Parse(sb.ToString()); // just to see that no exception happens
				}
				catch
				{
					databaseInfo.Size = "10 MB";
				}

				databaseInfo.Location = txtDatabaseLocation.Text.Trim();
				databaseInfo.LogLocation = txtLogLocation.Text.Trim();
				databaseInfo.Collate = GetIDFromCollationText(cmbCollation.Text.Trim());
				databaseInfo.RecoveryMode = GetIDFromRecoveryModeText(cmbRecoveryMode.Text.Trim());
			}
			if (rbtAbort.Checked)
				databaseInfo.TransactionMode = ErrorHandling.Abort;
			else if (rbtIgnore.Checked)
				databaseInfo.TransactionMode = ErrorHandling.Ignore;
			else if (rbtAsk.Checked)
				databaseInfo.TransactionMode = ErrorHandling.Ask;

			// The OK button has no DialogResult of its own, so the result is set here before
			// closing.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}


		/// <summary>
		/// Get recovery mode SQL ID from input text
		/// </summary>
		/// <param name="input">Input textual description</param>
		/// <returns>Recovery mode ID</returns>
		private static string GetIDFromRecoveryModeText(string input)
		{
			if (input == null) {
				input = string.Empty;
			}
			// Matching ignores case and leading or trailing spaces. Null and unrecognized text
			// both give "FULL".
			input = input.ToLower().Trim();
			switch (input) {
				case "bulk-logged":
					return "BULK_LOGGED";
				case "full":
					return "FULL";
				case "simple":
					return "SIMPLE";
				default:
					return "FULL";
			}
		}

		/// <summary>
		/// Get recovery mode textual description from input SQL ID
		/// </summary>
		/// <param name="input">Input SQL ID</param>
		/// <returns>Recovery mode text</returns>
		private static string GetTextFromRecoveryModeID(string input)
		{
			// Unlike the reverse mapping, this compares case-sensitively, so "full" or null falls
			// through to the default "Full".
			switch (input) {
				case "BULK_LOGGED":
					return "Bulk-Logged";
				case "FULL":
					return "Full";
				case "SIMPLE":
					return "Simple";
				default:
					return "Full";
			}
		}

		/// <summary>
		/// Get SQL Collation ID from input text
		/// </summary>
		/// <param name="input">Input text</param>
		/// <returns>Collation ID</returns>
		private static string GetIDFromCollationText(string input)
		{
			// The "(Server default)" entry is stored as an empty ID. Any other entry is already
			// the collation name and passes through unchanged.
			if (input == "(Server default)") {
				return string.Empty;
			}
			return input;
		}

		/// <summary>
		/// Get collation text from input SQL ID
		/// </summary>
		/// <param name="input">Input SQL ID</param>
		/// <returns>Collation textual description</returns>
		private static string GetTextFromCollationID(string input)
		{
			// Inverse of GetIDFromCollationText, so an empty stored ID is shown as the "(Server
			// default)" entry.
			if (input == string.Empty) {
				return "(Server default)";
			}
			return input;
		}
		#endregion

		#region properties
		/// <summary>
		/// Gets/Sets if the database properties are visible
		/// </summary>
		public bool IsDatabasePropertiesVisible
		{
			get
			{
				// Visibility is defined by whether the page is currently in the tab control, not
				// by a separate flag.
				return tabMain.TabPages.Contains(tpDBProperties);
			}
			set
			{
				// Add and Remove are guarded by the current membership, so repeated sets never add
				// the page twice or remove a page that is not there.
				bool currentlyVisible = tabMain.TabPages.Contains(tpDBProperties);
				if (value)
				{
					if (!currentlyVisible)
						tabMain.TabPages.Add(tpDBProperties);
				}
				else
				{
					if (currentlyVisible)
						tabMain.TabPages.Remove(tpDBProperties);
				}
			}
		}
		#endregion
	}
}
