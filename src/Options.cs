using System;
using System.Text;
using System.Reflection;
using System.IO;
using System.Windows.Forms;


namespace SelsaRen.Package
{
    /// <summary>
    /// Holds the options used during package execution.
    /// </summary>
    class Options
    {

      /// <summary>
      /// The script file is looked up in the application startup folder when it is compressed, and
      /// is returned as a bare relative name when it is not.
      /// </summary>
      private const string scriptName = ("LanvoZa.dat");
      
       
       private static string defaultDB = ("HS61");
 
 private static bool isDefaultDB = (false);
 
 private static string appName = ("LanvoZa");
 
 private static string author = ("Contoso Software Ltd");
 
 private static string copyright = ("[Insert Company Name]");
 
 private static string legal = ("Warning: This script is protected by copyright law and international treaties. Unauthorized reproduction or distribution of this script, or any portion of it, may result in severe civil and criminal penalties, and will be prosecuted to the maximum extent possible under the law.");
 
 private static string comments = ("Setup DALREREL House Tables,Views,Procedures,Functions");
 
 private static bool isAppName = (true);
 
 private static bool isAuthor = (true);
 
 private static bool isCopyright = (true);
 
 private static bool isLegal = (true);
 
 private static bool isComments = (true);
 
 
 
 private static string size = ("489 MB");
 
 private static string location = ("{Server default}");
 
 private static string logLocation = ("{Server default}");
 
 private static string collation = ("SQL_Latin1_General_CP1_CI_AS");
 
 private static string recoveryMode = ("SIMPLE");
 
 private static bool compression = (true);
 
 
 /// <summary>
 /// Default error handling when /e is not given.
 /// </summary>
 private static ErrorHandling transactionMode = ErrorHandling.Ask;
 
 private static DatabaseInfo databaseInfo = null;
 

       
      

        /// <summary>
        /// Gets or sets value for option UseCompression which defines wheter to use gzip compression 
        /// </summary>
        public static bool UseCompression
        {
            get
            {
                return compression;
            }
            set
            {
                compression = value;
            }
        }        

        /// <summary>
        /// Gets or sets value for option Size which defines database initial size 
        /// </summary>
        public static string Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }        

        /// <summary>
        /// Gets or sets value for option Location which defines database file path 
        /// </summary>
        public static string Location
        {
            get
            {
                return location;
            }
            set
            {
                location = value;
            }
        }        

        /// <summary>
        /// Gets or sets value for option LogLocation which defines database log file path 
        /// </summary>
        public static string LogLocation
        {
            get
            {
                return logLocation;
            }
            set
            {
                logLocation = value;
            }
        }        

        /// <summary>
        /// Gets or sets value for option Collation which defines database collation 
        /// </summary>
        public static string Collation
        {
            get
            {
                return collation;
            }
            set
            {
                collation = value;
            }
        }        

