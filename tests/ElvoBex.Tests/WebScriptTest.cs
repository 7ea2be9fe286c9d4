/*
 * Checks that WebScript lays a settings file over its built-in values. An instance initialized
 * before the file exists keeps the defaults. One initialized after it takes the file's elements,
 * accepts an unknown element and a comment, and keeps the defaults for elements the file leaves
 * out.
 */
using System;
using System.IO;
using WebEcs;
using Xunit;

namespace ElvoBex.Tests {

	public class WebScriptTest : IDisposable {

		/// <summary>
		/// Each test gets a new empty working directory, so no settings file exists until the test
		/// writes one.
		/// </summary>
		private readonly WorkingFolder wfFolder = new WorkingFolder();

		public void Dispose() {
			wfFolder.Dispose();
		}

		[Fact]
		public void SettingsFileReplacesItsElementsAndNoFileKeepsTheDefaults() {
			WebScript wsDefaults = new WebScript();
			wsDefaults.InitializeWebScript();
			Assert.Equal("c:\\norrimex\\ecs\\ElvoBex\\Download\\", wsDefaults.sDownloadDirectory);
			Assert.Equal("BlueCare FPLIC Professional ERA", wsDefaults.sReportTypeFplicEraOption);

			File.WriteAllText("c:\\norrimex\\ecs\\ElvoBex\\EcsElvoBexScript.ccs", "<?xml version=\"1.0\"?>\n<ElvoBexScript>\n"
				+ "  <DownloadDirectory>/data/download/</DownloadDirectory>\n  <!-- report types -->\n"
				+ "  <ReportTypeFplicEraOption>FPLIC ERA</ReportTypeFplicEraOption>\n  <Unknown>ignored</Unknown>\n  <NavinetHost>portal</NavinetHost>\n</ElvoBexScript>\n");
			WebScript wsScript = new WebScript();
			wsScript.InitializeWebScript();
			Assert.Equal("/data/download/", wsScript.sDownloadDirectory);
			Assert.Equal("FPLIC ERA", wsScript.sReportTypeFplicEraOption);
			Assert.Equal("portal", wsScript.sNavinetHost);
			// The file has no upload directory or URL elements, so both must still equal the
			// defaults.
			Assert.Equal(wsDefaults.sUploadDirectory, wsScript.sUploadDirectory);
			Assert.Equal(wsDefaults.sNavinetUrl, wsScript.sNavinetUrl);
		}

	}

}
