// Stand-in for the GenericUI framework's commands: the contracts of the commands the GUI runs and the factories that make them.
using System;
using ZenbeFen.GenericUI.DtmBridge.Commands;
using ZenbeFen.GenericUI.EddEntities;

namespace ZenbeFen.GenericUI.DtmBridge.Commands
{
    /// <summary>
    /// A command on an entity; it runs once and ends with Finished.
    /// </summary>
    public interface IGuiCommand : IDisposable
    {
        IEddEntity Context { get; }
        void Execute();
        event EventHandler<GuiCommandFinishedEventArgs> Finished;
    }

    public interface IEddRefreshCommand : IGuiCommand { }
    public interface IEddLeaveCommand : IGuiCommand { }
    public interface IEddExecuteCommand : IGuiCommand { }

    public interface IEddWriteCommand : IGuiCommand
    {
        object Value { get; }
    }

    public class GuiCommandException : Exception
    {
        public GuiCommandException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// How a command ended: without an error, or with the error it failed with.
    /// </summary>
    public class GuiCommandFinishedEventArgs : EventArgs
    {
        public static readonly GuiCommandFinishedEventArgs Success = new GuiCommandFinishedEventArgs(null);

        public GuiCommandFinishedEventArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; private set; }
    }
}

namespace ZenbeFen.GenericUI.Commands
{
    /// <summary>
    /// How a menu opens; the default is modal.
    /// </summary>
    public enum DisplayMode
    {
        Modal,
        NonModal
    }

    public interface IEddCommandFactory
    {
        IEddRefreshCommand CreateRefreshCommand(IEddEntity context);
        IEddLeaveCommand CreateLeaveCommand(IEddEntity context);
        IEddWriteCommand CreateWriteCommand(IEddEntity context, object value);
        IEddExecuteCommand CreateExecuteCommand(IEddEntity context);
        IEddExecuteCommand CreateExecuteCommand(IEddEntity context, DisplayMode displayMode);
    }

    /// <summary>
    /// Makes the commands on the DTM itself; the GUI asks it for none yet.
    /// </summary>
    public interface IDtmCommandFactory
    {
    }
}
