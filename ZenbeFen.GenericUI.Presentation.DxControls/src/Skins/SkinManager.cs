/*
 * Makes the embedded skin assembly available to DevExpress and applies skins to single controls.
 * The static constructor runs once, before the first ApplySkinToControl call; it registers the
 * assembly only if the regular skin is missing, then makes that skin the default.
 */
using DevExpress.LookAndFeel;
using System.IO;
using System.Reflection;

using CoDIA.Infrastructure.DesignByContract;

namespace ZenbeFen.GenericUI.Presentation.DxControls.Skins
{

    public static class SkinManager
    {
        #region static constructor
        static SkinManager()
        {
            if (DevExpress.Skins.SkinManager.Default.Skins[SkinManager.RegularSkinName] == null)
            {
                Assembly assembly;
                using (Stream stream =
                    typeof(SkinManager).Assembly.GetManifestResourceStream(
                        "ZenbeFen.GenericUI.Presentation.DxControls.Skins.DxControlsSkins.ZenbeFen.GenericUI.Presentation.DxControls.Skins.dll"))
                {
                    // The whole resource is read into memory and loaded from bytes, so no skin
                    // file is needed on disk.
                    byte[] buffer = new byte[stream.Length];
                    stream.Read(buffer, 0, buffer.Length);
                    assembly = Assembly.Load(buffer);
                }

                bool registered = DevExpress.Skins.SkinManager.Default.RegisterAssembly(assembly);
                DbC.Assert(typeof(SkinManager).Name, registered,
                           "It was not possible to register the skin assembly.");
            }

            UserLookAndFeel.Default.SkinName = SkinManager.RegularSkinName;
        }

        #endregion

        #region public constants
        /// <summary>
        /// Const values are compiled into callers, so reading them does not run the static
        /// constructor.
        /// </summary>
        public const string RegularSkinName = "Caramel";
        public const string TouchSkinName = "CaramelTouch";

        private const string SkinAssemblyName = "ZenbeFen.GenericUI.Presentation.DxControls.Skins.dll";
        #endregion


        public static void ApplySkinToControl(UserLookAndFeel lookAndFeel, string skinName)
        {
            lookAndFeel.SetSkinStyle(skinName);
        }
    }
   
}
