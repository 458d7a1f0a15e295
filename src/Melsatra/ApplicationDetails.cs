using System;
using System.Collections.Generic;
using System.Linq;

namespace Melsatra
{
    /// <summary>
    /// The builds of the game; GameManager picks the details of one from its settings array.
    /// </summary>
    public enum ApplicationSkin
    {
        Default
    }

    /// <summary>
    /// Settings of one build, registered per skin; CurrentDetails are those of CurrentSkin.
    /// </summary>
    [Serializable]
    public class ApplicationDetails
    {
        private static readonly Dictionary<ApplicationSkin, ApplicationDetails> _details = new Dictionary<ApplicationSkin, ApplicationDetails>();

        public string ApplicationVersion;
        public string SkinName;
        public bool EnableCheat;
        /// <summary>
        /// Messages up to this level are logged (LogService).
        /// </summary>
        public int LogLevel;
        public AndroidInfo AndroidInfo;

        /// <summary>
        /// Null until GameManager sets it; LogService then logs every message.
        /// </summary>
        public static ApplicationSkin? CurrentSkin { get; set; }

        public static ApplicationDetails CurrentDetails
        {
            get { return _details[CurrentSkin.Value]; }
        }

        public static bool Has(ApplicationSkin skin)
        {
            return _details.ContainsKey(skin);
        }

        public static void Add(ApplicationSkin skin, ApplicationDetails details)
        {
            _details.Add(skin, details);
        }

        /// <summary>
        /// "1.2.3" gives [1, 2, 3]; an empty string (no version saved yet) gives an empty list.
        /// </summary>
        public static IList<int> GetApplicationVersion(string version)
        {
            return string.IsNullOrEmpty(version) ? new List<int>() : version.Split('.').Select(int.Parse).ToList();
        }
    }

    [Serializable]
    public class AndroidInfo
    {
        public string LeaderboardId;
    }
}
