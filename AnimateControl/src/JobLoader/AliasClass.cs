/*
 * Loads a Unicode text file of key=value lines into memory and answers lookups of a key's value,
 * but only when the file has a version line "ver=1.00". The constructor reads every line and sets
 * IsEnable, and ExchangeAlias then scans those stored lines.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;
using System.Linq;

namespace JobLoader
{
	class AliasClass
	{
#region Fields

		public bool IsEnable = false;

        ArrayList arrayFileLine = new ArrayList();
#endregion

#region Constructor

		public AliasClass(string strPath)
		{
			try
			{
				StreamReader sr = new StreamReader(strPath, Encoding.Unicode);
				while( sr.Peek() >= 0 )
				{
					string strLine = sr.ReadLine();

					arrayFileLine.Add(strLine);
				}
				sr.Close();

				foreach( string strLine in arrayFileLine)
				{
					if( strLine.ToLower().Trim().StartsWith("ver=") )
					{
						string[] strVerArray = strLine.Split("=".ToCharArray());

						// The line must split into exactly two parts, so "ver=1.00" enables
						// lookups but "ver=1.00=x" does not.
						if( strVerArray.Count() == 2 && strVerArray[1].Trim() == "1.00" )
						{
							IsEnable = true;
							break;
						}
					}
				}
			}
			catch
			{
				IsEnable = false;
			}
		}

#endregion

#region Alias exchange

		public string ExchangeAlias(string strAlias)
		{
			if (!IsEnable)
			{
				return "";
			}

			foreach(string strLine in arrayFileLine)
			{
				if( strLine.ToLower().Trim().StartsWith(strAlias.ToLower() + "=" ) )
				{
					// Keys match without regard to case, but the value keeps its case: alias "foo"
					// on line "  Foo=Bar" skips 4 characters after TrimStart and returns "Bar".
					return strLine.TrimStart().Substring(strAlias.Length + 1);
				}
			}

			return "";
		}
#endregion

	}
}
