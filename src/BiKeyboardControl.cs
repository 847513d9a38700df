/*
 * User control that hosts a keyboard preview container and keeps the configuration files behind
 * that preview loaded. InitKeyboard builds the style cache, loads the keyboard port configs for
 * the screen type, picks the file at the skin index, resolves the candidate file it names and
 * hands all of it to the container to draw. Candidate files are cached per screen type and layout
 * name, so returning to a file reuses the loaded item together with its unsaved BACK_STYLE edits;
 * SaveAllCand writes those edits back. Row edits and file selection changes rebuild the preview
 * through OnFileSelectionChanged, which does nothing until a proxy has been set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System;

namespace BiThemeTool
{
    public class BiKeyboardControl:UserControl 
    {
        #region 设计器代码
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
		private void InitializeComponent()
		{
            this.biKeyBoardCantainer = new BiKeyBoardCantainer();
            this.SuspendLayout();
            // 
            // biKeyBoardCantainer
            // 
            this.biKeyBoardCantainer.AutoScroll = true;
            this.biKeyBoardCantainer.Location = new System.Drawing.Point(55, 41);
            this.biKeyBoardCantainer.Name = "biKeyBoardCantainer";
            this.biKeyBoardCantainer.Size = new System.Drawing.Size(200, 108);
            this.biKeyBoardCantainer.TabIndex = 0;
            // 
            // BiKeyboardControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor= System.Drawing.Color.White;
            this.Controls.Add(this.biKeyBoardCantainer);
            this.Name = "BiKeyboardControl";
            this.Size = new System.Drawing.Size(452, 289);
            this.ResumeLayout(false);

		}
        #endregion
        #endregion

        /// <summary>
        /// 键盘容器
        /// </summary>

        private BiKeyBoardCantainer biKeyBoardCantainer;
        public BiKeyBoardCantainer BiKeyBoardCantainer
        {
            get { return biKeyBoardCantainer; }
            set { biKeyBoardCantainer = value; }
        }


        /// <summary>
        /// 当前选中的编辑File
        /// </summary>
        protected BiConfFileItem _refFileItem;

        /// <summary>
        /// candFileItem
        /// </summary>
        protected BiConfFileItem _candFileItem;

        /// <summary>
        /// ConfMgr
        /// </summary>
        protected BiConfMgr _confMgr = new BiConfMgr();

        /// <summary>
        /// 所有风格
        /// </summary>
        private BiCss _biCss;

        /// <summary>
        /// Candidate file cache: the outer key is the screen type name and the inner key is the raw
        /// LAYOUT_NAME value. cleanCandFileItem sets it to null, and InitCandFileItem recreates it
        /// on demand.
        /// </summary>
        private Dictionary<string,Dictionary<string, BiConfFileItem>> _candFileItems;

        private BiIniOPProxy _proxy;

        /// <summary>
        /// Index into the config manager's confFileList, fixed at construction; with -1, UpdateInfo
        /// yields no file.
        /// </summary>
        private int _skinIndex;
        public BiKeyboardControl(int index)
        {
            InitializeComponent();
            SizeChanged += new EventHandler(OnSizeChanged);
            _skinIndex = index;
        }
 
        /// <summary>
        /// Keeps the container at the control's top-left corner with a 5-pixel margin on the right
        /// and bottom; for example, a 452x289 control gives a 447x284 container.
        /// </summary>
        void OnSizeChanged(object sender, EventArgs e)
        {
            Rectangle rc = Bounds;
            rc.X = rc.Y = 0;
            {
            rc.Width = Bounds.Width - 5;
            rc.Height = Bounds.Height - 5;
            biKeyBoardCantainer.Bounds = rc;
            }
        }

        #region 响应控件的事件
        /// <summary>
        /// 初始化键盘
        /// </summary>
        public void InitKeyboard(BiIniOPProxy proxy)
        {
            // The argument is stored even when it is null; in that case no keyboard is built.
            _proxy = proxy;
            string skinDir = AppDomain.CurrentDomain.BaseDirectory + BiConst.Bds_Folder;
            if (_proxy != null)
                InitKeyboard(_proxy, skinDir, _skinIndex,_proxy.ScreenType);
        }

        /// <summary>
        /// Rebuilds using the stored proxy, the skin folder under the application base directory
        /// and the screen type currently set on the proxy.
        /// </summary>
        public void InitKeyboard()
        {
            if (_proxy != null)
            {
                string skinDir = AppDomain.CurrentDomain.BaseDirectory + BiConst.Bds_Folder;
                InitKeyboard(_proxy, skinDir, _skinIndex, _proxy.ScreenType);
            }
        }

        public void InitKeyboard(BiIniOPProxy proxy, string skinDir, int iIndex, ScreenType screenType)
        {
            // An already stored proxy is kept, but the argument is still the one passed to the
            // container at the end.
            if (_proxy == null)
                _proxy = proxy;
            if (_biCss == null)
                _biCss = new BiCss();
            // The skin directory is set only while it is still null, so a later call with another
            // directory keeps the first one.
            if (_biCss.SkinDir == null)
                _biCss.SkinDir = skinDir;
            _biCss.ScreenType = screenType;
            string exType = ".ini";
            #region 初始化相关配置
            _refFileItem = new BiConfFileItem(_biCss.GetStyleList(), BiConfMgr.SkinCHs);
            
            // Loads the .ini keyboard configs under the port subfolder into the config manager;
            // UpdateInfo then indexes its confFileList by iIndex.
            _confMgr.LoadKeyboardConfs(skinDir+"\\port", exType, _biCss.GetStyleList(), screenType);
            UpdateInfo(iIndex, out _refFileItem);
            // Clears the previous keys before the candidate file is resolved and the container
            // redraws.
            biKeyBoardCantainer.keyPan.Clean();
            InitCandFileItem(screenType);
            
            #endregion

            biKeyBoardCantainer.InitKeyboard(proxy, _refFileItem, this);
        }

        public void UpdateConfFileList(string panelType, int iIndex, string styleName, string styleType)
        {
           _confMgr.UpdateConfFileList(panelType, iIndex, styleName, styleType);
        }

        /// <summary>
        /// Yields null for index -1. Otherwise it takes the file at that index, loads it on first
        /// use (while its category list is still null) and then calls AddGenConf on it.
        /// </summary>
        public void UpdateInfo(int iIndex, out BiConfFileItem fileItemOut)
        {
            fileItemOut = null;
            if (iIndex != -1)
            {
                fileItemOut = _confMgr.confFileList[iIndex];

                if (fileItemOut.categoryList == null)
                    fileItemOut.LoadConfFile();
                fileItemOut.AddGenConf();
            }
        }

        /// <summary>
        /// Changes only the in-memory BACK_STYLE of the current candidate file; SaveCandFile or
        /// SaveAllCand writes it to disk. A candidate file must already be resolved.
        /// </summary>
        public void UpdateCandFileItem(string styleName)
        {
            BiConfCategoryItem catItem = _candFileItem.categoryList["CAND"];
            BiAttrType attr = catItem.attrList["BACK_STYLE"];
            attr.Value = styleName;
        }
        /// <summary>
        /// Writes every cached candidate file for all screen types.
        /// </summary>
        public void SaveAllCand(BiIniOPProxy proxy)
        {
            if (_candFileItems != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, BiConfFileItem>> candItems in _candFileItems)
                {
                    foreach (KeyValuePair<string, BiConfFileItem> pair in candItems.Value)
                    {
                        SaveCandFile(pair.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Only the BACK_STYLE key of the CAND section is written to the file; no other edits on
        /// the item are saved here. A null item is ignored.
        /// </summary>
        public void SaveCandFile(BiConfFileItem candFileItem)
        {
            if (candFileItem == null)
                return;
            BiConfCategoryItem candCatItem = candFileItem.categoryList["CAND"];
            string backStyleValue = candCatItem.attrList["BACK_STYLE"].ToRawString();

            BiIni ini = new BiIni(candFileItem.fileName);
            ini.SetKeyValue("CAND", "BACK_STYLE", backStyleValue);
            ini.Write();
        }

        /// <summary>
        /// Resolves the candidate file named by the current file's CAND LAYOUT_NAME. _candFileItem
        /// stays null when there is no CAND category, no LAYOUT_NAME, an invalid marker or a
        /// missing file.
        /// </summary>
        public void InitCandFileItem(ScreenType screenType)
        {
            _candFileItem = null;
            if (_candFileItems == null)
                _candFileItems = new Dictionary<string,Dictionary<string, BiConfFileItem>>();

            if (_refFileItem.categoryList.ContainsKey("CAND"))
            {
                BiConfCategoryItem candCatItem = _refFileItem.categoryList["CAND"];
                if (candCatItem.attrList.ContainsKey("LAYOUT_NAME"))
                {
                    BiAttrExternal attr = candCatItem.attrList["LAYOUT_NAME"] as BiAttrExternal;

                    Dictionary<string, BiConfFileItem> candItems;
                    // Cache hit: reuses the item already loaded for this screen type and layout
                    // name, together with any edits made to it.
                    if (_candFileItems.ContainsKey(screenType.ToString()))
                    {
                        candItems = _candFileItems[screenType.ToString()];
                        if (candItems.ContainsKey(attr.ToRawString()))
                        {
                            _candFileItem = candItems[attr.ToRawString()];
                            return;
                        }
                    }

                    if (attr.ToRawString().Contains(BiAttrType.s_strINVALID))
                        return;
                    string candFileName = attr.ToRawString();
                    // The path is built from the current file's folder, a backslash, the layout
                    // name and the suffix taken from the attribute's type description.
                    candFileName = Path.GetDirectoryName(_refFileItem.fileName) + "\\" + candFileName + attr.typeInfo.strDescVal.strDesc;
                    if (!File.Exists(candFileName))
                    {
                        // A missing file is reported in a message box and nothing is cached, so
                        // the next call checks the disk again.
                        MessageBox.Show(candFileName+"不存在");
                        return;
                    }
                    _candFileItem = new BiConfFileItem(_biCss.GetStyleList(), BiConfMgr.SkinCHs);
                    _candFileItem.fileName = candFileName;
                    _candFileItem.LoadConfFile();
                    // Stores the newly loaded item, creating the inner dictionary for the screen
                    // type the first time it is needed.
                    if(!_candFileItems.ContainsKey(screenType.ToString()))
                        _candFileItems[screenType.ToString()] = new Dictionary<string, BiConfFileItem>();
                    _candFileItems[screenType.ToString()][attr.ToRawString()] = _candFileItem;
                }
            }
        }

        #endregion

        #region 属性
        public BiConfFileItem refFileItem
        {
            set { _refFileItem = value; }
            get { return _refFileItem; }
        }

        public BiConfFileItem candFileItem
        {
            set { _candFileItem = value; }
            get { return _candFileItem; }
        }

        public BiConfMgr confMgr
        {
            set { _confMgr = value; }
            get { return _confMgr; }
        }

        /// <summary>
        /// Clears the style cache, the config manager, the shared generated config and the
        /// candidate cache, so the next InitKeyboard loads everything again.
        /// </summary>
        public void cleanConf()
        {
            if(_biCss!=null)
                _biCss.clearCache();
            _confMgr.cleanConf();
            BiConfFileItem.CleanGenConf();
            cleanCandFileItem();
        }

        public void cleanCandFileItem()
        {
            _candFileItem = null;
            _candFileItems = null;
        }

        /// <summary>
        /// Any added row rebuilds the whole preview from the current file; the row itself is not
        /// inspected.
        /// </summary>
        public void OnUserAddedRow(BiConfCategoryItem catItem)
        {
            OnFileSelectionChanged(_refFileItem);
        }

        public void OnUserDeletedRow(BiConfCategoryItem catItem)
        {
            OnFileSelectionChanged(_refFileItem);
        }

        /// <summary>
        /// The order matters: the old keys are cleared first, then the file and its candidate file
        /// are switched, and only then does the container redraw with both.
        /// </summary>
        public void OnFileSelectionChanged(BiConfFileItem fileItem)
        {
            if (_proxy != null)
            {
                biKeyBoardCantainer.keyPan.Clean();
                _refFileItem = fileItem;
                InitCandFileItem(_proxy.ScreenType);
                biKeyBoardCantainer.InitKeyboard(_proxy, _refFileItem, this);
            }
        }

        /// <summary>
        /// Appends a style to the cached style list and refreshes it; InitKeyboard must have
        /// created the style cache first.
        /// </summary>
        public void AddCurrentStyle(BiCssStyle style)
        {
            _biCss.GetCssStyle().Add(style);
            _biCss.UpdateStyle();
        }

        internal BiCss BiCss
        {
            get { return _biCss; }
            set { _biCss = value; }
        }

        public BiIniOPProxy Proxy
        {
            get { return _proxy; }
            set { _proxy = value; }
        }
        #endregion
    }
}
