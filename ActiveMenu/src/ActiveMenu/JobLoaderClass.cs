/*
 * Expands $name$ tokens in a string. Each name is looked up first among reserved names, then in a
 * local alias file, then in a system alias file. ExchangeData repeats the expansion until a pass
 * changes nothing, so aliases may expand into further aliases.
 */
using System;
using JobLoader;

namespace ActiveMenu
{
	public class JobLoaderClass
	{
		public const string LOCALALIASFILE = @"\Application Data\DORDARIO\ENV\JobLoaderLocal.ini";
		public const string SYSTEMALIASFILE = @"\Application Data\DORDARIO\ENV\JobLoaderSystem.ini";

		public JobLoaderClass()
		{
		}

        /// <summary>
        /// Finds each pair of '$' characters, replaces every copy of that token, then rescans from
        /// the start. A name that none of the three lookups resolves is replaced by an empty
        /// string. Example: "$A$\x" with A mapped to "C:" becomes "C:\x".
        /// </summary>
        private string InternalExchangeData(string strData)
        {
            AliasClass cLocal = new AliasClass(LOCALALIASFILE);
            AliasClass cSystem = new AliasClass(SYSTEMALIASFILE);
            ReservedClass reserve = new ReservedClass();
            int nStartIndex = 0;
            while (true)
            {
                int nStartChar = strData.IndexOf('$', nStartIndex);
                int nEndChar = strData.IndexOf('$', nStartChar + 1);
                if (nStartChar == -1 || nEndChar == -1)
                {
                    break;
                }
                string strKey = strData.Substring(nStartChar + 1, nEndChar - nStartChar - 1);
                nStartIndex = nEndChar + 1;
                string strExVal = reserve.ExchangeAlias(strKey);
                if (strExVal.Length == 0)
                {
                    strExVal = cLocal.ExchangeAlias(strKey);
                    if (strExVal.Length == 0)
                    {
                        strExVal = cSystem.ExchangeAlias(strKey);
                    }
                }
                strData = strData.Replace("$" + strKey + "$", strExVal);
                nStartIndex = 0;
            }

            return strData;
        }

		/// <summary>
		/// Runs passes until the output equals the input, which is a fixed point.
		/// </summary>
		public string ExchangeData(string strData)
		{
			string strReturn;
			while (true)
			{
                strReturn = InternalExchangeData(strData);
				if (strReturn == strData)
				{
					break;
				}
				strData = strReturn;
			}

			return strReturn;
		}
	};
};
