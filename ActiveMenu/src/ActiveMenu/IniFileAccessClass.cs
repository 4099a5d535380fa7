/*
 * Loads a UTF-8 INI file into a case-insensitive cache and answers string and integer lookups from
 * it. Read must run after Filename is set. It passes each line through IniParse, which returns one
 * element for a section header, two for a key/value line and none otherwise. Read stores each pair
 * under "section#key" in lowercase. GetString and GetInt only consult that cache, so before Read,
 * or after a read that fails before storing anything, every lookup returns its fallback.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace ActiveMenu
{
    /// <summary>
    /// Iniファイルアクセスクラス<br></br>
    /// 複数ファイルには未対応
    /// </summary>
    public class IniFileAccessClass
    {
        public string Filename
        {
            get { return this.filename; }
            set { this.filename = value; }
        }

         public bool Enable
        {
            get { return this.bEnable; }
            set { this.bEnable = value; }
        }

        /// <summary>
        /// 読み込み失敗時false
        /// </summary>
        private bool bEnable = true;

        private string filename;

        /// <summary>
        /// キャッシュハッシュテーブル
        /// </summary>
        private Hashtable hash;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IniFileAccessClass()
        {
            this.filename = null;
            // Shared by every Read call. Entries are added or overwritten but never removed, so
            // reading a second file merges it into the first.
            this.hash = new Hashtable();
        }
        

        /// <summary>
        /// INIファイルから数値データを読み出す
        /// </summary>
        /// <param name="section">sectionフィールド[section]名</param>
        /// <param name="key">キーワード</param>
        /// <param name="value">エラー時の戻り値</param>
        /// <returns>取得した値　キーワードが取得できないときはvalue</returns>
        public int GetInt(string section, string key, int value)
        {
            // The fallback survives whenever parsing throws. A missing key yields "", and
            // int.Parse("") throws, as does text like "12px", so GetInt("View","Width",640)
            // returns 640 in both cases.
            int ret = value;
            try
            {
                ret = int.Parse(GetString(section, key));
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// INIファイルから文字列を読み出す
        /// </summary>
        /// <param name="section">sectionフィールド[section]名</param>
        /// <param name="key">キーワード</param>
        /// <returns>取得した値 キーワードがないときは空文字列</returns>
        public string GetString(string section, string key)
        {
            // Both parts are lowercased to match how Read built the key, so [View] Width and
            // [view] width reach the same entry; stored values keep their case.
            string value = (string)this.hash[section.ToLower()+"#"+key.ToLower()];
            if (value == null)
            {
                value = "";
            }
            return value;
        }

        /// <summary>
        /// Iniファイルから情報を読み込む
        /// </summary>
        /// <returns>読み込み結果</returns>
        public bool Read()
        {
            string buffer;
            string currentSection = "";
            string[] splitBuffer;

            try
            {
                using (StreamReader sr = new StreamReader(this.filename, Encoding.UTF8))
                {
                    while ((buffer = sr.ReadLine()) != null)
                    {
                        if (!(buffer == ""))
                        {
                            splitBuffer = IniParse(buffer);
                            // Lines matching neither pattern, such as ";comment", yield an empty
                            // array and are skipped. "[a=b]" matches both patterns, yields three
                            // elements and is skipped too.
                            if (splitBuffer.Length != 0)
                            {
                                if (splitBuffer.Length == 1)
                                {
                                    currentSection = splitBuffer[0].ToLower();
                                }
                                if (splitBuffer.Length == 2)
                                {
                                    this.hash[currentSection + "#" + splitBuffer[0].ToLower()] = splitBuffer[1];
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any I/O or decoding error ends the read, including a missing file or a null
                // Filename. Pairs stored before the failure stay in the cache.
                this.Enable = false;
                return false;
            }
            return true;
        }

        private string[] IniParse(string buffer)
        {
            ArrayList retList = new ArrayList();

            if (Regex.IsMatch(buffer,@"^\[(.+)\](\s*);(.*)$|^\[(.+)\]$"))
            {
                // セクション行
                string strSection = Regex.Replace(buffer,@"\](.*)$","");
                // The first Replace cuts from the first "]" to the end, and this one drops the
                // leading "[", so "[View] ; main" becomes "View".
                strSection = Regex.Replace(strSection,"^\\[","");
                retList.Add(strSection);
            }

            if (Regex.IsMatch(buffer,@"^(.+)=(.*)$"))
            {
                //データ行
                string dataKey = Regex.Replace(buffer,@"(\s*)=(.*)","");   // key
                // Everything from the first "=" onward is dropped, then all whitespace is removed,
                // so " Win Width = 640" yields the key "WinWidth".
                dataKey = Regex.Replace(dataKey,@"(\s+)","");       // スペース部分の除去

                retList.Add(dataKey);       // keyname 格納

                // Cutting at the first "=" keeps later "=" characters in the value: "Cmd = a=b"
                // gives "a=b" once the leading "=" and the surrounding spaces are trimmed.
                string dataValue = buffer.Substring(buffer.IndexOf('='));    
                dataValue = dataValue.Trim();
                if (dataValue.StartsWith("="))
                {
                    dataValue = dataValue.Substring(1);
                    dataValue = dataValue.Trim();           // データ保管
                }

                retList.Add(dataValue);
            }
            return (string[])retList.ToArray(typeof(string));
        }
    }
}
