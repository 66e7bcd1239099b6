// Stand-in for the SDK type library: messages between the modules of one SDK manager.
namespace SDKTYPELIBLib
{
    /// <summary>
    /// A message on its way from one module to another; Name is the message's type name.
    /// </summary>
    public interface ISDKInteractionMessage
    {
        string Name { get; }
        string SenderModuleId { get; }
        string ReceiverModuleId { get; }
        object Data { get; }
    }

    public interface ISDKInteractionMessageReceiver
    {
        bool ReceiveMessage(ISDKInteractionMessage message);
    }

    /// <summary>
    /// Delivers messages to the modules registered with it.
    /// </summary>
    public interface ISDKInteractionMessageMediator
    {
        void RegisterReceiver(string moduleId, ISDKInteractionMessageReceiver receiver);
        void UnregisterReceiver(string moduleId);
        bool Deliver(ISDKInteractionMessage message);
    }
}
