/*
 * Ties a HART DTM's communication module to its device driver. A check transaction is queued for
 * validation, and the device's reply is checked against the DTM's manufacturer id, device type id
 * and revision before the connection is accepted. Uploads and downloads run on thread-pool
 * threads. The Get…Transactions methods mark a transfer active under a shared lock, and the worker
 * reports it finished or cancelled through DTM events and then clears both flags. Cancel sets the
 * cancelled flag and tells the driver to stop. CallUpDownloadContainer carries the module and
 * invoke ID to the static workers.
 */
using System;
using DeviceDriverAccess;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using CWGenericBase;
using ZenbeFen.BaseDefinitions;
using ZenbeFen.Communication.Hart;
using ZenbeFen.Communication;
using SDKTYPELIBLib;

namespace DDFDTFrameWork
{
	public class DDFDTFrameWorkComm : CWGenericBase.CWBaseDeviceComm
	{
		private bool _UploadDownloadCancelled = false;
		private bool _UploadDownloadActive = false;
		private object _UploadDownloadSyncObject = new object();

		public DDFDTFrameWorkComm()
		{
			BusAddress = 0;
		}

		/// <summary>
		/// The state-change handler and the disconnect setting are both in place before
		/// base.OnInitialized is called.
		/// </summary>
		protected override void OnInitialized()
		{
			// Add OnStateChange event to Delegates to detect state changes
			DTMModule.Delegates.DelegateStateChanged += new DelegateStateChanged(OnStateChange);

			// Don't perform transactions on disconnect in case DTM was in an "error state"
			Configuration.PerformTransactionsOnDisconnect = false;


			base.OnInitialized();
		}

		/// <summary>
		/// Only the move into the connected state acts: each connect installs a new HART XML
		/// converter, and every other transition is ignored.
		/// </summary>
		private void OnStateChange(FDT_STATE oldState, FDT_STATE newState)
		{
			if (newState == FDT_STATE.FDT_STATE_CONNECTED)
			{
				// Set the corrct instance of the BaseCommXMLConverter after conneting to device
				base.SetXMLConverter = new CWHartCommXmlConverter();
			}
		}


		/// <summary>
		/// Queues one HART transaction on the current communication reference, with a fresh GUID as
		/// invoke ID and 0x0 as its third argument, and always returns true.
		/// </summary>
		public override bool GetValidationTransactions(ref TransactionQueue TValidation, ref ITransactionCallback TCallback)
		{
			// InvariantCulture keeps the lower-casing the same whatever the user's locale.
			string strTransactionInvokeID = Guid.NewGuid().ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture);
			TValidation.Enqueue(new HARTTransactionInfo(strTransactionInvokeID, DTMModule.CommModule.CommunicationReference, 0x0));

			return true;
		}

		/// <summary>
		/// Queues no transactions and leaves both ref parameters untouched. It hands the transfer
		/// to a pool thread, so the caller returns at once and the result arrives later through
		/// OnUploadFinished or OnUploadCancelled.
		/// </summary>
		public override void GetUploadTransactions(string invokeID, ref TransactionQueue TUpload, ref ITransactionCallback TCallback)
		{
			// The flag is set before the worker is queued, so a cancel that arrives right after
			// this returns already sees an active transfer.
			lock (_UploadDownloadSyncObject)
				_UploadDownloadActive = true;

			CallUpDownloadContainer tmp = new CallUpDownloadContainer(this, invokeID);
			ThreadPool.QueueUserWorkItem(new WaitCallback(execPerformUpload), tmp);
		}

		/// <summary>
		/// The method is static, so everything it needs comes from the container built by
		/// GetUploadTransactions, whose CommModule is set.
		/// </summary>
		private static void execPerformUpload(object o)
		{
			CallUpDownloadContainer tmp = (CallUpDownloadContainer)o;
			try
			{
				IDeviceDriver deviceDriver = tmp.GetDeviceDriver();

				// Blocks this pool thread until the driver returns; if GetDeviceDriver found no
				// driver, the call throws and control goes to the catch.
				bool bResult = deviceDriver.PerformUploadFromDevice();

				lock (tmp.CommModule._UploadDownloadSyncObject)
				{
					// The flag is read and cleared under one lock, so a cancel cannot fall between
					// the two; a cancelled transfer reports cancelled whatever bResult is.
					if (!tmp.CommModule._UploadDownloadCancelled)
						tmp.DtmModule.Events.OnUploadFinished(tmp.InvokeID, bResult);
					else
						tmp.DtmModule.Events.OnUploadCancelled(tmp.InvokeID);

					// Both flags are reset here so the next upload or download starts clean; a
					// thrown exception resets them in the catch below.
					tmp.CommModule._UploadDownloadCancelled = false;
					tmp.CommModule._UploadDownloadActive = false;
				}
			}
			catch (Exception e)
			{
				// The transfer ends as failed before the user is told.
				lock (tmp.CommModule._UploadDownloadSyncObject)
				{
					tmp.CommModule._UploadDownloadCancelled = false;
					tmp.CommModule._UploadDownloadActive = false;
				}
				tmp.DtmModule.Events.OnUploadFinished(tmp.InvokeID, false);
				// MessageBox.Show blocks this pool thread until the user closes the box;
				// OnUploadFinished has already been raised.
				MessageBox.Show(CHostResource._cstrFatalExceptionMessage, CHostResource._cstrFatalExceptionTitel);
			}
		}

