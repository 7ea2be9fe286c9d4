/*
 * Checks the dialog automation against real forms. A helper shows each form on its own STA thread
 * with a message loop, and the tests drive it from the test thread through AutoDialog, an
 * AutoIePopUp background thread or an AutoFileDownload polling loop. Each test then reads the
 * capture or error log that its WebEcsBase writes. The tests that show a form close it through
 * Invoke, so that Application.Run returns and the form's thread can be joined.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using WebEcs;
using Xunit;

namespace ElvoBex.Tests {

	public class AutoDialogTest : IDisposable {

		private readonly WorkingFolder wfFolder = new WorkingFolder();
		private readonly WebEcsBase main = new WebEcsBase();

		public void Dispose() {
			wfFolder.Dispose();
		}

		/// <summary>
		/// Shows a form with this title and button on its own STA thread and message loop, as the
		/// agent shows its forms.
		/// </summary>
		private static Form ShowForm(string sTitle, Button bButton, out Thread tForm) {
			Form fWindow = null;
			// Set from the Shown event, so waiting on it keeps the caller from looking for the
			// form before its window exists under its title.
			ManualResetEvent mreShown = new ManualResetEvent(false);
			tForm = new Thread(() => {
				fWindow = new Form();
				fWindow.Text = sTitle;
				fWindow.Controls.Add(bButton);
				fWindow.Shown += delegate { mreShown.Set(); };
				// Runs this thread's message loop, which Invoke from other threads needs, and
				// returns once the form closes.
				Application.Run(fWindow);
			});
			tForm.SetApartmentState(ApartmentState.STA);
			tForm.Start();
			Assert.True(mreShown.WaitOne(30000), "the form '" + sTitle + "' was not shown");
			return fWindow;
		}

		[Fact]
		public void AutomateDialogButtonExClicksTheNamedButtonOnTheFormsThreadBeforeItReturns() {
			int iClicks = 0;
			int iHandlerThread = 0;
			Button bSearch = new Button();
			bSearch.Text = "Search";
			bSearch.Click += delegate {
				// The handler sleeps before it records anything. The checks made straight after
				// the call therefore show that AutomateDialogButtonEx waited for the handler
				// through Invoke instead of returning at once.
				Thread.Sleep(300);
				iHandlerThread = Thread.CurrentThread.ManagedThreadId;
				iClicks++;
			};
			Thread tForm;
			Form fWindow = ShowForm("WebViewer", bSearch, out tForm);

			AutoDialog autoDialog = new AutoDialog(main);
			autoDialog.AutomateDialogButtonEx("WebViewer", "Search");
			Assert.Equal(1, iClicks);
			Assert.Equal(tForm.ManagedThreadId, iHandlerThread);

			// First the right form with a button it lacks, then the right button under another
			// title; neither clicks, so the count stays at 1.
			autoDialog.AutomateDialogButtonEx("WebViewer", "List");
			autoDialog.AutomateDialogButtonEx("Other", "Search");
			Assert.Equal(1, iClicks);
			Assert.Contains("Could not find button 'List' on window 'WebViewer'", wfFolder.Read("c:\\norrimex\\ecs\\EcsCapture.xml"));

			fWindow.Invoke(new MethodInvoker(fWindow.Close));
			Assert.True(tForm.Join(10000));
		}

		[Fact]
		public void AutoIePopUpPressesThePopUpsOfItsOwnProcessOnly() {
			int iClicks = 0;
			Button bOk = new Button();
			bOk.Text = "OK";
			bOk.Click += delegate { iClicks++; };
			Thread tForm;
			Form fPopUp = ShowForm("Security Alert", bOk, out tForm);

			// Owner names that differ from this test process make the owner check fail for any
			// window with the popup's title; the three-second sleep covers about three passes of
			// the once-a-second loop.
			new AutoDialog.AutoIePopUp(main, null, "iexplore.exe", "other.exe");
			Thread.Sleep(3000);
			Assert.Equal(0, iClicks);

			// The owner check appends ".exe" to the owning process's name, so this name makes the
			// test process the popup's owner.
			new AutoDialog.AutoIePopUp(main, null, Process.GetCurrentProcess().ProcessName + ".exe", "other.exe");
			Stopwatch swWait = Stopwatch.StartNew();
			while (iClicks == 0 && swWait.Elapsed.TotalSeconds < 10)
				Thread.Sleep(200);
			Assert.True(iClicks > 0, "the popup's OK was not pressed");
			Assert.Contains("Pressed 'OK' on popup 'Security Alert'", wfFolder.Read("c:\\norrimex\\ecs\\EcsCapture.xml"));
			// An empty error file shows that neither polling thread caught an exception.
			Assert.Equal("", wfFolder.Read("c:\\norrimex\\ecs\\EcsError.txt"));

			fPopUp.Invoke(new MethodInvoker(fPopUp.Close));
			Assert.True(tForm.Join(10000));
		}

		[Fact]
		public void AutoFileDownloadSeesANewMatchingFileWithinItsTimeLimit() {
			string sDownload = Directory.CreateDirectory(wfFolder.File("download")).FullName;
			// One file already lies in the folder, so with iFilesDownloaded at 1 only a second
			// file passes the count check.
			File.WriteAllText(Path.Combine(sDownload, "remit-01042008.txt"), "downloaded before");
			AutoDialog.AutoIePopUp autoIePopUp = new AutoDialog.AutoIePopUp(main, null, "ElvoBex.exe", "ElvoBex.vshost.exe");
			new Thread(() => {
				Thread.Sleep(1500);
				File.WriteAllText(Path.Combine(sDownload, "remit-01052008.txt"), "report");
			}).Start();

			Stopwatch swWait = Stopwatch.StartNew();
			// Worked case: the loop polls every 500 ms, and the count goes from 1 to 2 after about
			// 1.5 s, when the matching file appears, so the wait ends between 1 and 10 seconds,
			// well within its 20-second limit.
			AutoDialog.AutoFileDownload autoFileDownload = new AutoDialog.AutoFileDownload(main, autoIePopUp, sDownload, "-01052008", "-01052008", 20, 1);
			Assert.True(autoFileDownload.FileDownloaded);
			Assert.InRange(swWait.Elapsed.TotalSeconds, 1, 10);
		}

		[Fact]
		public void AutoFileDownloadGivesUpOnOldOrOtherFilesAtItsTimeLimit() {
			string sDownload = Directory.CreateDirectory(wfFolder.File("download")).FullName;
			// First call: the matching file is the only one, so 1 > 1 fails on the count. Second
			// call: with 0 the count passes, but no name contains the second search text.
			File.WriteAllText(Path.Combine(sDownload, "remit-01052008.txt"), "counted in an earlier download");
			AutoDialog.AutoIePopUp autoIePopUp = new AutoDialog.AutoIePopUp(main, null, "ElvoBex.exe", "ElvoBex.vshost.exe");

			// The matching file is no more than the files already downloaded.
			Assert.False(new AutoDialog.AutoFileDownload(main, autoIePopUp, sDownload, "-01052008", "-01052008", 1, 1).FileDownloaded);
			// A new file, but not the one looked for.
			Assert.False(new AutoDialog.AutoFileDownload(main, autoIePopUp, sDownload, "-01062008", "-01062008", 1, 0).FileDownloaded);
			// The give-up entry carries the display name and the limit as passed, here 1.
			Assert.Contains("File '-01062008' was not downloaded within 1 seconds", wfFolder.Read("c:\\norrimex\\ecs\\EcsCapture.xml"));
		}

	}

}
