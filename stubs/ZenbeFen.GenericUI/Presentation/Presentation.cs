// Stand-in for the GenericUI framework's presentation contracts and messages, and its logic messages.
using System;
using System.Collections;
using System.Drawing;
using ZenbeFen.GenericUI.DtmBridge;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.Presentation.Controls;

namespace ZenbeFen.GenericUI.Presentation
{
    /// <summary>
    /// Makes the controls the GUI shows.
    /// </summary>
    public interface IGuiControlFactory
    {
        IEddEditDisplayForm CreateEddEditDisplayForm();
    }
}

namespace ZenbeFen.GenericUI.Presentation.Controls
{
    /// <summary>
    /// The form of an edit display; closing it ends the edit display.
    /// </summary>
    public interface IEddEditDisplayForm : IDisposable
    {
        event EventHandler Closed;
        void Initialize(IDtmBridge dtmBridge, IEddEditDisplay editDisplay);
    }

    /// <summary>
    /// The progress bar of the status bar: texts, image, range and position, and how it shows.
    /// </summary>
    public class GuiBarProgressItemSettings
    {
        public GuiBarProgressItemSettings(string text, string hint, Image image, int minimum, int maximum, int position, bool showText, bool visible, bool marquee)
        {
            Text = text;
            Hint = hint;
            Image = image;
            Minimum = minimum;
            Maximum = maximum;
            Position = position;
            ShowText = showText;
            Visible = visible;
            Marquee = marquee;
        }

        public string Text { get; private set; }
        public string Hint { get; private set; }
        public Image Image { get; private set; }
        public int Minimum { get; private set; }
        public int Maximum { get; private set; }
        public int Position { get; private set; }
        public bool ShowText { get; private set; }
        public bool Visible { get; private set; }
        public bool Marquee { get; private set; }
    }
}

namespace ZenbeFen.GenericUI.Presentation.Messages
{
    /// <summary>
    /// Asks the user interface to show a form inside itself.
    /// </summary>
    public class GuiDtmShowEmbeddedFormMessage
    {
        public GuiDtmShowEmbeddedFormMessage(IEddEditDisplayForm form, bool modal, Point location, object owner)
        {
            Form = form;
            Modal = modal;
            Location = location;
            Owner = owner;
        }

        public IEddEditDisplayForm Form { get; private set; }
        public bool Modal { get; private set; }
        public Point Location { get; private set; }
        public object Owner { get; private set; }
    }
}

namespace ZenbeFen.GenericUI.Logic.Messages
{
    /// <summary>
    /// Asks the navigation area to open the menu at the end of the path of menu names.
    /// </summary>
    public class GuiDtmNavigationAreaOpenMenuMessage
    {
        public GuiDtmNavigationAreaOpenMenuMessage(ArrayList menuPath)
        {
            MenuPath = menuPath;
        }

        public ArrayList MenuPath { get; private set; }
    }
}
