using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ZenbeFen.GenericUI.Presentation.Components;

namespace ZenbeFen.GenericUI.Presentation.DxControls
{
    /// <summary>
    /// Lays out the controls of the elements it is given, one below the other in their order;
    /// ghost elements are left out.
    /// </summary>
    public class EddMenuPanel : PanelControl, IEddMenuPanel, IEddMenuPresenter
    {
        public EddMenuPanel()
        {
            AutoScroll = true;
        }

        public bool UseLabelOverEditorLayout { get; set; }

        /// <summary>
        /// Whether the panel is shown inside another menu control rather than for a menu of its
        /// own.
        /// </summary>
        public bool IsEmbedded { get; set; }

        public void UpdatePresentation(IEddMenuPresentationComponent presentationComponent)
        {
            UpdatePresentationEmbedded(presentationComponent.PresentationElements);
        }

        public void UpdatePresentationEmbedded(IEddPresentationComponent[] elements)
        {
            SuspendLayout();
            Controls.Clear();
            foreach (Control control in elements.Where(e => !e.IsGhost()).Select(e => e.Control).OfType<Control>().Reverse())
            {
                control.Dock = DockStyle.Top;
                Controls.Add(control);
            }
            ResumeLayout();
        }
    }
}
