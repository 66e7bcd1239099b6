/*
 * Builds the DevExpress-based controls behind the GUI control factory interface and holds the skin
 * name to apply to them. Most create methods construct a fresh control and pass it through
 * ApplySkin, which sets the stored skin on the control's LookAndFeel before returning it. SetSkin
 * only replaces that stored name, so it affects controls created afterwards, not ones already
 * handed out. A few methods return their control without skinning.
 */
using System;

using ZenbeFen.GenericUI.Presentation.Controls;
using ZenbeFen.GenericUI.Presentation.DxControls.Controls;

using CoDIA.Infrastructure.Factories;
using ZenbeFen.GenericUI.Presentation.DxControls.Skins;
using CoDIA.Infrastructure.Logging;

namespace ZenbeFen.GenericUI.Presentation.DxControls
{
    public class GuiControlFactory : IGuiControlFactory, IGuiSkinManager
    {
        /// <summary>
        /// Starts as the regular skin, so controls are skinned even before any SetSkin call.
        /// </summary>
        private string _appliedSkin = SkinManager.RegularSkinName;

		#region IGuiControlFactory implementation

        public IDtmIdentificationArea CreateDtmIdentificationArea()
        {
            return this.ApplySkin(new DtmIdentificationArea());
        }

        public IDtmTabbedNavigationArea CreateDtmTabbedNavigationArea()
        {
            return this.ApplySkin(new DtmTabbedNavigationArea());
        }

        public IDtmTabbedNavigationAreaTabPage CreateDtmTabbedNavigationAreaTabPage()
        {
            return this.ApplySkin(new DtmTabbedNavigationAreaTabPage());
        }
        
        public IDtmIdentificationAreaPictureBox CreateDtmIdentificationAreaPictureBox()
        {
            return this.ApplySkin(new DtmIdentificationAreaPictureBox());
        }

        /// <summary>
        /// Virtual, like several other create methods, so a derived factory can substitute its own
        /// control type; an override that skips ApplySkin returns an unskinned control.
        /// </summary>
        public virtual IDtmToolBar CreateDtmToolBar()
        {
			return this.ApplySkin(new DtmToolBar());
        } 

        public IDtmNavigationArea CreateDtmNavigationArea()
        {
			return this.ApplySkin(new DtmNavigationArea());            
        }

        public IDtmNavigationTree CreateDtmNavigationTree()
        {
			return this.ApplySkin(new DtmNavigationTree());            
        }
            
        public IDtmDisplayArea CreateDtmDisplayArea()
        {
			return this.ApplySkin(new DtmDisplayArea());            
        }

        public virtual IDtmActionArea CreateDtmActionArea()
        {
			return this.ApplySkin(new DtmActionArea());            
        }

        public virtual IDtmStatusBar CreateDtmStatusBar()
        {
			return this.ApplySkin(new DtmStatusBar());            
        }
      
        public IEddVariableUnknownValuePresenter CreateEddUnknownValuePresenter()
        {
            return this.ApplySkin(new EddUnknownValuePresenter());
        }

        public virtual IEddVariableTextValueEditor CreateEddTextBox()
        {
            return this.ApplySkin(new EddTextBox());
        }

        public virtual IEddVariableEnumeratedValueEditor CreateEddComboBox()
        {
            return this.ApplySkin(new EddComboBox());
        }

        /// <summary>
        /// Returned without ApplySkin, so the skin chosen with SetSkin is not applied to it.
        /// </summary>
        public virtual IEddVariableBitEnumeratedValueEditor CreateEddCheckListBox()
        {
            return new EddCheckListBox();
        }

        public IEddVariableValueEditorPlugin CreateEddVariableValueEditorPlugin()
        {
            return this.ApplySkin(new EddVariableValueEditorPlugin());
        }

        public IEddImagePictureBox CreateEddImagePictureBox()
        {
            return this.ApplySkin(new EddImagePictureBox());
        }

        public IEddChartControl CreateEddChartControl()
        {
            return this.ApplySkin(new EddChartControl());
        }

        public IEddGraphControl CreateEddGraphControl()
        {
            return this.ApplySkin(new EddGraphControl());
        }

        public IEddGridControl CreateEddGridControl()
        {
            return this.ApplySkin(new EddGridControl());
        }

        public IEddMethodButton CreateEddMethodButton()
        {
            return this.ApplySkin(new EddMethodButton());
        }

