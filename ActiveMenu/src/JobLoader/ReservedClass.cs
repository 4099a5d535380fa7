/*
 * Turns an alias name, matched without regard to case, into a text value. The possible values are
 * the user name stored in the registry, the local date or time as digit strings, or the current
 * culture name. Any other alias yields an empty string.
 */
using System;
using Microsoft.Win32;

namespace JobLoader
{
    class ReservedClass
    {
        /// <summary>
        /// エイリアスを変換
        /// </summary>
        public string ExchangeAlias(string strAlias)
        {
            if (strAlias.ToLower() == "id")
            {
                //ID（ActiveSecurityのユーザーID）
                try
                {
                    // A missing key makes regKey null, and the exception this causes is caught
                    // below, returning an empty string.
                    RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
                    string strID = (string)regKey.GetValue("username");
                    regKey.Close();
                    return strID;

                }
                catch
                {
                    return "";
                }
            }
            else if (strAlias.ToLower() == "date")
            {
                //端末の日付（YYYYMMDD形式）
                DateTime dtm = DateTime.Now.ToLocalTime();
                // The "00" format only pads to two digits, so the year keeps all four digits and
                // month 3 becomes "03", giving eight digits.
                string strDate = dtm.Year.ToString("00") + dtm.Month.ToString("00") + dtm.Day.ToString("00");
                return strDate;
            }
            else if (strAlias.ToLower() == "time")
            {
                //端末の時刻（HHMMSS形式）
                DateTime dtm = DateTime.Now.ToLocalTime();
                // Hour runs from 0 to 23, so the result is six digits on a 24-hour clock.
                string strTime = dtm.Hour.ToString("00") + dtm.Minute.ToString("00") + dtm.Second.ToString("00");
                return strTime;
            }
            else if (strAlias.ToLower() == "culture")
            {
                //言語・地域で設定された文化情報
                return System.Globalization.CultureInfo.CurrentCulture.Name;
            }
            else
            {
                return "";
            }
        }

    }
}
