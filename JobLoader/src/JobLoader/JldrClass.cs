/*
 * Reads a UTF-16 job loader file naming the program to start and its arguments. The constructor
 * stores every line, sets IsEnable when a ver=1.00 line is present, and takes ExePath and ArgPath
 * from the exe= and argv= lines. Main in Program reads these fields right after construction.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;

namespace JobLoader
{
    class JldrClass
    {
        public bool IsEnable = false;
        ArrayList arrayFileLine = new ArrayList();
        public string ExePath = "";
        public string ArgPath = "";

        public JldrClass( string strPath )
        {
            try
            {
                StreamReader sr = new StreamReader( strPath, Encoding.Unicode );
                String sLine = "";

                while ( 0 <= sr.Peek() )
                {
                    sLine = sr.ReadLine();
                    arrayFileLine.Add( sLine );
                }

                sr.Close();

                //バージョンチェック
                foreach ( string strLine in arrayFileLine )
                {
                    // Unlike AliasClass, this loop does not stop at the version line. A later exe=
                    // or argv= line overwrites an earlier one, so the last occurrence wins.
                    if ( strLine.ToLower().Trim().StartsWith("ver=") )
                    {
                        string[] array = strLine.Split('=');
                        if ( ( 2 == array.Count() )
                            && ( "1.00" == array[1].Trim() ) )
                        {
                            IsEnable = true;
                        }
                    }

                    if ( strLine.ToLower().Trim().StartsWith( "exe=") )
                    {
                        // Substring(4) skips "exe=" after the leading blanks. The value keeps its
                        // $name$ markers for Program to expand.
                        ExePath = strLine.TrimStart().Substring(4);
                    }

                    if ( strLine.ToLower().Trim().StartsWith( "argv=") )
                    {
                        ArgPath = strLine.TrimStart().Substring(5);
                    }
                }
            }
            catch
            {
                IsEnable = false;
            }
            return;
        }
    }
}
