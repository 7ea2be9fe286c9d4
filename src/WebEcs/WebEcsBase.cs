using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using Microsoft.Win32;

namespace WebEcs {

	/// <summary>
	/// Base of the web agents: their log files, startup script, Internet Explorer settings, page
	/// checks, user abort and quit. The files lie in the framework's folder c:\norrimex\ecs\.
	/// </summary>
	public class WebEcsBase {

		#region Constants

		private const string STARTUP_SCRIPT_FILE = "c:\\norrimex\\ecs\\EcsStartupScript.ccs";
		private const string ACTIVITY_FILE = "c:\\norrimex\\ecs\\EcsActivity.txt";
		private const string CAPTURE_FILE = "c:\\norrimex\\ecs\\EcsCapture.xml";
		private const string ERROR_FILE = "c:\\norrimex\\ecs\\EcsError.txt";
		private const string ABORT_FILE = "c:\\norrimex\\ecs\\EcsAbort.ccs";

		private const string USERNAME = "Username";
		private const string PASSWORD = "Password";
		private const string SUBMITTER_ID = "SubmitterId";
		private const string DOWNLOAD_FROM = "DownloadFrom";
		private const string DOWNLOAD_THRU = "DownloadThru";

		private const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

		/// <summary>
		/// Titles of the pages that Internet Explorer shows in place of a page it could not
		/// retrieve.
		/// </summary>
		private static readonly string[] URL_NOT_RETRIEVED_TITLES = { "Internet Explorer cannot display the webpage", "Navigation Canceled", "The page cannot be displayed" };

		#endregion

		#region Global Variables

		/// <summary>
		/// Login and date range from the startup script; empty until LoadStartupScript reads them.
		/// The dates are MMDDYYYY numbers.
		/// </summary>
		public string		sUsername		= "";
		public string		sPassword		= "";
		public string		sSubmitterId	= "";
		public string		sDownloadFrom	= "";
		public string		sDownloadThru	= "";

		/// <summary>
		/// Codes written with each entry of the error file.
		/// </summary>
		public int			EXCEPTION_ERROR			= 1;
		public int			USER_LOGIN_ERROR		= 2;
		public int			URL_NOT_RETRIEVED_ERROR	= 3;
		public int			USER_ABORT_ERROR		= 4;

		/// <summary>
		/// The XML capture log, shared with the web driver. Every write locks the writer, so the
		/// entries of the form's thread and the automation thread do not interleave.
		/// </summary>
		public XmlTextWriter	XmlCaptureWriter	= null;

		private static readonly object oLogFileLock = new object();

		#endregion

		/// <summary>
		/// Opens the capture log as a new file.
		/// </summary>
		public WebEcsBase() {
			XmlCaptureWriter = new XmlTextWriter(CAPTURE_FILE, Encoding.UTF8);
			XmlCaptureWriter.Formatting = Formatting.Indented;
			XmlCaptureWriter.WriteStartDocument();
			XmlCaptureWriter.WriteStartElement("EcsCapture");
			XmlCaptureWriter.Flush();
		}

		#region Log Files

		public void WriteActivityFile(string sActivity) {
			AppendLogLine(ACTIVITY_FILE, sActivity);
		}

		public void WriteErrorFile(string sError, int iErrorCode) {
			AppendLogLine(ERROR_FILE, iErrorCode + "  " + sError);
		}

		private static void AppendLogLine(string sFile, string sLine) {
			lock (oLogFileLock) {
				File.AppendAllText(sFile, DateTime.Now.ToString(TIME_FORMAT) + "  " + sLine + Environment.NewLine);
			}
		}

		public void WriteCaptureFile(string sCapture) {
			WriteCaptureFile(sCapture, 0);
		}

		public void WriteCaptureFile(string sCapture, int iLevel) {
			WriteCaptureEntry(XmlCaptureWriter, sCapture, iLevel);
		}

