/*
 * Immutable, COM-visible and serializable record of a menu-driven module invocation: parent module
 * id, label, modal flag, ProgID and init string. All are fixed at construction without validation.
 */
using System;
using System.Runtime.InteropServices;

using CoDIA.Infrastructure.DesignByContract;

using SDKTYPELIBLib;


namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer
{
	//
	// Public.
	//

	[ComVisible(true)]
	[Serializable]
	public sealed class SdkMenuModuleInvokeData : ISDKMenuModuleInvokeData
	{
		#region Private data

		private readonly string               _InitString;
		private readonly string               _ProgId;
		private readonly bool                 _IsModal;
		private readonly string               _ParentModuleId;
		private readonly string               _Label;
		#endregion


		public SdkMenuModuleInvokeData(string parentModuleId, string label, bool isModal, string progId, string initString)
		{
			this._ParentModuleId = parentModuleId;
			this._Label = label;
			this._IsModal = isModal;
			this._ProgId = progId;
			this._InitString = initString;
		}


		#region ISDKMenuModuleInvokeData Members

		public string ParentModuleId
		{
			get { return this._ParentModuleId; }
		}

		public string Label
		{
			get { return this._Label; }
		}

		public bool IsModal
		{
			get { return this._IsModal; }
		}

		public string ProgId
		{
			get { return this._ProgId; }
		}

		public string InitString
		{
			get { return this._InitString; }
		}

		/// <summary>
		/// True when either the parent module id or the ProgID is null or empty. For example, a
		/// ProgID with an empty parent id still counts as empty, while label, modal flag and init
		/// string never affect the result.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return (this.ParentModuleId == null || this.ParentModuleId == string.Empty) ||
					   (this.ProgId == null || this.ProgId == string.Empty);
			}
		}

		#endregion
	}
}