        /// <summary>
        /// Created without ApplySkin; the edit display form, wizard navigator and online protector
        /// below are likewise returned unskinned.
        /// </summary>
        public virtual IEddMethodForm CreateEddMethodForm()
        {
            return new EddMethodForm();
        }

        public IEddEditDisplayButton CreateEddEditDisplayButton()
        {
            return this.ApplySkin(new EddEditDisplayButton());
        }

        public IEddEditDisplayForm CreateEddEditDisplayForm()
        {
            return new EddEditDisplayForm();
        }

        public IEddMenuBarControl CreateEddMenuBarControl()
        {
            LogDevelop.NotImplementedFail(this, "The CreateEddMenuBarControl method not implemented.");
            throw new NotImplementedException();
        }

        public IEddMenuButton CreateEddMenuButton()
        {
            return this.ApplySkin(new EddMenuButton());
        }

        public IEddMenuGroupBox CreateEddMenuGroupBox()
        {
            return this.ApplySkin(new EddMenuGroupBox());
        }

        public IEddMenuPanel CreateEddMenuPanel()
        {
            return this.ApplySkin(new EddMenuPanel());
        }

        public IEddMenuTabControl CreateEddMenuTabControl()
        {
            return this.ApplySkin(new EddMenuTabControl());
        }

        public IEddMenuTabPage CreateEddMenuTabPage()
        {
            return this.ApplySkin(new EddMenuTabPage());
        }

        public IEddStaticText CreateEddStaticText()
        {
            return this.ApplySkin(new EddStaticText());
        }

        /// <summary>
        /// Returns a bare plugin host; EddVariableValueEditorPlugin is the editor-aware variant
        /// built on the same host type.
        /// </summary>
        public IGuiPluginHost CreatePluginHost()
        {
            return this.ApplySkin(new DtmPluginHost());
        }

        public virtual Presentation.Controls.IGuiPanel CreatePanel()
        {
            return this.ApplySkin(new Controls.GuiPanel());
        }

        public virtual Presentation.Controls.IGuiSplitter CreateSplitter()
        {
            return this.ApplySkin(new Controls.GuiSplitter());
        }

        public ZenbeFen.GenericUI.Presentation.Controls.IGuiButton CreateButton()
        {
            return this.ApplySkin(new Controls.GuiButton());
        }

        public virtual ZenbeFen.GenericUI.Presentation.Controls.IGuiPictureBox CreatePictureBox()
        {
            return this.ApplySkin(new Controls.GuiPictureBox());
        }

        public virtual ZenbeFen.GenericUI.Presentation.Controls.IGuiLabel CreateLabel()
        {
            return this.ApplySkin(new Controls.GuiLabel());
        }

        public ZenbeFen.GenericUI.Presentation.Controls.IGuiTabControlPagesNavigator CreateTabControlPagesNavigator()
        {
            return this.ApplySkin(new Controls.GuiTabControlPagesNavigator());
        }

        public IGuiTabControlPagesNavigator CreateWizardPagesNavigator()
        {
            return new GuiWizardPagesNavigator();
        }

        public IDtmOnlineProtector CreateDtmOnlineProtector()
        {
            return new DtmOnlineProtector();
        }

        #endregion

        #region IGuiSkinManager implementation

        /// <summary>
        /// Any string is accepted; a null or empty name turns skinning off for later controls
        /// because ApplySkin then does nothing.
        /// </summary>
        public void SetSkin(string skinName)
        {
            _appliedSkin = skinName;
        }

        #endregion

        #region private methods

        /// <summary>
        /// The ISupportLookAndFeel constraint guarantees a LookAndFeel to skin, and the generic
        /// parameter keeps the concrete control type so each create method can return it as its
        /// interface.
        /// </summary>
        private T ApplySkin<T>(T control) where T : DevExpress.LookAndFeel.ISupportLookAndFeel
        {
            // Null or empty skin names skip the call and leave the control's look and feel as
            // constructed.
            if (!string.IsNullOrEmpty(_appliedSkin))
            {
                // The first call into SkinManager's methods runs its static constructor, which
                // registers the skin assembly and sets the default skin.
                SkinManager.ApplySkinToControl(control.LookAndFeel, _appliedSkin);
            }

            return control;
        }
        
        #endregion


    }
}
