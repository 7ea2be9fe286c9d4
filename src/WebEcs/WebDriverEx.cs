using System;
using System.Collections;
using mshtml;

namespace WebEcs {

	public class WebDriverEx : WebDriver {
		
		/// <summary>
		/// Chooses an option by rewriting option text in the page rather than changing the
		/// selection. An empty sSelectValue takes the first option after the selected one;
		/// otherwise matching is a case-insensitive substring test. Returns false only when the
		/// second pass finds no empty option.
		/// </summary>
		public bool SetDropBoxValueInFrameList2(ArrayList alFrameList, string sDropBoxName, string sSelectValue) {
			WriteCaptureLogMessage("Web Driver method SetDropBoxValueInFrameList2() accessed");

			// option defaults
			string sOptionInnerText	= "";
			string sOptionOuterText	= "";
			string sBlankText		= "Please Select One";
			bool bFound				= false;

			#region Search For Specified Option

			// get document
			IHTMLDocument2 htmlDocument2 = GetDocument2FromFrameList(alFrameList);
			IHTMLElementCollection htmlElementCollection = htmlDocument2.all;

			#region Search Loop
			// loop through elements and look for selected option
			System.Collections.IEnumerator enumerator = htmlElementCollection.GetEnumerator();
			// The inner loop below shares this enumerator, so elements it consumes are not
			// revisited here.
			while (enumerator.MoveNext()) {
				IHTMLElement htmlElement = (mshtml.IHTMLElement)enumerator.Current;
				// SELECTED may appear anywhere in the option markup and the drop box name anywhere
				// in the parent's markup, so a name contained in a longer name also matches. A
				// 'Please Select One' text on that option is cleared so it counts as unused.
				if (htmlElement.tagName.ToUpper().Equals("OPTION")) {
					// found option tag, check for selected option
					if (htmlElement.outerHTML.ToUpper().IndexOf("SELECTED") > 0) {
						// we've found the selected option
						if (htmlElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0) {
							// found option within a specific drop box
							if (htmlElement.innerText.Trim().ToUpper().IndexOf(sBlankText.Trim().ToUpper()) >= 0 ||
								htmlElement.outerText.Trim().ToUpper().IndexOf(sBlankText.Trim().ToUpper()) >= 0) {
								// this option has a blank text value, consider it unused
								htmlElement.innerText = "";
								htmlElement.outerText = "";
							}

							// loop through the following elements of the drop box
							while (enumerator.MoveNext()) {
								// this is an active option within the drop box that hasn't been selected yet
								IHTMLElement htmlElement2 = (mshtml.IHTMLElement)enumerator.Current;
								// Every option up to the next TR or TD is treated as part of this
								// drop box, including options of another drop box in the same
								// cell.
								if (htmlElement2.tagName.ToUpper().Equals("OPTION")) {
									// Options without text are neither chosen nor cleared. With a
									// value given, each match overwrites the previous one, so the
									// last match wins; options that do not match are cleared as
									// unused.
									if (htmlElement2.innerText != null && htmlElement2.outerText != null) {
										// do this option values contain the specified value, or return the first as default
										if (sSelectValue.Length == 0) {
											// no specified option, return the first one as the default
											if (bFound == false) {
												WriteCaptureLogMessage("Found option '" + sSelectValue + "' for drop box '" + sDropBoxName + "' in frame list");

												// using this options as the replacement
												sOptionInnerText = htmlElement2.innerText;
												sOptionOuterText = htmlElement2.outerText;
												
												// found it
												bFound = true;
											}
										}
										else {
											// there is a specified option, if we've found this options, return it
											if (htmlElement2.innerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0 ||
												htmlElement2.outerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0) {
												WriteCaptureLogMessage("Found option '" + sSelectValue + "' for drop box '" + sDropBoxName + "' in frame list");
												
												// using this options as the replacement
												sOptionInnerText = htmlElement2.innerText;
												sOptionOuterText = htmlElement2.outerText;
												
												// found it
												bFound = true;
											}
											else {
												// we didn't find it so consider this an unused option
												htmlElement2.innerText = "";
												htmlElement2.outerText = "";
											}
										}
									}
								}
								// break out of the loop if we've just scanned the next <tag>
								if(htmlElement2.tagName.ToUpper().Equals("TR") || htmlElement2.tagName.ToUpper().Equals("TD")) {
									// we're no longer within our options block
									break;
								}
							}
						}
					}
				}
			}
			#endregion
				
			#endregion

			#region Replace Unselected Option
			// make the first empty option <option></option> the selected thing instead of the selected space option
			System.Collections.IEnumerator enumerator2 = htmlElementCollection.GetEnumerator();
			// Writes the chosen text into the first empty option anywhere in the document. If
			// nothing matched, the text written is empty and the result is still true.
			while (enumerator2.MoveNext()) {
				IHTMLElement htmlElement = (mshtml.IHTMLElement)enumerator2.Current;
				if (htmlElement.tagName.ToUpper().Equals("OPTION")) {
					// if this is the empty option, select it
					if (htmlElement.outerHTML.ToUpper().IndexOf("<OPTION></OPTION>") >= 0) {
						// this must be it
						htmlElement.innerText = sOptionInnerText;
						htmlElement.outerText = sOptionOuterText;
						WriteCaptureLogMessage("Set option '" + sOptionOuterText + "' for drop box '" + sDropBoxName + "' in frame list");
						WriteCaptureLogMessage("Web Driver method SelectDropBoxValueInFrameList2() complete");
						return true;
					}
				}
			}
			#endregion

			WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "' in frame list");
			WriteCaptureLogMessage("Web Driver method SetDropBoxValueInFrameList2() complete");
			return false;
		}

