using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ZenbeFen.GenericUI.Presentation.Components;

namespace ZenbeFen.GenericUI.Presentation.DxControls
{
    /// <summary>
    /// Lays out the controls of the elements it is given, one below the other in their order;
    /// ghost elements are left out. An embedded panel is as high as its controls.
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

        /// <summary>
        /// The height the controls laid out need.
        /// </summary>
        public int ContentHeight { get; private set; }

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
            ContentHeight = Controls.Cast<Control>().Sum(control => control.Height) + Padding.Vertical;
            if (IsEmbedded)
            {
                Height = ContentHeight;
            }
            ResumeLayout();
        }
    }
}
