// Stand-in for the SDK library's inter-module communication: a module's controller and the common messages.
namespace SDKTYPELIBLib.Extension.InterModuleCommunication
{
    /// <summary>
    /// A module that takes the messages its controller accepts.
    /// </summary>
    public interface ISDKInteractionClient
    {
        bool ReceiveMessage(string senderModuleId, bool broadcastMessage, string messageName, object messageData, ISDKAsyncStatus messageStatus);
    }

    /// <summary>
    /// Sends a module's messages through the SDK manager's mediator, registers the modules that
    /// receive them, and hands the messages sent to this module to its client. Without a mediator
    /// no message goes out.
    /// </summary>
    public class SDKInteractionController
    {
        public SDKInteractionController(string moduleId, ISDKInteractionMessageMediator mediator)
            : this(moduleId, null, mediator)
        {
        }

        public SDKInteractionController(string moduleId, ISDKInteractionClient client)
            : this(moduleId, client, null)
        {
        }

        public SDKInteractionController(string moduleId, ISDKInteractionClient client, ISDKInteractionMessageMediator mediator)
        {
            _ModuleId = moduleId;
            _Client = client;
            Mediator = mediator;
        }

        internal ISDKInteractionMessageMediator Mediator { get; private set; }

        public void RegisterReceiver(string moduleId, object receiver)
        {
            if (Mediator != null)
                Mediator.RegisterReceiver(moduleId, (ISDKInteractionMessageReceiver)receiver);
        }

        public void UnregisterReceiver(string moduleId, ISDKModule receiver)
        {
            if (Mediator != null)
                Mediator.UnregisterReceiver(moduleId);
        }

        public bool SendMessage(string receiverModuleId, object message)
        {
            return Mediator != null && Mediator.Deliver(new SDKInteractionMessage(_ModuleId, receiverModuleId, message));
        }

        /// <summary>
        /// Accepts the messages addressed to this module; its client, if any, decides whether a
        /// message is handled.
        /// </summary>
        public bool ReceiveMessage(ISDKInteractionMessage message)
        {
            if (message.ReceiverModuleId != _ModuleId)
                return false;
            return _Client == null || _Client.ReceiveMessage(message.SenderModuleId, false, message.Name, message.Data, null);
        }

        private readonly string _ModuleId;
        private readonly ISDKInteractionClient _Client;
    }

    public class SDKInteractionMessage : ISDKInteractionMessage
    {
        public SDKInteractionMessage(string senderModuleId, string receiverModuleId, object data)
        {
            SenderModuleId = senderModuleId;
            ReceiverModuleId = receiverModuleId;
            Data = data;
        }

        public string Name
        {
            get { return Data.GetType().Name; }
        }

        public string SenderModuleId { get; private set; }
        public string ReceiverModuleId { get; private set; }
        public object Data { get; private set; }
    }
}

namespace SDKTYPELIBLib.Extension.InterModuleCommunication.CommonMessages
{
    /// <summary>
    /// Asks the hosting GUI to open a menu, given as a path of menu names separated by '/'.
    /// </summary>
    public class GuiNavigationRequest
    {
        public GuiNavigationRequest(string targetMenuPath)
        {
            TargetMenuPath = targetMenuPath;
        }

        public string TargetMenuPath { get; private set; }
    }

    /// <summary>
    /// Tells a hosted module which module hosts it.
    /// </summary>
    public class HostingGuiNotification
    {
        public HostingGuiNotification(string sdkModuleId)
        {
            SdkModuleId = sdkModuleId;
        }

        public string SdkModuleId { get; private set; }
    }
}
