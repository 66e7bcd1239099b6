/*
 * Checks two value controls made by the factory. The first is the read-only presenter used for
 * values of unknown type. The second is the editor plug-in, which forwards its value, width and
 * change events to a plugged-in control and gives fixed answers while it has none.
 */
using Xunit;
using ZenbeFen.GenericUI.Presentation.DxControls;

namespace HartDtm.Tests.Controls
{
    /// <summary>
    /// The unknown value presenter and the editor plug-in, as the GUI shows values with them.
    /// </summary>
    public class EditorTests
    {
        private readonly GuiControlFactory _Factory = new GuiControlFactory();

        [Fact]
        public void TheUnknownValuePresenterShowsAValueReadOnlyWithinItsWidths()
        {
            EddUnknownValuePresenter presenter = (EddUnknownValuePresenter)_Factory.CreateEddUnknownValuePresenter();
            int changes = 0;
            presenter.ValueChanged += delegate { changes++; };

            // The minimum width is set before the value, so sizing for the new text respects it
            // and a short text is widened to 300.
            presenter.PreferredMinWidth = 300;
            presenter.Value = "2.5 bar";
            Assert.Equal("2.5 bar", presenter.Text);
            Assert.True(presenter.ReadOnly && presenter.Properties.ReadOnly);
            Assert.Equal(1, changes);
            Assert.Equal(300, presenter.Width);

            // A maximum of 50 clips the width for a long text. Setting the maximum back to 0
            // removes the limit, so the width grows past 50.
            presenter.PreferredMaxWidth = 50;
            presenter.Value = "a value that is much wider than the maximum width";
            Assert.Equal(50, presenter.Width);
            presenter.PreferredMaxWidth = 0;
            Assert.True(presenter.Width > 50);

            // In browse-only mode the presenter cannot take focus. It sizes itself to its best
            // text width plus its horizontal padding.
            presenter.BrowseOnly = true;
            Assert.False(presenter.Properties.AllowFocused);
            Assert.Equal(presenter.CalcBestSize().Width + presenter.Padding.Horizontal, presenter.Width);
        }

        [Fact]
        public void TheEditorPluginForwardsToItsEditorAndFallsBackWithoutOne()
        {
            EddVariableValueEditorPlugin plugin = (EddVariableValueEditorPlugin)_Factory.CreateEddVariableValueEditorPlugin();

            // Without a plugged-in control the value is not kept and reads back as null.
            plugin.Value = "lost";
            Assert.Null(plugin.Value);
            Assert.True(plugin.MultiLine && plugin.CanUpdateLayout);
            Assert.False(plugin.ReadOnly || plugin.PluginControlSupportsEditorInterface);

            EddUnknownValuePresenter presenter = (EddUnknownValuePresenter)_Factory.CreateEddUnknownValuePresenter();
            // Once the presenter is plugged in, the value and the maximum width go to it, and its
            // change event reaches the plug-in's handler. The plug-in then reports read-only and
            // single-line, as the presenter does.
            plugin.PluginControl = presenter;
            int changes = 0;
            plugin.ValueChanged += delegate { changes++; };
            plugin.Value = "12";
            plugin.PreferredMaxWidth = 80;

            Assert.Equal("12", presenter.Value);
            Assert.Equal(1, changes);
            Assert.True(plugin.ReadOnly);
            Assert.False(plugin.MultiLine);
            Assert.Equal(80, presenter.PreferredMaxWidth);
        }
    }
}
