// Stand-in for the GenericUI framework's EDD entities: the menus, variables, methods and edit displays the GUI shows.
using System;
using System.Linq;
using ZenbeFen.GenericUI.EddDataTypes;

namespace ZenbeFen.GenericUI.EddEntities
{
    /// <summary>
    /// An object of the device description as the GUI shows it, below the entity that shows it.
    /// </summary>
    public interface IEddEntity
    {
        string EntityName { get; }
        string EntityRef { get; }
        IEddEntity Parent { get; }
        IEddEntity FilterParent(params Type[] types);
    }

    public interface IEddMenu : IEddEntity
    {
        string Label { get; }
        EddAccessType Access { get; }
        string Style { get; }
    }

    public interface IEddVariable : IEddEntity
    {
    }

    public interface IEddMethod : IEddEntity
    {
    }

    public interface IEddEditDisplay : IEddEntity
    {
    }

    public class EddEntity : IEddEntity
    {
        public EddEntity(string entityName, IEddEntity parent)
        {
            EntityName = entityName;
            Parent = parent;
        }

        public string EntityName { get; private set; }
        public IEddEntity Parent { get; private set; }

        public string EntityRef
        {
            get { return GetType().Name + " " + EntityName; }
        }

        /// <summary>
        /// The nearest ancestor that is one of the types, or null.
        /// </summary>
        public IEddEntity FilterParent(params Type[] types)
        {
            IEddEntity parent = Parent;
            while (parent != null && !types.Any(type => type.IsInstanceOfType(parent)))
            {
                parent = parent.Parent;
            }
            return parent;
        }
    }

    public class EddMenu : EddEntity, IEddMenu
    {
        public EddMenu(string entityName, IEddEntity parent, string label, string style, EddAccessType access)
            : base(entityName, parent)
        {
            Label = label;
            Style = style;
            Access = access;
        }

        public string Label { get; private set; }
        public EddAccessType Access { get; private set; }
        public string Style { get; private set; }
    }

    public class EddVariable : EddEntity, IEddVariable
    {
        public EddVariable(string entityName, IEddEntity parent) : base(entityName, parent)
        {
        }
    }

    public class EddMethod : EddEntity, IEddMethod
    {
        public EddMethod(string entityName, IEddEntity parent) : base(entityName, parent)
        {
        }
    }

    public class EddEditDisplay : EddEntity, IEddEditDisplay
    {
        public EddEditDisplay(string entityName, IEddEntity parent) : base(entityName, parent)
        {
        }
    }
}

namespace ZenbeFen.GenericUI.EddEntities.Properties
{
    /// <summary>
    /// The namespace is imported by the bridge's commands; nothing in it is used.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
