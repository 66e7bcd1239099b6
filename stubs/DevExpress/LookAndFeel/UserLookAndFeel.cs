// Stand-in for the DevExpress look and feel and skins: the skin a control is painted with, and the skins known.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DevExpress.LookAndFeel
{
    public interface ISupportLookAndFeel
    {
        UserLookAndFeel LookAndFeel { get; }
    }

    /// <summary>
    /// The skin of a control; a control's own look and feel starts with the default one's skin.
    /// </summary>
    public class UserLookAndFeel
    {
        public static readonly UserLookAndFeel Default = new UserLookAndFeel();

        public UserLookAndFeel()
        {
            if (Default != null)
                SkinName = Default.SkinName;
        }

        public string SkinName { get; set; }

        public void SetSkinStyle(string skinName)
        {
            SkinName = skinName;
        }
    }
}

namespace DevExpress.Skins
{
    /// <summary>
    /// A skin known by name.
    /// </summary>
    public class Skin
    {
        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class SkinCollection
    {
        /// <summary>
        /// The skin of that name, or null.
        /// </summary>
        public Skin this[string name]
        {
            get { return _Skins.FirstOrDefault(skin => skin.Name == name); }
        }

        internal void Add(Skin skin)
        {
            _Skins.Add(skin);
        }

        private readonly List<Skin> _Skins = new List<Skin>();
    }

    /// <summary>
    /// Knows the standard skins, and those of the skin assemblies registered with it: each
    /// manifest resource "&lt;name&gt;.skin" of such an assembly is a skin.
    /// </summary>
    public class SkinManager
    {
        public static readonly SkinManager Default = new SkinManager("DevExpress Style", "Caramel", "CaramelTouch");

        private SkinManager(params string[] standardSkins)
        {
            foreach (string name in standardSkins)
                Skins.Add(new Skin(name));
        }

        public readonly SkinCollection Skins = new SkinCollection();

        public bool RegisterAssembly(Assembly assembly)
        {
            string[] skins = assembly.GetManifestResourceNames().Where(name => name.EndsWith(".skin")).ToArray();
            foreach (string name in skins)
                Skins.Add(new Skin(Path.GetFileNameWithoutExtension(name)));
            return skins.Length > 0;
        }
    }
}
