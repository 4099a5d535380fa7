/*
 * Loads a UTF-16 key=value alias file into memory and answers lookups by key. The constructor
 * reads every line and enables lookups only when some line declares ver=1.00. ExchangeAlias then
 * returns the value of the first line whose key matches, ignoring case. Program builds one of
 * these per alias file on each substitution pass.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;

namespace JobLoader
{
    class AliasClass
    {
        public bool IsEnable = false;
        ArrayList arrayFileLine = new ArrayList();

        public AliasClass(String strPath)
        {
            try
            {
                StreamReader sr = new StreamReader(strPath, Encoding.Unicode);
                String sLine = "";

                while (0 <= sr.Peek())
                {
                    sLine = sr.ReadLine();
                    arrayFileLine.Add(sLine);
                }

                sr.Close();

                //バージョンチェック
                foreach (String strLine in arrayFileLine)
                {
                    // A ver line counts only if it has exactly one '=' and the value 1.00 after
                    // trimming. A missing or unreadable file leaves IsEnable false through the
                    // catch.
                    if (strLine.ToLower().Trim().StartsWith("ver="))
                    {
                        String[] strArray = strLine.Split('=');
                        if ((2 == strArray.Count())
                            && ("1.00" == strArray[1].Trim()))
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
            return;
        }

        public String ExchangeAlias(String strAlias)
        {
            if (false == IsEnable)
            {
                return "";
            }

            String strReturn;

            foreach (String strLine in arrayFileLine)
            {
                if (strLine.ToLower().Trim().StartsWith(strAlias.ToLower() + "="))
                {
                    // Returns the text after the key and '=', with the line's leading blanks
                    // removed; trailing text and letter case are kept. For example, key path on "
                    // Path=\Temp" gives "\Temp".
                    strReturn = strLine.TrimStart().Substring(strAlias.Length + 1);
                    return strReturn;
                }
            }

            return "";
        }
    }
}
