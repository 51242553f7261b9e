/*
 * Sends program messages either to a console or to message boxes, chosen by the static consoleMode
 * flag that InitializeConsole sets. In console mode, ComConsole opens three named pipes whose
 * names join the current process id with "cout", "cerr" and "cin". It then redirects Console's
 * output, error and input streams to those pipes, so WriteToConsole and ReadLineFromConsole go
 * through them. ShowException and ShowInfo check the flag on every call, so InitializeConsole must
 * run before them for console output to be used.
 */
using System;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.IO;

namespace SelsaRen.Package
{
    /// <summary>
    /// Class to help outputting program messages both in console and GUI mode
    /// </summary>
    class OutputHelper
    {
        /// <summary>
        /// Returns true if opperating in console mode
        /// </summary>
        public static bool ConsoleMode
        {
            get
            {
                return consoleMode;
            }
        }


        /// <summary>
        /// Flushes Out and Error after every line so the text reaches the redirected pipe writers
        /// before the call returns.
        /// </summary>
        private static void WriteToConsole(string text)
        {
            System.Console.WriteLine(text);            
            System.Console.Out.Flush();
            System.Console.Error.Flush();
        }

        /// <summary>
        /// Reads One line from console
        /// </summary>
        /// <returns></returns>
        public static string ReadLineFromConsole()
        {
            // Reads from whatever Console.In currently is; after InitializeConsoleMode that is the
            // "cin" pipe. Returns null once the input stream has ended.
            return Console.ReadLine();
        }       
        
       

        /// <summary>
        /// The flag is set before the pipes are opened and is not cleared when setup returns false.
        /// The result is true only when all three pipes opened.
        /// </summary>
        public static bool InitializeConsole()
        {                        
            consoleMode = true;
                       
            
            return ComConsole.InitializeConsoleMode();
        }

        /// <summary>
        /// Only flushes the console writers; the pipe streams stay open and Console keeps pointing
        /// at them.
        /// </summary>
        public static void UninitializeConsole()
        {
           ComConsole.UninitializeConsoleMode();
        }

