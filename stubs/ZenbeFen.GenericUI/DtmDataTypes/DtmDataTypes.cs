// Stand-in for the GenericUI framework's DTM data types: connection, data source, user and touch mode of the DTM the GUI shows.
using System;
using ZenbeFen.GenericUI.Presentation.Controls;

namespace ZenbeFen.GenericUI.DtmDataTypes
{
    public enum DtmConnectionState
    {
        Disconnected,
        Connected
    }

    public enum DtmDataSourceType
    {
        Demo,
        Online
    }

    public enum DtmDataSourceState
    {
        Disconnected,
        Connected,
        FileDataSource
    }

    public enum DtmUserRole
    {
        Default,
        Observer
    }

    /// <summary>
    /// The state of the DTM, as the GUI shows and the plug-ins follow it.
    /// </summary>
    public interface IDtmInfo
    {
        string GetLanguageId { get; }
        GuiBarProgressItemSettings ProgressBarSettings { get; }
        DtmConnectionState ConnectionState { get; }
        Data.DtmDataTypes.DtmDataSourceInfo DataSource { get; }
        Data.DtmDataTypes.DtmUserInfo User { get; }
        bool TouchMode { get; }
        event EventHandler ConnectionStateChanged;
        event EventHandler DataSourceChanged;
        event EventHandler UserChanged;
        event EventHandler TouchModeChanged;
        event EventHandler CommunicationProgress;
    }

    /// <summary>
    /// Hands a plug-in module the state of the DTM that hosts it.
    /// </summary>
    public interface IDtmPluginConnector
    {
        void Initialize(string pluginName, object plugin, string initString);
        void Release();
    }

    public interface IDtmFunction
    {
    }
}

namespace ZenbeFen.GenericUI.Data.DtmDataTypes
{
    using ZenbeFen.GenericUI.DtmDataTypes;

    public class DtmDataSourceInfo
    {
        public DtmDataSourceInfo(DtmDataSourceType dataSourceType, DtmDataSourceState dataSourceState)
        {
            DataSourceType = dataSourceType;
            DataSourceState = dataSourceState;
        }

        public DtmDataSourceType DataSourceType { get; private set; }
        public DtmDataSourceState DataSourceState { get; private set; }
    }

    public class DtmUserInfo
    {
        public DtmUserInfo(DtmUserRole userRole)
        {
            UserRole = userRole;
        }

        public DtmUserRole UserRole { get; private set; }
    }

    /// <summary>
    /// Keeps the DTM's state; a subclass sets it and each change is announced.
    /// </summary>
    public abstract class DtmInfo : IDtmInfo
    {
        public abstract string GetLanguageId { get; }
        public virtual GuiBarProgressItemSettings ProgressBarSettings { get { return null; } }
        public DtmConnectionState ConnectionState { get; private set; }
        public DtmDataSourceInfo DataSource { get; private set; }
        public DtmUserInfo User { get; private set; }
        public bool TouchMode { get; private set; }
        public event EventHandler ConnectionStateChanged;
        public event EventHandler DataSourceChanged;
        public event EventHandler UserChanged;
        public event EventHandler TouchModeChanged;
        public event EventHandler CommunicationProgress;

        protected void SetConnectionState(DtmConnectionState connectionState)
        {
            ConnectionState = connectionState;
            ConnectionStateChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void SetDataSource(DtmDataSourceInfo dataSource)
        {
            DataSource = dataSource;
            DataSourceChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void SetUser(DtmUserInfo user)
        {
            User = user;
            UserChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void SetTouchMode(bool touchMode)
        {
            TouchMode = touchMode;
            TouchModeChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void OnCommunicationProgress()
        {
            CommunicationProgress?.Invoke(this, EventArgs.Empty);
        }
    }
}