		// get's the file name and file link for a specified element within <table><tbody> nested elements (multiple days)
		public void GetFileNamesAndLinksFromMultiTableInFrame2( string sFrameName, string sEraType, Hashtable htDateList, Hashtable htFileList ) {
			// Only TD cells that are direct children of TABLE > TBODY > TR are read, so header
			// sections and TH cells are skipped. The date state carries across rows and tables, so
			// a date cell pairs with the next select link anywhere after it.
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksFromMultiTableInFrame2() accessed");

			// get the html document
			IHTMLDocument2 htmlDocument2 = GetDocument2FromFrame(sFrameName);
			WriteCaptureLogMessage("htmlDocument2.title is " + htmlDocument2.title);
			IHTMLElementCollection htmlElementCollection = htmlDocument2.all;
			System.Collections.IEnumerator enumerator = htmlElementCollection.GetEnumerator();

			#region Loop through elements in collection
			// needed by search loop
			bool bFileDate = false;
			string sFileDate = "";

			while (enumerator.MoveNext()) {
				IHTMLElement htmlElement = (mshtml.IHTMLElement)enumerator.Current;
				if(htmlElement.tagName.ToUpper().Equals("TABLE")) {
					// retrieve the type of elements within the table
					IHTMLElementCollection htmlElementCollection2 = (IHTMLElementCollection)htmlElement.children;
					System.Collections.IEnumerator enumerator2 = htmlElementCollection2.GetEnumerator();
					while (enumerator2.MoveNext()) {
						IHTMLElement htmlElement2 = (mshtml.IHTMLElement)enumerator2.Current;
						if(htmlElement2.tagName.ToUpper().Equals("TBODY")) {
							// retrieve the elements within the tbody
							IHTMLElementCollection htmlElementCollection3 = (IHTMLElementCollection)htmlElement2.children;
							System.Collections.IEnumerator enumerator3 = htmlElementCollection3.GetEnumerator();
							while (enumerator3.MoveNext()) {
								IHTMLElement htmlElement3 = (mshtml.IHTMLElement)enumerator3.Current;
								if(htmlElement3.tagName.ToUpper().Equals("TR")) {
									// retrieve the elements within tr
									IHTMLElementCollection htmlElementCollection4 = (IHTMLElementCollection)htmlElement3.children;
									System.Collections.IEnumerator enumerator4 = htmlElementCollection4.GetEnumerator();
									while (enumerator4.MoveNext()) {
										IHTMLElement htmlElement4 = (mshtml.IHTMLElement)enumerator4.Current;
										if(htmlElement4.tagName.ToUpper().Equals("TD")) {
											// we can finally get to the file data
											string sOuterHTML		= htmlElement4.outerHTML;
											string sOuterText		= htmlElement4.outerText;

											// A date cell must contain both the ERA type and a
											// display date from htDateList, each compared ignoring
											// case.
											if (bFileDate == false) {
												// look for the file date of this group of file links
												if (sOuterText != null && sOuterText.ToUpper().Contains(sEraType.ToUpper())) {
													// If several dates match, the last in Hashtable
													// order wins, and that order is not fixed.
													foreach (System.Collections.DictionaryEntry dictionaryEntry in htDateList) {
														string sDisplayDate = dictionaryEntry.Key.ToString();
														string sCompareDate = dictionaryEntry.Value.ToString();
														if (sDisplayDate != null && sOuterText.ToUpper().Contains(sDisplayDate.ToUpper())) {
															bFileDate	= true;
															sFileDate	= sCompareDate;
														}
													}
												}
											}

											else if (bFileDate == true) {
												// look for the file link of this group of file links
												string sSearchText = "btnSelect('i";
												// Only the first select link after a date cell is
												// recorded; the reset below makes later links wait
												// for another date cell.
												if (sOuterHTML != null && sOuterHTML.ToUpper().Contains(sSearchText.ToUpper())) {
													// retrieve the file from the select link
													// The file id is the text between btnSelect('i and
													// the next '), e.g. btnSelect('iABC') gives ABC.
													int iPos			= sOuterHTML.ToUpper().IndexOf(sSearchText.ToUpper(), StringComparison.Ordinal);
													string sSubString	= sOuterHTML.Substring(iPos + sSearchText.Length);
													int iPos2			= sSubString.IndexOf("')");
													string sFile		= sSubString.Substring(0, iPos2);
													// Hashtable.Add throws on a file id already in
													// htFileList, and this method does not catch it.
													htFileList.Add(sFile, sFileDate);

													// reset
													bFileDate = false;
													sFileDate = "";
												}
											}

										}
									}
								}
							}
						}
					}
				}
			}
			#endregion

			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksFromMultiTableInFrame2() complete");
		

		}

