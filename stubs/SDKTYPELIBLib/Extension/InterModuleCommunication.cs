// Stand-in for the SDK library's inter-module communication: a module's controller and the common messages.
namespace SDKTYPELIBLib.Extension.InterModuleCommunication
{
    /// <summary>
    /// Sends a module's messages through the SDK manager's mediator and accepts those sent to it.
    /// </summary>
    public class SDKInteractionController
    {
        public SDKInteractionController(string moduleId, ISDKInteractionMessageMediator mediator)
        {
            _ModuleId = moduleId;
            _Mediator = mediator;
        }

        public bool SendMessage(string receiverModuleId, object message)
        {
            return _Mediator.Deliver(new SDKInteractionMessage(_ModuleId, receiverModuleId, message));
        }

        /// <summary>
        /// Accepts the messages addressed to this module.
        /// </summary>
        public bool ReceiveMessage(ISDKInteractionMessage message)
        {
            return message.ReceiverModuleId == _ModuleId;
        }

        private readonly string _ModuleId;
        private readonly ISDKInteractionMessageMediator _Mediator;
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
