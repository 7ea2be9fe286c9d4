/*
 * Starts the program: the constructor does all the setup and then hosts the Navinet form until it
 * closes. It logs the start, loads the startup script, initializes the web script and creates its
 * upload and download folders if they are absent, applies browser and registry settings, and
 * installs the pop-up and user-abort handlers. It then creates the web driver with the capture
 * log, runs the form, and finally quits the agent.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace WebEcs {

	public class ElvoBexMain:WebEcsBaseEx {

		#region Global Variables

		public int			iFilesDownloaded	= 0;
		public Hashtable	htViewerDateList	= new System.Collections.Hashtable();
		public Hashtable	htViewerFileList	= new System.Collections.Hashtable();
		public string		sViewerFileLink		= "";
		public string		sViewerFileName		= "";
		public int			iViewerFileNumber	= 0;
		public bool			bHMO				= true;

		public IeDriver									ieDriver				= null;
		public WebDriverEx								webDriver				= null;
		public Navinet									autoNavinet				= null;
		public WebScript								webScript				= null;
		public AutoDialog.AutoIePopUp				autoIePopUp				= null;
		public WebEcsBase.CheckForUserAbort	checkUserAbort			= null;

		#endregion

		[STAThread]
		static void Main( string[] args ) {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false); 
			// The new object is not kept; Main returns only after the Application.Run loop inside
			// the constructor has ended.
			new ElvoBexMain();
		}


		public ElvoBexMain() {
			WriteActivityFile("ElvoBex Web ECS Started");
			WriteCaptureFile("ElvoBex Web ECS Started", 1);

			// load startup script out of resource file
			LoadStartupScript();

			// initialize web script
			WriteCaptureFile("Initializing Web Script");
			webScript = new WebScript();
			// The folder checks and registry calls below read paths and host names from the web
			// script, so it must be initialized first.
			webScript.InitializeWebScript();

			// verify script containers
			if(!System.IO.Directory.Exists(webScript.sUploadDirectory)) {
				System.IO.Directory.CreateDirectory(webScript.sUploadDirectory);
			}
			if (!System.IO.Directory.Exists(webScript.sDownloadDirectory)) {
				System.IO.Directory.CreateDirectory(webScript.sDownloadDirectory);
			}

			// initialize os specifics
			InitializeOsSpecifics();

			// handle download preferences
			SetDownloadDirectoryInRegistry(webScript.sDownloadDirectory);

			// handle trusted sites
			SetWebsiteAsTrustedSiteInRegistry(webScript.sNavinetHost, webScript.sNavinetDomain);

			// disable pop up blocker
			DisableIePopupBlocker();

			// handle unhandled user dialogs
			autoIePopUp = new AutoDialog.AutoIePopUp(this,ieDriver,"ElvoBex.exe","ElvoBex.vshost.exe");

			// handle unexpected user aborts
			new WebEcsBase.CheckForUserAbort(this,ieDriver);

			// initialize the web driver
			WriteCaptureFile("Initializing Web Driver");
			webDriver = new WebDriverEx();
			webDriver.InitializeCaptureLog(XmlCaptureWriter);

			// web site
			autoNavinet = new Navinet(this);
			// Application.Run blocks until the form closes, so QuitWebAgent runs only after that.
			Application.Run(autoNavinet);

			// quit
			QuitWebAgent("ElvoBex");
		}

	}

}
