/*
 * Holds the theme tool's loaded configuration state. The static part is a list of schema file
 * entries read from the schema XML beside the executable, plus a map of skin names from the
 * SKIN_CH main key of conf.ini. The per-instance part is a list of config file items for each
 * screen orientation. IniTypeInfo must run before FindConfFile or any item creation here, since
 * those read the static fields. LoadKeyboardConfs builds or reuses the list for one orientation
 * and makes it current. The Update methods then edit items and the shared gen.ini keys, and Save
 * or SaveAll write items out through a proxy.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;


namespace BiThemeTool
{
    public class BiConfAttrList : Dictionary<string, BiAttrType>
    {
         public BiConfAttrList()
        {
        }
    }

    public class BiConfCategoryList : Dictionary<string, BiConfCategoryItem>
    {
        public BiConfCategoryList()
        {
        }

    }
    /// <summary>
    /// 配置文件列表类
    /// </summary>
    public class BiConfigFileList : List<BiConfFileItem>
    {
        public BiConfigFileList() { }
    }
    // XmlFile配置文件管理
    public class BiConfMgr
    {
        /// <summary>
        /// Null until IniTypeInfo succeeds, so FindConfFile throws if called before it.
        /// </summary>
        protected static BiXmlFileList _xmlFileList = null;
        /// <summary>
        /// Passed to every config file item created in this class, so items made before IniTypeInfo
        /// receive null.
        /// </summary>
        private static Dictionary<string, string> _skinCHs;
        /// <summary>
        /// Both paths are appended directly to Application.StartupPath, which is why they begin
        /// with a backslash.
        /// </summary>
        protected static string s_strXml = @"\XMLSchema\Style.xml";// 配置文件列表
        protected static string s_skinCH= @"\XMLSchema\conf.ini";
        protected static int _maxStrName;
        // 配置文件列表，主要分为横竖屏配置文件
        protected BiConfigFileList _confFileList = new BiConfigFileList();
        /// <summary>
        /// Null until LoadKeyboardConfs first loads that orientation. After that the same list
        /// object is reused, so edits survive switching screens.
        /// </summary>
        protected BiConfigFileList _portConfFileList;
        protected BiConfigFileList _landConfFileList;
        protected string _strConfDir;
        /// <summary>
        /// 初始化xml文件列表
        /// </summary>
        public static void IniTypeInfo()
        {
            // Any failure reading either file is fatal: the message is shown, then the process
            // exits with code 0.
            try
            {
                string path = Application.StartupPath + s_strXml;
                BiConfMgr.IniTypeInfo(path);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message +"\n"+ "点击确定后程序将退出!");
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Only the schema path is a parameter; conf.ini is always read from the startup folder.
        /// </summary>
        public static void IniTypeInfo(string strXml)
        {
            BiXmlParser bxml = new BiXmlParser();
            _xmlFileList = bxml.Load(strXml);
                string path = Application.StartupPath + s_skinCH;
                BiIni biIni = new BiIni(path);
                _skinCHs = biIni.ListMainKey["SKIN_CH"].subKeys;
        }

        //Properties
        public static BiXmlFileList xmlFileList
        {
            get
            {
                return _xmlFileList;
            }
        }
        // find by file extend name
        public static BiXmlFileItem FindConfFile(string strExt)
        {
            // Linear, case-sensitive exact match on the extension; the first match wins and null
            // means none.
            foreach (BiXmlFileItem confFile in _xmlFileList)
            {
                if (strExt == confFile._strExt)
                {
                    return confFile;
                }
            }
            return null;
        }
        /// <summary>
        /// 加载配置文件
        /// </summary>
        /// <param name="strFolder"></param>执行文件路径
        /// <param name="strFileType"></param>配置文件类型
        public void LoadKeyboardConfs(string strFolder, string strFileType, Dictionary<string, string> styleList, ScreenType screenType)
		{
            // Runs before the cache check, so the parent gen.ini for this orientation is reloaded
            // even when a cached list is reused.
            LoadGenConfFile(strFolder, strFileType, screenType);
            ////保证ui_mainkeyboard_port和ui_mainkeyboard_land在触摸笔和键盘图标展开后能呈现保留之前的修改
            if (screenType == ScreenType.port && _portConfFileList != null)
            {
                _confFileList = _portConfFileList;
                return;
            }
            else if (screenType == ScreenType.land && _landConfFileList != null)
            {
                _confFileList = _landConfFileList;
                return;
            }
            else
            {
                // Reached only when this orientation has no cached list yet, including after
                // cleanConf.
                _confFileList = new BiConfigFileList();
            }
            // A type such as ".ini" becomes the pattern "*.ini"; only strFolder itself is
            // searched, not subfolders.
            strFileType = "*" + strFileType;
            string[] arrFiles = System.IO.Directory.GetFiles(strFolder, strFileType);
            foreach (string fileName in arrFiles)
            {
                // Items get only a file name here; their contents are loaded later.
                BiConfFileItem confFileItem = new BiConfFileItem(styleList, _skinCHs);

                confFileItem.fileName = fileName;
                _confFileList.Add(confFileItem);
            }
            // Every screen type other than port is cached as the landscape list.
            if (screenType == ScreenType.port)
            {
                _portConfFileList = _confFileList;
            }
            else
            {
                _landConfFileList = _confFileList;
            }
        }
        //---获取父配置文件：由于在屏幕切换的时候没有加载配置文件，导致子配置中的布局设置没有加载对应比例的父配置文件gen.ini
        private void LoadGenConfFile(string dir, string strFileType, ScreenType screenType)
        {
            // Only ini types have a parent gen.ini. If it is missing, a message is shown and the
            // caller still goes on to list the files.
            if (strFileType.Contains(".ini"))
            {
                string genIniFile = dir + "\\gen.ini";
                if (!File.Exists(genIniFile))
                {
                    MessageBox.Show("没有找到gen.ini文件");
                    return;
                }
                else
                {
                    if (screenType == ScreenType.port)
                        BiConfFileItem.LoadPortGenConf(dir);
                    else
                    {
                        BiConfFileItem.LoadLandGenConf(dir);
                    }
                }
            }//end isini
        }

		/// <summary>
		/// The other orientation's cached list is saved first, so edits made before a screen switch
		/// are written, and the current list last, so where both lists hold the same file the copy
		/// on screen is the one that stays.
		/// </summary>
		public void SaveAll(BiIniOPProxy proxy)
        {
			if (proxy.ScreenType == ScreenType.port)
			{
				SaveConfFileList(_landConfFileList, proxy);
			}
			else
			{
				  SaveConfFileList(_portConfFileList, proxy);
			}
			SaveConfFileList(_confFileList, proxy);
        }

        /// <summary>
        /// A null list, meaning that orientation was never loaded, is skipped, as are null entries;
        /// each item is saved with a null first argument.
        /// </summary>
        private void SaveConfFileList(List<BiConfFileItem> fileLists, BiIniOPProxy proxy)
        {
			if (fileLists == null)
                return;
            for (int i = 0; i < fileLists.Count; i++)
            {
                BiConfFileItem confFile = fileLists[i];
                if (confFile != null)
                {
                    confFile.Save(null, proxy);
                }
            }
        }
        /// <summary>
        /// 生成对应的配置文件，例如zh-cn.ini
        /// </summary>
        /// <param name="iIndex"></param>
        /// <param name="proxy"></param>
        public void Save(int iIndex, BiIniOPProxy proxy)
        {
            // An out-of-range index throws before the null check, which only catches null entries
            // in the list.
            BiConfFileItem confFile = _confFileList[iIndex];
            if (confFile == null)
            {
                MessageBox.Show("请选择要保存的文件");
                return;
            }
            else
            {
               confFile.Save(null, proxy);
            }
        }
        /// <summary>
        /// Returns null without adding anything when an item with the same file name already
        /// exists. The new item goes into the current list, which after LoadKeyboardConfs is the
        /// same object as that orientation's cached list.
        /// </summary>
        public BiConfFileItem AddConfFile(string file, Dictionary<string, string> styleList)
        {
            foreach (BiConfFileItem confFileItem in _confFileList)
            {
                if (confFileItem.fileName == file)
                    return null;
            }
            BiConfFileItem confFile = new BiConfFileItem(styleList, _skinCHs);

            confFile.fileName = file;
            _confFileList.Add(confFile);
            return confFile;
        }

        /// <summary>
        /// Works in three steps. First, the first item whose ToString is "背景" gets the new value
        /// and is marked as a sub-file value, loading its contents if needed. Next, the attribute
        /// in the item at iIndex is marked as a gen value when it exists. Last, the value is
        /// written into the static gen.ini key list, adding the subkey if absent.
        /// </summary>
        public void UpdateGenConfFile(string panelType, int iIndex, string styleName, string styleType)
        {
            foreach (BiConfFileItem confFile in _confFileList)
            {
                if (confFile.ToString() == "背景")
                {
                    if (confFile.categoryList == null) confFile.LoadConfFile();
                    BiConfCategoryItem confCategoryItem = confFile.categoryList[panelType];
                    BiAttrType attrType = confCategoryItem.attrList[styleType];
                    attrType.Value = styleName;
                    attrType.belongTo = BiBelongTo.eSubFile;
                    break;
                }

            }
            // No LoadConfFile call here, so the item at iIndex must already have its categoryList
            // loaded, and panelType must be one of its keys.
            BiConfCategoryItem curCategoryItem = _confFileList[iIndex].categoryList[panelType];

            if (curCategoryItem.ToString() != "背景")
            {

                BiAttrType attrType = null;

                if (curCategoryItem.attrList.ContainsKey(styleType))
                {
                    attrType = curCategoryItem.attrList[styleType];
                    attrType.belongTo = BiBelongTo.eGen;
                }
            }
            // This key list is static and shared by every item, so the write is seen across both
            // orientations.
            BiConfAttrSubKeyList subKeys = BiConfFileItem.genIniMainKeyList[panelType];
            if (!subKeys.ContainsKey(styleType))
            {
                BiRawAttr attr = new BiRawAttr();
                attr.strVal = styleName;
                subKeys.Add(styleType, attr);
            }
            else
            {
                subKeys[styleType].strVal = styleName;
            }

        }
        /// <summary>
        /// 维护_confFileList或者BiConfFileItem.genIniMainKeyList中修改的键的原始值以便后面回退
        /// </summary>
        /// <param name="panelType"></param>
        /// <param name="iIndex"></param>
        /// <param name="styleName"></param>
        /// <param name="styleType"></param>
        public string UpdateConfFileList(string panelType, int iIndex, string styleName, string styleType)
        {
            // Returns the raw string from before the change so the caller can restore it. Only
            // Value is overwritten; belongTo is left as it was.
            BiConfCategoryItem confCategoryItem = _confFileList[iIndex].categoryList[panelType];
            BiAttrType attrType = confCategoryItem.attrList[styleType];
            string strOrignal = attrType.ToRawString();
            attrType.Value = styleName;
            return strOrignal;
        }

        /// <summary>
        /// Until LoadKeyboardConfs runs or confFileList is set again, every method that walks
        /// _confFileList throws.
        /// </summary>
        public void cleanConf()
        {
            _portConfFileList = null;
            _landConfFileList = null;
            _confFileList = null;
        }


        /// <summary>
        /// 根据文件名从_confFileList得到对象
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public BiConfFileItem GetConfFile(string strName)
        {
            // The first exact file-name match is returned, or null when there is none.
            for (int i = 0; i < _confFileList.Count; i++)
            {
                if (_confFileList[i].fileName == strName)
                {
                   return _confFileList[i];
                }
            }
            return null;
        }

        public BiConfFileItem GetConfFile(int iIndex)
        {
            return _confFileList[iIndex];
        }
        #region 属性
        public BiConfigFileList confFileList
        {
            get { return _confFileList; }
            set { _confFileList = value; }
        }

        public BiConfigFileList landConfFileList
        {
            get { return _landConfFileList; }
            set { _landConfFileList = value; }
        }

        public BiConfigFileList portConfFileList
        {
            get { return _portConfFileList; }
            set { _portConfFileList = value; }
        }
        public string confDir
        {
            get { return _strConfDir; }
            set { _strConfDir = value; }
        }


        //从conf.ini中获取皮肤中文名称
        public static Dictionary<string, string> SkinCHs
        {
            get { return _skinCHs; }
            set { _skinCHs = value; }
        }
        #endregion
    }
}
