/*
 * Checks how PackageOptions writes its controls back into the DatabaseInfo it was opened on.
 * Settings builds a fresh DatabaseInfo for each test. Edit opens the dialog, optionally overwrites
 * every control, clicks the named button and returns the dialog result. OK must copy the shown
 * values, normalised, into the object, while Cancel must leave the object as it was.
 */
using System.Windows.Forms;
using Xunit;

namespace SelsaRen.Package.Tests
{
    /// <summary>The Options dialog, as Main opens it on the executor's DatabaseInfo.</summary>
    public class PackageOptionsTests
    {
        /// <summary>
        /// As the assertions read them, the constructor values go to Size, Location, LogLocation,
        /// Collate and RecoveryMode; TransactionMode is set separately because it is not among
        /// them.
        /// </summary>
        private static DatabaseInfo Settings()
        {
            return new DatabaseInfo("489 MB", "{Server default}", "{Server default}", "SQL_Latin1_General_CP1_CI_AS", "SIMPLE")
            {
                TransactionMode = ErrorHandling.Abort,
            };
        }

        /// <summary>
        /// With size null only the button is clicked, so the controls keep what they loaded from
        /// databaseInfo.
        /// </summary>
        private static DialogResult Edit(DatabaseInfo databaseInfo, string button, string size = null)
        {
            using (var packageOptions = new PackageOptions(databaseInfo))
            {
                return Private.ShowAndDo(packageOptions, delegate
                {
                    if (size != null)
                    {
                        // Controls are looked up by the name of their field in PackageOptions.
                        Private.Get<TextBox>(packageOptions, "txtDatabaseSize").Text = size;
                        Private.Get<ComboBox>(packageOptions, "cmbSize").SelectedItem = "GB";
                        // The padding checks that OK trims the folder: "  /srv/data  " is stored
                        // as "/srv/data".
                        Private.Get<TextBox>(packageOptions, "txtDatabaseLocation").Text = "  /srv/data  ";
                        Private.Get<TextBox>(packageOptions, "txtLogLocation").Text = "/srv/log";
                        Private.Get<ComboBox>(packageOptions, "cmbCollation").SelectedItem = "(Server default)";
                        Private.Get<ComboBox>(packageOptions, "cmbRecoveryMode").SelectedItem = "Bulk-Logged";
                        Private.Get<RadioButton>(packageOptions, "rbtIgnore").Checked = true;
                    }
                    // The button is clicked in code as a user would click it, and the resulting
                    // dialog result is what Edit returns.
                    Private.Get<Button>(packageOptions, button).PerformClick();
                });
            }
        }

        [Fact]
        public void OkKeepsTheValuesSetInTheDialog()
        {
            DatabaseInfo databaseInfo = Settings();

            // Size "1,5" with GB is stored as "1 GB", "(Server default)" collation as an empty
            // string, and "Bulk-Logged" as BULK_LOGGED.
            Assert.Equal(DialogResult.OK, Edit(databaseInfo, "btnOK", "1,5"));

            Assert.Equal("1 GB", databaseInfo.Size);
            Assert.Equal("/srv/data", databaseInfo.Location);
            Assert.Equal("/srv/log", databaseInfo.LogLocation);
            Assert.Equal(string.Empty, databaseInfo.Collate);
            Assert.Equal("BULK_LOGGED", databaseInfo.RecoveryMode);
            Assert.Equal(ErrorHandling.Ignore, databaseInfo.TransactionMode);
        }

        [Fact]
        public void ASizeWithoutDigitsFallsBackToTenMegabytes()
        {
            DatabaseInfo databaseInfo = Settings();

            // "large" has no digits, so the stored size becomes "10 MB" even though GB was chosen
            // in cmbSize.
            Edit(databaseInfo, "btnOK", "large");

            Assert.Equal("10 MB", databaseInfo.Size);
        }

        [Fact]
        public void CancelDropsTheValues()
        {
            DatabaseInfo databaseInfo = Settings();

            // Cancel returns DialogResult.Cancel, and every edit is dropped, including the Ignore
            // radio button.
            Assert.Equal(DialogResult.Cancel, Edit(databaseInfo, "btnCancel", "1,5"));

            Assert.Equal("489 MB", databaseInfo.Size);
            Assert.Equal("{Server default}", databaseInfo.Location);
            Assert.Equal("SQL_Latin1_General_CP1_CI_AS", databaseInfo.Collate);
            Assert.Equal(ErrorHandling.Abort, databaseInfo.TransactionMode);
        }

        [Fact]
        public void OkWithoutChangesKeepsTheValuesTheDialogWasOpenedWith()
        {
            DatabaseInfo databaseInfo = Settings();

            // Accepting the dialog unchanged must give back the loaded values, including the
            // "{Server default}" log location.
            Edit(databaseInfo, "btnOK");

            Assert.Equal("489 MB", databaseInfo.Size);
            Assert.Equal("{Server default}", databaseInfo.LogLocation);
            Assert.Equal("SQL_Latin1_General_CP1_CI_AS", databaseInfo.Collate);
            Assert.Equal("SIMPLE", databaseInfo.RecoveryMode);
            Assert.Equal(ErrorHandling.Abort, databaseInfo.TransactionMode);
        }
    }
}
