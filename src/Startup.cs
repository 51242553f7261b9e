/*
 * Configures and runs the SQL script package either from slash-style command-line switches or,
 * with no arguments, through the Main form. For console use, FillSwitches builds the static switch
 * list. FromString then matches each argument against it, recording IsFound and Val and, for /e,
 * the static errorHandling. Next, CheckSwitches validates the combination, and Main copies the
 * values into a ScriptExecutor before calling Execute. Main returns 5 when the console cannot be
 * initialized, 1 for any bad switch, help request, failed check or exception, and 0 otherwise.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace SelsaRen.Package
{
	#region EnumType switches definitions
	
	/// <summary>
	/// The console path treats Abort as rethrow and Ignore as print-and-continue, and any other
	/// value makes it ask y/n for each SQL error.
	/// </summary>
	internal enum ErrorHandling
	{ 
		Abort,
		Ignore,
		Ask
	}
	#endregion

	public class Startup
	{
		#region Switch class

		/// <summary>
		/// One recognised option. An argument matches when its tag equals ShortName, LongName or
		/// AdditionalName, ignoring case.
		/// </summary>
		private class Switch
		{
			private string shortName;
			private string longName;

			private string additionalName;

			private bool isFound;
			private bool needArg;
			private bool isEnum;

			private string val;

						
			public Switch(string shortName, string longName, bool needArg)
			{
				this.shortName = shortName;
				this.longName = longName;
				this.needArg = needArg;
			}

			#region Properties
			public string ShortName
			{
				get{return shortName;}
				set{shortName = value;}
			}

			public string LongName
			{
				get{return longName;}
				set{longName = value;}
			}

			public string AdditionalName
			{
				get{return additionalName;}
				set{additionalName = value;}
			}

			public bool IsFound
			{
				get{return isFound;}
				set{isFound = value;}
			}

			public bool NeedArg
			{
				get {return needArg;}
				set {needArg = value;}
			}

			public string Val
			{
				get {return val;}
				set {val = value;}
			}

			public bool IsEnum
			{
				get{return isEnum;}
				set{isEnum = value;}
			}
			#endregion
			
		}
		#endregion

		#region Switches declaration
		static ArrayList switches;

		static Switch swHelp;
		static Switch swServer;
		static Switch swDatabase;
		static Switch swUser;
		static Switch swPassword;		
		static Switch swCreate;

		static Switch swErrorHandling;
		/// <summary>
		/// Stays at Abort, the enum's zero value, unless an /e switch parses successfully.
		/// </summary>
		static ErrorHandling errorHandling;
		#endregion

		


		[STAThread]
		static public int Main(string[] args)
		{
			try
			{
				// The executor is shared by both paths and disposed, with its connection, when
				// this block ends.
				using (ScriptExecutor se = new ScriptExecutor())
				{

					if(args.Length > 0)
					{
						if (!OutputHelper.InitializeConsole())
						{
							MessageBox.Show(
								string.Format("{0}.exe is not a console mode executable. Please use {0}.com instead.", 
											  OutputHelper.GetPackageName()),
								OutputHelper.GetPackageName(),
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return 5;
						}

						FillSwitches();

						#region switches initializing

						// Every argument must match a switch; the first failure prints a message
						// and returns 1. A repeated switch simply overwrites the earlier Val.
						foreach(string text in args)
						{
							try
							{
								Switch sw = FromString(text);

								if(sw == null)
								{
									string message = string.Format("Switch '{0}' is not recognized.", text);

									OutputHelper.ShowInfo(message);
									return 1;
								}
							}
							catch(Exception ex)
							{
								OutputHelper.ShowInfo(ex.Message);
								return 1;
							}
						}
						#endregion

					
					
						// Show help
						if(swHelp.IsFound)						
						{
							// Help is checked only after all arguments have parsed, so an
							// unrecognised switch is reported instead of help.
							OutputHelper.ShowInfo(OutputHelper.CLIHelp());
							return 1;
						}
					
						if(!CheckSwitches())
							return 1;
					
					
						// The database has no default here because CheckSwitches has already
						// required /d.
						se.ServerName = swServer.IsFound ? swServer.Val : "(local)";
						se.DatabaseName = swDatabase.Val;

						if(swUser.IsFound)
						{							
							se.UserName = swUser.Val;
							se.Password = swPassword.Val;
							se.IntegratedSecurity = false;
						}
						else
						{
							se.IntegratedSecurity = true;
						}

						// Without /c, Execute connects straight to an existing database.
						se.CreateDatabase = swCreate.IsFound;
						se.ErrorHandlingCLI = errorHandling;					
					
						se.Execute();
						OutputHelper.ShowInfo("Package executed successfully.");
					}

					#region GUI execute

					else
					{						
						Application.EnableVisualStyles();					
						using (Main main = new Main(se))
							main.ShowDialog();
					}
					#endregion

				}
			}
			catch(Exception ex)
			{
				OutputHelper.ShowException(ex);
				return 1;
			}
			finally
			{
				// This runs for every console invocation, including the early return 5 when
				// InitializeConsole failed.
				if(args.Length > 0)
					OutputHelper.UninitializeConsole();
			}
			return 0;
		}

		#region Console utilities

		static private void FillSwitches()
		{
			switches = new ArrayList();

			// The extra name lets /short_help act as help as well.
			swHelp = new Switch("?", "help", false);
			swHelp.AdditionalName = "short_help";
			switches.Add(swHelp);

			swServer = new Switch("s", "server", true);
			switches.Add(swServer);

			swDatabase = new Switch("d", "database", true);
			switches.Add(swDatabase);

			swUser = new Switch("u", "user", true);		
			switches.Add(swUser);

			swPassword = new Switch("p", "password", true);
			switches.Add(swPassword);

			swCreate = new Switch("c", "createdatabase", false);
			switches.Add(swCreate);

			swErrorHandling = new Switch("e", "error_handling", true);
			swErrorHandling.IsEnum = true;
			switches.Add(swErrorHandling);
		}

		static private bool CheckSwitches()
		{
			// Both checks always run, so the user sees every problem at once rather than only the
			// first.
			bool _checked = true;

			if(!swDatabase.IsFound)
			{
				OutputHelper.ShowInfo("Database is not specified.");
				_checked = false;
			}

			if(swPassword.IsFound && !swUser.IsFound)
			{
				OutputHelper.ShowInfo("Switch '/p [/password]' use with switch '/u' only");
				_checked = false;
			}			

			return _checked;
		}

		static private Switch FromString(string text)
		{
			// The tag is a run of word characters or a single '?', and rest is everything after
			// it. For "/d:Sales" the tag is "d" and rest is ":Sales". An argument with no '/'
			// leaves the tag empty, so nothing matches and null is returned.
			Regex regex = new Regex(@"/(?<tag>([\w]{1,}|[\?]{1}))(?<rest>.+){0,1}", RegexOptions.IgnoreCase);
			Match match = regex.Match(text);

			string tag = match.Groups["tag"].Value;

			string rest = match.Groups["rest"].Value;
		
			foreach(Switch sw in switches)
			{
				if(	string.Compare(sw.ShortName, tag, true) == 0 ||
                    string.Compare(sw.LongName, tag, true) == 0 ||
					string.Compare(sw.AdditionalName, tag, true) == 0)
				{
					// A flag such as /c rejects any trailing text, so "/c:yes" fails.
					if(!sw.NeedArg && rest.Length > 0)
					{
						string message = string.Format(
							"Incorrect format of /{0} ( /{1} ) switch", 
							sw.ShortName, sw.LongName );
						throw new ApplicationException(message);
					}
					
					if(sw.NeedArg && (rest == null || rest.Length == 0))
					{
						string message = string.Format(
							"Argument of /{0}(/{1}) is empty or not recognized.",
							sw.ShortName, sw.LongName);
						throw new ApplicationException(message);
					}
					
					sw.IsFound = true;
					// For a flag the rest is empty, and ParseValue then yields an empty Val.
					sw.Val = ParseValue(rest, sw);


                    if (sw.IsEnum)
					{
						try
						{
                            // Parsing ignores case, so "/e:ask" sets Ask; any parse failure is
                            // reported as an unrecognised argument.
                            errorHandling = (ErrorHandling)Enum.Parse(typeof(ErrorHandling), sw.Val, true);
						}
						catch(Exception)
						{
							string message = string.Format(
								"Argument of /{0}(/{1}) is empty or not recognized.",
								sw.ShortName, sw.LongName);
							throw new ApplicationException(message);
						}
					}
					return sw;
				}
			}

			return null;
		}



		/// <summary>
		/// Takes what follows the first ':' and strips one matching pair of double or single
		/// quotes, so /d:"My Db" yields My Db. An opening quote without a closing one, or a valued
		/// switch without a ':' and a value after it, is rejected.
		/// </summary>
		static private string ParseValue(string text, Switch sw)
		{
			string result = string.Empty;

			try
			{
				// The greedy group takes everything after the first ':', so a rest of ":host:1"
				// yields "host:1".
				Regex aRegex = new Regex(@":(?<tag>.+){1}", RegexOptions.IgnoreCase);
				Match aMatch = aRegex.Match(text);
				if(sw.NeedArg && !aMatch.Success)
					throw new ApplicationException();

				result = aMatch.Groups["tag"].Value;
			
				// the text between quotes - final result:
				if(result.StartsWith("\""))
				{
					if(!result.EndsWith("\""))
						throw new ApplicationException();

					// A value consisting of a lone quote passes both checks, but removing the
					// second character then fails and is reported as an incorrect format.
					result = result.Remove(result.Length - 1, 1);
					result = result.Remove(0, 1);
				}
                else if (result.StartsWith("'"))
                {
					if(!result.EndsWith("'"))
						throw new ApplicationException();

					result = result.Remove(result.Length - 1, 1);
					result = result.Remove(0, 1);
				}
			}
			catch(Exception)
			{
				// Every failure above, including the bare ApplicationExceptions, becomes this
				// single message naming the switch.
				string message = string.Format(
					"Incorrect format of /{0}(/{1})",
					sw.ShortName, sw.LongName);
				throw new ApplicationException(message);
			}

			return result;
		}

		#endregion
	}
}