        /// <summary>
        /// Write Exception to program output, based on the OperatingMode
        /// </summary>
        /// <param name="exception">Exception info</param>        
        public static void ShowException(Exception exception)
        {
            if (consoleMode)
            {
                // The message already ends with cr and WriteLine adds one more, so a blank line
                // follows each error.
                WriteToConsole("Error: " + exception.Message + cr);               
            }
            else
            {
                // In GUI mode the assembly name from GetPackageName is the box caption.
                MessageBox.Show(exception.Message, GetPackageName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Write info message to program output, based on the OperatingMode
        /// </summary>
        /// <param name="message">Information text</param>     
        public static void ShowInfo(string message)
        {
            if (consoleMode)
                 WriteToConsole(message + cr);               
            else
            {
                MessageBox.Show(message, GetPackageName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Gets the name of the package
        /// </summary>
        /// <returns>Package name</returns>
        public static string GetPackageName()
        {
            return Assembly.GetExecutingAssembly().GetName().Name;
        }

        /// <summary>
        /// CLI help
        /// </summary>
        /// <returns></returns>
        public static string CLIHelp()
        {
            // Every help line is terminated with cr, and blank lines separate the sections; the /e
            // values abort, ignore and ask are listed as separate lines.
            StringBuilder info = new StringBuilder();
            info.Append(cr);
            info.Append("Help options:");
            info.Append(cr);
            info.Append(cr);
            info.Append("/? [ /help ]             : print help message");
            info.Append(cr);
            info.Append(cr);
            info.Append("Connection options:");
            info.Append(cr);
            info.Append(cr);
            info.Append("/s:<arg> [ /server ]     : server name (\"(local)\" if omitted)");
            info.Append(cr);
            info.Append("/d:<arg> [ /database ]   : database name");
            info.Append(cr);
            info.Append("/u:<arg> [ /user ]       : login (used with /password option)");
            info.Append(cr);
            info.Append("/p:<arg> [ /password ]   : password (used with /user option)");
            info.Append(cr);
            info.Append(cr);
            info.Append("Other options:");
            info.Append(cr);
            info.Append(cr);
            info.Append("/c [ /createdatabase ]   : create database (use existing database if omitted)");
            info.Append(cr);            
            info.Append("/e [ /error_handling ]   : error handling (script will be cancelled if omitted)");
            info.Append(cr);
            info.Append("                           abort - abort script");
            info.Append(cr);
            info.Append("                           ignore - ignore errors");
            info.Append(cr);
            info.Append("                           ask - ask for confirmation");
            info.Append(cr);
            info.Append("                           Arguments cannot be combined.");
            info.Append(cr);
            info.Append(cr);
            

            return info.ToString();
        }

        /// <summary>
        /// Environment.NewLine is "\r\n" on Windows.
        /// </summary>
        private static string cr = System.Environment.NewLine;
        /// <summary>
        /// False until InitializeConsole runs; nothing here sets it back.
        /// </summary>
        private static bool consoleMode = false;

        /// <summary>
        /// Thin wrapper over Win32 CreateFile, used only to open the process's named pipes and turn
        /// them into Console streams.
        /// </summary>
        private class ComConsole
        {
            /// <summary>
            /// Sequential layout lets this class marshal as the Win32 SECURITY_ATTRIBUTES struct;
            /// nLength must hold its marshalled size.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            internal class SECURITY_ATTRIBUTES
            {

                public int nLength;

                public IntPtr lpSecurityDescriptor = IntPtr.Zero;

                public bool bInheritHandle;

            }

 /// <summary>
 /// CreateFile returns this value (-1) when it fails, and InitializeConsoleMode compares each
 /// handle against it.
 /// </summary>
 internal static IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

 internal const uint GENERIC_READ = 0x80000000;

 internal const uint GENERIC_WRITE = 0x40000000;

 internal const uint GENERIC_EXECUTE = 0x20000000;

 internal const uint GENERIC_ALL = 0x10000000;

 internal const uint FILE_SHARE_READ = 0x00000001;

 internal const uint FILE_SHARE_WRITE = 0x00000002;

 internal const uint FILE_SHARE_DELETE = 0x00000004;

 internal const uint FILE_SHARE_VALID_FLAGS = 0x00000007;

 internal const uint CREATE_NEW = 1;

 internal const uint CREATE_ALWAYS = 2;

 internal const uint OPEN_EXISTING = 3;

 internal const uint OPEN_ALWAYS = 4;

 internal const uint TRUNCATE_EXISTING = 5;

 internal const uint FILE_ATTRIBUTE_READONLY = 0x00000001;

 internal const uint FILE_ATTRIBUTE_HIDDEN = 0x00000002;

 internal const uint FILE_ATTRIBUTE_SYSTEM = 0x00000004;

 internal const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;

 internal const uint FILE_ATTRIBUTE_ARCHIVE = 0x00000020;

 internal const uint FILE_ATTRIBUTE_DEVICE = 0x00000040;

 internal const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;

 internal const uint FILE_ATTRIBUTE_TEMPORARY = 0x00000100;

 internal const uint FILE_ATTRIBUTE_SPARSE_FILE = 0x00000200;

 internal const uint FILE_ATTRIBUTE_REPARSE_POINT = 0x00000400;

 internal const uint FILE_ATTRIBUTE_COMPRESSED = 0x00000800;

 internal const uint FILE_ATTRIBUTE_OFFLINE = 0x00001000;

 internal const uint FILE_ATTRIBUTE_NOT_CONTENT_INDEXED = 0x00002000;

 internal const uint FILE_ATTRIBUTE_ENCRYPTED = 0x00004000;

 /// <summary>
 /// SetLastError keeps the Win32 error code for Marshal.GetLastWin32Error; the template handle is
 /// passed as 0.
 /// </summary>
 [DllImport("kernel32.dll", SetLastError = true)]

 internal static extern IntPtr CreateFile

 (

  string lpFileName, // file name

  uint dwDesiredAccess, // access mode

  uint dwShareMode, // share mode

  SECURITY_ATTRIBUTES attr, // SD

  uint dwCreationDisposition, // how to create

  uint dwFlagsAndAttributes, // file attributes

  uint hTemplateFile // handle to template file

 );
 /// <summary>
 /// For process id 4120 and extension "cout" the path is \\.\pipe\4120cout. CreateFile on a pipe
 /// path opens the client end, so it succeeds only if a pipe with that name already exists.
 /// </summary>
 internal static IntPtr OpenPipe(string pipeExtension, uint desiredAccess)
 {
     int current_process_id = Process.GetCurrentProcess().Id;
     string pipe_file_name = string.Format("\\\\.\\pipe\\{0}{1}", current_process_id, pipeExtension);
     SECURITY_ATTRIBUTES attr = new SECURITY_ATTRIBUTES();
     attr.nLength = Marshal.SizeOf(attr);
     // An inheritable handle can be passed on to child processes started by this one.
     attr.bInheritHandle = true;
     IntPtr pipe =  ComConsole.CreateFile(pipe_file_name, desiredAccess, ComConsole.FILE_SHARE_READ | ComConsole.FILE_SHARE_WRITE, attr, ComConsole.OPEN_ALWAYS, ComConsole.FILE_ATTRIBUTE_NORMAL, 0);

     return pipe;
 }

 public static void UninitializeConsoleMode()
 {
     Console.Out.Flush();
     Console.Error.Flush();
 }


 

 public static bool InitializeConsoleMode()
 {
   
     // Pipes are opened in the order cout, cerr, cin, and the method returns false at the first
     // failure. Handles already wrapped own their handle, so SafeFileHandle closes them when it is
     // released.
     IntPtr stdout = OpenPipe("cout", GENERIC_WRITE);
     if (stdout == INVALID_HANDLE_VALUE)
     {
         return false;
     }

     SafeFileHandle stdoutHandle = new SafeFileHandle(stdout, true);

     IntPtr stderr = OpenPipe("cerr", GENERIC_WRITE);
     if (stderr == INVALID_HANDLE_VALUE)
     {
         return false;
     }

     SafeFileHandle stderrHandle = new SafeFileHandle(stderr, true);

     IntPtr stdin = OpenPipe("cin", GENERIC_READ);
     if (stdin == INVALID_HANDLE_VALUE)
     {
         return false;
     }

     SafeFileHandle stdinHandle = new SafeFileHandle(stdin, true);

     // The writers use a one-byte file buffer and a one-character writer buffer so output goes to
     // the pipe almost at once; the reader keeps default buffering.
     FileStream fileStreamWriterOut = new FileStream(stdoutHandle, FileAccess.Write, 1, false);
     FileStream fileStreamWriterErr = new FileStream(stderrHandle, FileAccess.Write, 1, false);
     FileStream fileStreamReader = new FileStream(stdinHandle, FileAccess.Read);
     // On .NET Framework, Encoding.Default is the system ANSI code page, so the reader of the pipe
     // must decode with the same code page.
     TextWriter streamWriterOut = new StreamWriter(fileStreamWriterOut, Encoding.Default, 1);
     TextWriter streamWriterErr = new StreamWriter(fileStreamWriterErr, Encoding.Default, 1);
     TextReader streamReader = new StreamReader(fileStreamReader);
     
     // From here on, all Console reads and writes in this process, including those in
     // WriteToConsole and ReadLineFromConsole, go through the pipes.
     Console.SetOut(streamWriterOut);
     Console.SetError(streamWriterErr);
     Console.SetIn(streamReader);

     return true;
 }

        }
    }
}
