/*
 * Drives a report website through a hosted WebBrowser: it logs in, opens the download page, then
 * steps through the listed report rows and downloads each one. The constructor picks screen
 * offsets by desktop DPI, empties the download folder and starts navigation. A chain of
 * DocumentCompleted handlers moves from the main page to the login page to the download page, each
 * handler unhooking itself and hooking the next; the last one starts the tAutomate thread.
 * Automate runs off the UI thread and names this window ("WebViewer") and its hidden button texts,
 * whose Click handlers run the step methods. Most steps move the real mouse cursor to an offset
 * from the form's top-left corner and send a click; progress is shared through fields on main such
 * as htViewerFileList, iViewerFileNumber, bHMO and iFilesDownloaded.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace WebEcs
{
	/// <summary>
	/// Browser form that automates the report download.
	/// </summary>
	public class Navinet : System.Windows.Forms.Form
	{
		/// <summary>
		/// Shared application object: supplies the web driver, script settings, credentials and log
		/// writers, and holds the file list, row number and HMO flag that Automate and the step
		/// methods exchange.
		/// </summary>
		private ElvoBexMain main;

		/// <summary>
		/// Only touched by Dispose, which disposes it when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Not created in InitializeComponent; the constructor takes it from main.webDriver before
		/// InitializeComponent sets its docking and adds it to Controls.
		/// </summary>
		private System.Windows.Forms.WebBrowser webBrowser;
		/// <summary>
		/// The step buttons are 5x5 pixels and sit under the docked browser; their text ("Login",
		/// "Search", "List", ...) is what Automate passes to AutomateDialogButtonEx, and each Click
		/// handler forwards to one step method.
		/// </summary>
		private System.Windows.Forms.Button loginButton;
		private System.Windows.Forms.Button noticeButton;
		private System.Windows.Forms.Button navigate1Button;
		private System.Windows.Forms.Button navigate2Button;
		private System.Windows.Forms.Button navigate3Button;
		private System.Windows.Forms.Button searchButton;
		private System.Windows.Forms.Button clearButton;
		private System.Windows.Forms.Button listButton;
		private System.Windows.Forms.Button selectButton;
		private System.Windows.Forms.Button downloadButton;
		private System.Windows.Forms.Button iacceptButton;
		private System.Windows.Forms.Button backButton;
		private System.Windows.Forms.Button exitButton;

		public string sUrlAccess = "";

		/// <summary>
		/// Runs the static Automate with main as its argument. It is started only from
		/// webBrowser_DocumentCompleted_DownloadPage, which unhooks itself first; a Thread object
		/// cannot be started twice, so a second Start would throw ThreadStateException.
		/// </summary>
		Thread tAutomate = new Thread(new ParameterizedThreadStart(Automate));

		/// <summary>
		/// Click targets as pixel offsets from the form's Location, the outer top-left corner
		/// including the title bar, not the client area. These initial values match the non-120-DPI
		/// set, and the constructor reassigns every one of them anyway.
		/// </summary>
		private int    iTransactionPageButtonX				= 100;
		private int    iTransactionPageButtonY				= 245;

		private int    iSearchButtonX						= 375;
		private int    iSearchButtonY						= 275;

		private int    iClearButtonX						= 475;
		private int    iClearButtonY						= 275;
		
		private int    iSelectButtonX						= 775;
		private int    iSelectButtonY						= 335;

		private int    iDownloadButtonX						= 390;
		private int    iDownloadButtonY						= 575;

		private int	  iIAcceptButtonX						= 380;
		private int	  iIAcceptButtonY						= 325;

		private int	  iRelistLinkX							= 300;
		private int	  iRelistLinkY							= 115;

		private int	  iBackLinkX							= 450;
		private int	  iBackLinkY							= 115;

		private int	  iLogOffX								= 790;
		private int	  iLogOffY								= 40;

		/// <summary>
		/// Constructor for Navinet.
		/// </summary>
		/// <param name="mainIn">The main application object</param>
		public Navinet(ElvoBexMain mainIn)
		{
			// Must come first, because the next line needs main.webDriver.
			main = mainIn;

			// Must run before InitializeComponent, which configures webBrowser and would otherwise
			// dereference a null field.
			webBrowser = main.webDriver.GetWebBrowser();

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Suppressing script errors stops the browser from showing script-error dialogs, which
			// would block a run that has no user at the screen.
			webBrowser.Visible                 = true;
			webBrowser.ScriptErrorsSuppressed  = true;

			loginButton.Click                 += new System.EventHandler(this.loginButton_Click);
			noticeButton.Click                += new System.EventHandler(this.noticeButton_Click);
			navigate1Button.Click             += new System.EventHandler(this.navigateButton1_Click);
			navigate2Button.Click             += new System.EventHandler(this.navigateButton2_Click);
			navigate3Button.Click             += new System.EventHandler(this.navigateButton3_Click);
			searchButton.Click                += new System.EventHandler(this.searchButton_Click);
			clearButton.Click                 += new System.EventHandler(this.clearButton_Click);
			listButton.Click                  += new System.EventHandler(this.listButton_Click);
			selectButton.Click                += new System.EventHandler(this.selectButton_Click);
			downloadButton.Click              += new System.EventHandler(this.downloadButton_Click);
			iacceptButton.Click               += new System.EventHandler(this.iacceptButton_Click);
			backButton.Click                  += new System.EventHandler(this.backButton_Click);
			exitButton.Click                  += new System.EventHandler(this.exitButton_Click);

			// A Graphics for the zero window handle refers to the desktop, so GetDeviceCaps reads
			// the display DPI rather than this form's DPI.
			Graphics g = Graphics.FromHwnd(IntPtr.Zero);
			IntPtr desktop = g.GetHdc();
			// GDI index 88 is LOGPIXELSX and 90 is LOGPIXELSY: the horizontal and vertical DPI.
			int iDpiX = NativeWin32.GetDeviceCaps(desktop, 88);
			int iDpiY = NativeWin32.GetDeviceCaps(desktop, 90);
			// The HDC from GetHdc has to be released before the Graphics is disposed.
			g.ReleaseHdc(desktop);
			g.Dispose();

			// Only exactly 120 DPI on both axes (125% scaling) selects this set; any other value,
			// such as 96 or 144, uses the else set. The values were chosen one by one rather than
			// scaled: Select X is 1035 here against 775 at the other setting, not 775 × 1.25.
			if (iDpiX == 120 && iDpiY == 120)
			{
				iTransactionPageButtonX = 100;
				iTransactionPageButtonY = 265;

				iSearchButtonX = 500;
				iSearchButtonY = 285;

				iClearButtonX = 600;
				iClearButtonY = 275;

				iSelectButtonX = 1035;
				iSelectButtonY = 365;	
					
				iDownloadButtonX = 510;
				iDownloadButtonY = 715;

				iIAcceptButtonX = 500;
				iIAcceptButtonY = 355;

				iRelistLinkX = 300;
				iRelistLinkY = 125;

				iBackLinkX = 450;
				iBackLinkY = 125;

				iLogOffX = 790;
				iLogOffY = 40;
			}
			else
			{
				// Same values as the field initializers.
				iTransactionPageButtonX = 100;
				iTransactionPageButtonY = 245;

				iSearchButtonX = 375;
				iSearchButtonY = 275;

				iClearButtonX = 475;
				iClearButtonY = 275;

				iSelectButtonX = 775;
				iSelectButtonY = 335;	
					
				iDownloadButtonX = 390;
				iDownloadButtonY = 575;

				iIAcceptButtonX = 380;
				iIAcceptButtonY = 325;

				iRelistLinkX = 300;
				iRelistLinkY = 115;

				iBackLinkX = 450;
				iBackLinkY = 115;

				iLogOffX = 790;
				iLogOffY = 40;
			}

			// Logs the DPI and one chosen offset so a capture file shows which coordinate set the
			// run used.
			main.WriteCaptureFile("iDpiX = " + iDpiX 
						   + ", iDpiY = " + iDpiY, 0);

			main.WriteCaptureFile("iTransactionPageButtonX = " + iTransactionPageButtonX 
						   + ", iTransactionPageButtonY = " + iTransactionPageButtonY, 0);


			// Clears the download folder before any navigation, so downloads from earlier runs are
			// removed before this run's files arrive.
			EmptyDownloadFolder();

			// The first handler is hooked before navigation starts so that the first
			// DocumentCompleted is not missed.
			webBrowser.DocumentCompleted		  += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted_MainPage);

			NavigateToWebsite();

		}

		/// <summary>
		/// This and the following handlers each forward one button click to one step method;
		/// Automate reaches the steps only through these buttons.
		/// </summary>
		private void loginButton_Click(object sender, System.EventArgs e)
		{
			LoginToWebsite();
		}

		private void noticeButton_Click(object sender, System.EventArgs e)
		{
			PasswordChangeNotice();
		}
		
		private void navigateButton1_Click(object sender, System.EventArgs e)
		{
			NavigateToElvoBexPage();
		}


		private void navigateButton2_Click(object sender, System.EventArgs e)
		{
			NavigateToTransactionPage1();
		}

		private void navigateButton3_Click(object sender, System.EventArgs e)
		{
			NavigateToTransactionPage2();
		}

		private void searchButton_Click(object sender, System.EventArgs e)
		{
			SearchForReports();
		}

		private void clearButton_Click(object sender, System.EventArgs e)
		{
			ClearForReports();
		}

		private void listButton_Click(object sender, System.EventArgs e)
		{
			GenerateDownloadFileList();
		}

		private void selectButton_Click(object sender, System.EventArgs e)
		{
			SelectReportByRow();
		}

		private void downloadButton_Click(object sender, System.EventArgs e)
		{
			ClickDownloadButton();
		}

		private void iacceptButton_Click(object sender, System.EventArgs e)
		{
			ClickIAcceptButton();
		}

		private void backButton_Click(object sender, System.EventArgs e)
		{
			GoBackToListing();
		}

		private void exitButton_Click(object sender, System.EventArgs e)
		{
			LogOutFromWebsite();
		}




		/// <summary>
		/// DocumentCompleted can fire more than once per page, so the handler does nothing until
		/// the check passes. Removing a freshly created delegate works because delegates compare
		/// equal when they have the same target and method.
		/// </summary>
		private void webBrowser_DocumentCompleted_MainPage(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
		{
			if (NavigatedToWebsite())
			{
				webBrowser.DocumentCompleted      -= new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted_MainPage);
				webBrowser.DocumentCompleted	  += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted_LoginPage);

				LoginToWebsite();
			}
		}

		/// <summary>
		/// Second stage: waits until the page title shows a logged-in page, then swaps in the
		/// download-page handler and navigates there.
		/// </summary>
		private void webBrowser_DocumentCompleted_LoginPage(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
		{
			if (LoggedInToWebsite())
			{	
				webBrowser.DocumentCompleted      -= new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted_LoginPage);
				webBrowser.DocumentCompleted	  += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted_DownloadPage);

				NavigateToElvoBexPage();
			}
		}

		/// <summary>
		/// Last stage: unhooks itself so later page loads, caused by Automate's clicks, start
		/// nothing. It then starts the automation thread exactly once.
		/// </summary>
		private void webBrowser_DocumentCompleted_DownloadPage(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
		{
			if (NavigatedToElvoBexPage())
			{	
				webBrowser.DocumentCompleted      -= new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted_DownloadPage);
				tAutomate.Start(main);

			}
		}



		//============================ PUBLIC =================================
		//======================= WEBSITE NAVIGATION ==========================
		public void NavigateToWebsite()
		{
			// Navigation failures are logged through WriteExceptionError and are not rethrown; the
			// handler chain then simply waits for a DocumentCompleted that passes its check.
			try
			{
				main.WriteActivityFile("Navigating to URL " + main.webScript.sNavinetUrl);
				main.WriteCaptureFile("Navigating to URL " + main.webScript.sNavinetUrl, 0);
				main.webDriver.NavigateToUrl(main.webScript.sNavinetUrl);
			}
			catch (Exception ex)
			{
				main.WriteExceptionError("Cannot access '" + main.webScript.sNavinetUrl + "' ", ex);
			}
		}

		public bool NavigatedToWebsite()
		{
			// The handlers treat a true result as "the page is ready to act on".
			return main.CheckForUrlNotRetrievedError(main.webDriver, main.webScript.sNavinetUrl);
		}
		//======================= LOGIN LOGOUT PROCESS ==========================
		public void LoginToWebsite()
		{
			// Fills the username and password boxes by their element names and then submits the
			// sign-in form by name. The capture log masks the password, but the username is
			// written in clear.
			try
			{
				main.WriteActivityFile("Logging in to ElvoBex website");
				main.WriteCaptureFile("Setting login ID edit box '" + main.webScript.sNavinetUsernameEditbox 
					+ "' with login ID '" + main.sUsername + "'", 0);
				main.webDriver.SetEditBoxValue(main.webScript.sNavinetUsernameEditbox, main.sUsername);
			
				main.WriteCaptureFile("Setting password edit box '" + main.webScript.sNavinetPasswordEditbox 
					+ "' with password '********'", 0);
				main.webDriver.SetEditBoxValue(main.webScript.sNavinetPasswordEditbox, main.sPassword);
				
				main.WriteCaptureFile("Clicking button '" + main.webScript.sNavinetLoginButton + "' to log into Navinet", 0);
				main.webDriver.SubmitFormByName(main.webScript.sNavinetSignInForm);
			}
			catch (Exception ex)
			{
				main.WriteExceptionError("Cannot login to website", ex);
			}
		}

		public bool LoggedInToWebsite()
		{
			// Decides by page title, with three outcomes. "NaviNet Sign In" means the credentials
			// were rejected: the error is logged, the form is disposed and Application.Exit is
			// called, after which execution falls through and returns false. "NaviNet Home" or
			// "NaviNet" returns true. Any other title, such as a page still loading, returns
			// false.
			try
			{
				string sPageTitle = main.webDriver.GetLocationName();
				main.WriteCaptureFile(sPageTitle, 0);

				if (sPageTitle.Equals("NaviNet Sign In"))
				{
					main.WriteActivityFile("Login failed, Username and/or Password is invalid");
					main.WriteCaptureFile("Login failed, Username and/or Password is invalid", 0);
					main.WriteErrorFile("Login failed, Username and/or Password is invalid", main.USER_LOGIN_ERROR);
					Dispose();
					System.Windows.Forms.Application.Exit();
				}
				
				if (sPageTitle.Equals("NaviNet Home") || sPageTitle.Equals("NaviNet"))
				{
					main.WriteActivityFile("Login was successful, loaded Providers page " + sPageTitle);
					main.WriteCaptureFile("Login was successful, loaded page " + sPageTitle, 0);
					return true;
				}
				return false;
			}
			catch (Exception ex)
			{
				main.WriteExceptionError("Cannot login to website", ex);
				return false;
			}
		}

		public void PasswordChangeNotice()
		{
			string sPageTitle = main.webDriver.GetLocationName();
			string sPageUrl   = main.webDriver.GetLocationUrl();
		}


		//=============================== Lookup Download Page =====================================
	
		public void NavigateToElvoBexPage()
		{
			// Checks the title again before moving on, so nothing happens unless a logged-in title
			// is showing. It navigates straight to sNavinetDownloadUrl rather than clicking the
			// link named in the log text.
			try
			{
				if (LoggedInToWebsite())
				{
					main.WriteCaptureFile("Login was successful", 0);

					main.WriteActivityFile("Clicking link '" + main.webScript.sNavinetElvoBexLink + "' to navigate to Lakeside Health web page");
					main.WriteCaptureFile("Clicking link '" + main.webScript.sNavinetElvoBexLink + "' to navigate to Lakeside Health web page", 0);
					main.webDriver.NavigateToUrl(main.webScript.sNavinetDownloadUrl);
				}
			}
			catch (Exception ex)
			{
				main.WriteExceptionError("Cannot access '" + main.webScript.sNavinetUrl + "' ", ex);
			}
		}

		public bool NavigatedToElvoBexPage()
		{
			// Checks against sNavinetUrl, the same URL as NavigatedToWebsite, not the download
			// URL.
			return main.CheckForUrlNotRetrievedError(main.webDriver, main.webScript.sNavinetUrl);
		}

		/// <summary>
		/// Goes to the same URL as NavigateToElvoBexPage but without the login check.
		/// </summary>
		public void NavigateToTransactionPage1()
		{
			try
			{
				main.WriteActivityFile("Navigating to JALTETO report download page");
				main.WriteCaptureFile("Navigating to JALTETO report download page", 0);
				main.webDriver.NavigateToUrl(main.webScript.sNavinetDownloadUrl);
			}
			catch (Exception ex)
			{
				main.WriteExceptionError("Cannot access '" + main.webScript.sNavinetUrl + "' ", ex);
			}
		}

		public void NavigateToTransactionPage2()
		{
			try
			{	
				// This is the step to get around the mouse move off the form issue which sets our controls to disabled
				for (int i = 0;i < 150;i++)
				{
					//a little move then we will pause
					Cursor.Position = new System.Drawing.Point(Cursor.Position.X + 1, Cursor.Position.Y);
					System.Threading.Thread.Sleep(1);
				}
				// LEFTDOWN and LEFTUP together send a press and a release in one call. Without a
				// MOVE flag, mouse_event ignores the coordinate arguments, so the click lands at
				// the current cursor position.
				NativeWin32.mouse_event(NativeWin32.MouseEventFlags.LEFTDOWN | NativeWin32.MouseEventFlags.LEFTUP,
					Cursor.Position.X, Cursor.Position.Y,	0, 0);
			}
			catch (Exception ex)
			{
				main.WriteExceptionError("Cannot access '" + main.webScript.sNavinetUrl + "' ", ex);
			}
		}

		public bool NavigatedToTransactionPage()
		{
			// Uses the same URL check as the other two Navigated methods.
			return main.CheckForUrlNotRetrievedError(main.webDriver, main.webScript.sNavinetUrl);
		}
		//=============================== Transaction Page =====================================
		// Clear the previous report search
		public void ClearForReports()
		{
			// Every click step follows the same pattern: place the cursor at Location plus the
			// offset, clip it to the form's screen rectangle, then click. At 96 DPI with the form
			// at (0, 0), the relist link is clicked at (300, 115). The clip stays in force after
			// the method returns.
			try
			{
				main.WriteActivityFile("Clearing Previous Report Search");
				main.WriteCaptureFile("Clearing Previous Report Search", 0);

				this.Cursor       = new Cursor(Cursor.Current.Handle);
				Cursor.Position   = new Point(Location.X + iRelistLinkX, Location.Y + iRelistLinkY);
				Cursor.Clip       = new System.Drawing.Rectangle (Location, Size);

			    NativeWin32.mouse_event(NativeWin32.MouseEventFlags.LEFTDOWN | NativeWin32.MouseEventFlags.LEFTUP, 
					Cursor.Position.X, Cursor.Position.Y,	0, 0);
			}
			catch (Exception ex)
			{
				main.WriteExceptionError("Searching for Reports", ex);
			}
		}
		
		// Submit site ID and report type to get file listings
		public void SearchForReports()
		{
			try
			{
				main.WriteActivityFile("Searching for Reports");
				main.WriteCaptureFile("Searching for Reports", 0);

				ArrayList alFrames = new ArrayList();
				// Both drop-downs are found inside this single named frame.
				alFrames.Add(main.webScript.sAppContentFrameName);
				// Both branches set the provider to sSubmitterId. Only the report-type option
				// changes: HMO when bHMO is true, FPLIC otherwise.
				if (main.bHMO)
				{
					main.webDriver.SetDropBoxValueInFrameList2(alFrames, main.webScript.sProviderSelectionName, main.sSubmitterId);
					main.webDriver.SetDropBoxValueInFrameList2(alFrames, main.webScript.sReportTypeSelectionName, main.webScript.sReportTypeHmoEraOption);
				}
				else
				{
					main.webDriver.SetDropBoxValueInFrameList2(alFrames, main.webScript.sProviderSelectionName, main.sSubmitterId);
					main.webDriver.SetDropBoxValueInFrameList2(alFrames, main.webScript.sReportTypeSelectionName, main.webScript.sReportTypeFplicEraOption);
				}

				this.Cursor = new Cursor(Cursor.Current.Handle);
				// The drop-downs are set through the driver, but the search itself is started with
				// a real click at the stored offset.
				Cursor.Position = new Point(Location.X + iSearchButtonX, Location.Y + iSearchButtonY);
				Cursor.Clip = new System.Drawing.Rectangle (Location, Size);

				NativeWin32.mouse_event(NativeWin32.MouseEventFlags.LEFTDOWN | NativeWin32.MouseEventFlags.LEFTUP, 
					Cursor.Position.X, Cursor.Position.Y,	0, 0);
			}
			catch (Exception ex)
			{
				main.WriteExceptionError("Searching for Reports", ex);
			}
		}

		// Empty the download folder
		public void EmptyDownloadFolder()
		{
			// GetFiles runs before the try, so a missing directory throws out of this method and
			// out of the constructor. Inside the try, a failed delete is logged and stops the
			// loop, leaving the remaining files in place. Subdirectories are not touched.
			System.IO.DirectoryInfo directory = new System.IO.DirectoryInfo(main.webScript.sDownloadDirectory);
			System.IO.FileInfo[] files        = directory.GetFiles("*.*");

			try
			{
				main.WriteCaptureFile("Emptying download directory of previously downloaded files", 0);
				foreach (System.IO.FileInfo file in files)
				{
					file.Delete();
				}
			}
			catch(Exception ex)
			{
				main.WriteExceptionError("Could not empty download folder", ex);
			}
		}

		// Generate all available downloadable files
		public void GenerateDownloadFileList()
		{
			try
			{
				main.WriteActivityFile("Generating Download file list");
				main.WriteCaptureFile("Generating Download file list", 0);
				// With both From and Thru dates present, the date list is rebuilt for the range
				// and the file list is filtered by it. If either date is empty, the driver
				// overload that takes the bHMO flag is used instead.
				if (main.sDownloadFrom.Length > 0 && main.sDownloadThru.Length > 0)
				{
					main.htViewerDateList.Clear();
					main.GenerateDownloadDateRangeCombo(main.sDownloadFrom, main.sDownloadThru, main.htViewerDateList, main.bHMO);
				}
				string sReportType = "";
				if (main.bHMO)
				{
					sReportType = main.webScript.sReportTypeHmoEraOption;
				}
				else
				{
					sReportType = main.webScript.sReportTypeFplicEraOption;
				}

				// Cleared on every call, so Automate's Count check only sees rows found by the
				// latest List step.
				main.htViewerFileList.Clear();
				if (main.sDownloadFrom.Length > 0 && main.sDownloadThru.Length > 0)
				{

					main.webDriver.GetFileNamesAndLinksFromMultiTableInFrame2(main.webScript.sAppContentFrameName,
						sReportType, main.htViewerDateList, main.htViewerFileList);
				}
				else
				{
					main.webDriver.GetFileNamesAndLinksFromMultiTableInFrame2(main.webScript.sAppContentFrameName,
						sReportType, main.htViewerFileList, main.bHMO);
				}
			}
			catch (Exception ex)
			{
				main.WriteExceptionError("", ex);
			}
		}

		// Select report by row after downloadfilelist loop complete
		public void SelectReportByRow()
		{
			// Rows are spaced 25 pixels apart at both DPI settings, and iViewerFileNumber is
			// 1-based. For row 3 at 96 DPI: iTopDiff = (3 − 1) × 25 = 50, so Y = Location.Y + 335
			// + 50. Row 1 adds nothing.
			int iTopDiff = (main.iViewerFileNumber - 1) * 25;
			this.Cursor       = new Cursor(Cursor.Current.Handle);
			Cursor.Position   = new Point(Location.X + iSelectButtonX, Location.Y + iSelectButtonY + iTopDiff);
			Cursor.Clip       = new System.Drawing.Rectangle (Location, Size);

			NativeWin32.mouse_event(NativeWin32.MouseEventFlags.LEFTDOWN | NativeWin32.MouseEventFlags.LEFTUP, 
				Cursor.Position.X, Cursor.Position.Y,	0, 0);
		}

		// Download file selected after clicking select button
		public void ClickDownloadButton()
		{
			// Clicks the download button on the page shown after Select; it depends on that page
			// having finished loading.
			this.Cursor       = new Cursor(Cursor.Current.Handle);
			Cursor.Position   = new Point(Location.X + iDownloadButtonX, Location.Y + iDownloadButtonY);
			Cursor.Clip       = new System.Drawing.Rectangle (Location, Size);

			NativeWin32.mouse_event(NativeWin32.MouseEventFlags.LEFTDOWN | NativeWin32.MouseEventFlags.LEFTUP, 
				Cursor.Position.X, Cursor.Position.Y,	0, 0);
		}

		// Accept download button for file selected after clicking select button
		public void ClickIAcceptButton()
		{
			// Clicks the accept button of the download terms at the stored offset.
			this.Cursor       = new Cursor(Cursor.Current.Handle);
			Cursor.Position   = new Point(Location.X + iIAcceptButtonX, Location.Y + iIAcceptButtonY);
			Cursor.Clip       = new System.Drawing.Rectangle (Location, Size);

			NativeWin32.mouse_event(NativeWin32.MouseEventFlags.LEFTDOWN | NativeWin32.MouseEventFlags.LEFTUP, 
				Cursor.Position.X, Cursor.Position.Y,	0, 0);
		}

		// Go back to listing to select next from list
		public void GoBackToListing()
		{
			// Go back to downloadfile list page to select next report
			this.Cursor       = new Cursor(Cursor.Current.Handle);
			// Clicks the back link so the listing page is shown again for the next row.
			Cursor.Position   = new Point(Location.X + iBackLinkX, Location.Y + iBackLinkY);
			Cursor.Clip       = new System.Drawing.Rectangle (Location, Size);

			NativeWin32.mouse_event(NativeWin32.MouseEventFlags.LEFTDOWN | NativeWin32.MouseEventFlags.LEFTUP, 
				Cursor.Position.X, Cursor.Position.Y,	0, 0);
		}
		// Logout and close Viewer
		public void LogOutFromWebsite()
		{
			// Clicks the log-off link, then disposes the form, which also disposes the hosted
			// browser as a child control.
			this.Cursor       = new Cursor(Cursor.Current.Handle);
			Cursor.Position   = new Point(Location.X + iLogOffX, Location.Y + iLogOffY);
			Cursor.Clip       = new System.Drawing.Rectangle (Location, Size);

			NativeWin32.mouse_event(NativeWin32.MouseEventFlags.LEFTDOWN | NativeWin32.MouseEventFlags.LEFTUP, 
				Cursor.Position.X, Cursor.Position.Y,	0, 0);

			Dispose();
		}
		public static void Automate(object oObject)
		{
			// Runs on tAutomate, not the UI thread. It never touches the form directly; it only
			// names the window and its buttons and relies on fixed sleeps for page loads. Before
			// the first row it waits at least 5 + 7.5 + 7.5 = 20 s, and each row in the first pass
			// costs at least 5 + 5 + 0.5 + 5 + 10 = 25.5 s plus the download itself.
			ElvoBexMain main = (ElvoBexMain)oObject;
			AutoDialog autoDialog  = new AutoDialog(main);

			// Wait for login processing to occur (5 Seconds)
			System.Threading.Thread.Sleep(5000);

			// Both the window title and the button texts must match InitializeComponent
			// ("WebViewer", "Search", ...).
			autoDialog.AutomateDialogButtonEx("WebViewer", "Search");

			// Wait for search processing to occur
			System.Threading.Thread.Sleep(7500);

			autoDialog.AutomateDialogButtonEx("WebViewer", "List");

			// Wait for list to occur
			System.Threading.Thread.Sleep(7500);

			// If no list was returned the page was not loaded yet, so try again
			if (main.htViewerFileList.Count == 0)
			{
				autoDialog.AutomateDialogButtonEx("WebViewer", "Search");

				// Wait for search processing to occur
				System.Threading.Thread.Sleep(12500);

				autoDialog.AutomateDialogButtonEx("WebViewer", "List");

				// Wait for list to occur
				System.Threading.Thread.Sleep(12500);
			}

			// Start the loop
			// Download each listed report by row
			main.WriteCaptureFile("Begin looping through remittance file links for downloading", 0);
			// Hashtable enumeration order is unspecified, so rows are not necessarily visited in
			// numeric order.
			foreach (DictionaryEntry deLink in main.htViewerFileList)
			{
				string sKey = deLink.Key.ToString();
				string sValue = deLink.Value.ToString();

				main.WriteActivityFile("Attempting to download remittance file in row '" + sKey + "'");
				main.WriteCaptureFile("Attempting to download remittance file in row '" + sKey + "'", 0);
				// Each key must parse as an integer row number, or Convert.ToInt32 throws on this
				// thread. These two fields are what SelectReportByRow reads when the Select button
				// fires.
				main.iViewerFileNumber    = Convert.ToInt32(sKey);
				main.sViewerFileName      = sValue;

				autoDialog.AutomateDialogButtonEx("WebViewer", "Select");

				// Wait for select processing to occur (5 Seconds)
				System.Threading.Thread.Sleep(5000);

				autoDialog.AutomateDialogButtonEx("WebViewer", "Download");

				// Wait for download to start processing to occur (5 Seconds)
				System.Threading.Thread.Sleep(5000);

				autoDialog.AutomateDialogButtonEx("WebViewer", "IAccept");

				// Wait a little bit to see if the iAccept file dlg displays
				System.Threading.Thread.Sleep(500);

				// The directory, the file name (passed twice), 60 and the current count go to the
				// download helper. FileDownloaded is read straight after construction with no wait
				// in between, and only a true result advances the counter.
				AutoDialog.AutoFileDownload autodownload = new AutoDialog.AutoFileDownload(main, main.autoIePopUp, main.webScript.sDownloadDirectory, sValue, sValue, 60, main.iFilesDownloaded);

				if (autodownload.FileDownloaded == true)
				{
					main.WriteActivityFile("ECS report file '" + sValue + "' downloaded");
					main.iFilesDownloaded = main.iFilesDownloaded +1;
					main.WriteCaptureFile(main.iFilesDownloaded + " Files have now been downloaded", 0);
				}

				// Wait for downloading file list to occur, get ready to click button on page for next time (5 Seconds)
				System.Threading.Thread.Sleep(5000);

				// Waits 10 s after Back in this pass and 5 s in the second pass.
				autoDialog.AutomateDialogButtonEx("WebViewer", "Back");

				// Wait for the listing to reload (10 Seconds)
				System.Threading.Thread.Sleep(10000);
			}
			// Clearing bHMO makes SearchForReports and GenerateDownloadFileList use the FPLIC
			// report type for the second pass.
			main.bHMO = false;

			// Clear the previous search
			autoDialog.AutomateDialogButtonEx("WebViewer", "Clear");

			// Wait for the clear to complete (5 Seconds)
			System.Threading.Thread.Sleep(5000);

			// Second pass: the same Search and List sequence, now with bHMO false, which refills
			// htViewerFileList.
			autoDialog.AutomateDialogButtonEx("WebViewer", "Search");

			// Wait for search processing to occur
			System.Threading.Thread.Sleep(7500);

			autoDialog.AutomateDialogButtonEx("WebViewer", "List");

			// Pause to let list be created
			System.Threading.Thread.Sleep(7500);

			// The same single retry as in the first pass.
			if (main.htViewerFileList.Count == 0)
			{
				autoDialog.AutomateDialogButtonEx("WebViewer", "Search");

				// Wait for search processing to occur
				System.Threading.Thread.Sleep(12500);

				autoDialog.AutomateDialogButtonEx("WebViewer", "List");

				// Wait for list to occur
				System.Threading.Thread.Sleep(12500);
			}

			// Start the loop
			// The report type has changed, so the list is generated again
			main.WriteCaptureFile("Begin looping through remittance file links for downloading", 0);
			// Same per-row steps as the first loop. iFilesDownloaded keeps counting up from the
			// first pass's total.
			foreach (DictionaryEntry deLink in main.htViewerFileList)
			{
				string sKey = deLink.Key.ToString();
				string sValue = deLink.Value.ToString();

				main.WriteActivityFile("Attempting to download remittance file in row '" + sKey + "'");
				main.WriteCaptureFile("Attempting to download remittance file in row '" + sKey + "'", 0);

				// Overwrites the row and file name left over from the first pass.
				main.iViewerFileNumber    = Convert.ToInt32(sKey);
				main.sViewerFileName      = sValue;

				autoDialog.AutomateDialogButtonEx("WebViewer", "Select");

				// Wait for select processing to occur (5 Seconds)
				System.Threading.Thread.Sleep(5000);

				autoDialog.AutomateDialogButtonEx("WebViewer", "Download");

				// Wait for download to start processing to occur (5 Seconds)
				System.Threading.Thread.Sleep(5000);

				autoDialog.AutomateDialogButtonEx("WebViewer", "IAccept");

				// Wait a little bit to see if the iAccept file dlg displays
				System.Threading.Thread.Sleep(500);

				AutoDialog.AutoFileDownload autodownload = new AutoDialog.AutoFileDownload(main, main.autoIePopUp, main.webScript.sDownloadDirectory, sValue, sValue, 60, main.iFilesDownloaded);

				if (autodownload.FileDownloaded == true)
				{
					main.WriteActivityFile("ECS report file '" + sValue + "' downloaded");
					main.iFilesDownloaded = main.iFilesDownloaded +1;
					main.WriteCaptureFile(main.iFilesDownloaded + " Files have now been downloaded", 0);
				}


				// Wait for downloading file list to occur, get ready to click button on page for next time (5 Seconds)
				System.Threading.Thread.Sleep(5000);

				autoDialog.AutomateDialogButtonEx("WebViewer", "Back");

				// Wait for the listing to reload (5 Seconds)
				System.Threading.Thread.Sleep(5000);
			}

			// Wait for back function to complete
			System.Threading.Thread.Sleep(5000);

			// The Exit button runs LogOutFromWebsite, which clicks log-off and disposes this form.
			autoDialog.AutomateDialogButtonEx("WebViewer", "Exit");

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Standard dispose pattern: managed components are disposed only when called from
			// Dispose(), not from a finalizer.
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.loginButton = new System.Windows.Forms.Button();
			this.noticeButton = new System.Windows.Forms.Button();
			this.navigate1Button = new System.Windows.Forms.Button();
			this.navigate2Button = new System.Windows.Forms.Button();
			this.navigate3Button = new System.Windows.Forms.Button();
			this.searchButton = new System.Windows.Forms.Button();
			this.clearButton = new System.Windows.Forms.Button();
			this.listButton = new System.Windows.Forms.Button();
			this.selectButton = new System.Windows.Forms.Button();
			this.downloadButton = new System.Windows.Forms.Button();
			this.iacceptButton = new System.Windows.Forms.Button();
			this.backButton = new System.Windows.Forms.Button();
			this.exitButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.loginButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			
			this.noticeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.navigate1Button.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			
			this.navigate2Button.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			
			this.navigate3Button.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			
			this.searchButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			
			this.clearButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
	
			this.listButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
	
			this.selectButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;

			this.downloadButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;

			this.iacceptButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
		
			this.backButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;

			this.exitButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
		
			// 
			// webBrowser
			// 
			this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowser.Location = new System.Drawing.Point(0, 0);
			this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser.Name = "webBrowser";
			this.webBrowser.Size = new System.Drawing.Size(823, 602);
			this.webBrowser.TabIndex = 0;	
			// 
			// loginButton
			//
			this.loginButton.Location = new System.Drawing.Point(1, 1);
			this.loginButton.Name = "loginButton";
			this.loginButton.Size = new System.Drawing.Size(5, 5);
			this.loginButton.TabIndex = 2;
			this.loginButton.Text = "Login";
			this.loginButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.loginButton.UseVisualStyleBackColor = true;
			// 
			// noticeButton
			//
			this.noticeButton.Location = new System.Drawing.Point(10, 10);
			this.noticeButton.Name = "noticeButton";
			this.noticeButton.Size = new System.Drawing.Size(5, 5);
			this.noticeButton.TabIndex = 2;
			this.noticeButton.Text = "Notice";
			this.noticeButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.noticeButton.UseVisualStyleBackColor = true;
			// 
			// navigate1Button
			//
			this.navigate1Button.Location = new System.Drawing.Point(15, 15);
			this.navigate1Button.Name = "navigate1Button";
			this.navigate1Button.Size = new System.Drawing.Size(5, 5);
			this.navigate1Button.TabIndex = 2;
			this.navigate1Button.Text = "Navigate1";
			this.navigate1Button.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.navigate1Button.UseVisualStyleBackColor = true;
			// 
			// navigate2Button
			//
			this.navigate2Button.Location = new System.Drawing.Point(20, 20);
			this.navigate2Button.Name = "navigate2Button";
			this.navigate2Button.Size = new System.Drawing.Size(5, 5);
			this.navigate2Button.TabIndex = 2;
			this.navigate2Button.Text = "Navigate2";
			this.navigate2Button.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.navigate2Button.UseVisualStyleBackColor = true;
			// 
			// navigate3Button
			//
			this.navigate3Button.Location = new System.Drawing.Point(25, 25);
			this.navigate3Button.Name = "navigate3Button";
			this.navigate3Button.Size = new System.Drawing.Size(5, 5);
			this.navigate3Button.TabIndex = 2;
			this.navigate3Button.Text = "Navigate3";
			this.navigate3Button.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.navigate3Button.UseVisualStyleBackColor = true;
			// 
			// searchButton
			//
			this.searchButton.Location = new System.Drawing.Point(30, 30);
			this.searchButton.Name = "searchButton";
			this.searchButton.Size = new System.Drawing.Size(5, 5);
			this.searchButton.TabIndex = 2;
			this.searchButton.Text = "Search";
			this.searchButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.searchButton.UseVisualStyleBackColor = true;
			// 
			// clearButton
			//
			this.clearButton.Location = new System.Drawing.Point(35, 35);
			this.clearButton.Name = "clearButton";
			this.clearButton.Size = new System.Drawing.Size(5, 5);
			this.clearButton.TabIndex = 2;
			this.clearButton.Text = "Clear";
			this.clearButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.clearButton.UseVisualStyleBackColor = true;
			// 
			// listButton
			//
			this.listButton.Location = new System.Drawing.Point(40, 40);
			this.listButton.Name = "listButton";
			this.listButton.Size = new System.Drawing.Size(5, 5);
			this.listButton.TabIndex = 2;
			this.listButton.Text = "List";
			this.listButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.listButton.UseVisualStyleBackColor = true;
			// 
			// selectButton
			//
			this.selectButton.Location = new System.Drawing.Point(45, 45);
			this.selectButton.Name = "selectButton";
			this.selectButton.Size = new System.Drawing.Size(5, 5);
			this.selectButton.TabIndex = 2;
			this.selectButton.Text = "Select";
			this.selectButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.selectButton.UseVisualStyleBackColor = true;
			// 
			// downloadButton
			//
			this.downloadButton.Location = new System.Drawing.Point(50, 50);
			this.downloadButton.Name = "downloadButton";
			this.downloadButton.Size = new System.Drawing.Size(5, 5);
			this.downloadButton.TabIndex = 2;
			this.downloadButton.Text = "Download";
			this.downloadButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.downloadButton.UseVisualStyleBackColor = true;
			// 
			// iacceptButton
			//
			this.iacceptButton.Location = new System.Drawing.Point(55, 55);
			this.iacceptButton.Name = "iacceptButton";
			this.iacceptButton.Size = new System.Drawing.Size(5, 5);
			this.iacceptButton.TabIndex = 2;
			this.iacceptButton.Text = "IAccept";
			this.iacceptButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.iacceptButton.UseVisualStyleBackColor = true;
			// 
			// backButton
			//
			this.backButton.Location = new System.Drawing.Point(60, 60);
			this.backButton.Name = "backButton";
			this.backButton.Size = new System.Drawing.Size(5, 5);
			this.backButton.TabIndex = 2;
			this.backButton.Text = "Back";
			this.backButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.backButton.UseVisualStyleBackColor = true;
			// 
			// exitButton
			//
			this.exitButton.Location = new System.Drawing.Point(65, 65);
			this.exitButton.Name = "exitButton";
			this.exitButton.Size = new System.Drawing.Size(5, 5);
			this.exitButton.TabIndex = 2;
			this.exitButton.Text = "Exit";
			this.exitButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.exitButton.UseVisualStyleBackColor = true;
			// 
			// Navinet
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(823, 602);
			this.Location = new System.Drawing.Point(0, 0);
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Controls.Add(this.webBrowser);
			this.Controls.Add(this.loginButton);
			this.Controls.Add(this.noticeButton);
			this.Controls.Add(this.navigate1Button);
			this.Controls.Add(this.navigate2Button);
			this.Controls.Add(this.navigate3Button);
			this.Controls.Add(this.searchButton);
			this.Controls.Add(this.clearButton);
			this.Controls.Add(this.listButton);
			this.Controls.Add(this.selectButton);
			this.Controls.Add(this.downloadButton);
			this.Controls.Add(this.iacceptButton);
			this.Controls.Add(this.backButton);
			this.Controls.Add(this.exitButton);
			this.Name = "WebViewer";
			this.Text = "WebViewer";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
