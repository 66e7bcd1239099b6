/*
 * Builds a DevExpress tab page that fills itself with an embedded menu panel and passes
 * presentation updates on to it. A second panel, set from outside, can be docked at the page's
 * top. The menu panel is made once and never replaced. The mixed-content panel can be swapped any
 * number of times.
 */
using System.Windows.Forms;
using DevExpress.XtraTab;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.Presentation.Components;
using ZenbeFen.GenericUI.Presentation.DxControls.Controls;

namespace ZenbeFen.GenericUI.Presentation.DxControls
{
    /// <summary>
    /// A page of a menu tab control: its menu panel shows the page's elements, and while the
    /// page is selected the tab control's mixed content is shown above them.
    /// </summary>
    public class EddMenuTabPage : XtraTabPage, IEddMenuTabPage, IEddMenuPresenter
    {
        public EddMenuTabPage()
        {
            // Made once here and kept for the page's whole life, so MenuPanel never returns null;
            // the Fill dock takes whatever space the top-docked mixed content leaves.
            _MenuPanel = new EddMenuPanel();
            _MenuPanel.Dock = DockStyle.Fill;
            _MenuPanel.IsEmbedded = true;
            Controls.Add(_MenuPanel);
        }

        public EddMenuPanel MenuPanel
        {
            get { return _MenuPanel; }
        }

        /// <summary>
        /// The page is titled with its menu's label.
        /// </summary>
        public IEddPresentationComponent PresentationComponent
        {
            get { return _PresentationComponent; }
            set
            {
                _PresentationComponent = value;
                // A null component, or one whose entity is not an IEddMenu, is still stored but
                // leaves the page's Text unchanged.
                IEddMenu menu = value == null ? null : value.ManagedItem.Entity as IEddMenu;
                if (menu != null)
                {
                    Text = menu.Label;
                }
            }
        }

        public EddMenuPanel MixedContent
        {
            get { return _MixedContent; }
            set
            {
                // The old panel is removed only while this page is still its parent; if another
                // page has taken it meanwhile, that page keeps it.
                if (_MixedContent != null && _MixedContent.Parent == this)
                {
                    Controls.Remove(_MixedContent);
                }
                _MixedContent = value;
                if (value != null)
                {
                    // Every assigned panel is docked at the top, whatever its dock was before;
                    // assigning null only clears the field.
                    value.Dock = DockStyle.Top;
                    Controls.Add(value);
                }
            }
        }

        public void SetParentLayoutController(LayoutController layoutController)
        {
        }

        public void UpdatePresentation(IEddMenuPresentationComponent presentationComponent)
        {
            _MenuPanel.UpdatePresentation(presentationComponent);
        }

        private readonly EddMenuPanel _MenuPanel;
        private EddMenuPanel _MixedContent;
        private IEddPresentationComponent _PresentationComponent;
    }
}