		// get's the file name and file link for a specified element within <table><tbody> nested elements (multiple days)
		public void GetFileNamesAndLinksFromMultiTableInFrame2( string sFrameName, string sEraType, Hashtable htFileList, bool bIncludeYearInFile ) {
			// Uses the same walk as the overload above, but reads the date from the cell text
			// itself. It adds at most one file per call, and the closing log line is written only
			// when no link is found.
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksFromMultiTableInFrame2() accessed");

			// get the html document
			IHTMLDocument2 htmlDocument2 = GetDocument2FromFrame(sFrameName);
			WriteCaptureLogMessage("htmlDocument2.title is " + htmlDocument2.title);
			IHTMLElementCollection htmlElementCollection = htmlDocument2.all;
			System.Collections.IEnumerator enumerator = htmlElementCollection.GetEnumerator();

			#region Loop through elements in collection
			// needed by search loop
			bool bFileDate = false;
			string sFileDate = "";

			while (enumerator.MoveNext()) {
				IHTMLElement htmlElement = (mshtml.IHTMLElement)enumerator.Current;
				if(htmlElement.tagName.ToUpper().Equals("TABLE")) {
					// retrieve the type of elements within the table
					IHTMLElementCollection htmlElementCollection2 = (IHTMLElementCollection)htmlElement.children;
					System.Collections.IEnumerator enumerator2 = htmlElementCollection2.GetEnumerator();
					while (enumerator2.MoveNext()) {
						IHTMLElement htmlElement2 = (mshtml.IHTMLElement)enumerator2.Current;
						if(htmlElement2.tagName.ToUpper().Equals("TBODY")) {
							// retrieve the elements within the tbody
							IHTMLElementCollection htmlElementCollection3 = (IHTMLElementCollection)htmlElement2.children;
							System.Collections.IEnumerator enumerator3 = htmlElementCollection3.GetEnumerator();
							while (enumerator3.MoveNext()) {
								IHTMLElement htmlElement3 = (mshtml.IHTMLElement)enumerator3.Current;
								if(htmlElement3.tagName.ToUpper().Equals("TR")) {
									// retrieve the elements within tr
									IHTMLElementCollection htmlElementCollection4 = (IHTMLElementCollection)htmlElement3.children;
									System.Collections.IEnumerator enumerator4 = htmlElementCollection4.GetEnumerator();
									while (enumerator4.MoveNext()) {
										IHTMLElement htmlElement4 = (mshtml.IHTMLElement)enumerator4.Current;
										if(htmlElement4.tagName.ToUpper().Equals("TD")) {
											// we can finally get to the file data
											string sOuterHTML		= htmlElement4.outerHTML;
											string sOuterText		= htmlElement4.outerText;
											string sInnerText		= htmlElement4.innerText;

											if (bFileDate == false) {
												// look for the file date of this group of file links
												if (sOuterText != null && sOuterText.ToUpper().Contains(sEraType.ToUpper())) {
													// Month names are matched case-sensitively and in
													// English; a cell with the ERA type but no month
													// name does not start a group.
													if (sInnerText != null && (sInnerText.Contains("January") || sInnerText.Contains("February") || sInnerText.Contains("March") || sInnerText.Contains("April") || sInnerText.Contains("May") || sInnerText.Contains("June") || sInnerText.Contains("July") || sInnerText.Contains("August") || sInnerText.Contains("September") || sInnerText.Contains("October") || sInnerText.Contains("November") || sInnerText.Contains("December"))) {
														// second part of the date is the full display date
														string sDisplayDate = sInnerText.Substring(sInnerText.IndexOf("-") + 2);
														bFileDate = true;

														// get the actual month
														string sSearchMonthString = "";
														// These are separate ifs, so when several month
														// names appear, the latest in calendar order wins.
														if (sInnerText.Contains("January")) {
															sFileDate = "-01";
															sSearchMonthString = "January";
														}
														if (sInnerText.Contains("February")) {
															sFileDate = "-02";
															sSearchMonthString = "February";
														}
														if (sInnerText.Contains("March")) {
															sFileDate = "-03";
															sSearchMonthString = "March";
														}
														if (sInnerText.Contains("April")) {
															sFileDate = "-04";
															sSearchMonthString = "April";
														}
														if (sInnerText.Contains("May")) {
															sFileDate = "-05";
															sSearchMonthString = "May";
														}
														if (sInnerText.Contains("June")) {
															sFileDate = "-06";
															sSearchMonthString = "June";
														}
														if (sInnerText.Contains("July")) {
															sFileDate = "-07";
															sSearchMonthString = "July";
														}
														if (sInnerText.Contains("August")) {
															sFileDate = "-08";
															sSearchMonthString = "August";
														}
														if (sInnerText.Contains("September")) {
															sFileDate = "-09";
															sSearchMonthString = "September";
														}
														if (sInnerText.Contains("October")) {
															sFileDate = "-10";
															sSearchMonthString = "October";
														}
														if (sInnerText.Contains("November")) {
															sFileDate = "-11";
															sSearchMonthString = "November";
														}
														if (sInnerText.Contains("December")) {
															sFileDate = "-12";
															sSearchMonthString = "December";
														}

														// get the rest of the date (2008, etc)
														string sSubMonthString		= sDisplayDate.Substring(sDisplayDate.IndexOf(sSearchMonthString) + (sSearchMonthString.Length + 1));
														// sDisplayDate starts two characters after the first '-',
														// so 'X - January 5, 2008' gives 'January 5, 2008'.
														// Skipping the month name and one space leaves '5,
														// 2008': the day is '5' and the year is everything
														// after ', ' to the end of the text.
														int iDayPosition			= sSubMonthString.IndexOf(",");
														string sFileDay				= sSubMonthString.Substring(0, iDayPosition);
														string sFileYear			= sSubMonthString.Substring(iDayPosition + 2);
														// Builds the same format as
														// GenerateDownloadDateRangeCombo: '-01052008' with
														// the year, '-0105-' without it.
														if (bIncludeYearInFile == true) {
															if (sFileDay.Length == 1)
																sFileDate = sFileDate + "0" + sFileDay + sFileYear;
															else
																sFileDate = sFileDate + sFileDay + sFileYear;
														}
														else {
															if (sFileDay.Length == 1)
																sFileDate = sFileDate + "0" + sFileDay + "-";
															else
																sFileDate = sFileDate + sFileDay + "-";
														}
													}
												}												
											}

											else if (bFileDate == true) {
												// look for the file link of this group of file links
												string sSearchText = "btnSelect('i";
												if (sOuterHTML != null && sOuterHTML.ToUpper().Contains(sSearchText.ToUpper())) {
													// retrieve the file from the select link
													int iPos			= sOuterHTML.ToUpper().IndexOf(sSearchText.ToUpper(), StringComparison.Ordinal);
													string sSubString	= sOuterHTML.Substring(iPos + sSearchText.Length);
													int iPos2			= sSubString.IndexOf("')");
													string sFile		= sSubString.Substring(0, iPos2);
													// Add throws on a file id already present; the
													// return stops after this first file.
													htFileList.Add(sFile, sFileDate);

													// exit
													return;
												}
											}

										}
									}
								}
							}
						}
					}
				}
			}
			#endregion

			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksFromMultiTableInFrame2() complete");
		

		}

