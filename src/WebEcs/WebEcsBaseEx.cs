/*
 * Builds a table of download dates from two numeric date strings written as month, day and
 * four-digit year with no separators (MDDYYYY or MMDDYYYY). It walks the number one day at a time
 * by adding to the day digits. Each date is stored in the caller's table as a display text such as
 * "January 5, 2008" paired with a file-date tag such as "-0105-" or "-01052008". A parse or insert
 * failure is logged and ends the walk.
 */
using System;
using System.Collections;
using System.Globalization;

namespace WebEcs {
	public class WebEcsBaseEx : WebEcsBase {
		
		public void GenerateDownloadDateRangeCombo( string sDownloadFrom, string sDownloadThru, System.Collections.Hashtable htDateRange, bool bIncludeYearInFile ) {
			try {
				WriteCaptureFile("Using date range for file download from '" + sDownloadFrom + "' to '" + sDownloadThru + "'");

				int iStartDate = Convert.ToInt32(sDownloadFrom);
				int iEndDate = Convert.ToInt32(sDownloadThru);
				
				// A start above the end, e.g. 12152008 to 1152009, marks a range that crosses a
				// year end; the end check is skipped until December 31 is passed.
				bool bYearEndAhead = false;
				if (iStartDate > iEndDate)
					bYearEndAhead = true;

				// The 500-pass cap bounds the walk when the end is never reached.
				for (int i = 0; i < 500; i++) {
					WriteCaptureFile("Date counter is '" + iStartDate);
					if (bYearEndAhead == false && iStartDate > iEndDate) {
						WriteCaptureFile("Max date counter is " + iStartDate + " search array complete");
						break;
					}

					// current month, day and year
					string sMonthDayYearString = Convert.ToString(iStartDate, 10);

					string sMonth = "00";
					string sDay = "00";
					string sYear = "0000";
					string sDisplayDateString = "";
					bool bSingleDigitDay = false;

					if (sMonthDayYearString.Length == 7) {
						sMonth = sMonthDayYearString.Substring(0, 1);
						sDay = sMonthDayYearString.Substring(1, 2);
						// Day "05" becomes "5" for the display text, and the flag puts the zero
						// back in the tag.
						if (sDay.StartsWith("0")) {
							sDay = sDay.Remove(0, 1);
							bSingleDigitDay = true;
						}
						sYear = sMonthDayYearString.Substring(3, 4);
						string sCompareDateString = "";
						if (bIncludeYearInFile == true) {
							if (bSingleDigitDay == true)
								sCompareDateString = "-0" + sMonth + "0" + sDay + sYear;
							else
								sCompareDateString = "-0" + sMonth + sDay + sYear;
						}
						else if (bSingleDigitDay == true)
							sCompareDateString = "-0" + sMonth + "0" + sDay + "-";
						else
							sCompareDateString = "-0" + sMonth + sDay + "-";

						DateTimeFormatInfo mfi = new DateTimeFormatInfo();
						string strMonthName = mfi.GetMonthName(Convert.ToInt32(sMonth));
						sDisplayDateString = strMonthName + " " + sDay + ", " + sYear;
						// A repeated display date makes Add throw, which jumps to the catch and
						// stops the walk.
						htDateRange.Add(sDisplayDateString, sCompareDateString);
						WriteCaptureFile("Added date '" + sDisplayDateString + "' and '" + sCompareDateString + "' to the search table");
					}
						
					else if (sMonthDayYearString.Length == 8) {
						sMonth = sMonthDayYearString.Substring(0, 2);
						sDay = sMonthDayYearString.Substring(2, 2);
						if (sDay.StartsWith("0")) {
							sDay = sDay.Remove(0, 1);
							bSingleDigitDay = true;
						}
						sYear = sMonthDayYearString.Substring(4, 4);
						string sCompareDateString = "";
						if (bIncludeYearInFile == true) {
							if (bSingleDigitDay == true)
								sCompareDateString = "-" + sMonth + "0" + sDay + sYear;
							else
								sCompareDateString = "-" + sMonth + sDay + sYear;
						}
						else if (bSingleDigitDay == true)
							sCompareDateString = "-" + sMonth + "0" + sDay + "-";
						else
							sCompareDateString = "-" + sMonth + sDay + "-";

						DateTimeFormatInfo mfi = new DateTimeFormatInfo();
						string strMonthName = mfi.GetMonthName(Convert.ToInt32(sMonth));
						sDisplayDateString = strMonthName + " " + sDay + ", " + sYear;
						htDateRange.Add(sDisplayDateString, sCompareDateString);
						WriteCaptureFile("Added date '" + sDisplayDateString + "' and '" + sCompareDateString + "' to the search table");
					}

					// Year wrap: 12312008 plus one is 12312009, minus 11000000 is 1312009, minus
					// 300000 is 1012009, which is January 1, 2009 in the seven-digit form.
					if (sMonth.Equals("12") && sDay.Equals("31") && bYearEndAhead == true) {
						iStartDate++;
						iStartDate -= 1000000*11;
						iStartDate -= 300000;
						bYearEndAhead = false;
					}

					else if (sDay.Equals("31")) {
						// Day 31 rolls to the first of the next month: 1312008 plus 1000000 minus
						// 300000 is 2012008, so every month is walked through day 31.
						iStartDate += 1000000;
						iStartDate -= 300000;
					}

					else
						iStartDate += 10000;
				}				
			}

			catch ( Exception e ) {
				WriteExceptionError( "GenerateDownloadDateRangeCombo() failed", e );
			}
		}

	}

}
