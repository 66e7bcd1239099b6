using System;
using System.IO;
using CWGenericBase;

namespace DDFDTFrameWork
{
	/// <summary>
	/// Gibt die aktuellen Werte aller Variablen des Device-DTM in einer Textdatei aus
	/// </summary>
	public class TextExport : IBrowseModuleEvents
	{
		StreamWriter _streamWriter=null;

		int _nRootMenus;
		int _nMenusDone = 0;

		int _iCurrentLevel = 0;
		string _strPrefix="";

		CWBaseDTM _DTMModule;

		/// <summary>
		/// TextExport.TextExport
		/// </summary>
		/// <param name="strFileName"></param>
		public TextExport(string strFileName, CWBaseDTM DTMModule)
		{
			// Creates or overwrites the file.
			_streamWriter = File.CreateText(strFileName);
			_DTMModule = DTMModule;
		}

		/// <summary>
		/// TextExport.Release
		/// </summary>
		public void Release()
		{
			_streamWriter.Close();
			_streamWriter = null;
		}

		#region interface implementation
		/// <summary>
		/// BeginBrowsing
		/// </summary>
		public void BeginBrowsing()
		{
			_DTMModule.Events.OnProgress("Export ...", 0, true);
		}

		/// <summary>
		/// FoundRootMenus
		/// </summary>
		/// <param name="strRootMenus"></param>
		public void FoundRootMenus(string[] strRootMenus)
		{
			// Must be called before any root menu exits, as its length is the divisor of the
			// progress value.
			_nRootMenus = strRootMenus.Length;
		}

		/// <summary>
		/// FoundVariable
		/// </summary>
		/// <param name="strVarId"></param>
		/// <param name="strVarLabel"></param>
		/// <param name="strVarDescription"></param>
		/// <param name="strValue"></param>
		/// <param name="strUnit"></param>
		public void FoundVariable(string strVarId, string strVarLabel, string strVarDescription, string strValue, string strUnit)
		{
			_streamWriter.WriteLine(_strPrefix+strVarLabel+": "+strValue+" "+strUnit);
		}

		/// <summary>
		/// EnterMenu
		/// </summary>
		/// <param name="strMenuId"></param>
		/// <param name="strMenuName"></param>
		public void EnterMenu(string strMenuId, string strMenuName, int iLevel)
		{
			// The heading is written with the parent level indent before the prefix is set for the
			// menu contents.
			_streamWriter.WriteLine(_strPrefix + "--- " + strMenuName + "---");

			_strPrefix = "";
			for(int i=0; i<iLevel; i++)
			{
				_strPrefix+="  ";
			}
			_iCurrentLevel = iLevel;
		}


		/// <summary>
		/// FoundMethod
		/// </summary>
		/// <param name="strMethodId"></param>
		/// <param name="strMethodLabel"></param>
		/// <param name="strMethodDescription"></param>
		public void FoundMethod(string strMethodId, string strMethodLabel, string strMethodDescription)
		{
		}

		/// <summary>
		/// ExitMenu
		/// </summary>
		/// <param name="strMenuId"></param>
		/// <param name="strMenuName"></param>
		/// <param name="iLevel"></param>
		public void ExitMenu(string strMenuId, string strMenuName, int iLevel)
		{
			_strPrefix = "";

			// Restores the indent of the parent level, e.g. iLevel 2 gives two spaces.
			for(int i=0; i<iLevel-1; i++)
			{
				_strPrefix+="  ";
			}
			_streamWriter.WriteLine("  ");

			_iCurrentLevel = iLevel - 1;

			// update prograss status per rootmenu, on exit with current level 0
			if (iLevel == 0)
			{
				_nMenusDone++;
				// Progress in percent of finished root menus, e.g. 1 of 4 done gives 25.
				_DTMModule.Events.OnProgress("Export ...", System.Convert.ToInt16((_nMenusDone*100) / _nRootMenus), true);
			}
		}

		/// <summary>
		/// EndBrowsing
		/// </summary>
		public void EndBrowsing()
		{
			_DTMModule.Events.OnProgress("Export ...", 100, false);
		}
		#endregion
	}
}