		// clicks on a specified table column element (eg <td>) within a <table><tbody> element
		public void ClickTableDataElement(string sId) {
			// Searches the main document, not a frame, and clicks every TD whose id matches
			// ignoring case, not just the first. No match does nothing and reports nothing.
			WriteCaptureLogMessage("Web Driver method ClickTableDataElement() accessed");

			// get the html document
			HTMLDocument htmlDocument = (HTMLDocument) webMain.Document.DomDocument;
			IHTMLElementCollection htmlElementCollection = htmlDocument.all;
			System.Collections.IEnumerator enumerator = htmlElementCollection.GetEnumerator();

			#region Loop through elements in collection
			while (enumerator.MoveNext()) {
				IHTMLElement htmlElement = (mshtml.IHTMLElement)enumerator.Current;
				if(htmlElement.tagName.ToUpper().Equals("TABLE")) {
					// retrieve the type of elements within the table
					IHTMLElementCollection htmlElementCollection2 = (IHTMLElementCollection)htmlElement.children;
					System.Collections.IEnumerator enumerator2 = htmlElementCollection2.GetEnumerator();
					while (enumerator2.MoveNext()) {
						IHTMLElement htmlElement2 = (mshtml.IHTMLElement)enumerator2.Current;
						if(htmlElement2.tagName.ToUpper().Equals("TBODY")) {
							// retrieve the elements within the tbody
							IHTMLElementCollection htmlElementCollection3 = (IHTMLElementCollection)htmlElement2.children;
							System.Collections.IEnumerator enumerator3 = htmlElementCollection3.GetEnumerator();
							while (enumerator3.MoveNext()) {
								IHTMLElement htmlElement3 = (mshtml.IHTMLElement)enumerator3.Current;
								if(htmlElement3.tagName.ToUpper().Equals("TR")) {
									// retrieve the elements within tr
									IHTMLElementCollection htmlElementCollection4 = (IHTMLElementCollection)htmlElement3.children;
									System.Collections.IEnumerator enumerator4 = htmlElementCollection4.GetEnumerator();
									while (enumerator4.MoveNext()) {
										IHTMLElement htmlElement4 = (mshtml.IHTMLElement)enumerator4.Current;
										if(htmlElement4.tagName.ToUpper().Equals("TD")) {
											if (htmlElement4.id != null && htmlElement4.id.ToUpper().Equals(sId.ToUpper())) {
												// click it
												htmlElement4.click();	
											}
										}
									}
								}
							}
						}
					}
				}
			}
			#endregion

			WriteCaptureLogMessage("Web Driver method ClickTableDataElement() complete");
		

		}

	}

}
