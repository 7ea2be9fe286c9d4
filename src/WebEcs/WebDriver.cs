using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using mshtml;

namespace WebEcs {

	/// <summary>
	/// Drives the embedded browser that the agent's form shows: navigation, edit boxes, forms and
	/// the documents of frames.
	/// </summary>
	public class WebDriver {

		#region Global Variables

		/// <summary>
		/// Created with the driver, so on the thread that makes it: the form's STA thread.
		/// </summary>
		public WebBrowser		webMain				= new WebBrowser();

		private XmlTextWriter	xmlCaptureWriter	= null;

		#endregion

		public WebBrowser GetWebBrowser() {
			return webMain;
		}

		#region Capture Log

		/// <summary>
		/// Keeps the capture log that WebEcsBase opened, so that the driver's entries go into it.
		/// </summary>
		public void InitializeCaptureLog(XmlTextWriter xmlCaptureWriterIn) {
			xmlCaptureWriter = xmlCaptureWriterIn;
			WriteCaptureLogMessage("Web Driver capture log initialized");
		}

		public void WriteCaptureLogMessage(string sMessage) {
			WebEcsBase.WriteCaptureEntry(xmlCaptureWriter, sMessage, 0);
		}

		#endregion

		#region Navigation

		public void NavigateToUrl(string sUrl) {
			WriteCaptureLogMessage("Web Driver method NavigateToUrl() accessed for '" + sUrl + "'");
			webMain.Navigate(sUrl);
			WriteCaptureLogMessage("Web Driver method NavigateToUrl() complete");
		}

		/// <summary>
		/// The title of the page shown.
		/// </summary>
		public string GetLocationName() {
			WriteCaptureLogMessage("Web Driver method GetLocationName() accessed");
			return webMain.DocumentTitle;
		}

		/// <summary>
		/// The address of the page shown, or empty when there is none.
		/// </summary>
		public string GetLocationUrl() {
			WriteCaptureLogMessage("Web Driver method GetLocationUrl() accessed");
			if (webMain.Url == null)
				return "";
			return webMain.Url.ToString();
		}

		#endregion

		#region Forms

		/// <summary>
		/// Sets the value of the page's input with this name or id.
		/// </summary>
		public void SetEditBoxValue(string sEditBoxName, string sValue) {
			WriteCaptureLogMessage("Web Driver method SetEditBoxValue() accessed for '" + sEditBoxName + "'");
			webMain.Document.All[sEditBoxName].SetAttribute("value", sValue);
			WriteCaptureLogMessage("Web Driver method SetEditBoxValue() complete");
		}

		public void SubmitFormByName(string sFormName) {
			WriteCaptureLogMessage("Web Driver method SubmitFormByName() accessed for '" + sFormName + "'");
			webMain.Document.Forms[sFormName].InvokeMember("submit");
			WriteCaptureLogMessage("Web Driver method SubmitFormByName() complete");
		}

		#endregion

		#region Frames

		public IHTMLDocument2 GetDocument2FromFrame(string sFrameName) {
			ArrayList alFrameList = new ArrayList();
			alFrameList.Add(sFrameName);
			return GetDocument2FromFrameList(alFrameList);
		}

		/// <summary>
		/// The document of the last frame in the list, each frame being found inside the one
		/// before it, the first in the page.
		/// </summary>
		public IHTMLDocument2 GetDocument2FromFrameList(ArrayList alFrameList) {
			WriteCaptureLogMessage("Web Driver method GetDocument2FromFrameList() accessed");
			HtmlWindow hwFrame = webMain.Document.Window;
			foreach (string sFrameName in alFrameList) {
				WriteCaptureLogMessage("Opening frame '" + sFrameName + "'");
				hwFrame = hwFrame.Frames[sFrameName];
			}
			WriteCaptureLogMessage("Web Driver method GetDocument2FromFrameList() complete");
			return (IHTMLDocument2)hwFrame.Document.DomDocument;
		}

		#endregion

	}

}
