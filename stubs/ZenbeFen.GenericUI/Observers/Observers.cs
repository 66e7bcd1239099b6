// Stand-in for the GenericUI framework's observers: the manager the GUI asks for observers and the base the observers build on.
using System;
using System.Collections.Generic;
using ZenbeFen.GenericUI.Data.DtmDataTypes;
using ZenbeFen.GenericUI.DtmDataTypes;

namespace ZenbeFen.GenericUI.Observers
{
    /// <summary>
    /// Gives the observer of the type asked for, on the entity it observes (the bridge, for the
    /// DTM's own state).
    /// </summary>
    public interface IObserverManager
    {
        object GetObserver(Type observerType, object context);
    }

    /// <summary>
    /// Observes one value; while enabled it announces each change.
    /// </summary>
    public interface IEddObserver : IDisposable
    {
        object Value { get; }
        bool Enabled { get; set; }
        event EventHandler ValueChanged;
    }

    /// <summary>Asked for by type: a menu's items, as IEddMenuItem[].</summary>
    public interface IEddMenuItemsObserver : IEddObserver { }
    /// <summary>Asked for by type: a variable's value.</summary>
    public interface IEddValueObserver : IEddObserver { }
    /// <summary>Asked for by type: a numeric value, followed through references to other variables.</summary>
    public interface IEddNumericValueObserver : IEddObserver { }
    /// <summary>Asked for by type: an entity's label, as text.</summary>
    public interface IEddLabelObserver : IEddObserver { }
    /// <summary>Asked for by type: an entity's help, as text.</summary>
    public interface IEddHelpObserver : IEddObserver { }
    /// <summary>Asked for by type: a menu's style, as text.</summary>
    public interface IEddStyleObserver : IEddObserver { }
    /// <summary>Asked for by type: an axis' range, as an IEddRangeInterval.</summary>
    public interface IEddAxisRangeObserver : IEddObserver { }
    /// <summary>Asked for by type: a waveform's line type, as an EddWaveFormType.</summary>
    public interface IEddWaveFormTypeObserver : IEddObserver { }
    /// <summary>Asked for by type: a waveform's points, as IEddWaveFormPoint[].</summary>
    public interface IEddWaveFormDataObserver : IEddObserver { }
    /// <summary>Asked for by type: a waveform's key points, as IEddWaveFormPoint[].</summary>
    public interface IEddWaveFormKeyPointsObserver : IEddObserver { }
    /// <summary>Asked for by type: a variable's enumeration, as IEddEnumItem[].</summary>
    public interface IEddEnumItemsObserver : IEddObserver { }

    public interface IDtmConnectionStateObserver
    {
        DtmConnectionState Value { get; }
        bool Enabled { set; }
        event EventHandler ValueChanged;
    }

    public interface IDtmDataSourceInfoObserver
    {
        DtmDataSourceInfo Value { get; }
        bool Enabled { set; }
        event EventHandler ValueChanged;
    }

    public interface IDtmUserInfoObserver
    {
        DtmUserInfo Value { get; }
        bool Enabled { set; }
        event EventHandler ValueChanged;
    }

    public interface IDtmTouchModeObserver
    {
        bool Value { get; }
        bool Enabled { set; }
        event EventHandler ValueChanged;
    }
}

namespace ZenbeFen.GenericUI.EddObservers
{
    using ZenbeFen.GenericUI.DtmBridge.Observers;
    using ZenbeFen.GenericUI.Observers;

    /// <summary>
    /// An observer of its manager: it keeps the value and announces each change while enabled.
    /// </summary>
    public abstract class ObserverBase : IEddObserver
    {
        protected ObserverBase(ObserverManagerBase manager, object initialValue)
        {
            Manager = manager;
            _Value = initialValue;
            manager.Observers.Add(this);
        }

        protected ObserverManagerBase Manager { get; private set; }

        public object Value
        {
            get { return _Value; }
        }

        public bool IsDisposed { get; private set; }

        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                if (_Enabled != value)
                {
                    _Enabled = value;
                    OnEnabledChanged();
                }
            }
        }

        public event EventHandler ValueChanged;

        protected virtual void OnEnabledChanged()
        {
        }

        protected virtual void SetValueInternal(object value)
        {
            _Value = value;
            if (_Enabled)
                ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            Enabled = false;
            Manager.Observers.Remove(this);
            IsDisposed = true;
        }

        private object _Value;
        private bool _Enabled;
    }
}

namespace ZenbeFen.GenericUI.DtmBridge.Observers
{
    using ZenbeFen.GenericUI.EddObservers;
    using ZenbeFen.GenericUI.Observers;

    /// <summary>
    /// Keeps the observers it made until they are disposed.
    /// </summary>
    public abstract class ObserverManagerBase
    {
        protected internal readonly List<ObserverBase> Observers = new List<ObserverBase>();
    }

    /// <summary>
    /// Shows an observer's value as text.
    /// </summary>
    public class EddLabelObserver : IEddObserver
    {
        public EddLabelObserver(ObserverBase observer)
        {
            _Observer = observer;
        }

        public string Value
        {
            get { return Convert.ToString(_Observer.Value); }
        }

        object IEddObserver.Value
        {
            get { return Value; }
        }

        public bool Enabled
        {
            get { return _Observer.Enabled; }
            set { _Observer.Enabled = value; }
        }

        public event EventHandler ValueChanged
        {
            add { _Observer.ValueChanged += value; }
            remove { _Observer.ValueChanged -= value; }
        }

        public void Dispose()
        {
            _Observer.Dispose();
        }

        private readonly ObserverBase _Observer;
    }
}

namespace ZenbeFen.GenericUI.DtmBridge.Observers.Base
{
    /// <summary>
    /// The namespace is imported by the bridge; nothing in it is used.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
