/*
 * Holds one configuration file in memory and writes it back out as INI-style text. Setting
 * fileName binds the file to a schema category list, chosen by the file's extension, and sets up
 * the repeat-index map, so it must come before LoadConfFile, CreateDefFileEx or Save. Loading
 * creates the non-repeating categories, fills them from the file through BiConfReader, then merges
 * values from a shared gen.ini for .ini files. The gen.ini key lists are static, so every instance
 * uses whichever list LoadPortGenConf or LoadLandGenConf made active last.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace BiThemeTool
{
    /// <summary>
    /// 内存里的 xx.st
    /// </summary>
    public class BiConfFileItem
    {
        /// <summary>
        /// Passed to each new category's CreateDefAttrItem when CreateDefFile or
        /// IniConfFileFromFile creates it.
        /// </summary>
        private Dictionary<string, string> _styleList;
        protected string _strFileName;
        /// <summary>
        /// Stays null until CreateDefFile or AddCategoryItem creates it; LoadConfFile and Save
        /// treat null as not loaded.
        /// </summary>
        protected BiConfCategoryList _categoryList;
        private BiXmlFileItem _xmlFileItem;

        /// <summary>
        /// 重复的最大下标
        /// </summary>
        protected Dictionary<string, int> _mapRepeatInfo;

        /// <summary>
        /// Active gen.ini key list, merged in by AddGenConf and CreateDefFileEx and shared by all
        /// instances.
        /// </summary>
        private static BiConfMainKeyList _genIniMainKeyList;//_landGenIniMainKeyList or _portGenIniMainKeyList
        /// <summary>
        /// Cache filled by the first LoadLandGenConf call and kept until CleanGenConf.
        /// </summary>
        private static BiConfMainKeyList _landGenIniMainKeyList;
        private static BiConfMainKeyList _portGenIniMainKeyList;

        /// <summary>
        /// Maps a file name, with quotes stripped, to the text ToString shows; when it is non-null,
        /// a name missing from it makes the indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> _skinCHs;

        public BiConfFileItem(Dictionary<string, string> styleList,
            Dictionary<string, string> skinCHs)
        {
            _styleList = styleList;
            _skinCHs = skinCHs;
        }

        /// <summary>
        /// Passing null overwrites the loaded file after backing it up; any other path is written
        /// without a backup.
        /// </summary>
        public void Save(string strNewFile, BiOperationProxy proxy)
        {
            if (categoryList == null)
            {
                return;
            }

            string strResult = "";
            // 重复category的现有个数。
            // show and hide会生成几个。现在程序里默认生成了3个。根据generator中建立的规则生成就行
            List<BiXmlCategoryItem> listrepeatCatItem = new List<BiXmlCategoryItem>();

            // Collects the schema categories flagged as repeating, so their instances can be
            // renumbered before output.
            foreach (BiXmlCategoryItem tmpXmlCatItem in xmlCategoryItemList.Values)
            {
                if (tmpXmlCatItem._bRepeat)
                {
                    listrepeatCatItem.Add(tmpXmlCatItem);
                }
            }

            foreach (BiXmlCategoryItem tmpXmlCatItem in listrepeatCatItem)
            {
                // Renames the instances of each repeating category to run from 1 in list order,
                // e.g. X3, X5, X8 become X1, X2, X3, closing any gaps.
                List<BiConfCategoryItem> listCatItem = GetCatItemList(tmpXmlCatItem);
                int count = 1;
                foreach (BiConfCategoryItem tmpCatItem in listCatItem)
                {
                    tmpCatItem.categoryName = tmpXmlCatItem._strCategoryname + count;
                    count++;
                }
            }

            foreach (BiConfCategoryItem tmpCatItem in categoryList.Values)
            {
                // Only categories marked eSubFile are written; those that came only from gen.ini
                // are left out of the output.
                if (tmpCatItem.belongTo == BiBelongTo.eSubFile)
                {
                    strResult += GeneratorCategory(tmpCatItem, proxy) + "\r\n";
                }
            }
            {
                string strNewFileBak = null;
                // The .bak copy is made only when overwriting an existing file, and each such save
                // replaces the previous .bak.
                if (File.Exists(fileName) && strNewFile == null)
                {
                    strNewFileBak = fileName + ".bak";
                    string strOldFile = File.ReadAllText(fileName);
                    File.WriteAllText(strNewFileBak, strOldFile);
                }
                if (strNewFile == null)
                {
                    strNewFile = fileName;
                }
                // false truncates the target, so the output holds only the generated categories.
                using (StreamWriter st = new StreamWriter(strNewFile, false, Encoding.UTF8))
                {
                    st.Write(strResult);
                }
            }
        }

        override public string ToString()
        {
            if (_skinCHs == null)
            {
                return Path.GetFileName(_strFileName);
            }
            return _skinCHs[Path.GetFileName(_strFileName).Replace("\"", "")];
        }


        /// <summary>
        /// 文件名
        /// </summary>
        public string fileName
        {
            get { return _strFileName; }
            // The schema is bound and InitRepeatInfo runs only on the first assignment; renaming
            // later keeps the same schema and repeat map.
            set
            {
                _strFileName = value;
                if (_xmlFileItem == null)
                {
                    _xmlFileItem = BiConfMgr.FindConfFile(Path.GetExtension(_strFileName));
                    InitRepeatInfo();
                }
            }
        }

        public Dictionary<string, string> styleList
        {
            get { return _styleList; }
        }


        public BiConfCategoryList categoryList
        {
            get
            {
                return _categoryList;
            }
        }

        public BiXmlFileItem xmlFileItem
        {
            get
            {
                return _xmlFileItem;
            }
        }

        public BiXmlCategoryItemList xmlCategoryItemList
        {
            get
            {
                // Dereferences _xmlFileItem, so fileName must be set before this is used.
                return _xmlFileItem._xmlCategoryItemList;
            }
        }

        public List<BiConfCategoryItem> GetCatItemList(string str)
        {
            // Looks up the schema category by name, then collects the items that point to that
            // same schema object.
            BiXmlCategoryItem xmlCatItem = this.xmlCategoryItemList[str];
            return GetCatItemList(xmlCatItem);
        }

        public List<BiConfCategoryItem> GetCatItemList(BiXmlCategoryItem xmlCatItem)
        {
            List<BiConfCategoryItem> listCatItem = new List<BiConfCategoryItem>();
            // Matches by reference to the schema category, so numbered instances of a repeating
            // category all match one entry.
            foreach (BiConfCategoryItem tmpCatItem in categoryList.Values)
            {
                if (tmpCatItem.xmlCategoryItem == xmlCatItem)
                {
                    listCatItem.Add(tmpCatItem);
                }
            }
            return listCatItem;
        }

        /// <summary>
        /// 创建的 categoryitem是不带属性的
        /// </summary>
        public BiConfCategoryItem AddCategoryItem(string str, Dictionary<string, string> styleLis)
        {
            BiConfCategoryItem catItem = null;
            if (categoryList == null)
            {
                _categoryList = new BiConfCategoryList();
            }
            // An existing item is returned unchanged and styleLis is ignored, so repeated calls
            // with one name create nothing new.
            if (_categoryList.TryGetValue(str, out catItem))
            {
                return catItem;
            }
            catItem = new BiConfCategoryItem();
            catItem.attrList = new BiConfAttrList();
            catItem.categoryName = str;
            // A name like X12 falls back to the schema entry X when no exact entry exists.
            catItem.xmlCategoryItem = GetCategoryItem(this.xmlCategoryItemList, catItem.categoryName);


            _categoryList.Add(catItem.categoryName, catItem);

            // Needs xmlCategoryItem set just above; IniConfFileFromFile only reaches here for
            // names that resolve to a schema category.
            this.UpdateRepeadInfo(catItem);
            catItem.CreateDefAttrItem(styleLis);
            return catItem;
        }

        /// <summary>
        /// 读取配置文件的内容，并创建配置文件里的配置结构，实际的属性赋值等读取只在打开该配置文件时才做。
        /// </summary>
        public void LoadConfFile()
        {
            // A non-null list means this file was already loaded; a second call changes nothing.
            if (this.categoryList != null)
            {//打开了一次 不需要再打开
                return;
            }

            // Defaults first, so categories missing from the file still exist with default
            // attributes.
            CreateDefFile();

            BiConfMainKeyList mainKeyList = BiConfReader.Load(fileName);
            IniConfFileFromFile(mainKeyList, BiBelongTo.eSubFile);

            // Runs after the file values are in place; SetAttrsValue skips attributes already
            // marked eSubFile, so values from the file win over gen.ini.
            AddGenConf();
        }

        public void AddGenConf()
        {
            // Skips gen.ini itself, which would otherwise merge into itself.
            if (_strFileName.Contains(".ini") && !fileName.Contains("gen.ini"))
            {
                IniConfFileFromFile(genIniMainKeyList, BiBelongTo.eGen);
            }
        }

        private void CreateDefFile()
        {
            if (this.categoryList != null)
            {
                return;
            }
            _categoryList = new BiConfCategoryList();
            foreach (BiXmlCategoryItem tmpXmlCatItem in this.xmlCategoryItemList.Values)
            {
                if (!tmpXmlCatItem._bRepeat)
                {
                    this.AddCategoryItem(tmpXmlCatItem._strCategoryname, this.styleList);
                }
            }
        }

        public void CreateDefFileEx()
        {
            CreateDefFile();
            if (_xmlFileItem._strExt == ".ini")
            {
                // IniConfFileFromFile copies values only into categories already marked eSubFile,
                // so PANEL is marked first to receive gen.ini values and be written by Save.
                this.categoryList["PANEL"].belongTo = BiBelongTo.eSubFile;

                IniConfFileFromFile(genIniMainKeyList, BiBelongTo.eGen);
            }
        }

        /// <summary>
        /// show and hide会生成几个。现在程序里默认生成了3个。根据generator中建立的规则生成就行
        /// </summary>
        public Dictionary<string, int> mapRepeatInfo
        {
            get
            {
                return _mapRepeatInfo;
            }
        }

        /// <summary>
        /// Keys with no matching attribute in the category are ignored; attributes already marked
        /// eSubFile keep their value, which stops a later gen.ini pass from replacing file values.
        /// </summary>
        protected void SetAttrsValue(BiConfCategoryItem categoryItem, BiConfAttrSubKeyList subKeys, BiBelongTo belongTo)
        {
            foreach (KeyValuePair<string, BiRawAttr> kvp in subKeys)
            {
                BiAttrType attrType = null;
                if (categoryItem.attrList.TryGetValue(kvp.Key, out attrType))
                {
                    if (attrType.belongTo != BiBelongTo.eSubFile)
                    {
                        // Reads by typeInfo.strAttrName rather than kvp.Key; these give the same
                        // entry when the attribute name equals its key.
                        attrType.Value = subKeys[attrType.typeInfo.strAttrName].strVal;
                        attrType.strDesc = subKeys[attrType.typeInfo.strAttrName].strDesc;
                        attrType.belongTo = belongTo;
                    }
                }
            }
        }

        protected static BiXmlCategoryItem GetCategoryItem(BiXmlCategoryItemList xmlCategoryList, string str)
        {
            BiXmlCategoryItem xmlCategory;
            xmlCategoryList.TryGetValue(str, out xmlCategory);
            if (xmlCategory == null)
            {
                // Strips trailing digits only, e.g. ITEM12 becomes ITEM; a name made only of
                // digits becomes empty.
                char[] arrTrimNumber = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
                str = str.TrimEnd(arrTrimNumber);
                xmlCategoryList.TryGetValue(str, out xmlCategory);
            }
            return xmlCategory;
        }

        /// <summary>
        /// 记录下repeat category的最大下标
        /// </summary>
        protected void UpdateRepeadInfo(BiConfCategoryItem catItem)
        {
            if (!catItem.xmlCategoryItem._bRepeat)
            {
                return;
            }
            // The text after the schema name is taken as the index, e.g. ITEM12 under schema ITEM
            // gives 12; int.Parse throws when that text is empty or not a number.
            string strRepeatCut = catItem.categoryName.Substring(catItem.xmlCategoryItem._strCategoryname.Length);

            int i = int.Parse(strRepeatCut);

            // Keeps only the largest index seen, starting from the 0 set by InitRepeatInfo.
            if (i > _mapRepeatInfo[catItem.xmlCategoryItem._strCategoryname])
            {
                _mapRepeatInfo[catItem.xmlCategoryItem._strCategoryname] = i;
            }
        }

        protected void InitRepeatInfo()
        {
            foreach (BiXmlCategoryItem tmp in xmlCategoryItemList.Values)
            {
                if (tmp._bRepeat)
                {
                    // The map stays null when the schema has no repeating categories;
                    // UpdateRepeadInfo reads it only for repeating ones.
                    if (_mapRepeatInfo == null)
                    {
                        _mapRepeatInfo = new Dictionary<string, int>();
                    }
                    // Dictionary.Add throws on a duplicate name; this runs once, when fileName is
                    // first set.
                    _mapRepeatInfo.Add(tmp._strCategoryname, 0);
                }
            }
        }

        /// <summary>
        /// 从文件加载属性，将通用性好的规则实现。合并文件那个地方也可用这个
        /// </summary>
        /// <param name="mainKeyList">来自文件的MainKeyList</param>
        private void IniConfFileFromFile(BiConfMainKeyList mainKeyList, BiBelongTo belongTo)
        {
            foreach (KeyValuePair<string, BiConfAttrSubKeyList> tmp in mainKeyList)
            {
                // Sections whose name matches no schema category, even after trimming digits, are
                // dropped.
                BiXmlCategoryItem xmlCategory = GetCategoryItem(this.xmlCategoryItemList, tmp.Key);
                if (xmlCategory != null)
                {
                    BiConfCategoryItem confCategory = AddCategoryItem(tmp.Key, this._styleList);
                    if (tmp.Value.strDesc != null)
                    {
                        confCategory.strDesc = tmp.Value.strDesc;
                    }
                    // A pass over the file itself marks the category eSubFile; a gen.ini pass
                    // leaves its belongTo unchanged.
                    if (belongTo == BiBelongTo.eSubFile)
                    {
                        confCategory.belongTo = belongTo;
                    }
                    if (confCategory.belongTo == BiBelongTo.eSubFile)
                    {
                        this.SetAttrsValue(confCategory, tmp.Value, belongTo);
                    }
                }
            }
        }

        /// <summary>
        /// Produces the optional description line, the [name] header, then one key=value line per
        /// written attribute, each separated by CRLF.
        /// </summary>
        private static string GeneratorCategory(BiConfCategoryItem catItem, BiOperationProxy proxy)
        {
            string strResult = null;
            if (catItem.strDesc != null)
            {
                strResult += catItem.strDesc + "\r\n";
            }
            strResult += string.Format("[{0}]\r\n", catItem.categoryName);
            foreach (KeyValuePair<string, BiAttrType> kvp in catItem.attrList)
            {
                // Attributes not marked eSubFile, or whose raw text contains the s_strINVALID
                // marker, are not written.
                if (kvp.Value.belongTo == BiBelongTo.eSubFile && !kvp.Value.ToRawString().Contains(BiAttrType.s_strINVALID))
                {
                    bool bString = kvp.Value is BiAttrString;
                    string strValue = kvp.Value.ToRawString().Trim();
                    // Blank string values are omitted, but a blank value of another type is still
                    // written as KEY=.
                    if (!bString || strValue.Length != 0)
                    {
                        if (kvp.Value.strDesc != null)
                        {
                            strResult += kvp.Value.strDesc + "\r\n";
                        }
                        strResult += string.Format("{0}={1}\r\n", kvp.Key, strValue);
                    }
                }
            }
            return strResult;
        }

        public static void LoadPortGenConf(string dir)
        {
            // Only the first call reads gen.ini from dir; later calls ignore dir and reuse the
            // cached list until CleanGenConf.
            if (_portGenIniMainKeyList == null)
            {
                _genIniMainKeyList = BiConfReader.Load(dir + @"\gen.ini");
                PortGenIniMainKeyList = _genIniMainKeyList;
                return;
            }
            _genIniMainKeyList = PortGenIniMainKeyList;
        }

        public static void LoadLandGenConf(string dir)
        {
            if (_landGenIniMainKeyList == null)
            {
                _genIniMainKeyList = BiConfReader.Load(dir + @"\gen.ini");
                LandGenIniMainKeyList = _genIniMainKeyList;
                return;
            }
            _genIniMainKeyList = LandGenIniMainKeyList;
        }

        /// <summary>
        /// Clears all three lists, so the next load call reads gen.ini from disk again.
        /// </summary>
        public static void CleanGenConf()
        {
            _genIniMainKeyList = null;
            _landGenIniMainKeyList = null;
            _portGenIniMainKeyList = null;
        }

        public static BiConfMainKeyList LandGenIniMainKeyList
        {
            get
            {
                return _landGenIniMainKeyList;
            }
            set
            {
                _landGenIniMainKeyList = value;
            }
        }

        public static BiConfMainKeyList PortGenIniMainKeyList
        {
            get
            {
                return _portGenIniMainKeyList;
            }
            set
            {
                _portGenIniMainKeyList = value;
            }
        }
        public static BiConfMainKeyList genIniMainKeyList
        {
            get
            {
                return _genIniMainKeyList;
            }
            set
            {
                _genIniMainKeyList = value;
            }
        }
    }
}
