/*
 * Holds the settings a web automation run uses: a script version, upload and download folders, two
 * portal page addresses, host and domain names, and the frame, form, field, link and option names
 * it looks for on those pages. Each setting is a public field with a built-in default.
 * InitializeWebScript reads an XML file from a fixed path and passes each start element to
 * ProcessXmlElement, which replaces the field whose element name matches with that element's text.
 * The file can only override the defaults if InitializeWebScript is called before the fields are
 * read.
 */
namespace WebEcs
{
    public class WebScript
    {
        /// <summary>
        /// Fixed location of the XML settings file; only InitializeWebScript opens it.
        /// </summary>
        private const string ELVOBEX_SCRIPT_FILE = "c:\\norrimex\\ecs\\ElvoBex\\EcsElvoBexScript.ccs";

        /// <summary>
        /// Element names compared exactly and case-sensitively with the reader's Name, so an
        /// element with a namespace prefix or different casing is ignored.
        /// </summary>
        private const string SCRIPT_VERSION = "ScriptVersion";
        private const string UPLOAD_DIRECTORY = "UploadDirectory";
        private const string DOWNLOAD_DIRECTORY = "DownloadDirectory";

        private const string NAVINET_URL = "NavinetUrl";
        private const string NAVINET_HOST = "NavinetHost";
        private const string NAVINET_DOMAIN = "NavinetDomain";
        private const string NAVINET_MAIN_FRAME = "NavinetMainFrame";
        private const string NAVINET_CHILD_FRAME = "NavinetChildFrame";
        private const string NAVINET_USERNAME_EDITBOX = "NavinetUsernameEditbox";
        private const string NAVINET_PASSWORD_EDITBOX = "NavinetPasswordEditbox";
        private const string NAVINET_LOGIN_BUTTON = "NavinetLoginButton";
        private const string NAVINET_SIGN_IN_FORM = "NavinetSignInForm";
        private const string NAVINET_ELVOBEX_LINK = "NavinetElvoBexLink";
        private const string NAVINET_DOWNLOAD_URL = "NavinetDownloadUrl";
        private const string APP_CONTENT_FRAME_NAME = "AppContentFrameName";
        private const string PROVIDER_SELECTION_NAME = "ProviderSelectionName";
        private const string REPORT_TYPE_SELECTION_NAME = "ReportTypeSelectionName";
        private const string REPORT_TYPE_HMO_ERA_OPTION = "ReportTypeHmoEraOption";
        private const string REPORT_TYPE_FPLIC_ERA_OPTION = "ReportTypeFplicEraOption";

        /// <summary>
        /// These defaults stay in effect for any element the file lacks, and for every field when
        /// the file does not exist.
        /// </summary>
        public string sVersion = "0";
        public string sUploadDirectory = "c:\\norrimex\\ecs\\ElvoBex\\Upload\\";
        public string sDownloadDirectory = "c:\\norrimex\\ecs\\ElvoBex\\Download\\";

        public string sNavinetUrl = "https://navinet.navimedix.com/insurers/bc-nepa/claims-submission/professional-claim-entry-submission?start";
        public string sNavinetHost = "navinet";
        public string sNavinetDomain = "navimedix.com";
        public string sNavinetMainFrame = "appContentFrame";
        public string sNavinetChildFrame = "childFrame";
        public string sNavinetUsernameEditbox = "LoginPortletUsername";
        public string sNavinetPasswordEditbox = "LoginPortletPassword";
        public string sNavinetLoginButton = "btnSignInSubmit";
        public string sNavinetSignInForm = "signInForm";
        public string sNavinetElvoBexLink = "Blue Cross NEPA/FPH";
        public string sNavinetDownloadUrl = "https://navinet.navimedix.com/insurers/bc-nepa/report-downloads/provider-report-download?start";
        /// <summary>
        /// Has the same default as sNavinetMainFrame but is a separate setting, so changing one in
        /// the file leaves the other unchanged.
        /// </summary>
        public string sAppContentFrameName = "appContentFrame";
        public string sProviderSelectionName = "DISPLAY_GroupOrProviderNumber";
        public string sReportTypeSelectionName = "DISPLAY_ReportType";
        public string sReportTypeHmoEraOption = "BlueCare HMO Professional ERA";
        public string sReportTypeFplicEraOption = "BlueCare FPLIC Professional ERA";