		/// <summary>
		/// Writes one entry, with its time and level, to a capture log and flushes it.
		/// </summary>
		public static void WriteCaptureEntry(XmlTextWriter xtwCapture, string sCapture, int iLevel) {
			lock (xtwCapture) {
				xtwCapture.WriteStartElement("Capture");
				xtwCapture.WriteAttributeString("Time", DateTime.Now.ToString(TIME_FORMAT));
				xtwCapture.WriteAttributeString("Level", iLevel.ToString());
				xtwCapture.WriteString(sCapture);
				xtwCapture.WriteEndElement();
				xtwCapture.Flush();
			}
		}

		public void WriteExceptionError(string sError, Exception e) {
			WriteCaptureFile(sError + ": " + e, 0);
			WriteErrorFile(sError + ": " + e.Message, EXCEPTION_ERROR);
		}

		#endregion

		#region Startup Script

		/// <summary>
		/// Reads the login and date range from the startup script. Each element replaces the
		/// field of the same name; without the file the fields stay empty.
		/// </summary>
		public void LoadStartupScript() {
			try {
				if (!File.Exists(STARTUP_SCRIPT_FILE)) {
					WriteCaptureFile("Startup script '" + STARTUP_SCRIPT_FILE + "' not found, no login or date range loaded", 0);
					return;
				}

				WriteCaptureFile("Loading startup script '" + STARTUP_SCRIPT_FILE + "'", 0);
				using (XmlTextReader xtrReader = new XmlTextReader(STARTUP_SCRIPT_FILE)) {
					// With no resolver, external DTDs or entities are not fetched.
					xtrReader.XmlResolver = null;
					while (xtrReader.Read()) {
						if (xtrReader.NodeType != XmlNodeType.Element)
							continue;
						switch (xtrReader.Name) {
							case USERNAME:		sUsername		= xtrReader.ReadString(); break;
							case PASSWORD:		sPassword		= xtrReader.ReadString(); break;
							case SUBMITTER_ID:	sSubmitterId	= xtrReader.ReadString(); break;
							case DOWNLOAD_FROM:	sDownloadFrom	= xtrReader.ReadString(); break;
							case DOWNLOAD_THRU:	sDownloadThru	= xtrReader.ReadString(); break;
						}
					}
				}
				WriteCaptureFile("Startup script loaded for user '" + sUsername + "', submitter '" + sSubmitterId
					+ "', download from '" + sDownloadFrom + "' thru '" + sDownloadThru + "'", 0);
			}
			catch (Exception e) {
				WriteExceptionError("LoadStartupScript() failed", e);
			}
		}

		#endregion

		#region Operating System And Registry

		public void InitializeOsSpecifics() {
			try {
				WriteCaptureFile("Operating system is " + Environment.OSVersion.VersionString, 0);

				// svcVersion holds the version from Internet Explorer 10 on, Version before it.
				object oIeVersion = null;
				using (RegistryKey rkInternetExplorer = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Internet Explorer")) {
					if (rkInternetExplorer != null)
						oIeVersion = rkInternetExplorer.GetValue("svcVersion") ?? rkInternetExplorer.GetValue("Version");
				}
				WriteCaptureFile("Internet Explorer version is " + (oIeVersion ?? "unknown, it is not installed"), 0);
			}
			catch (Exception e) {
				WriteExceptionError("InitializeOsSpecifics() failed", e);
			}
		}

		/// <summary>
		/// Internet Explorer saves downloads into this directory.
		/// </summary>
		public void SetDownloadDirectoryInRegistry(string sDownloadDirectory) {
			SetCurrentUserRegistryValue("Software\\Microsoft\\Internet Explorer", "Download Directory", sDownloadDirectory, RegistryValueKind.String);
		}

		/// <summary>
		/// Puts https://host.domain in the trusted sites zone (2).
		/// </summary>
		public void SetWebsiteAsTrustedSiteInRegistry(string sHost, string sDomain) {
			SetCurrentUserRegistryValue("Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\ZoneMap\\Domains\\" + sDomain + "\\" + sHost, "https", 2, RegistryValueKind.DWord);
		}

