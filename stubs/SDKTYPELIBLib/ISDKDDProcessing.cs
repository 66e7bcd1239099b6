// Stand-in for the SDK type library: processing of the device description's menus, methods and variables.
using System;
using System.ComponentModel;

namespace SDKTYPELIBLib
{
    [Flags]
    public enum enumSDKDDMenuItemQualifiers
    {
        MENU_ITEM_Q_UNDEFINED = 0,
        MENU_ITEM_Q_ASSUMED = 1,
        MENU_ITEM_Q_EXITS = 2,
        MENU_ITEM_Q_FIRST_ROW_ONLY = 4,
        MENU_ITEM_Q_HIDDEN = 8,
        MENU_ITEM_Q_IN_HIERARCHY = 16,
        MENU_ITEM_Q_READ = 32,
        MENU_ITEM_Q_SKIP = 64
    }

    /// <summary>
    /// The kind of a menu item, as the menu items attribute reports it.
    /// </summary>
    public enum enumSDKDDMenuItemType
    {
        MENU_ITEM_METHOD_REF,
        MENU_ITEM_MENU_REF,
        MENU_ITEM_VAR_REF,
        MENU_ITEM_WAO_REF,
        MENU_ITEM_RESP_CODES_REF,
        MENU_ITEM_COMMAND_REF,
        MENU_ITEM_PLOTTER_REF,
        MENU_ITEM_REF_REF,
        MENU_ITEM_COLUMN_BREAK,
        MENU_ITEM_ROW_BREAK,
        MENU_ITEM_SEPARATOR,
        MENU_ITEM_STATIC_TEXT_REF
    }

    public enum enumSDKDDWaveFormType
    {
        vtWaveTypeUnknown,
        vtWaveTypeVertical,
        vtWaveTypeXYY,
        vtWaveTypeXYX
    }

    public enum enumSDKAsyncStatus
    {
        Success,
        Failed
    }

    /// <summary>
    /// The status of an asynchronous SDK call; the SDK sets Status when the call has ended.
    /// </summary>
    public interface ISDKAsyncStatus
    {
        object OwnerData { get; set; }
        enumSDKAsyncStatus Status { get; set; }
        string ErrorInformation { get; set; }
        object WorkerData { get; set; }
        object Result { get; set; }
        void AssignSynchronizeInvokeProvider(ISynchronizeInvoke synchronizeInvokeProvider);
        event EventHandler StatusChanged;
    }

    /// <summary>
    /// What the SDK manager needs to open a menu in a module of its own.
    /// </summary>
    public interface ISDKMenuModuleInvokeData
    {
        string ParentModuleId { get; }
        string Label { get; }
        bool IsModal { get; }
        string ProgId { get; }
        string InitString { get; }
        bool IsEmpty { get; }
    }

    /// <summary>
    /// Executes and leaves the objects of menus and edit displays; each call ends through its
    /// async status.
    /// </summary>
    public interface ISDKDDProcessing
    {
        void ExecuteMenuObject(ISDKDDObjectID parentMenuId, ISDKDDObjectID objectId, object parameter, ISDKAsyncStatus status);
        void ExecuteEditDisplayObject(ISDKDDObjectID parentEditDisplayId, ISDKDDObjectID objectId, object parameter, ISDKAsyncStatus status);
        void ExitMenu(ISDKDDObjectID menuId, ISDKAsyncStatus status);
        void ExitMenuObject(ISDKDDObjectID parentMenuId, ISDKDDObjectID objectId, ISDKAsyncStatus status);
        void ExitEditDisplay(ISDKDDObjectID editDisplayId, ISDKAsyncStatus status);
        void ExitEditDisplayObject(ISDKDDObjectID parentEditDisplayId, ISDKDDObjectID objectId, ISDKAsyncStatus status);
    }
}

namespace CWBASEINTERFACESLib
{
    /// <summary>
    /// What the frame tells a module's GUI about the DTM: status bar parts, state and locks.
    /// </summary>
    public interface ICWGUIInformer
    {
        void SetStatusPart(int iPart, int idIcon, string bstrText);
        void OnStateChanged(int iState);
        void SetCustomStatusPart(int iPart, string bstrIconPath, string bstrText, int nWidth);
        void SetLock(bool bLock);
        void SetCustomLock(byte colBGRed, byte colBGGreen, byte colBGBlue, string bstrImagePath, bool bTransparent);
    }
}
