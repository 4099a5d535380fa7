/*
 * Starts one program described by a job loader file passed as the first command-line argument,
 * expanding $name$ markers in its path and arguments first. Main reads the file through JldrClass
 * and deletes it. It then passes ExePath and ArgPath through ExchangeData, which repeats
 * InternalExchangeData until nothing changes. Each pass resolves markers from ReservedClass, then
 * the local alias file, then the system alias file. Holding the 0 key diverts the launch into a
 * debug log line. Without arguments, Main does nothing.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CBaseWndCs;

namespace JobLoader
{
    static class Program
    {
        /// <summary>
        /// 【取扱注意】
        /// 本アプリケーションは、タスクｻｲﾄﾞﾊﾞｰ表示などBoot中に必要なアプリケーションの起動を行うための
        /// 専用アプリケーションです。
        /// 不用意に必要なDLLをロードすると起動速度に影響が出る等のリスクが発生する為、十分注意すること。
        /// </summary>

        public const int INPUT_NORMAL = 0;

        /// <summary>
        /// These are device-root absolute paths. Both files are re-read on every substitution pass,
        /// and the local file takes precedence over the system one.
        /// </summary>
        public const String LOCALALIASFILE = @"\Application Data\DORDARIO\ENV\JobLoaderLocal.ini";
        public const String SYSTEMALIASFILE = @"\Application Data\DORDARIO\ENV\JobLoaderSystem.ini";

        [DllImport("coredll.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetAsyncKeyState(int keyCode);

        [DllImport("SystemLib.dll")]
        public static extern int SysSetInputMode(int dwInputChangeButtons);

        [MTAThread]
        static void Main(string[] args)
        {
            #region （起動引数あり）ジョブローダ実行
            if (0 != args.Count())
            {
                // If this file is unreadable or lacks ver=1.00, Main returns without deleting or
                // launching anything.
                JldrClass cJldr = new JldrClass(args[0]);

                if (cJldr.IsEnable)
                {
                    //
                    //起動させる
                    //

                    //【注意！】ShellExecuteは、フルパスで指定しないと起動せずに異常終了します。
                    //次回起動時に参照する為、ジョブローダファイルは削除する。
                    //削除しないとオートランチャー設定の不具合で機能が動かなくなる場合がある為
                    try
                    {
                        // A failed delete is ignored so the launch still proceeds.
                        File.Delete(args[0]);
                    }
                    catch { }

                    try
                    {
                        // Every step below runs inside one catch-all, so any failure ends Main
                        // silently.
                        SysSetInputMode(INPUT_NORMAL);

                        String strArg = ExchangeData(cJldr.ExePath);
                        String strOption = ExchangeData(cJldr.ArgPath);

                        // An ExePath that expands to empty, such as one made only of unknown
                        // markers, launches nothing.
                        if (0 != strArg.Length)
                        {
                            //-- 0キーを押している場合は起動せず、デバッグログを出力する
                            int nZeroKeyState = GetAsyncKeyState( 48 );
                            // GetAsyncKeyState returns nonzero when the key is down or was pressed
                            // since the last query, and either case diverts to DebugText.
                            if ( 0 == nZeroKeyState)
                            {
                                try
                                {
                                    System.Diagnostics.Process.Start(strArg, strOption);
                                    ActiveMenu.NativeWindowClass.MoLogOutput((int)CBaseCommon.MOLOG_EVENT_INFO, (int)CBaseCommon.MOLOG_ATTR_INFO, "Execute", "JobLoader",
                                        "Exec=" + strArg + " Args=" + strOption, 0, 0);
                                }
                                catch
                                {
                                    ActiveMenu.NativeWindowClass.MoLogOutput((int)CBaseCommon.MOLOG_EVENT_INFO, (int)CBaseCommon.MOLOG_ATTR_ERROR, "Execute", "JobLoader",
                                        "Cannot execute, Exec=" + strArg + " Args=" + strOption, 0, 0);
                                }
                            }
                            else
                            {
                                DebugText( "JobLoader", strArg, strOption);
                            }
                        }
                    }
                    catch { }
                }
                return;
            }
            #endregion （起動引数あり）ジョブローダ実行
        }

        private static void DebugText(string strItem, string strExec, string strOption)
        {
            try
            {
                // Logs only when the debug directory already exists. Each line is appended in
                // UTF-16 as date, time, item, program and arguments separated by tabs, and any
                // error is shown in a message box.
                if (Directory.Exists(@"\flashdisk\menudebug"))
                {
                    String strMsg = DateTime.Now.ToLocalTime().ToShortDateString() + " "
                                                    + DateTime.Now.ToLocalTime().ToLongTimeString() + "\t" + strItem + "\t" 
                                                    + strExec + "\t" + strOption;


                    StreamWriter sw = new StreamWriter(@"\flashdisk\menudebug\debuglog.txt"
                        , true, System.Text.Encoding.Unicode );

                    
                    sw.WriteLine( strMsg );
                    sw.Flush();
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private static String ExchangeData( String strData )
        {
            String strReturn = "";

            while ( true )
            {
                // Repeats until a pass leaves the string unchanged, so alias values that contain
                // markers are expanded too. For example, "$dir$\a.exe" with dir=$root$\bin and
                // root=\x becomes "$root$\bin\a.exe", then "\x\bin\a.exe", and a third pass
                // confirms no change.
                strReturn = InternalExchangeData( strData );
                if ( strReturn == strData )
                {
                    break;
                }
                strData = strReturn;
            }
            return strReturn;
        }

        private static String InternalExchangeData(String strData)
        {
            AliasClass cLocalAlias = new AliasClass(LOCALALIASFILE);
            AliasClass cSystemAlias = new AliasClass(SYSTEMALIASFILE);
            ReservedClass cReservedClass = new ReservedClass();
            int iIndex = 0;

            // $で挟まれた部分を置換する
            while ( true )
            {
                // Finds the first two '$' characters from the start of the string. An unpaired '$'
                // stops the scan and stays in the result.
                int iFirst = strData.IndexOf( '$', iIndex );
                int iSecond = strData.IndexOf( '$', iFirst + 1 );

                if (( -1 == iFirst ) || ( -1 == iSecond ))
                {
                    break;
                }
                String strAlias = strData.Substring(iFirst + 1 , iSecond - iFirst - 1);
                iIndex = iSecond + 1;

                // Lookup order is reserved names, then the local file, then the system file. A
                // name found nowhere is replaced by the empty string, which removes the marker.
                String strAliasData = cReservedClass.ExchangeAlias(strAlias);

                if (0 == strAliasData.Length)
                {
                    // 置換え文字ローカルファイル
                    strAliasData = cLocalAlias.ExchangeAlias(strAlias);

                    if (0 == strAliasData.Length)
                    {
                        // 置換え文字システムファイル
                        strAliasData = cSystemAlias.ExchangeAlias(strAlias);
                    }

                }

                // Replace removes every occurrence of this marker at once. The scan then restarts
                // from the beginning because the string's length has changed.
                strData = strData.Replace("$" + strAlias + "$", strAliasData);

                iIndex = 0;     //先頭から再検索する

            }

           return strData;
        }
    }
}
