/*
 * Operation proxy that CreateOpProxy picks for .ini files, with the extra editor state that
 * keyboard panel files need. It registers KEY, TIP and OFFSET rows as counted by PANEL's KEY_NUM,
 * TIP_NUM and OFFSET_NUM, so the base class keeps those counts in step when rows are added or
 * deleted. Row changes on KEY categories are also forwarded to the attached BiKeyboardControl,
 * which then redraws its preview. The remaining members hold shared state that other code reads
 * and writes through properties: main form, screen type, theme loader, selected keys and the load
 * and export flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace BiThemeTool
{
    public class BiIniOPProxy : BiOperationProxy
    {
        #region 成员函数

        private MainForm _main;
        /// <summary>
        /// Must be set through KeyboardControl before a KEY row is added or deleted, because both
        /// row handlers call it directly.
        /// </summary>
        private BiKeyboardControl _biKeyboardControl = null;
        private ScreenType _screenType;

        private BiConfCategoryItem _selectedKeyItem;
        private List<BiConfCategoryItem> _selectedKeyItems = null;

        private bool hasExport = false;
        private bool hasLoad = false;

        private ThemeLoader _themeLoader;

        /// <summary>
        /// Each entry maps a row category to the (category, attribute) pair that holds its count;
        /// ChangeReleateAttr and IsReadOnly both read this table.
        /// </summary>
        public BiIniOPProxy()
        {
            _relateAttrs.Add("KEY", new KeyValuePair<string, string>("PANEL", "KEY_NUM"));
            _relateAttrs.Add("TIP", new KeyValuePair<string, string>("PANEL", "TIP_NUM"));
            _relateAttrs.Add("OFFSET", new KeyValuePair<string, string>("PANEL", "OFFSET_NUM"));
        }

        public override void OnUserAddedRow(BiConfCategoryItem catItem)
        {
            // The base call runs first, so the PANEL count attribute is already updated when the
            // keyboard rebuilds from the file.
            base.OnUserAddedRow(catItem);
            if (catItem.xmlCategoryItem._strCategoryname == "KEY")
                _biKeyboardControl.OnUserAddedRow(catItem);
        }

        public override void  OnUserDeletedRow(BiConfCategoryItem catItem)
        {
            base.OnUserDeletedRow(catItem);
            if (catItem.xmlCategoryItem._strCategoryname == "KEY")
                _biKeyboardControl.OnUserDeletedRow(catItem);
        }

        /// <summary>
        /// For each KEY category whose TOUCH_RECT still holds the invalid marker, copies the raw
        /// VIEW_RECT text into it, so a key without its own touch area uses its visible rectangle.
        /// </summary>
        public void AfterLoad(BiConfFileItem item)
        {
            foreach (BiConfCategoryItem keyCatItem in item.GetCatItemList("KEY"))
            {
                BiAttrType attr = keyCatItem.attrList["TOUCH_RECT"];
                if (attr.ToRawString().Contains(BiAttrType.s_strINVALID))
                    attr.Value = keyCatItem.attrList["VIEW_RECT"].ToRawString();
            }
        }

        /// <summary>
        /// Same rule as the base class: categories marked as repeatable are kept off the category
        /// list.
        /// </summary>
        public override bool ShowOnCategoryList(BiConfCategoryItem pItem)
        {
            return !pItem.xmlCategoryItem._bRepeat;
        }

        public void OnSelectKeys(List<BiConfCategoryItem> keys)
        {
            SelectedKeyItems = keys;
        }
        #endregion

        #region 属性


        public MainForm Main
        {
            get { return _main; }
            set { _main = value; }
        }

        public ScreenType ScreenType
        {
            get { return _screenType; }
            set { _screenType = value; }
        }

        public List<BiConfCategoryItem> SelectedKeyItems
        {
            get { return _selectedKeyItems; }
            set { _selectedKeyItems = value; }
        }

        public bool HasExport
        {
            get { return hasExport; }
            set { hasExport = value; }
        }

        public bool HasLoad
        {
            get { return hasLoad; }
            set { hasLoad = value; }
        }

        public ThemeLoader ThemeLoader
        {
            get { return _themeLoader; }
            set { _themeLoader = value; }
        }

        public BiKeyboardControl KeyboardControl
        {
            get { return _biKeyboardControl; }
            set { _biKeyboardControl = value; }
        }

        #endregion

        public bool ShowCandLabel
        {
            get { return _showCandLabel; }
            set { _showCandLabel = value; }
        }
        private bool _showCandLabel = false;
    }
}
