using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Collections.Generic;


namespace BiThemeTool
{
    /// <summary>
    /// BiIni is a class to manage Windows style ini file
    /// </summary>
    public class BiIni
    {
        public class MainKey
        {
            public Dictionary<string, string> subKeys = new Dictionary<string, string>();
        };
        private Dictionary<string, MainKey> listMainKey;
        /// <summary>
        /// List of Found MainKeys and SubKeys
        /// </summary>
        public Dictionary<string, MainKey> ListMainKey { get { return listMainKey; } set { listMainKey = value; } }
        private string _path;

        /// <summary>
        /// constructor. Reads and parses the ini file.
        /// </summary>
        /// <param name="path">Path to ini file</param>
        public BiIni(string path)
        {
            _path = path;
            if (_path != null)
            {
                Load(_path);
            }
        }

        public bool Load(string path)
        {
            // Sections are collected into a fresh dictionary and swapped in only after the whole
            // file is read, so a read error leaves the previous contents in place.
            Dictionary<string, MainKey> dicAll = new Dictionary<string, MainKey>();
            using (StreamReader sr = new StreamReader(path, true))
            {
                string rawLine = null;
                MainKey curMainDic = null;
                string curMainKey = null;
                while (!sr.EndOfStream)
                {
                    rawLine = sr.ReadLine();
                    // Trim runs before the section test, so indented headers and padded lines are
                    // still recognised; ReadLine never returns null while EndOfStream is false.
                    rawLine = rawLine.Trim();
                    if (rawLine != null && rawLine.StartsWith("[") && rawLine.EndsWith("]"))
                    {
                        // A section is stored only when the next header starts or the file ends; a
                        // repeated header replaces the earlier section of the same name.
                        if (curMainDic != null)
                        {
                            dicAll[curMainKey] = curMainDic;
                        }

                        curMainDic = new MainKey();
                        // Trimming both bracket characters from both ends turns "[PANEL]" into
                        // "PANEL"; nested brackets such as "[[A]]" also reduce to "A".
                        curMainKey = rawLine.Trim("[]".ToCharArray());
                    }
                    else if ((rawLine != null) && (rawLine != "") && (curMainDic != null))
                    {
                        // Splitting on every '=' keeps only the first two parts, so "A=B=C" stores
                        // "B"; a line with no '=', such as a comment, is skipped.
                        string[] aryLine = rawLine.Split("=".ToCharArray());
                        if (aryLine.Length > 1)
                        {
                            curMainDic.subKeys[aryLine[0].Trim()] = aryLine[1].Trim();
                        }
                    }
                }
                if (curMainDic != null)
                {
                    dicAll[curMainKey] = curMainDic;
                }
                listMainKey = dicAll;
                sr.Close();
                return true;
            }
        }

        public bool Write()
        {
            if (_path == null)
            {
                return false;
            }
            // The file is rewritten from memory in UTF-8, section order following the dictionary,
            // so lines the parser dropped are not written back.
            using (StreamWriter sw = new StreamWriter(_path, false, Encoding.UTF8))
            {
                foreach (KeyValuePair<string, MainKey> kvpMain in listMainKey)
                {
                    sw.WriteLine("[" + kvpMain.Key + "]");
                    foreach (KeyValuePair<string, string> kvpSub in kvpMain.Value.subKeys)
                    {
                        sw.WriteLine(kvpSub.Key + "=" + kvpSub.Value);
                    }
                }
                sw.Close();
            }
            return true;
        }


        /// <summary>
        /// Returns all main keys found in the ini file
        /// </summary>
        public string[] GetMainkeyNames()
        {
            return CollectionToStringArray(listMainKey.Keys);
        }

        /// <summary>
        /// Returns all subkeys for a specific mainkey in the ini file
        /// </summary>
        public string[] GetSubkeyNames(string mainkey)
        {
            return CollectionToStringArray(listMainKey[mainkey].subKeys.Keys);
        }

        /// <summary>
        /// Test if a key exists
        /// Returns true if subkey=>mainkey pair is found
        /// </summary>
        public bool TestKeyExist(string mainkey, string subkey)
        {
            return listMainKey.ContainsKey(mainkey) && listMainKey[mainkey].subKeys.ContainsKey(subkey);
        }

        /// <summary>
        /// returns the value for a given mainkey and subkey pair
        /// if no value is found, an empty string is returned
        /// </summary>
        public string GetKeyValue(string mainkey, string subkey)
        {
            if (TestKeyExist(mainkey, subkey))
            {
                return listMainKey[mainkey].subKeys[subkey];
            }
            return "";
        }

        public long GetKeyValueLong(string mainkey, string subkey)
        {
            // A missing key yields "", which long.Parse rejects with FormatException.
            return long.Parse(GetKeyValue(mainkey, subkey));
        }

        public bool SetKeyValue(String mainkey, String subkey, String val)
        {
            // The main key must already exist or KeyNotFoundException is thrown; the subkey is
            // added when absent.
            listMainKey[mainkey].subKeys[subkey] = val;
            return true;
        }

        public string SetKeyValueLong(string mainkey, string subkey, long val)
        {
            return listMainKey[mainkey].subKeys[subkey] = val.ToString();
        }

        /// <summary>
        /// Deletes a key from an initfile
        /// Returns the deleted key
        /// </summary>
        public string DeleteKey(string mainkey, string subkey)
        {
            listMainKey[mainkey].subKeys.Remove(subkey);
            return subkey;
        }


        /// <summary>
        /// Helper
        /// </summary>
        protected string[] CollectionToStringArray(System.Collections.ICollection collection)
        {
            string[] retStr = new string[collection.Count];
            int i = 0;
            foreach (string tmpStr in collection)
            {
                retStr[i++] = tmpStr;
            }
            return retStr;
        }


        #region WindowStyles

        /// <summary>
        /// Get all Style keys
        /// </summary>
        public void GetStyleKey(List<string> keys)
        {
            // Each distinct style name is added once; names already in the caller's list are kept
            // and not repeated.
            foreach (KeyValuePair<string, MainKey> kvpMain in listMainKey)
            {
                Dictionary<string, string> subkeys = kvpMain.Value.subKeys;
                foreach (KeyValuePair<string, string> kvpSub in subkeys)
                {
                    // only for Style
                    if ((kvpSub.Key == "BACK_STYLE") || (kvpSub.Key == "FORE_STYLE") || (kvpSub.Key == "CELL_STYLE"))
                    {
                        if (!keys.Contains(kvpSub.Value))
                        {
                            keys.Add(kvpSub.Value);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
