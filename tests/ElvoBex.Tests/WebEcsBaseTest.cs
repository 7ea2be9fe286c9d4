/*
 * Tests the startup script loader and the download date range. The loader test runs three times on
 * the same object: first with no file, then with a full script, then with a broken one, so each
 * step starts from the fields the step before left. The date tests fill a Hashtable and compare
 * its keys, dates written out in full, with the file-name fragments that they map to.
 */
using System;
using System.Collections;
using System.IO;
using WebEcs;
using Xunit;

namespace ElvoBex.Tests {

	public class WebEcsBaseTest : IDisposable {

		private const string STARTUP_SCRIPT_FILE = "c:\\norrimex\\ecs\\EcsStartupScript.ccs";

		private readonly WorkingFolder wfFolder = new WorkingFolder();
		private readonly WebEcsBaseEx main = new WebEcsBaseEx();

		public void Dispose() {
			wfFolder.Dispose();
		}

		[Fact]
		public void LoadStartupScriptReadsItsFieldsAndLogsAMissingOrBrokenFile() {
			main.LoadStartupScript();
			// Without the file all five fields stay empty, so joining them gives an empty string.
			Assert.Equal("", main.sUsername + main.sPassword + main.sSubmitterId + main.sDownloadFrom + main.sDownloadThru);
			Assert.Contains("Startup script 'c:\\norrimex\\ecs\\EcsStartupScript.ccs' not found", wfFolder.Read("c:\\norrimex\\ecs\\EcsCapture.xml"));

			File.WriteAllText(STARTUP_SCRIPT_FILE, "<?xml version=\"1.0\"?>\n<EcsStartupScript>\n  <Username>jdoe</Username>\n  <Password>p&amp;ss word</Password>\n"
				+ "  <SubmitterId>123456</SubmitterId>\n  <DownloadFrom>1052008</DownloadFrom>\n  <DownloadThru>12312008</DownloadThru>\n</EcsStartupScript>\n");
			main.LoadStartupScript();
			// The XML entity in the password is decoded, and the dates stay the strings as
			// written, with no padding and no check.
			Assert.Equal(new[] { "jdoe", "p&ss word", "123456", "1052008", "12312008" },
				new[] { main.sUsername, main.sPassword, main.sSubmitterId, main.sDownloadFrom, main.sDownloadThru });

			// A broken script is logged as an error; the agent goes on with what it read.
			File.WriteAllText(STARTUP_SCRIPT_FILE, "<EcsStartupScript><Username>other</Username><Password>");
			// The script ends inside Password, so the reader throws after Username was already
			// replaced; the exception is caught and logged with code 1, EXCEPTION_ERROR.
			main.LoadStartupScript();
			Assert.Equal("other", main.sUsername);
			Assert.Contains(main.EXCEPTION_ERROR + "  LoadStartupScript() failed", wfFolder.Read("c:\\norrimex\\ecs\\EcsError.txt"));
		}

		[Fact]
		public void DateRangeCrossesTheYearEndWithYearsInTheFileDates() {
			Hashtable htDateRange = new Hashtable();
			// The test expects one entry per day, both ends included. Two days at one year's end
			// and two at the next year's start make 4 entries. Each value is a dash and the
			// zero-padded MMDDYYYY date, although the thru input leaves off its month's leading
			// zero.
			main.GenerateDownloadDateRangeCombo("12302008", "1022009", htDateRange, true);
			Assert.Equal(4, htDateRange.Count);
			Assert.Equal("-12302008", htDateRange["December 30, 2008"]);
			Assert.Equal("-12312008", htDateRange["December 31, 2008"]);
			Assert.Equal("-01012009", htDateRange["January 1, 2009"]);
			Assert.Equal("-01022009", htDateRange["January 2, 2009"]);
		}

		[Fact]
		public void DateRangeMovesToTheNextMonthWithoutYearsInTheFileDates() {
			Hashtable htDateRange = new Hashtable();
			// With false the year is dropped and each value is "-MMDD-"; the range runs on from
			// one month's last days into the next.
			main.GenerateDownloadDateRangeCombo("1302008", "2012008", htDateRange, false);
			Assert.Equal(3, htDateRange.Count);
			Assert.Equal("-0130-", htDateRange["January 30, 2008"]);
			Assert.Equal("-0131-", htDateRange["January 31, 2008"]);
			Assert.Equal("-0201-", htDateRange["February 1, 2008"]);
		}

		[Fact]
		public void DateRangeStopsAtADuplicateDateKeepingEarlierOnesAndLogsIt() {
			Hashtable htDateRange = new Hashtable();
			htDateRange.Add("January 31, 2008", "earlier");
			// The range's second day is already a key, so the test expects adding it to fail. The
			// first day stays added, the earlier value is kept, no later day is added and the
			// failure is logged.
			main.GenerateDownloadDateRangeCombo("1302008", "2022008", htDateRange, true);
			Assert.Equal(2, htDateRange.Count);
			Assert.Equal("-01302008", htDateRange["January 30, 2008"]);
			Assert.Equal("earlier", htDateRange["January 31, 2008"]);
			Assert.Contains(main.EXCEPTION_ERROR + "  GenerateDownloadDateRangeCombo() failed", wfFolder.Read("c:\\norrimex\\ecs\\EcsError.txt"));
		}

	}

}
