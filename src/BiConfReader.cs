using System.Collections.Generic;
using System.IO;

namespace BiThemeTool
{
    /// <summary>
    /// A value read from a layout file, with the comment lines written above it.
    /// </summary>
    public class BiRawAttr
    {
        public string strVal;
        public string strDesc;
    }

    public class BiConfAttrSubKeyList : Dictionary<string, BiRawAttr>
    {
        public string strDesc;
    }

    public class BiConfMainKeyList : Dictionary<string, BiConfAttrSubKeyList>
    {
    }

    /// <summary>
    /// Reads a layout file as BiIni.Load does, keeping the ';' comment lines that stand before a
    /// section or a key as its strDesc, so that BiConfFileItem.Save writes them back.
    /// </summary>
    public class BiConfReader
    {
        public static BiConfMainKeyList Load(string path)
        {
            BiConfMainKeyList mainKeyList = new BiConfMainKeyList();
            using (StreamReader sr = new StreamReader(path, true))
            {
                BiConfAttrSubKeyList curSubKeys = null;
                string strDesc = null;
                while (!sr.EndOfStream)
                {
                    string rawLine = sr.ReadLine().Trim();
                    if (rawLine.StartsWith(";"))
                    {
                        strDesc = strDesc == null ? rawLine : strDesc + "\r\n" + rawLine;
                    }
                    else if (rawLine.StartsWith("[") && rawLine.EndsWith("]"))
                    {
                        curSubKeys = new BiConfAttrSubKeyList();
                        curSubKeys.strDesc = strDesc;
                        strDesc = null;
                        mainKeyList[rawLine.Trim("[]".ToCharArray())] = curSubKeys;
                    }
                    else if (rawLine != "" && curSubKeys != null)
                    {
                        string[] aryLine = rawLine.Split("=".ToCharArray());
                        BiRawAttr attr = new BiRawAttr();
                        attr.strVal = aryLine[1].Trim();
                        attr.strDesc = strDesc;
                        strDesc = null;
                        curSubKeys[aryLine[0].Trim()] = attr;
                    }
                }
            }
            return mainKeyList;
        }
    }
}
