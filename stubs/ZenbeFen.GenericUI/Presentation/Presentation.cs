// Stand-in for the GenericUI framework's presentation contracts and messages, and its logic messages.
using System;
using System.Collections;
using System.Drawing;
using ZenbeFen.GenericUI.DtmBridge;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.Presentation.Controls;
using ZenbeFen.GenericUI.Presentation.Components;

namespace ZenbeFen.GenericUI.Presentation
{
    using ZenbeFen.GenericUI.Logic;

    /// <summary>
    /// Makes the controls the GUI shows.
    /// </summary>
    public interface IGuiControlFactory
    {
        IDtmIdentificationArea CreateDtmIdentificationArea();
        IDtmTabbedNavigationArea CreateDtmTabbedNavigationArea();
        IDtmTabbedNavigationAreaTabPage CreateDtmTabbedNavigationAreaTabPage();
        IDtmIdentificationAreaPictureBox CreateDtmIdentificationAreaPictureBox();
        IDtmToolBar CreateDtmToolBar();
        IDtmNavigationArea CreateDtmNavigationArea();
        IDtmNavigationTree CreateDtmNavigationTree();
        IDtmDisplayArea CreateDtmDisplayArea();
        IDtmActionArea CreateDtmActionArea();
        IDtmStatusBar CreateDtmStatusBar();
        IEddVariableUnknownValuePresenter CreateEddUnknownValuePresenter();
        IEddVariableTextValueEditor CreateEddTextBox();
        IEddVariableEnumeratedValueEditor CreateEddComboBox();
        IEddVariableBitEnumeratedValueEditor CreateEddCheckListBox();
        IEddVariableValueEditorPlugin CreateEddVariableValueEditorPlugin();
        IEddImagePictureBox CreateEddImagePictureBox();
        IEddChartControl CreateEddChartControl();
        IEddGraphControl CreateEddGraphControl();
        IEddGridControl CreateEddGridControl();
        IEddMethodButton CreateEddMethodButton();
        IEddMethodForm CreateEddMethodForm();
        IEddEditDisplayButton CreateEddEditDisplayButton();
        IEddEditDisplayForm CreateEddEditDisplayForm();
        IEddMenuBarControl CreateEddMenuBarControl();
        IEddMenuButton CreateEddMenuButton();
        IEddMenuGroupBox CreateEddMenuGroupBox();
        IEddMenuPanel CreateEddMenuPanel();
        IEddMenuTabControl CreateEddMenuTabControl();
        IEddMenuTabPage CreateEddMenuTabPage();
        IEddStaticText CreateEddStaticText();
        IGuiPluginHost CreatePluginHost();
        IGuiPanel CreatePanel();
        IGuiSplitter CreateSplitter();
        IGuiButton CreateButton();
        IGuiPictureBox CreatePictureBox();
        IGuiLabel CreateLabel();
        IGuiTabControlPagesNavigator CreateTabControlPagesNavigator();
        IGuiTabControlPagesNavigator CreateWizardPagesNavigator();
        IDtmOnlineProtector CreateDtmOnlineProtector();
    }

    /// <summary>
    /// Sets the skin of the controls made from now on.
    /// </summary>
    public interface IGuiSkinManager
    {
        void SetSkin(string skinName);
    }

    public interface IDtmIdentificationArea { }
    public interface IDtmTabbedNavigationArea { }
    public interface IDtmTabbedNavigationAreaTabPage { }
    public interface IDtmIdentificationAreaPictureBox { }
    public interface IDtmToolBar { }
    public interface IDtmNavigationArea { }
    public interface IDtmNavigationTree { }

