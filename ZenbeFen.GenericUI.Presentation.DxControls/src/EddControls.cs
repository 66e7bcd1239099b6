/*
 * Binds DevExpress editors, buttons and forms to the EDD presentation interfaces; most classes
 * only add the interface. The menu group box embeds an EddMenuPanel and sizes itself to the
 * panel's content after each presentation update. The edit display form asks an EddEntityPresenter
 * for one row per variable. It stacks the rows top-down under the observed label as title and
 * releases the presenter when disposed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ZenbeFen.GenericUI.DtmBridge;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.Observers;
using ZenbeFen.GenericUI.Presentation.Components;
using ZenbeFen.GenericUI.Presentation.Controls;
using ZenbeFen.GenericUI.Presentation.DxControls.Controls;

namespace ZenbeFen.GenericUI.Presentation.DxControls
{
    public class EddTextBox : GuiTextBox, IEddVariableTextValueEditor
    {
    }

    public class EddComboBox : ComboBoxEdit, IEddVariableEnumeratedValueEditor
    {
    }

    public class EddCheckListBox : CheckedListBoxControl, IEddVariableBitEnumeratedValueEditor
    {
    }

    public class EddImagePictureBox : PictureEdit, IEddImagePictureBox
    {
    }

    public class EddChartControl : XtraUserControl, IEddChartControl
    {
    }

    public class EddGraphControl : XtraUserControl, IEddGraphControl
    {
    }

    public class EddGridControl : XtraUserControl, IEddGridControl
    {
    }

    public class EddMethodButton : SimpleButton, IEddMethodButton
    {
    }

    public class EddMethodForm : XtraForm, IEddMethodForm
    {
    }

    public class EddEditDisplayButton : SimpleButton, IEddEditDisplayButton
    {
    }

    public class EddMenuButton : SimpleButton, IEddMenuButton
    {
    }

    public class EddStaticText : LabelControl, IEddStaticText
    {
    }

    /// <summary>
    /// A group box showing a menu's elements on its panel, as high as they need.
    /// </summary>
    public class EddMenuGroupBox : GroupControl, IEddMenuGroupBox, IEddMenuPresenter
    {
        public EddMenuGroupBox()
        {
            // The panel fills the group box's client area and is marked embedded.
            _MenuPanel = new EddMenuPanel();
            _MenuPanel.Dock = DockStyle.Fill;
            _MenuPanel.IsEmbedded = true;
            Controls.Add(_MenuPanel);
        }

        public void UpdatePresentation(IEddMenuPresentationComponent presentationComponent)
        {
            _MenuPanel.UpdatePresentation(presentationComponent);
            // Height minus DisplayRectangle.Height is the group box's caption and border overhead,
            // added to the content height; for example, Height 100 with a display area of 80 and
            // content of 150 gives 170.
            Height = _MenuPanel.ContentHeight + Height - DisplayRectangle.Height;
        }

        private readonly EddMenuPanel _MenuPanel;
    }

    /// <summary>
    /// The form of an edit display, titled with the edit display's label: each of its variables
    /// is a row of label and editor, which writes the value through the edit display.
    /// </summary>
    public class EddEditDisplayForm : XtraForm, IEddEditDisplayForm
    {
        public void Initialize(IDtmBridge dtmBridge, IEddEditDisplay editDisplay)
        {
            // Initialize creates the presenter that Dispose later releases, so it must run before
            // the form is used.
            _Presenter = new EddEntityPresenter(dtmBridge);
            Text = _Presenter.ObservedText<IEddLabelObserver>(editDisplay.EntityName);
            // WinForms docks the last-added Top control above the earlier ones, so adding the rows
            // in reverse puts the first variable at the top.
            foreach (Control row in _Presenter.PresentVariables(editDisplay).Reverse())
            {
                row.Dock = DockStyle.Top;
                Controls.Add(row);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The presenter is null if Initialize never ran, so only an initialized form releases
            // it.
            if (disposing && _Presenter != null)
            {
                _Presenter.Release();
            }
            base.Dispose(disposing);
        }

        private EddEntityPresenter _Presenter;
    }
}