		/// <summary>
		/// Same pattern as GetUploadTransactions, but the worker runs PerformDownloadToDevice and
		/// reports through the download events.
		/// </summary>
		public override void GetDownloadTransactions(string invokeID, ref TransactionQueue TDownload, ref ITransactionCallback TCallback)
		{
			lock (_UploadDownloadSyncObject)
				_UploadDownloadActive = true;

			CallUpDownloadContainer tmp = new CallUpDownloadContainer(this, invokeID);
			ThreadPool.QueueUserWorkItem(new WaitCallback(execPerformDownload), tmp);
		}


		/// <summary>
		/// Same flow as execPerformUpload: a set cancelled flag turns the report into
		/// OnDownloadCancelled, and an exception clears both flags and then reports a failed
		/// download.
		/// </summary>
		private static void execPerformDownload(object o)
		{
			CallUpDownloadContainer tmp = (CallUpDownloadContainer)o;
			try
			{
				IDeviceDriver deviceDriver = tmp.GetDeviceDriver();

				bool bResult = deviceDriver.PerformDownloadToDevice();

				lock (tmp.CommModule._UploadDownloadSyncObject)
				{
					if (!tmp.CommModule._UploadDownloadCancelled)
						tmp.DtmModule.Events.OnDownloadFinished(tmp.InvokeID, bResult);
					else
						tmp.DtmModule.Events.OnDownloadCancelled(tmp.InvokeID);

					tmp.CommModule._UploadDownloadCancelled = false;
					tmp.CommModule._UploadDownloadActive = false;
				}
			}
			catch (Exception e)
			{
				lock (tmp.CommModule._UploadDownloadSyncObject)
				{
					tmp.CommModule._UploadDownloadCancelled = false;
					tmp.CommModule._UploadDownloadActive = false;
				}
				tmp.DtmModule.Events.OnDownloadFinished(tmp.InvokeID, false);
				MessageBox.Show(CHostResource._cstrFatalExceptionMessage, CHostResource._cstrFatalExceptionTitel);
			}
		}

		#region Cancel
		/// <summary>
		/// The base class is asked first. Only when it reports nothing active does this look for a
		/// running upload or download, and it returns true if either had something to cancel. The
		/// cancelled flag is set before the driver is told, all under the lock, so the worker
		/// reports cancelled rather than finished.
		/// </summary>
		protected override bool HandleIDtmOnlineParameter_CancelAction(string invokeId)
		{
			bool _IsActive = base.HandleIDtmOnlineParameter_CancelAction(invokeId);

			if (!_IsActive)
			{
				lock (_UploadDownloadSyncObject)
				{
					_IsActive = _UploadDownloadActive;
					if (_UploadDownloadActive == true)
					{
						_UploadDownloadCancelled = true;
						GetDeviceDriver().CancelUpDownload();
					}
				}
			}
			return _IsActive;
		}
		#endregion

		/// <summary>
		/// The base handling always runs; a failed connect also raises the localised connection
		/// error.
		/// </summary>
		protected override void HandleIFdtCommunicationEvent_OnConnectResponse(bool bConnectSuccessful, BaseCommConnectInfo CInfo)
		{
			base.HandleIFdtCommunicationEvent_OnConnectResponse(bConnectSuccessful, CInfo);
			if (!bConnectSuccessful)
			{
				DTMModule.Events.OnErrorMessage(DTMModule.Dict("[Connection-to-device-couldnt-be-established]"));
			}
		}

