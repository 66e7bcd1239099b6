using System;
using System.Collections.Specialized;

using CoDIA.Infrastructure.DesignByContract;


namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer
{
	//
	// Public.
	//

	public sealed class SdkInitStringStore
	{
		#region Private data

		private readonly StringDictionary _InitStringDictionary;

		#endregion


		/// <summary>
		/// Null or empty input leaves the store empty; GetValue then returns string.Empty for every
		/// key.
		/// </summary>
		public SdkInitStringStore(string initString)
		{
			this._InitStringDictionary = new StringDictionary();

			if(initString != null && initString != string.Empty)
				this.ParseInitString(initString);
		}


		public bool ContainsKey(string key)
		{
			return this._InitStringDictionary.ContainsKey(key);
		}

		/// <summary>
		/// A missing key yields string.Empty, not null; use ContainsKey to tell it from an empty
		/// value. Keys match case-insensitively.
		/// </summary>
		public string GetValue(string key)
		{
			string value = string.Empty;

			if(this._InitStringDictionary.ContainsKey(key))
				value = this._InitStringDictionary[key];

			return value;
		}


		#region Private methods

		/// <summary>
		/// Format is key=value pairs split by '|', with '||' standing for a literal pipe, e.g.
		/// "a=1|b=x||y" gives a="1", b="x|y".
		/// </summary>
		private void ParseInitString(string initString)
		{
			try
			{
				int pipePosition;			// position of the next delimiting Pipe character
				int equalPosition;			// position of the equals sign, used to isolate the key from the initString
				bool exitPositionFlag;	    // flag to end checking pipe positions once the beginning character is found

				string value;
				string key;

                string tmpString = initString;
			

				do
				{
					equalPosition = tmpString.IndexOf('=');  // position of the equals sign, separates key from value

					// A segment with no '=' or with '=' first ends parsing, and the rest of the
					// string is dropped.
					if(equalPosition > 0)	// make sure were not at the end of the string
					{
						key  = tmpString.Substring(0, equalPosition);

						exitPositionFlag = false;
						int provLookPosition = equalPosition;


						do
						{
							pipePosition = tmpString.IndexOf('|', provLookPosition);

							// is the next character a pipe as well? This is an escape sequence that needs to be replaced by a single pipe
							if(((tmpString.Length) >= (pipePosition + 2)) && (tmpString[pipePosition + 1] == '|'))
							{
								tmpString = tmpString.Remove(pipePosition+1, 1);
								provLookPosition = pipePosition+1;
							}
							else
								exitPositionFlag = true;
						}
						while(exitPositionFlag == false);


						// The search starts after '=', so the position is either past it or -1,
						// meaning the value runs to the end.
						if(pipePosition > 0)
						{
							value = tmpString.Substring(equalPosition + 1, pipePosition - equalPosition - 1);
							tmpString = tmpString.Substring(pipePosition + 1);
						}
						else
						{
							value = tmpString.Substring(equalPosition + 1);
							tmpString = "";
						}

						// A duplicate key makes Add throw into the catch; pairs stored before it
						// remain.
						this._InitStringDictionary.Add(key, value);
					}
					else
					{
						tmpString = "";
					}

				}while(tmpString.Length > 0);
			}
			catch(Exception ex)
			{
				DbC.Fail(this, "Failed to parse 'initString'.", ex);
			}
		}

		#endregion
	}
}
