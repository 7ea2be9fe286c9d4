/*
 * Runs the built agent end to end in a separate Mono process. It writes the agent's script and the
 * startup script into the working folder, starts the program there and polls until the start has
 * done its work. It then checks the logs and the registry values stored under HOME. Finally it
 * drops the abort file and checks that the agent removes it, logs the abort and quits with a
 * closed capture log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace ElvoBex.Tests {

	/// <summary>
	/// Starts the built ElvoBex.exe under Mono as a user would, in an empty folder with its own
	/// HOME (where Mono keeps the registry), and stops it with the abort file.
	/// </summary>
	public class ElvoBexStartTest : IDisposable {

		private const string ACTIVITY_FILE = "c:\\norrimex\\ecs\\EcsActivity.txt";

		private readonly WorkingFolder wfFolder = new WorkingFolder();

		public void Dispose() {
			wfFolder.Dispose();
		}

		[Fact]
		public void StartPreparesTheRunAndQuitsOnUserAbort() {
			// Both directories end in "/", and the registry check below looks for the download
			// directory exactly as written here, between ">" and "<".
			string sUpload = wfFolder.File("upload") + "/";
			string sDownload = wfFolder.File("download") + "/";
			File.WriteAllText(wfFolder.File("c:\\norrimex\\ecs\\ElvoBex\\EcsElvoBexScript.ccs"), "<?xml version=\"1.0\"?>\n<ElvoBexScript>\n"
				+ "<UploadDirectory>" + sUpload + "</UploadDirectory>\n<DownloadDirectory>" + sDownload + "</DownloadDirectory>\n</ElvoBexScript>\n");
			File.WriteAllText(wfFolder.File("c:\\norrimex\\ecs\\EcsStartupScript.ccs"), "<EcsStartupScript><Username>jdoe</Username><Password>secret</Password></EcsStartupScript>");
			Directory.CreateDirectory(sDownload);
			File.WriteAllText(sDownload + "old-01052008.txt", "previous run");

			ProcessStartInfo psiElvoBex = new ProcessStartInfo("mono", "\"" + typeof(WebEcs.ElvoBexMain).Assembly.Location + "\"");
			psiElvoBex.UseShellExecute = false;
			psiElvoBex.WorkingDirectory = wfFolder.Path;
			// With HOME set to the working folder, the agent's registry writes land under
			// .mono/registry there.
			psiElvoBex.EnvironmentVariables["HOME"] = wfFolder.Path;
			using (Process pElvoBex = Process.Start(psiElvoBex)) {
				try {
					// The download folder is emptied once the form is being made.
					Assert.True(WaitFor(() => !File.Exists(sDownload + "old-01052008.txt"), 60), "the download folder was not emptied");
					Assert.Contains("ElvoBex Web ECS Started", wfFolder.Read(ACTIVITY_FILE));
					Assert.Contains("loaded for user 'jdoe'", wfFolder.Read("c:\\norrimex\\ecs\\EcsCapture.xml"));
					Assert.True(Directory.Exists(sUpload));
					// The agent must still be running here, so that the abort below, and not an
					// early exit, is what ends it.
					Assert.False(pElvoBex.HasExited);

					// The paths below are lower-case forms of the keys the agent sets, each
					// holding its values in a values.xml file.
					string sRegistry = wfFolder.File(".mono/registry/CurrentUser/software/microsoft/");
					Assert.Contains(">" + sDownload + "<", File.ReadAllText(sRegistry + "internet explorer/values.xml"));
					Assert.Matches("name=\"PopupMgr\"\\s+type=\"int\">0<", File.ReadAllText(sRegistry + "internet explorer/new windows/values.xml"));
					Assert.Matches("name=\"https\"\\s+type=\"int\">2<", File.ReadAllText(sRegistry + "windows/currentversion/internet settings/zonemap/domains/navimedix.com/navinet/values.xml"));

					File.WriteAllText(wfFolder.File("c:\\norrimex\\ecs\\EcsAbort.ccs"), "");
					Assert.True(pElvoBex.WaitForExit(30000), "ElvoBex did not quit on the abort file");
					Assert.False(File.Exists(wfFolder.File("c:\\norrimex\\ecs\\EcsAbort.ccs")));
					// Each activity line is a date and a time, two spaces and then the text, so
					// this pattern requires the quit line to follow the abort line directly.
					Assert.Matches("User abort requested\\s+\\S+ \\S+  ElvoBex Web ECS Quit", wfFolder.Read(ACTIVITY_FILE));
					// 4 is USER_ABORT_ERROR, written before the message with two spaces between.
					Assert.Contains("4  User abort requested", wfFolder.Read("c:\\norrimex\\ecs\\EcsError.txt"));
					Assert.EndsWith("</EcsCapture>", wfFolder.Read("c:\\norrimex\\ecs\\EcsCapture.xml").TrimEnd());
				}
				finally {
					// Kills the agent when an assertion failed before it quit, so that no process
					// is left running.
					if (!pElvoBex.HasExited)
						pElvoBex.Kill();
				}
			}
		}

		/// <summary>
		/// Polls every 200 ms and returns true as soon as the condition holds, the first check
		/// included; returns false once it still fails after iSeconds.
		/// </summary>
		private static bool WaitFor(Func<bool> fCondition, int iSeconds) {
			DateTime dtTimeout = DateTime.Now.AddSeconds(iSeconds);
			while (!fCondition()) {
				if (DateTime.Now > dtTimeout)
					return false;
				Thread.Sleep(200);
			}
			return true;
		}

	}

}