		public void DisableIePopupBlocker() {
			SetCurrentUserRegistryValue("Software\\Microsoft\\Internet Explorer\\New Windows", "PopupMgr", 0, RegistryValueKind.DWord);
		}

		/// <summary>
		/// A failure is logged and the start goes on.
		/// </summary>
		private void SetCurrentUserRegistryValue(string sKey, string sName, object oValue, RegistryValueKind rvkKind) {
			try {
				using (RegistryKey rkKey = Registry.CurrentUser.CreateSubKey(sKey)) {
					rkKey.SetValue(sName, oValue, rvkKind);
					rkKey.Flush();
				}
				WriteCaptureFile("Set registry value 'HKEY_CURRENT_USER\\" + sKey + "\\" + sName + "' to '" + oValue + "'", 0);
			}
			catch (Exception e) {
				WriteExceptionError("Could not set registry value 'HKEY_CURRENT_USER\\" + sKey + "\\" + sName + "'", e);
			}
		}

		#endregion

		#region Page Check

		/// <summary>
		/// False when the browser shows its own error page, at a res:// address or under one of
		/// its error titles, instead of the page at sUrl.
		/// </summary>
		public bool CheckForUrlNotRetrievedError(WebDriver webDriver, string sUrl) {
			try {
				string sLocationUrl = webDriver.GetLocationUrl();
				string sLocationName = webDriver.GetLocationName();
				if (sLocationUrl.StartsWith("res://", StringComparison.OrdinalIgnoreCase) || Array.IndexOf(URL_NOT_RETRIEVED_TITLES, sLocationName) >= 0) {
					string sError = "Url '" + sUrl + "' was not retrieved, the browser shows '" + sLocationName + "' at '" + sLocationUrl + "'";
					WriteActivityFile(sError);
					WriteCaptureFile(sError, 0);
					WriteErrorFile(sError, URL_NOT_RETRIEVED_ERROR);
					return false;
				}
				return true;
			}
			catch (Exception e) {
				WriteExceptionError("CheckForUrlNotRetrievedError() failed for '" + sUrl + "'", e);
				return false;
			}
		}

		#endregion

		#region Quit And User Abort

		/// <summary>
		/// Closes the capture log and ends the process, and with it the automation, popup and
		/// abort threads. The capture log stays locked until the end, so no entry follows its close.
		/// </summary>
		public void QuitWebAgent(string sAgentName) {
			WriteActivityFile(sAgentName + " Web ECS Quit");
			WriteCaptureFile(sAgentName + " Web ECS Quit", 1);
			lock (XmlCaptureWriter) {
				XmlCaptureWriter.WriteEndDocument();
				XmlCaptureWriter.Close();
				Environment.Exit(0);
			}
		}

		/// <summary>
		/// Watches for the abort file once a second on a background thread. When it appears, it is
		/// removed, the abort is logged and the agent quits.
		/// </summary>
		public class CheckForUserAbort {

			private WebEcsBase main;

			public CheckForUserAbort(WebEcsBase mainIn, IeDriver ieDriverIn) {
				main = mainIn;
				Thread tCheckForUserAbort = new Thread(new ThreadStart(WaitForAbortFile));
				tCheckForUserAbort.IsBackground = true;
				tCheckForUserAbort.Start();
			}

			private void WaitForAbortFile() {
				while (!File.Exists(ABORT_FILE)) {
					Thread.Sleep(1000);
				}

				try {
					File.Delete(ABORT_FILE);
				}
				catch (Exception e) {
					main.WriteExceptionError("Could not remove abort file '" + ABORT_FILE + "'", e);
				}
				main.WriteActivityFile("User abort requested");
				main.WriteCaptureFile("User abort requested", 1);
				main.WriteErrorFile("User abort requested", main.USER_ABORT_ERROR);
				main.QuitWebAgent(Assembly.GetEntryAssembly().GetName().Name);
			}

		}

		#endregion

	}

}