    /// <summary>
    /// A menu's node in the navigation tree.
    /// </summary>
    public interface IDtmNavigationTreeNode
    {
        string Label { get; }
    }
    public interface IDtmDisplayArea { }
    public interface IDtmActionArea { }
    public interface IDtmStatusBar { }
    public interface IDtmOnlineProtector { }
    public interface IEddVariableTextValueEditor { }
    public interface IEddVariableEnumeratedValueEditor { }
    public interface IEddVariableBitEnumeratedValueEditor { }
    public interface IEddImagePictureBox { }
    public interface IEddChartControl { }
    public interface IEddGraphControl { }
    public interface IEddGridControl { }
    public interface IEddMethodButton { }
    public interface IEddMethodForm { }
    public interface IEddEditDisplayButton { }
    public interface IEddMenuBarControl { }
    public interface IEddMenuButton { }
    public interface IEddMenuGroupBox { }
    public interface IEddMenuPanel { }
    public interface IEddStaticText { }
    /// <summary>
    /// Shows the control of a plug-in module.
    /// </summary>
    public interface IGuiPluginHost
    {
        System.Windows.Forms.Control PluginControl { get; set; }
    }

    /// <summary>
    /// A control that presents one component.
    /// </summary>
    public interface IEddPresentationElement
    {
        IEddPresentationComponent PresentationComponent { get; set; }
    }

    /// <summary>
    /// A control that shows the presentation elements of a menu component.
    /// </summary>
    public interface IEddMenuPresenter
    {
        void UpdatePresentation(IEddMenuPresentationComponent presentationComponent);
    }

    public interface IEddMenuControl : IGuiControl
    {
        string ToolTip { get; set; }
        bool TouchModeEnabled { get; set; }
        event EventHandler ToolTipChanged;
        event EventHandler TextChanged;
        void SelectTabByItem(IEddManagedItem item);
    }

    public interface IEddMenuTabControl : IEddMenuControl, IEddPresentationElement, IEddMenuPresenter, IDisposedProperty
    {
        void SetParentLayoutController(IGuiLayoutController layoutController);
    }

    public interface IEddMenuTabPage : IEddPresentationElement
    {
    }

    /// <summary>
    /// The layout an editor asks for.
    /// </summary>
    public interface IEddEditorLayout
    {
        bool MultiLine { get; }
        int PreferredMinWidth { get; set; }
        int PreferredMaxWidth { get; set; }
        bool CanUpdateLayout { get; set; }
        event EventHandler MultiLineChanged;
    }

    /// <summary>
    /// An editor of a variable's value.
    /// </summary>
    public interface IEddVariableValueEditor : IEddEditorLayout
    {
        object Value { get; set; }
        bool EditorFocused { get; }
        bool ReadOnly { get; set; }
        bool BrowseOnly { get; set; }
        bool AcceptValueOnLostFocus { get; set; }
        event EventHandler ValueChanged;
        event EventHandler AcceptValueChanges;
        event EventHandler CancelValueChanges;
        event EventHandler EditorFocusedChanged;
        event EventHandler ReadOnlyChanged;
        void ShowStaticHint(string hint);
    }

    public interface IEddVariableUnknownValuePresenter : IEddVariableValueEditor
    {
        bool ShowingWrongValue { get; set; }
    }

    public interface IEddVariableValueEditorPlugin : IEddVariableValueEditor
    {
        bool PluginControlSupportsEditorInterface { get; }
        bool ShowingWrongValue { get; set; }
    }
}

namespace ZenbeFen.GenericUI.Presentation.Controls
{
    public interface IGuiPanel { }
    public interface IGuiSplitter { }
    public interface IGuiButton { }
    public interface IGuiPictureBox { }
    public interface IGuiLabel { }
    public interface IGuiTabControlPagesNavigator { }

    public interface IGuiControl
    {
        string Name { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        event EventHandler Click;
        event EventHandler EnabledChanged;
        event EventHandler VisibleChanged;
    }

    public interface IDisposedProperty
    {
        bool IsDisposed { get; }
    }

    /// <summary>
    /// Coordinates the layout of nested menu controls.
    /// </summary>
    public interface IGuiLayoutController
    {
    }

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
