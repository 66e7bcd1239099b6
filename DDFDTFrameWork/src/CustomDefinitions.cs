namespace DDFDTFrameWork
{

    /// <summary>
    /// Constants for this DTM build. ENABLE_AUDIT_TRAIL_LOG hides the base constant of the same
    /// name.
    /// </summary>
    internal sealed class CustomDefinitions : CustomDefinitionsBase
    {
        /// <summary>
        /// The Name of the of the DTM (e.g. HART DTM).
        /// </summary>
        public const string DTM_NAME = "DTM-HART";

        public const string DEVICE_TYPE_NAME_PREFIX = "";

        /// <summary>
        /// Appended after the device type name, ahead of the revision.
        /// </summary>
        public const string DEVICE_TYPE_NAME_SUFFIX = " Rev ";

        public const string DEVICE_TYPE_NAME_ADDITION = "";
 
        /// <summary>
        /// The name which is used by the DTM if it is not licensed.
        /// </summary>
        public const string NOT_LICENSED_DEVICE_TYPE_NAME = "The Contoso Devices DTM-HART is not licensed";

        /// <summary>
        /// This is the name under which the DTM is shown, if it is not licensed.
        /// </summary>
        public const string NOT_LICENSED_DEVICE_TYPE_VENDOR = "Contoso Devices";

        /// <summary>
        /// This is the name of the DTM-Vendor.
        /// </summary>
        public const string DTM_VENDOR_NAME = "Contoso Devices";

        /// <summary>
        /// This is the name of the DTM-Key.
        /// </summary>
        public const string DTM_DEVELOPER_KEY = "LANNEREX_001_DTM-HART";

        /// <summary>
        /// This string is added to the
        /// DTM Vendor name and can be used to create custom DTM-Version special to your taste
        /// </summary>
        public const string DTM_VENDORNAME_SUFFIX = "";

        /// <summary>
        /// This is the CLASID String for the DTMModule.
        /// </summary>
        public const string DTM_CLASS_ID = "F8BB4D25-143F-4124-8ED3-1121F8749472";

        /// <summary>
        /// The ProgID for the UIModule.
        /// The ProgID is typically <customer>_UIModule.
        /// </summary>
        public const string DTM_PROG_ID = "DDFDTFrameWork.DTMHART_LANNEREX_001";

        /// <summary>
        /// The ProgID for the "open with guid UI" in the standard UI
        /// </summary>
        public const string DTM_GUI_PROG_ID = "DTM.HART.SDKMODULE.EDDUI.LANNEREX_001";

        /// <summary>
        /// The changed ProgID for the CJobCuponUpdateAll for the CWAboutBox dll
        /// </summary>
        public const string DTM_ABOUT_BOX_PROG_ID = "ZenbeFen.AboutBox.CDTMHART_LANNEREX_001_AboutBox";

        /// <summary>
        /// A relative path, so it resolves from the build's working directory.
        /// </summary>
        public const string ASSEMBLY_KEY_FILE = @"..\..\iDTMHART_DDFDTFramework_LANNEREX_001.snk";

        /// <summary>
        /// The English and German entries hold the same text.
        /// </summary>
        public const string RES_INSTANTIATION_NOT_LICENSED_EN = "The Contoso Devices DTM-HART is not licensed";
        public const string RES_INSTANTIATION_NOT_LICENSED_DE = "The Contoso Devices DTM-HART is not licensed";

        public const bool ENABLE_AUDIT_TRAIL_LOG = false;
    }
}
