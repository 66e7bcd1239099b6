using System;
using System.Threading;
using DeviceDriverAccess;
using ZenbeFen.JobManager;
using CWGenericBase;
using Types;

namespace DDFDTFrameWork
{
	/// <summary>
	/// CJobOnlineDocumentation is used to document the device parameters.
	/// The job first does an upload from the device.
	/// </summary>
	public class CJobOnlineDocumentation : clsAsyncJob
	{
                const string _cstrJobOnlineDocumentation = "JobOnlineDocumentation";  // it's a JOB; but different from "JobOnline"!
		const string _cstrDefaultInvokedID = "none";

		#region Error Handling
		private const int _ciErrorExecutionStepIsNotSupported = 1;
		private const int _ciErrorFailedUpDownload = 2;

		private const string _cstrErrorFailedUpDownload =
			"Up/Download failed.";

		private const string _cstrErrorExecutionStepIsNotSupported = "ExecutionStep is not supported: ";
		#endregion

		CWBaseDTM _DTMModule;
		internal CWBaseDTM DTMModule { get => _DTMModule; }

		/// <summary>
		/// Steps of the complete online job.
		/// </summary>
		private enum enumStep
		{
			StepStartUpDownload,
			StepGenerateDocumentation,
			StepErrorState,
		}

		/// <summary>
		/// currently active step.
		/// </summary>
		enumStep _eStep = enumStep.StepStartUpDownload;

		/// <summary>
		/// CJobOnlineDocumentation.CJobOnlineDocumentation
		/// </summary>
		/// <param name="delExecutor"></param>
		/// <param name="DTMModule"></param>
		internal CJobOnlineDocumentation(delAsyncJobExecute delExecutor, CWBaseDTM DTMModule) :
			base(enumPriority.High, 100 /* ms */, _cstrJobOnlineDocumentation, delExecutor)
		{
			_DTMModule = DTMModule;
		}

		/// <summary>
		/// Continue with next step (upload failed or success)
		/// </summary>
		internal void SignalUploadIsDone(bool bUploadSucceeded)
		{
			lock (this)
			{
				if (bUploadSucceeded)
				{
					_eStep = enumStep.StepGenerateDocumentation;
				}
				else
				{
					_eStep = enumStep.StepErrorState;
				}
			}

			Awake();
		}


		/// <summary>
		/// Called after job activation for each step.
		/// signal job error , if step execution is not supported.
		/// Used to update job progress bar.
		/// </summary>
		/// <returns></returns>
		internal bool ExecuteStep()
		{
			bool bExecutionSuccessful = false;

			lock (this)
			{
				switch (_eStep)
				{
					// Start upDownload
					case enumStep.StepStartUpDownload:
						CallUpDownloadContainer parameter = new CallUpDownloadContainer(this, _cstrDefaultInvokedID);
						// Only after the work item is queued is the job set active to wait; if
						// queueing fails the job reports false.
						bExecutionSuccessful = System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(execUpDownload), parameter);

						if (bExecutionSuccessful)
						{
							bExecutionSuccessful = ChangeStatus(enumStatus.active); // wait state
						}
						break;

					// Job is done and can be deleted
					case enumStep.StepGenerateDocumentation:
						bExecutionSuccessful = true;
						break;

					// signal error state
					case enumStep.StepErrorState:
						// The result stays false here, so the error step reports failure after
						// setting the error.
						SetError(_ciErrorFailedUpDownload, _cstrErrorFailedUpDownload);
						break;

					default:
						SetError(_ciErrorExecutionStepIsNotSupported, _cstrErrorExecutionStepIsNotSupported + _eStep.ToString());
						bExecutionSuccessful = false;
						break;
				}
			}

			return bExecutionSuccessful;
		}

		#region QueueWorkItems
		/// <summary>
		/// Runs on a pool thread to upload data from the device
		/// and signals the job when the upload has completed
		/// </summary>
		/// <param name="o"></param>
		private static void execUpDownload(object o)
		{
			CallUpDownloadContainer p = o as CallUpDownloadContainer;
			try
			{
				if (p != null)
				{
					IDeviceDriver deviceDriver = p.GetDeviceDriver();
					// The result moves the job on to documentation or to the error step.
					bool bPerformOk = deviceDriver.PerformUploadFromDevice(false);
					p.Job.SignalUploadIsDone(bPerformOk);
				}
			}
			catch (Exception)
			{
				// The job moves on to its error step before the user is told.
				p.Job.SignalUploadIsDone(false);
				System.Windows.Forms.MessageBox.Show(CHostResource._cstrFatalExceptionMessage, CHostResource._cstrFatalExceptionTitel);    // Fatal error messsage
			}
		}
		#endregion
	}
}
