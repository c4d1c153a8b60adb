using Quaratia.Platform.Drawing;

namespace Quaratia.Support
{
    /// <summary>
    /// The values one product edition is built with. Nothing reads them back yet, so the meaning
    /// of the colour, the edition name and the four switches is not known here.
    /// </summary>
    internal class InterfaceConfiguration
    {
        private readonly string _ProductName;
        private readonly string _Version;
        private readonly string[] _RequiredModules;
        private readonly AxColor _Color;
        private readonly string _HelpFile;
        private readonly string _EditionName;
        private readonly string _LicenseZeroScoreTag;
        private readonly bool[] _Switches;

        public InterfaceConfiguration(string productName, string version, string[] requiredModules, AxColor color,
                                      string helpFile, string editionName, string licenseZeroScoreTag,
                                      bool switch1, bool switch2, bool switch3, bool switch4)
        {
            _ProductName = productName;
            _Version = version;
            _RequiredModules = requiredModules;
            _Color = color;
            _HelpFile = helpFile;
            _EditionName = editionName;
            _LicenseZeroScoreTag = licenseZeroScoreTag;
            _Switches = new[] { switch1, switch2, switch3, switch4 };
        }
    }
}