        /// <summary>
        /// An absent file is skipped silently, leaving all defaults. Malformed XML raises an
        /// exception from the reader's Read calls, and fields set before the bad spot keep their
        /// new values.
        /// </summary>
        public void InitializeWebScript()
        {
            if (System.IO.File.Exists(ELVOBEX_SCRIPT_FILE))
            {
                using (System.Xml.XmlTextReader xtrReader = new System.Xml.XmlTextReader(ELVOBEX_SCRIPT_FILE))
                {
                    // With a null resolver the reader does not fetch external resources, such as a
                    // DTD the file refers to.
                    xtrReader.XmlResolver = null;
                    // Steps onto the first node, usually the declaration or the root element. The
                    // loop's own Read then moves past it, so that node never reaches
                    // ProcessXmlElement.
                    xtrReader.Read();
                    while (xtrReader.Read())
                    {
                        // IsStartElement skips whitespace, comments and processing instructions
                        // first. Nesting depth is not checked, so a matching element anywhere in
                        // the file counts, and a later duplicate overwrites an earlier value.
                        if (xtrReader.IsStartElement())
                        {
                            ProcessXmlElement(xtrReader);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expects the reader to be on a start element. A matching branch steps inside with Read
        /// and collects the text with ReadString, which leaves the reader on the element's end tag.
        /// That end tag has the same name, so none of the later checks, whose names all differ, can
        /// match again on the same call. Values are stored exactly as ReadString returns them, with
        /// no trailing backslash added to folder paths.
        /// </summary>
        public void ProcessXmlElement(System.Xml.XmlTextReader xtrReader)
        {
            // Example: an element named ScriptVersion containing 3 sets sVersion to "3" and
            // replaces the default "0".
            if (xtrReader.Name == SCRIPT_VERSION)
            {
                xtrReader.Read();
                sVersion = xtrReader.ReadString();
            }
            if (xtrReader.Name == UPLOAD_DIRECTORY)
            {
                xtrReader.Read();
                sUploadDirectory = xtrReader.ReadString();
            }
            if (xtrReader.Name == DOWNLOAD_DIRECTORY)
            {
                xtrReader.Read();
                sDownloadDirectory = xtrReader.ReadString();
            }

            // The remaining branches follow the same Read-then-ReadString pattern. Each one writes
            // only its own field.
            if (xtrReader.Name == NAVINET_URL)
            {
                xtrReader.Read();
                sNavinetUrl = xtrReader.ReadString();
            }
            if (xtrReader.Name == NAVINET_HOST)
            {
                xtrReader.Read();
                sNavinetHost = xtrReader.ReadString();
            }
            if (xtrReader.Name == NAVINET_DOMAIN)
            {
                xtrReader.Read();
                sNavinetDomain = xtrReader.ReadString();
            }
            if (xtrReader.Name == NAVINET_MAIN_FRAME)
            {
                xtrReader.Read();
                sNavinetMainFrame = xtrReader.ReadString();
            }
            if (xtrReader.Name == NAVINET_CHILD_FRAME)
            {
                xtrReader.Read();
                sNavinetChildFrame = xtrReader.ReadString();
            }
            if (xtrReader.Name == NAVINET_USERNAME_EDITBOX)
            {
                xtrReader.Read();
                sNavinetUsernameEditbox = xtrReader.ReadString();
            }
            if (xtrReader.Name == NAVINET_PASSWORD_EDITBOX)
            {
                xtrReader.Read();
                sNavinetPasswordEditbox = xtrReader.ReadString();
            }
            if (xtrReader.Name == NAVINET_LOGIN_BUTTON)
            {
                xtrReader.Read();
                sNavinetLoginButton = xtrReader.ReadString();
            }
            if (xtrReader.Name == NAVINET_SIGN_IN_FORM)
            {
                xtrReader.Read();
                sNavinetSignInForm = xtrReader.ReadString();
            }
            if (xtrReader.Name == NAVINET_ELVOBEX_LINK)
            {
                xtrReader.Read();
                sNavinetElvoBexLink = xtrReader.ReadString();
            }
            if (xtrReader.Name == NAVINET_DOWNLOAD_URL)
            {
                xtrReader.Read();
                sNavinetDownloadUrl = xtrReader.ReadString();
            }
            if (xtrReader.Name == APP_CONTENT_FRAME_NAME)
            {
                xtrReader.Read();
                sAppContentFrameName = xtrReader.ReadString();
            }
            if (xtrReader.Name == PROVIDER_SELECTION_NAME)
            {
                xtrReader.Read();
                sProviderSelectionName = xtrReader.ReadString();
            }
            if (xtrReader.Name == REPORT_TYPE_SELECTION_NAME)
            {
                xtrReader.Read();
                sReportTypeSelectionName = xtrReader.ReadString();
            }
            // The two option texts are stored as plain strings, so a value from the file replaces
            // the default display text in full.
            if (xtrReader.Name == REPORT_TYPE_HMO_ERA_OPTION)
            {
                xtrReader.Read();
                sReportTypeHmoEraOption = xtrReader.ReadString();
            }
            if (xtrReader.Name == REPORT_TYPE_FPLIC_ERA_OPTION)
            {
                xtrReader.Read();
                sReportTypeFplicEraOption = xtrReader.ReadString();
            }
        }
    }
}