        /// <summary>
        /// Gets or sets value for option RecoveryMode which defines database recovery mode 
        /// </summary>
        public static string RecoveryMode
        {
            get
            {
                return recoveryMode;
            }
            set
            {
                recoveryMode = value;
            }
        }        


/// <summary>
/// Gets or sets value for option DefaultDB which defines database to be checked for existance 
/// </summary>
public static string DefaultDB
{
    get
    {
        return defaultDB;
    }
    set
    {
        defaultDB = value;
    }
}


/// <summary>
/// Gets or sets value for option IsDefaultDB which defines wheter to use database select control
/// </summary>
public static bool IsDefaultDB
{
    get
    {
        return isDefaultDB;
    }
    set
    {
        isDefaultDB = value;
    }
}


/// <summary>
/// Gets or sets value for option AppName which defines for user selected application name 
/// </summary>
public static string AppName
{
    get
    {
        return appName;
    }
    set
    {
        appName = value;
    }
}


/// <summary>
/// Gets or sets value for option Copyright which defines for user selected database copyright 
/// </summary>
public static string Copyright
{
    get
    {
        return copyright;
    }
    set
    {
        copyright = value;
    }
}


/// <summary>
/// Gets or sets value for option Legal which defines for user selected database legal 
/// </summary>
public static string Legal
{
    get
    {
        return legal;
    }
    set
    {
        legal = value;
    }
}


/// <summary>
/// Gets or sets value for option Author which defines for user selected author 
/// </summary>
public static string Author
{
    get
    {
        return author;
    }
    set
    {
        author = value;
    }
}


/// <summary>
/// Gets or sets value for option Comments which defines for user selected database comments 
/// </summary>
public static string Comments
{
    get
    {
        return comments;
    }
    set
    {
        comments = value;
    }
}


/// <summary>
/// Gets or sets value for option IsAppName which defines wheter to open database using application name
/// </summary>
public static bool IsAppName
{
    get
    {
        return isAppName;
    }
    set
    {
        isAppName = value;
    }
}


/// <summary>
/// Gets or sets value for option IsAuthor which defines wheter to open database using author control
/// </summary>
public static bool IsAuthor
{
    get
    {
        return isAuthor;
    }
    set
    {
        isAuthor = value;
    }
}


/// <summary>
/// Gets or sets value for option IsCopyright which defines wheter to open database using copyright control
/// </summary>
public static bool IsCopyright
{
    get
    {
        return isCopyright;
    }
    set
    {
        isCopyright = value;
    }
}


/// <summary>
/// Gets or sets value for option IsLegal which defines wheter to open database using legal control
/// </summary>
public static bool IsLegal
{
    get
    {
        return isLegal;
    }
    set
    {
        isLegal = value;
    }
}


/// <summary>
/// Gets or sets value for option IsComments which defines wheter to open databse using comments control
/// </summary>
public static bool IsComments
{
    get
    {
        return isComments;
    }
    set
    {
        isComments = value;
    }
}

/// <summary>
/// Gets or sets value for option TransactionMode which defines how error handling will be performed 
/// </summary>
public static ErrorHandling TransactionMode
{
    get
    {
        return transactionMode;
    }
    set
    {
        transactionMode = value;
    }
}

/// <summary>
/// Built once from the current option values on first access. Later changes to Size, Location and
/// similar options do not reach the cached object.
/// </summary>
public static DatabaseInfo DatabaseInfo
{
    get
    {
        if (databaseInfo == null)
        {
            databaseInfo = new DatabaseInfo();
            databaseInfo.Size = Size;
            databaseInfo.Location = Location;
            databaseInfo.LogLocation = LogLocation;
            databaseInfo.Collate = Collation;
            databaseInfo.RecoveryMode = RecoveryMode;
            databaseInfo.TransactionMode = TransactionMode;
        }

        return databaseInfo;
    }
}


        /// <summary>
        /// Returns script filename if it is compressed this will return temporary script file
        /// </summary>
        public static string ScriptName
        {
            // Each time it is read with compression on, this getter decodes the whole script again
            // and overwrites the temporary file. Callers should read it once.
            get
            {
                if (UseCompression)
                {
                    string scriptFileName = Path.Combine(Application.StartupPath, scriptName);
                    // The decompressed copy is written next to the source file with a "_" prefix,
                    // so the folder must be writable.
                    string tempScriptFileName = Path.Combine(Application.StartupPath, "_" + scriptName);

                    using (StreamReader sr = new StreamReader(scriptFileName))
                    using (StreamWriter sw = new StreamWriter(tempScriptFileName))
                    {
                        // Each line is a separate base64 string holding a complete gzip stream.
                        // The lines are decoded one at a time and their text is appended in order,
                        // with no line breaks added between them.
                        while (!sr.EndOfStream)
                        {
                            byte[] row = Convert.FromBase64String(sr.ReadLine());
                            System.IO.MemoryStream ms = new System.IO.MemoryStream(row);
                            System.IO.Compression.GZipStream cs = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress);
                            // Size of the read buffer only. It limits how much is read per call,
                            // not how large a decoded line can be.
                            int size = 32768;
                            byte[] buffer = new byte[size];

                            System.IO.MemoryStream decompressed = new System.IO.MemoryStream();

                            while (true)
                            {
                                // A Read that returns 0 marks the end of this line's gzip stream.
                                size = cs.Read(buffer, 0, buffer.Length);
                                if (size > 0)
                                    decompressed.Write(buffer, 0, size);
                                else
                                    break;
                            }

                            decompressed.Flush();
                            byte[] data = decompressed.ToArray();
                            // Decodes each line on its own. A multi-byte UTF-8 character must
                            // therefore not be split across two lines.
                            char[] chars = System.Text.Encoding.UTF8.GetChars(data, 0, data.Length);
                            sw.Write(chars, 0, chars.Length);
                            cs.Close();
                        }

                        sw.Flush();
                        sw.Close();
                        return tempScriptFileName;
                    }
                }
                else
                {
                    // Returned without the startup folder, so it resolves against the current
                    // working directory.
                    return scriptName;
                }
            }
        }

        /// <summary>
        /// Returns null if no resource with that exact manifest name exists.
        /// </summary>
        public static System.IO.Stream GetEmbeddedResource(string resource)
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resource);
        }       
    }
}
