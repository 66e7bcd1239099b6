// Stand-in for the GenericUI's presentation of entities: the observers, commands and editors that show a variable.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.Data.EddDataTypes;
using ZenbeFen.GenericUI.DtmBridge;
using ZenbeFen.GenericUI.DtmBridge.Commands;
using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.Observers;

namespace ZenbeFen.GenericUI.Presentation
{
    /// <summary>
    /// Shows entities through a bridge with the controls of its control factory. It keeps the
    /// observers it enabled until it is released.
    /// </summary>
    public sealed class EddEntityPresenter
    {
        public EddEntityPresenter(IDtmBridge dtmBridge)
        {
            _DtmBridge = dtmBridge;
        }

        public IEddObserver Observe<T>(string entityName)
        {
            IEddObserver observer = (IEddObserver)_DtmBridge.ObserverManager.GetObserver(typeof(T), new EddEntity(entityName, null));
            observer.Enabled = true;
            _Observers.Add(observer);
            return observer;
        }

        public string ObservedText<T>(string entityName)
        {
            return (string)Observe<T>(entityName).Value;
        }

        /// <summary>
        /// The rows of the variables among the entity's items, in their order.
        /// </summary>
        public Control[] PresentVariables(IEddEntity parent)
        {
            return ((IEddMenuItem[])Observe<IEddMenuItemsObserver>(parent.EntityName).Value).OfType<EddEntityMenuItem>()
                .Where(item => item.EntityRef.EntityType == EddEntityType.Variable)
                .Select(item => PresentVariable(new EddVariable(item.EntityRef.EntityName, parent), (item.Qualifiers & EddMenuItemQualifiers.Read) != 0)).ToArray();
        }

        /// <summary>
        /// A row of the variable's label and an editor of its value; an enumerated variable shows
        /// the label of its value. An editable enumerated variable is chosen in a combo box of its
        /// entries, any other editable variable typed into a text box; the choice, or Enter,
        /// writes the value, and a failed write shows the stored value again. Leaving the editor
        /// leaves the variable.
        /// </summary>
        public Control PresentVariable(EddVariable variable, bool readOnly)
        {
            IGuiControlFactory factory = _DtmBridge.GuiControlFactory;
            IEddObserver value = Observe<IEddValueObserver>(variable.EntityName);
            IEddEnumItem[] entries = (IEddEnumItem[])Observe<IEddEnumItemsObserver>(variable.EntityName).Value;
            Control row = (Control)factory.CreatePanel();
            Control label = (Control)factory.CreateLabel();
            Control editor = readOnly ? (Control)factory.CreateEddUnknownValuePresenter() :
                entries.Length > 0 ? (Control)factory.CreateEddComboBox() : (Control)factory.CreateEddTextBox();
            ComboBox choice = editor as ComboBox;
            row.Name = variable.EntityName;
            editor.Name = variable.EntityName + "_value";
            label.Text = ObservedText<IEddLabelObserver>(variable.EntityName);
            label.Dock = DockStyle.Left;
            label.Width = 160;
            editor.Dock = DockStyle.Fill;
            row.Height = editor.Height + 4;
            row.Controls.Add(editor);
            row.Controls.Add(label);

            EventHandler show = delegate
            {
                IEddEnumItem entry = entries.FirstOrDefault(e => value.Value != null && GuiHelper.CompareNumerics(e.Value, value.Value) == 0);
                if (choice != null)
                    choice.SelectedItem = entry;
                else
                    editor.Text = entry != null ? entry.Label : Convert.ToString(value.Value, CultureInfo.InvariantCulture);
            };
            Action<object> write = newValue => Run(_DtmBridge.EddCommandFactory.CreateWriteCommand(variable, newValue), e =>
            {
                if (e.Error != null)
                    show(value, EventArgs.Empty);
            });
            if (choice != null)
            {
                choice.DropDownStyle = ComboBoxStyle.DropDownList;
                choice.DisplayMember = "Label";
                choice.Items.AddRange(entries);
                choice.SelectionChangeCommitted += delegate { write(((IEddEnumItem)choice.SelectedItem).Value); };
            }
            else if (!readOnly)
            {
                editor.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Enter) write(editor.Text); };
            }
            if (!readOnly)
            {
                editor.Leave += delegate { Run(_DtmBridge.EddCommandFactory.CreateLeaveCommand(variable)); };
            }
            value.ValueChanged += show;
            show(value, EventArgs.Empty);
            return row;
        }

        /// <summary>
        /// Runs the command, and disposes it once it has finished, after the given action.
        /// </summary>
        public static void Run(IGuiCommand command, Action<GuiCommandFinishedEventArgs> finished = null)
        {
            command.Finished += (sender, e) =>
            {
                finished?.Invoke(e);
                command.Dispose();
            };
            command.Execute();
        }

        public void Release()
        {
            foreach (IEddObserver observer in _Observers)
            {
                observer.Dispose();
            }
            _Observers.Clear();
        }

        private readonly IDtmBridge _DtmBridge;
        private readonly List<IEddObserver> _Observers = new List<IEddObserver>();
    }
}
