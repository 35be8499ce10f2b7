/*
 * Gives the library's UI texts as static string properties, each of which looks up its own key
 * through one shared ResourceManager built on first use. No string is cached here, only the
 * manager, so every read goes back to the manager. The text therefore follows the calling thread's
 * current UI culture at the moment of each read.
 */
using System.Resources;

namespace Quest.JobManagement.UI.Resources
{
    /// <summary>
    /// The library's strings, read from Resource.resx (manifest name Quest.JobManagement.UI.Resources.Resource).
    /// </summary>
    public static class Resource
    {
        private static ResourceManager s_manager;

        /// <summary>
        /// Built once, on the first read, and bound to this assembly and the manifest name below.
        /// If that name matches no embedded resource, this getter still succeeds, and the first
        /// GetString call is what throws MissingManifestResourceException.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_manager == null)
                {
                    s_manager = new ResourceManager("Quest.JobManagement.UI.Resources.Resource", typeof(Resource).Assembly);
                }
                return s_manager;
            }
        }

        /// <summary>
        /// Looks the name up for the current UI culture, falling back through parent cultures to
        /// the neutral resources. A name found in none of them gives null rather than an exception.
        /// </summary>
        private static string Get(string name)
        {
            return ResourceManager.GetString(name);
        }

        /// <summary>
        /// Each key is the property's own name written out as a literal, so the property and the
        /// resource entry must carry the same name. If the entry is renamed or removed, its
        /// property returns null.
        /// </summary>
        public static string FrameSelectorControl_buttons_btnSelect { get { return Get("FrameSelectorControl_buttons_btnSelect"); } }
        public static string FrameSelectorControl_buttons_btnUnselect { get { return Get("FrameSelectorControl_buttons_btnUnselect"); } }
        public static string FrameSelectorControl_buttons_cbHours { get { return Get("FrameSelectorControl_buttons_cbHours"); } }
        public static string FrameSelectorControl_labels_lblHour { get { return Get("FrameSelectorControl_labels_lblHour"); } }
        public static string lblCaptionSql { get { return Get("lblCaptionSql"); } }
        public static string lblCaptionWin { get { return Get("lblCaptionWin"); } }
        public static string queMaxJobCount { get { return Get("queMaxJobCount"); } }
        public static string strAddApp { get { return Get("strAddApp"); } }
        public static string strAddApp2 { get { return Get("strAddApp2"); } }
        public static string strAvgDur { get { return Get("strAvgDur"); } }
        public static string strClearApp { get { return Get("strClearApp"); } }
        public static string strClearApp2 { get { return Get("strClearApp2"); } }
        public static string strDelApp { get { return Get("strDelApp"); } }
        public static string strDelApp2 { get { return Get("strDelApp2"); } }
        public static string strDelApp3 { get { return Get("strDelApp3"); } }
        public static string strDouble { get { return Get("strDouble"); } }
        public static string strFailed { get { return Get("strFailed"); } }
        public static string strFirstOcc { get { return Get("strFirstOcc"); } }
        public static string strJobDesc { get { return Get("strJobDesc"); } }
        public static string strJobName { get { return Get("strJobName"); } }
        public static string strJobSched { get { return Get("strJobSched"); } }
        public static string strJobWillHide { get { return Get("strJobWillHide"); } }
        public static string strLastOcc { get { return Get("strLastOcc"); } }
        public static string strLastRes { get { return Get("strLastRes"); } }
        public static string strOneMin { get { return Get("strOneMin"); } }
        public static string strResFail { get { return Get("strResFail"); } }
        public static string strResSuc { get { return Get("strResSuc"); } }
        public static string strSerApp { get { return Get("strSerApp"); } }
        public static string strSuccess { get { return Get("strSuccess"); } }
    }
}
