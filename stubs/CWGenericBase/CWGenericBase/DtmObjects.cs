// Stand-in for the iDTM base framework's DTM services: events to the frame, configuration, resources, components.
using System;
using System.Collections.Generic;
using ZenbeFen.BaseDefinitions;

namespace CWGenericBase
{
    /// <summary>
    /// What the DTM reports to the frame; the frame subscribes to the events.
    /// </summary>
    public class DtmEvents
    {
        public event Action<string> ErrorMessage;
        public event Action<string, short, bool> Progress;
        public event Action<string, bool> UploadFinished;
        public event Action<string> UploadCancelled;
        public event Action<string, bool> DownloadFinished;
        public event Action<string> DownloadCancelled;

        public void OnErrorMessage(string text)
        {
            ErrorMessage?.Invoke(text);
        }

        public void OnProgress(string text, short percent, bool visible)
        {
            Progress?.Invoke(text, percent, visible);
        }

        public void OnUploadFinished(string invokeId, bool result)
        {
            UploadFinished?.Invoke(invokeId, result);
        }

        public void OnUploadCancelled(string invokeId)
        {
            UploadCancelled?.Invoke(invokeId);
        }

        public void OnDownloadFinished(string invokeId, bool result)
        {
            DownloadFinished?.Invoke(invokeId, result);
        }

        public void OnDownloadCancelled(string invokeId)
        {
            DownloadCancelled?.Invoke(invokeId);
        }
    }

    public class DtmConfiguration
    {
        public bool TriggerGCOnShutDown { get; set; }
        public bool AuditTrailEnabled { get; set; }
        public bool IsInterpreterDTM { get; set; }
        public int MaxNumberOfFailedTransactionsBeforeDisconnect { get; set; }
        public int ReleaseTimeOut { get; set; }
    }

    public class CommConfiguration
    {
        public bool PerformTransactionsOnDisconnect { get; set; }
    }

    /// <summary>
    /// Gives the frame the texts of the DTM's resource manager.
    /// </summary>
    public class DtmResource
    {
        public ICompResource ResourceManager { get; private set; }

        public void SetResourceManager(ICompResource resourceManager)
        {
            ResourceManager = resourceManager;
        }

        public string GetResourceLabel(string scope, string objectName, DATASET dataset)
        {
            return ResourceManager == null ? null : ResourceManager.GetResourceLabel(scope, objectName, dataset);
        }
    }

    /// <summary>
    /// The DTM's components by name; an SDK manager added to a device description DTM works on
    /// the DTM's EDD interpreter.
    /// </summary>
    public class DtmComponents
    {
        internal DtmComponents(CWBaseDTM dtm)
        {
            _Dtm = dtm;
        }

        public void AddComponent(string name, object component)
        {
            _Components[name] = component;
            XPComponent.DDSDK1Manager.DDSDKManager sdkManager = component as XPComponent.DDSDK1Manager.DDSDKManager;
            if (sdkManager != null && _Dtm is DDDeviceDTM)
            {
                sdkManager.Driver = (DeviceDriverAccess.DeviceDriver)((DDDeviceDTM)_Dtm).DeviceDriver;
            }
        }

        public object GetComponent(string name)
        {
            object component;
            return _Components.TryGetValue(name, out component) ? component : null;
        }

        private readonly CWBaseDTM _Dtm;
        private readonly Dictionary<string, object> _Components = new Dictionary<string, object>();
    }

    public class DtmDelegates
    {
        public event DelegateStateChanged DelegateStateChanged;

        internal void OnStateChanged(FDT_STATE oldState, FDT_STATE newState)
        {
            DelegateStateChanged?.Invoke(oldState, newState);
        }
    }
}
