using System;
using System.IO;
using Xunit;

// The agent's files are fixed names in the working directory, which is one for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElvoBex.Tests {

	/// <summary>
	/// A new empty folder made the working directory for one test, where the agent's
	/// c:\norrimex\... files land as plain file names.
	/// </summary>
	public sealed class WorkingFolder : IDisposable {

		public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ElvoBex.Tests." + Guid.NewGuid().ToString("N"));
		private readonly string sPreviousDirectory = Environment.CurrentDirectory;

		public WorkingFolder() {
			Directory.CreateDirectory(Path);
			Environment.CurrentDirectory = Path;
		}

		public string File(string sName) {
			return System.IO.Path.Combine(Path, sName);
		}

		/// <summary>
		/// Reads a log while the agent may still hold it open.
		/// </summary>
		public string Read(string sName) {
			if (!System.IO.File.Exists(File(sName)))
				return "";
			using (FileStream fsLog = new FileStream(File(sName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using (StreamReader srLog = new StreamReader(fsLog))
				return srLog.ReadToEnd();
		}

		public void Dispose() {
			Environment.CurrentDirectory = sPreviousDirectory;
			Directory.Delete(Path, true);
		}

	}

}
