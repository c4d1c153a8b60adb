/*
 * Holds the one interface configuration the application uses, built once in the static constructor
 * and exposed through Active. The configuration combines localized version text, a fixed list of
 * required module names, a help file name and a license tag. The version text takes its number
 * from VersionNumber.
 */
using Quaratia.Platform.Drawing;
using Quaratia.International;
using Quaratia.Support;

namespace Quaratia.Platform.Configuration
{
    class Configurations
    {
        /// <summary>
        /// The private constructor prevents instances, since every member is static.
        /// </summary>
        private Configurations()
        {
        }

        /// <summary>
        /// Runs before any static member is first used, so Active is already set when read.
        /// </summary>
        static Configurations()
        {
            const string prodName = "Quaratia RP Pro 6";
            var version = string.Format( Local.GetString( "Version {0}\nCopyright © 2002-2010 Quaratia Software Solutions, Inc.\nAll rights reserved.\n\nwww.quaratia.com" ), VersionNumber );
            var requiredModules = new[] { "Widgets", "TabManager", "DynamicPanels", "Pages", "WindowlessMasters", "LabelLinksAnnotations2", "NotesInteractions" };
            // The suffix goes through localization, so the tag can differ by language.
            string licenseZeroScoreTag = "LICENSE_TAG_PLACEHOLDER" + Local.GetString( "_pro" );
            _Pro = new InterfaceConfiguration( prodName, version, requiredModules, AxColor.Black, "Help.chm", "Lite", licenseZeroScoreTag, true, true, true, true );
            _Active = _Pro;
        }

        public static InterfaceConfiguration Active
        {
            get
            {
                return _Active;
            }
        }

        private static InterfaceConfiguration _Active;
        private static InterfaceConfiguration _Pro;

        public static string VersionNumber
        {
            get
            {
                var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                // Joins all four parts; for example, version 6.0.1234.0 gives "6.0.1234.0".
                return string.Format( "{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision );
            }
        }

        public static bool IsTeam
        {
            get
            {
                return true;
            }
        }
    }
}
