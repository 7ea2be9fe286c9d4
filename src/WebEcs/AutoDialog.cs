using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace WebEcs {

	/// <summary>
	/// Works the agent's windows and Internet Explorer's dialogs as a user would: clicks the
	/// form's buttons, answers popups and saves downloads.
	/// </summary>
	public class AutoDialog {

		private WebEcsBase main;

		public AutoDialog(WebEcsBase mainIn) {
			main = mainIn;
		}

		/// <summary>
		/// Clicks the button with the text sButtonText on this process's open form with the text
		/// sWindowTitle. The click runs on the form's own thread, and the call returns once the
		/// button's handler has returned. No such form or button is logged and nothing is clicked.
		/// </summary>
		public void AutomateDialogButtonEx(string sWindowTitle, string sButtonText) {
			try {
				main.WriteCaptureFile("Clicking button '" + sButtonText + "' on window '" + sWindowTitle + "'", 0);

				// A copy, since the form's thread may open or close forms meanwhile.
				ArrayList alOpenForms = new ArrayList(Application.OpenForms);
				foreach (Form fWindow in alOpenForms) {
					bool bClicked = (bool)fWindow.Invoke(new Func<bool>(delegate {
						if (fWindow.Text != sWindowTitle)
							return false;
						foreach (Control cControl in fWindow.Controls) {
							Button bButton = cControl as Button;
							if (bButton != null && bButton.Text == sButtonText) {
								bButton.PerformClick();
								return true;
							}
						}
						return false;
					}));
					if (bClicked) {
						main.WriteCaptureFile("Clicked button '" + sButtonText + "' on window '" + sWindowTitle + "'", 0);
						return;
					}
				}
				main.WriteCaptureFile("Could not find button '" + sButtonText + "' on window '" + sWindowTitle + "'", 0);
			}
			catch (Exception e) {
				main.WriteExceptionError("AutomateDialogButtonEx() failed for button '" + sButtonText + "' on window '" + sWindowTitle + "'", e);
			}
		}

		/// <summary>
		/// Answers Internet Explorer's popup dialogs on a background thread: once a second, a
		/// dialog with one of the titles below, owned by a process of one of the two names, has
		/// its OK or Yes button pressed.
		/// </summary>
		public class AutoIePopUp {

			private static readonly string[] POPUP_TITLES = { "Security Information", "Security Alert", "Security Warning", "Message from webpage", "Microsoft Internet Explorer", "Windows Internet Explorer" };
			private static readonly string[] POPUP_BUTTONS = { "OK", "&Yes" };

			private WebEcsBase main;
			private string sProcessName;
			private string sDebugProcessName;

			public AutoIePopUp(WebEcsBase mainIn, IeDriver ieDriverIn, string sProcessNameIn, string sDebugProcessNameIn) {
				main = mainIn;
				sProcessName = sProcessNameIn;
				sDebugProcessName = sDebugProcessNameIn;
				Thread tAutoIePopUp = new Thread(new ThreadStart(AnswerPopUps));
				tAutoIePopUp.IsBackground = true;
				tAutoIePopUp.Start();
			}

			private void AnswerPopUps() {
				while (true) {
					try {
						foreach (string sWindowTitle in POPUP_TITLES) {
							foreach (string sButtonText in POPUP_BUTTONS) {
								ClickDialogButton(sWindowTitle, sButtonText);
							}
						}
					}
					catch (Exception e) {
						main.WriteExceptionError("AutoIePopUp failed", e);
					}
					Thread.Sleep(1000);
				}
			}

			/// <summary>
			/// Presses the button on the dialog with this title when the dialog belongs to the
			/// agent's process; false when there is no such dialog or button.
			/// </summary>
			public bool ClickDialogButton(string sWindowTitle, string sButtonText) {
				IntPtr hDialog = NativeWin32.FindWindow(null, sWindowTitle);
				if (hDialog == IntPtr.Zero)
					return false;

				int iProcessId;
				NativeWin32.GetWindowThreadProcessId(hDialog, out iProcessId);
				string sOwner = Process.GetProcessById(iProcessId).ProcessName + ".exe";
				if (!sOwner.Equals(sProcessName, StringComparison.OrdinalIgnoreCase) && !sOwner.Equals(sDebugProcessName, StringComparison.OrdinalIgnoreCase))
					return false;

				IntPtr hButton = NativeWin32.FindWindowEx(hDialog, IntPtr.Zero, "Button", sButtonText);
				if (hButton == IntPtr.Zero)
					return false;

				NativeWin32.SendMessage(hButton, NativeWin32.BM_CLICK, IntPtr.Zero, IntPtr.Zero);
				main.WriteCaptureFile("Pressed '" + sButtonText + "' on popup '" + sWindowTitle + "'", 0);
				return true;
			}

		}

		/// <summary>
		/// Saves one download: answers Internet Explorer's File Download and Save As dialogs with
		/// Save, which saves into the download directory set in the registry, and watches that
		/// directory until it holds more than iFilesDownloaded files and one whose name contains
		/// sFileName. FileDownloaded then is true; after iTimeoutSeconds it stays false.
		/// </summary>
		public class AutoFileDownload {

			public bool FileDownloaded = false;

			public AutoFileDownload(WebEcsBase main, AutoIePopUp autoIePopUp, string sDirectory, string sFileName, string sDisplayName, int iTimeoutSeconds, int iFilesDownloaded) {
				main.WriteCaptureFile("Waiting up to " + iTimeoutSeconds + " seconds for file '" + sDisplayName + "' in '" + sDirectory + "'", 0);
				DateTime dtTimeout = DateTime.Now.AddSeconds(iTimeoutSeconds);
				while (DateTime.Now < dtTimeout) {
					try {
						autoIePopUp.ClickDialogButton("File Download", "&Save");
						autoIePopUp.ClickDialogButton("Save As", "&Save");

						string[] asFiles = Directory.GetFiles(sDirectory);
						if (asFiles.Length > iFilesDownloaded) {
							foreach (string sFile in asFiles) {
								if (Path.GetFileName(sFile).Contains(sFileName)) {
									FileDownloaded = true;
									main.WriteCaptureFile("File '" + sDisplayName + "' downloaded as '" + sFile + "'", 0);
									return;
								}
							}
						}
					}
					catch (Exception e) {
						main.WriteExceptionError("AutoFileDownload failed for file '" + sDisplayName + "'", e);
					}
					Thread.Sleep(500);
				}
				main.WriteCaptureFile("File '" + sDisplayName + "' was not downloaded within " + iTimeoutSeconds + " seconds", 0);
			}

		}

	}

}
