/*
 * Base class for per-file-type editing hooks that the editor calls when a file is selected, rows
 * are added or removed, or cells change. CreateOpProxy maps a file extension to a subclass and
 * falls back to this plain base class. Subclasses fill _relateAttrs so that adding or removing a
 * row of a counted category adjusts a count attribute in another category of the same file.
 * IsReadOnly locks those count attributes and every style attribute.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BiThemeTool
{
    public class BiOperationProxy
    {
        /// <summary>
        /// The current file. ChangeReleateAttr reads it, so OnFileSelectionChanged must run before
        /// rows are added or deleted.
        /// </summary>
        protected BiConfFileItem _refFileItem;

        public virtual void OnFileSelectionChanged(BiConfFileItem fileItem)
        {
            _refFileItem = fileItem;
        }

        public virtual void OnFileClean() 
        {
            _refFileItem = null;
        }
        public virtual void OnRowHeaderMouseClick(BiConfCategoryItem key) { }

        /// <summary>
        /// Marks the new row as belonging to the sub file, then increases its category's count by
        /// one.
        /// </summary>
        public virtual void OnUserAddedRow(BiConfCategoryItem catItem) 
        {
            catItem.belongTo = BiBelongTo.eSubFile;
            ChangeReleateAttr(catItem,1);
        }

        public virtual void OnUserDeletedRow(BiConfCategoryItem catItem) 
        {
            ChangeReleateAttr(catItem, -1);
        }

        public virtual bool ShowOnCategoryList(BiConfCategoryItem pItem)
        {
            return !pItem.xmlCategoryItem._bRepeat;
        }

        /// <summary>
        /// Returns true for attributes whose runtime type name is exactly BiAttrStyle, and for any
        /// count attribute listed in _relateAttrs.
        /// </summary>
        public bool IsReadOnly(BiConfCategoryItem catItem, BiAttrType attr)
        {
            if (attr.GetType().Name == "BiAttrStyle")
                return true;
            foreach (KeyValuePair<string,string> pair in _relateAttrs.Values)
            {
                if (catItem.xmlCategoryItem._strCategoryname == pair.Key &&
                    attr.typeInfo.strAttrName == pair.Value)
                    return true;
            }
            return false;
        }

        public virtual void OnCellValueChanged(int iIndex, BiConfCategoryItem catItem, BiAttrType attr)
        { 
        }


        /// <summary>
        /// Any other extension, including null, gets a base proxy with no counted categories.
        /// </summary>
        public static BiOperationProxy CreateOpProxy(string str)
        {
            BiOperationProxy proxy = null;
            switch (str)
            {
                case ".ini":
                    proxy = new BiIniOPProxy();
                    break;
                case ".pop":
                    proxy = new BiPopOPProxy();
                    break;
                case ".cnd":
                    proxy = new BiCndOPProxy();
                    break;
                case ".css":
                    proxy = new BiCssOPProxy();
                    break;
                default:
                    proxy = new BiOperationProxy();
                    break;
            }
            return proxy;
        }

        protected Dictionary<string, KeyValuePair<string, string>> _relateAttrs = new Dictionary<string, KeyValuePair<string, string>>();
        protected BiOperationProxy() { }

        /// <summary>
        /// Example: with KEY mapped to (PANEL, KEY_NUM) and KEY_NUM at 3, adding a KEY row writes
        /// 4. If KEY_NUM holds the invalid marker, counting starts from 0, so the result is 1. The
        /// new value is also pushed into the bound cell when one exists, and int.Parse throws on
        /// any other non-numeric text.
        /// </summary>
        protected void ChangeReleateAttr(BiConfCategoryItem catItem, int iInc)
        {
            if (_relateAttrs.ContainsKey(catItem.xmlCategoryItem._strCategoryname))
            {
                KeyValuePair<string, string> pair = _relateAttrs[catItem.xmlCategoryItem._strCategoryname];

                BiAttrType attr = _refFileItem.categoryList[pair.Key].attrList[pair.Value];
                int count = 0;
                if (!attr.ToRawString().Contains(BiAttrType.s_strINVALID))
                    count = int.Parse(attr.ToRawString());
                count += iInc;
                attr.Value = count.ToString();
                attr.belongTo = BiBelongTo.eSubFile;
                catItem.belongTo = BiBelongTo.eSubFile;
                if (attr.refCell != null)
                    attr.refCell.Value = count.ToString();
            }
        }
    }
}
