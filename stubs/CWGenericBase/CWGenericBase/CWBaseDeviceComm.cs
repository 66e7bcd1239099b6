// Stand-in for the iDTM base of a DTM's device communication: connect, upload, download and cancel as the frame drives them.
using ZenbeFen.BaseDefinitions;
using ZenbeFen.Communication;

namespace CWGenericBase
{
    public abstract class CWBaseDeviceComm
    {
        public long BusAddress { get; set; }
        public CWBaseDTM DTMModule { get; private set; }
        public CommConfiguration Configuration { get; } = new CommConfiguration();
        public BaseCommXMLConverter XMLConverter { get; private set; } = new BaseCommXMLConverter();

        /// <summary>
        /// The frame's channel to the device, an <see cref="ICommunicationChannel"/>.
        /// </summary>
        public object CommunicationReference { get; set; }

        public bool IsConnected { get; private set; }

        protected BaseCommXMLConverter SetXMLConverter
        {
            set { XMLConverter = value; }
        }

        internal void Initialize(CWBaseDTM dtm)
        {
            DTMModule = dtm;
            OnInitialized();
        }

        #region Members a DTM overrides

        protected virtual void OnInitialized()
        {
        }

        public virtual bool GetValidationTransactions(ref TransactionQueue TValidation, ref ITransactionCallback TCallback)
        {
            return true;
        }

        public virtual void GetUploadTransactions(string invokeID, ref TransactionQueue TUpload, ref ITransactionCallback TCallback)
        {
        }

        public virtual void GetDownloadTransactions(string invokeID, ref TransactionQueue TDownload, ref ITransactionCallback TCallback)
        {
        }

        public virtual void OnTransactionResponse(BaseTransactionInfo TInfo)
        {
        }

        protected virtual bool HandleIDtmOnlineParameter_CancelAction(string invokeId)
        {
            return false;
        }

        protected virtual void HandleIFdtCommunicationEvent_OnConnectResponse(bool bConnectSuccessful, BaseCommConnectInfo CInfo)
        {
            IsConnected = bConnectSuccessful;
        }

        #endregion

        /// <summary>
        /// Sends the validation transactions over the channel; the device is connected when the DTM
        /// accepts every response.
        /// </summary>
        internal bool Connect()
        {
            TransactionQueue queue = new TransactionQueue();
            ITransactionCallback callback = null;
            ICommunicationChannel channel = CommunicationReference as ICommunicationChannel;
            bool connected = GetValidationTransactions(ref queue, ref callback) && channel != null;
            while (connected && queue.Count > 0)
            {
                BaseTransactionInfo transaction = queue.Dequeue();
                channel.Execute(transaction);
                OnTransactionResponse(transaction);
                connected = transaction.TBlock.BlockResult != BLOCK_RESULT.FDT_BR_ERROR;
            }

            HandleIFdtCommunicationEvent_OnConnectResponse(connected, new BaseCommConnectInfo());
            if (connected)
            {
                DTMModule.Delegates.OnStateChanged(FDT_STATE.FDT_STATE_DISCONNECTED, FDT_STATE.FDT_STATE_CONNECTED);
            }
            return connected;
        }

        internal bool Upload(string invokeId)
        {
            return Transfer(invokeId, GetUploadTransactions);
        }

        internal bool Download(string invokeId)
        {
            return Transfer(invokeId, GetDownloadTransactions);
        }

        private delegate void TransferTransactions(string invokeID, ref TransactionQueue queue, ref ITransactionCallback callback);

        /// <summary>
        /// Upload and download need a connected device.
        /// </summary>
        private bool Transfer(string invokeId, TransferTransactions transactions)
        {
            TransactionQueue queue = new TransactionQueue();
            ITransactionCallback callback = null;
            if (IsConnected)
                transactions(invokeId, ref queue, ref callback);
            return IsConnected;
        }

        internal bool Cancel(string invokeId)
        {
            return HandleIDtmOnlineParameter_CancelAction(invokeId);
        }
    }
}