		#region OnTransactionResponse
		/// <summary>
		/// Only check-for-device replies are examined. Each failed check sets BlockResult to error,
		/// raises the localised connection message and returns. A reply that passes every check
		/// leaves BlockResult as it was.
		/// </summary>
		public override void OnTransactionResponse(BaseTransactionInfo TInfo)
		{
			if (TInfo.TBlock.Type != TRANSACTION_TYPE.FDT_TT_CHECK_FOR_DEVICE)
			{
				return;
			}

			// Check if transaction type is correct
			if (!(TInfo is HARTTransactionInfo))
			{
				TInfo.TBlock.BlockResult = BLOCK_RESULT.FDT_BR_ERROR;
				DTMModule.Events.OnErrorMessage(DTMModule.Dict("[Connection-to-device-couldnt-be-established]"));
				return;
			}

			// Check communication and status
			HARTTransactionInfo hart_TInfo = (HARTTransactionInfo)TInfo;
			if (hart_TInfo.CommandResponse != 0 || hart_TInfo.CommError != ZenbeFen.Communication.COMM_ERROR.FDT_CE_OK)
			{
				TInfo.TBlock.BlockResult = BLOCK_RESULT.FDT_BR_ERROR;
				DTMModule.Events.OnErrorMessage(DTMModule.Dict("[Connection-to-device-couldnt-be-established]"));
				return;
			}

			// this transaction is valid if DataResponse is not empty
			if (hart_TInfo.DataResponse == null || hart_TInfo.DataResponse.Length <= 8)
			{
				TInfo.TBlock.BlockResult = BLOCK_RESULT.FDT_BR_ERROR;
				DTMModule.Events.OnErrorMessage(DTMModule.Dict("[Connection-to-device-couldnt-be-established]"));
				return;
			}

			// Check if ManufacturerId matches the DTMs one
			int intDtmManufacturerId = -1;
			int intDevManufacturerId = -1;
			// Byte 4 picks the layout. Up to 6, the manufacturer id is byte 1. At 7, byte 17 is
			// the high byte and byte 18 the low, so 0x12 and 0x34 give 0x1234 (4660). Any larger
			// value falls back to byte 1.
			int expansion = hart_TInfo.DataResponse[4];
			// decode ExpandedDeviceType
			if (expansion <= 6)
				intDevManufacturerId = hart_TInfo.DataResponse[1];
			else if (expansion == 7)
				intDevManufacturerId = hart_TInfo.DataResponse[17] << 8 | hart_TInfo.DataResponse[18];
			else
				intDevManufacturerId = hart_TInfo.DataResponse[1];

			// Convert manufacturer-id from DTM xml into int
			try
			{
				// If the id cannot be converted, -1 is used; no device value built from bytes can
				// equal -1, so the manufacturer check below then fails.
				intDtmManufacturerId = Convert.ToInt32(DTMModule.ThisDeviceType.ManufacturerId);
			}
			catch
			{
				intDtmManufacturerId = -1;
			}

			// Test TSA manufacturer id
			if (intDevManufacturerId != intDtmManufacturerId && intDtmManufacturerId != 0x26)
			{
				TInfo.TBlock.BlockResult = BLOCK_RESULT.FDT_BR_ERROR;
				DTMModule.Events.OnErrorMessage((DTMModule.Dict("[Connection-to-device-couldnt-be-established]")) + "\n\n" +
					String.Format(DTMModule.Dict("[ManufacturerId-Mismatch-format]"), intDtmManufacturerId, intDevManufacturerId));
				return;
			}

			// Check if DeviceTypeId matches the DTMs one
			int intDtmDeviceTypeId = -1;
			int intDevDeviceTypeId = -1;
			// Up to expansion 6 the device type id is byte 2 alone. Above that, byte 1 is the high
			// byte and byte 2 the low, so 0x01 and 0x02 give 0x0102 (258).
			if (expansion <= 6)
				intDevDeviceTypeId = hart_TInfo.DataResponse[2];
			else if (expansion == 7)
				intDevDeviceTypeId = hart_TInfo.DataResponse[1] << 8 | hart_TInfo.DataResponse[2];
			else
				intDevDeviceTypeId = hart_TInfo.DataResponse[1] << 8 | hart_TInfo.DataResponse[2];

			// Convert device-type-id from DTM xml into int
			try
			{
				intDtmDeviceTypeId = Convert.ToInt32(DTMModule.ThisDeviceType.DeviceTypeId);
			}
			catch
			{
				intDtmDeviceTypeId = -1;
			}

			// isTSA is true only for DTM manufacturer 0x26 together with device type 0x80, and it
			// skips both the type check and the revision check. A DTM with manufacturer 0x26 and
			// any other type still gets the type check.
			bool isTSA = (intDtmManufacturerId == 0x26 && intDtmDeviceTypeId == 0x80);
			if (intDevDeviceTypeId != intDtmDeviceTypeId && !isTSA)
			{
				TInfo.TBlock.BlockResult = BLOCK_RESULT.FDT_BR_ERROR;
				DTMModule.Events.OnErrorMessage((DTMModule.Dict("[Connection-to-device-couldnt-be-established]")) + "\n\n" +
					String.Format(DTMModule.Dict("[DeviceTypeId-Mismatch-format]"), intDtmDeviceTypeId, intDevDeviceTypeId));
				return;
			}

			// Check if DeviceRevision matches the DTMs one
			int intDtmDeviceRevision = -1;
			int intDevDeviceRevision = -1;

			// The DTM revision is read only when the component is a DDSDKManager. Otherwise it
			// stays -1, and since a device byte is never below -1, the revision check passes.
			object sdkMgr = DTMModule.Components.GetComponent(DDFDTFrameWorkMain._cstrSDKManagerComponentName);
			if (sdkMgr is XPComponent.DDSDK1Manager.DDSDKManager)
			{
				SDKTYPELIBLib.ISDKManager DDSDKManager = (SDKTYPELIBLib.ISDKManager)sdkMgr;
				intDtmDeviceRevision = DDSDKManager.DDInformation.DeviceVersion;
			}
			intDevDeviceRevision = hart_TInfo.DataResponse[5];

			// Only an older device is rejected. With a DTM revision of 3, device revisions 3 and 4
			// pass and 2 fails.
			if (intDevDeviceRevision < intDtmDeviceRevision && !isTSA)
			{
				TInfo.TBlock.BlockResult = BLOCK_RESULT.FDT_BR_ERROR;
				DTMModule.Events.OnErrorMessage((DTMModule.Dict("[Connection-to-device-couldnt-be-established]")) + "\n\n" +
					String.Format(DTMModule.Dict("[DeviceRevision-Mismatch-format]"), intDtmDeviceRevision, intDevDeviceRevision));
				return;
			}
		}

