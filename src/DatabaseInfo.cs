/*
 * Holds the settings for one database as plain mutable values: size, data and log locations,
 * collation, recovery mode and a transaction mode, each read and replaced through a property with
 * no checks.
 */
namespace SelsaRen.Package
{
    class DatabaseInfo
    {
        /// <summary>
        /// Size is kept as text, such as this "10 MB" default, and is never parsed here, so any
        /// string, even null, is stored as given.
        /// </summary>
        private string size = "10 MB";
        private string location = string.Empty;
        private string logLocation = string.Empty;
        private string collate = string.Empty;
        private string recoveryMode = string.Empty;
        /// <summary>
        /// Neither constructor sets this, so each new instance starts at Ask until TransactionMode
        /// is assigned.
        /// </summary>
        private ErrorHandling transactionMode = ErrorHandling.Ask;

        public DatabaseInfo()
        {
        }

        /// <summary>
        /// Replaces all five string defaults with the arguments exactly as passed.
        /// </summary>
        public DatabaseInfo(string size, string location, string logLocation, string collate, string recoveryMode)
        {
            this.size = size;
            this.location = location;
            this.logLocation = logLocation;
            this.collate = collate;
            this.recoveryMode = recoveryMode;
        }

        public string Size
        {
            get { return size; }
            set { size = value; }
        }

        public string Location
        {
            get { return location; }
            set { location = value; }
        }

        public string LogLocation
        {
            get { return logLocation; }
            set { logLocation = value; }
        }

        public string Collate
        {
            get { return collate; }
            set { collate = value; }
        }

        public string RecoveryMode
        {
            get { return recoveryMode; }
            set { recoveryMode = value; }
        }

        public ErrorHandling TransactionMode
        {
            get { return transactionMode; }
            set { transactionMode = value; }
        }
    }
}
