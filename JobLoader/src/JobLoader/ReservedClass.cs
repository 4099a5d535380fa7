/*
 * Resolves four built-in alias names, compared case-insensitively: id, date, time and culture. Any
 * other name returns the empty string, which tells InternalExchangeData to fall back to the alias
 * files.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace JobLoader
{
    class ReservedClass
    {
        public string ExchangeAlias(string strAlias)
        {
            if ( strAlias.ToLower() == "id" )
            {
                //アクティブセキュリティのログインIDをレジストリから取得する
                try
                {
                    // The login ID is the username value of a registry key under
                    // HKEY_LOCAL_MACHINE. An exception while opening or reading it, such as a
                    // missing key, returns the empty string.
                    RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\DORDARIO\\ActiveSecurity");
                    string strUserName = (string)regKey.GetValue("username");
                    regKey.Close();
                    return strUserName;
                }
                catch
                {
                    return "";
                }
            }

            if ( strAlias.ToLower() == "date" )
            {
                DateTime dtTime = DateTime.Now.ToLocalTime();
                // Year formats with at least two digits, so a normal year gives an eight-digit
                // yyyyMMdd string. The time branch below gives HHmmss on the 24-hour clock.
                return dtTime.Year.ToString("00") + dtTime.Month.ToString("00") + dtTime.Day.ToString("00");
            }

            if ( strAlias.ToLower() == "time" )
            {
                DateTime dtTime = DateTime.Now.ToLocalTime();
                return dtTime.Hour.ToString("00") + dtTime.Minute.ToString("00") + dtTime.Second.ToString("00");
            }

            if ( strAlias.ToLower() == "culture" )
            {
                return System.Globalization.CultureInfo.CurrentCulture.Name;
            }

            return "";
        }
    }
}