		#endregion

		#region internal methods

		private DeviceDriverAccess.IDeviceDriver GetDeviceDriver()
		{
			return GetDeviceDriver(DTMModule);
		}

		/// <summary>
		/// Takes the driver from either DTM type and returns null for any other object, null
		/// included.
		/// </summary>
		static internal DeviceDriverAccess.IDeviceDriver GetDeviceDriver(object dtmModule)
		{
			DeviceDriverAccess.IDeviceDriver _DeviceDriver = null;
			if (dtmModule is CWGenericBase.DDDeviceDTM)
				_DeviceDriver = ((CWGenericBase.DDDeviceDTM)dtmModule).DeviceDriver;
			else if (dtmModule is CWGenericBase.DDDeviceDTMWithoutOnlineDataDTM)
				_DeviceDriver = ((CWGenericBase.DDDeviceDTMWithoutOnlineDataDTM)dtmModule).DeviceDriver;
			return _DeviceDriver;
		}


		private BaseTransactionInfo GetInitiateTransaction(string strPDTag)
		{
			return null;
		}

		#endregion


	}

	/// <summary>
	/// Carries a module and an invoke ID to the static pool workers. Every constructor sets
	/// DtmModule and InvokeID. CommModule is set only by the DDFDTFrameWorkComm constructor and Job
	/// only by the job constructor; the others leave them null.
	/// </summary>
	[ComVisible(false)]
	internal class CallUpDownloadContainer
	{
		public readonly DDFDTFrameWorkComm CommModule;
		public readonly CJobOnlineDocumentation Job;
		public readonly CWGenericBase.CWBaseDTM DtmModule;
		public readonly string InvokeID;

		public CallUpDownloadContainer(CWGenericBase.CWBaseDTM dtmModule, string invokeID)
		{
			DtmModule = dtmModule;
			InvokeID = invokeID;
			CommModule = null;
			Job = null;
		}
		public CallUpDownloadContainer(DDFDTFrameWorkComm commModule, string invokeID)
		{
			CommModule = commModule;
			DtmModule = commModule.DTMModule;
			InvokeID = invokeID;
			Job = null;
		}

		public CallUpDownloadContainer(CJobOnlineDocumentation job, string invokeID)
		{
			Job = job;
			DtmModule = job.DTMModule;
			InvokeID = invokeID;
			CommModule = null;
		}

		/// <summary>
		/// Looks the driver up from DtmModule each time it is called, so it works whichever
		/// constructor filled the container.
		/// </summary>
		public DeviceDriverAccess.IDeviceDriver GetDeviceDriver()
		{
			return DDFDTFrameWorkComm.GetDeviceDriver(DtmModule);
		}
	}

    /// <summary>
    /// This class contains a members for the containers which get passed with a ThreadPool.UserWorkItem.
    /// This is necessary as the functions called by ThreadPool.QueueUserWorkItem are static and have no
    /// type informations.
    /// </summary>
    [ComVisible(false)]
    public class CallExportContainer
    {
        public CWGenericBase.CWBaseDTM m_DTMModule;
        public string m_invokeID;
        public string m_strFileName;

        /// <summary>
        /// Stores the three values as given, with no checks, in public fields that can still be
        /// changed.
        /// </summary>
        public CallExportContainer(CWGenericBase.CWBaseDTM DTMModule, string invokeID, string strFileName)
        {
            m_DTMModule = DTMModule;
            m_invokeID = invokeID;
            m_strFileName = strFileName;
        }
    }
}
