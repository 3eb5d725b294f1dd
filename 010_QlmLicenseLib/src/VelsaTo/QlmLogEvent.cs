/*
 * Appends event lines to one log file shared through static state: the path in QlmLogFile, a
 * single open writer, and a lock that serializes every write and the close. The first LogEvent
 * call with a non-empty path opens the file in append mode, writes identity lines for the
 * assemblies involved and then the event. Later calls reuse the writer, and any failure while
 * logging is swallowed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace VelsaTo
{
	public class QlmLogEvent : IDisposable
	{
		#region Constructor & Destructor

		/// <summary>
		/// Although this is an instance method, it closes the static writer shared by all callers,
		/// so the next LogEvent reopens whatever path QlmLogFile then holds.
		/// </summary>
		public virtual void Dispose()
		{
			lock (QlmLogEvent.qkx)
			{
				if (qkw != null)
				{
					try
					{
						qkw.Close();
					}
					catch { }
					qkw = null;
				}
			}
		}

		static QlmLogEvent()
		{
			qkv = String.Empty;
			qkx = new object();
			qkw = null;
		}
		#endregion

		#region Public Static Functions

		/// <summary>
		/// A new path takes effect only while no writer is open, before the first write or after
		/// Dispose; a null or empty path makes LogEvent do nothing.
		/// </summary>
		public static string QlmLogFile 
		{ 
			get
			{
				return qkv; 
			}
			set
			{
				qkv = value; 
			}
		}

		public static void LogEvent(EventLogEntryType eType, int eventID, string module, string msg)
		{
			lock (QlmLogEvent.qkx)
			{
				try
				{
					if (!String.IsNullOrEmpty(qkv))
					{
						// A failed open rewrites qkv, so QlmLogFile afterwards reports the renamed
						// path. If every attempt fails, qkw stays null, this event is dropped, and
						// the next call starts again from the last name.
						if (qkw == null)
						{
							string str = Path.GetDirectoryName(qkv);
							string extension = Path.GetExtension(qkv);
							string fileText = Path.GetFileNameWithoutExtension(qkv);
							int num2 = 0;
							while (true)
							{
								try
								{
									qkw = new StreamWriter(Environment.ExpandEnvironmentVariables(qkv), true);
									qkw.AutoFlush = true;
									Assembly executingAssembly = Assembly.GetExecutingAssembly();
									Assembly callingAssembly = Assembly.GetCallingAssembly();
									if (executingAssembly != null)
									{
										// Header lines are tagged Information whatever eType the
										// triggering event carries.
										string str3 = String.Format(StringResources.GetString(26700), new object[] { 
											DateTime.Now.ToString(StringResources.GetString(26679)), 
											EventLogEntryType.Information.ToString(), 
											StringResources.GetString(27539), 
											module, 
											AssemblyNameFormatter.Format(executingAssembly.GetName()), 
											StringConverter.Convert(PublicKeyProvider.GetKey(executingAssembly.GetName())), 
											executingAssembly.Location
										});
										qkw.WriteLine(str3);
									}
									if (callingAssembly != null)
									{
										// A call made from inside the library itself logs only the
										// single executing-assembly line.
										if (callingAssembly != executingAssembly)
										{
											string str4 = String.Format(StringResources.GetString(27541), new object[] { 
												DateTime.Now.ToString(StringResources.GetString(26679)), 
												EventLogEntryType.Information.ToString(), 
												StringResources.GetString(27539), 
												module, 
												AssemblyNameFormatter.Format(callingAssembly.GetName()), 
												StringConverter.Convert(PublicKeyProvider.GetKey(callingAssembly.GetName())), 
												callingAssembly.Location
											});
											qkw.WriteLine(str4);
										}
									}
									break;
								}
								catch
								{
									// When opening fails, the file name is rebuilt from the
									// original folder, extension, attempt counter and base name,
									// so the next try targets a different file.
									qkv = String.Format(StringResources.GetString(27487), new object[] { str, extension, num2, fileText });
								}
								if (++num2 >= 100)	// try up to 100 times
									break;
							}
						}
						if (qkw != null)
						{
							string str2 = String.Format(StringResources.GetString(27432), new object[] { DateTime.Now.ToString(StringResources.GetString(26679)), eType.ToString(), eventID.ToString(), module, msg });
							qkw.WriteLine(str2);
						}
					}
				}
				catch (Exception) { }
			}
		}
		#endregion

		#region Private Variables

		private static string qkv;
		private static StreamWriter qkw;
		private static readonly object qkx;
		#endregion
	}
}
