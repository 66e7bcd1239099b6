/*
 * Decorates an SDK object observer with EDD context. The two observer lookups go to the wrapped
 * observer, while the entity name, access type and optional entity are kept alongside for callers.
 */
using SDKTYPELIBLib;

using CoDIA.Infrastructure.DesignByContract;

using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.EddEntities;


namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer
{
	//
	// Public.
	//

	public class SdkObjectObserver : ISDKObjectObserver
	{
		#region Private data

		private readonly ISDKObjectObserver _ObjectObserver;

		private readonly IEddEntity _Context;
		private readonly string _EntityName;
		private readonly EddAccessType _AccessType;

		#endregion


		public SdkObjectObserver(ISDKObjectObserver objectObserver, IEddEntity context, EddAccessType accessType)
		{
			DbC.RequireParameterNotNull(this, objectObserver);
			DbC.RequireParameterNotNull(this, context);

			this._ObjectObserver = objectObserver;
			this._Context = context;
			// The name is copied once here, so if the entity's name changes later, EntityName
			// still returns the old value.
			this._EntityName = context.EntityName;
			this._AccessType = accessType;
		}

		/// <summary>
		/// Used when no entity object is available: Context stays null, and entityName is stored
		/// without a check, so it may be null or empty.
		/// </summary>
		public SdkObjectObserver(ISDKObjectObserver objectObserver, string entityName, EddAccessType accessType)
		{
			DbC.RequireParameterNotNull(this, objectObserver);

			this._ObjectObserver = objectObserver;
			this._Context = null;
			this._EntityName = entityName;
			this._AccessType = accessType;
		}


		#region ISDKObjectObserver Members

		public ISDKObserver GetStdAttributeObserver(enumSDKStdAttributeObserver idStdAttributeObserver)
		{
			return this._ObjectObserver.GetStdAttributeObserver(idStdAttributeObserver);
		}
		
		/// <summary>
		/// Both lookups return whatever the wrapped observer returns.
		/// </summary>
		public ISDKObserver GetAttributeObserver(string strProgID)
		{
			return this._ObjectObserver.GetAttributeObserver(strProgID);
		}

		#endregion


		public string EntityName
		{
			get { return this._EntityName; }
		}

		public EddAccessType AccessType
		{
			get { return this._AccessType; }
		}

		public IEddEntity Context
		{
			get { return this._Context; }
		}
  }
}
