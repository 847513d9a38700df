/*
 * Stores a style number and, when a style dictionary is given, shows and edits it through that
 * dictionary's values. With no dictionary, each override defers to the integer attribute it
 * extends. Input is trimmed at the first colon but not checked against the dictionary, so a
 * missing style only shows up when the value is turned into text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BiThemeTool
{
    public class BiAttrStyle : BiAttrInt
    {
        protected Dictionary<string,string> _styleList;
        public BiAttrStyle(BiXmlAttrItem typeInfo, Dictionary<string,string> styleList)
            : base(typeInfo)
        {
            _styleList = styleList;
        }
        public override string DefaultValue()
        {
            return s_strDefStyle;
        }
        protected override string BeforSetValue(string str)
        {
            string[] strs = str.Split(new char[] { ':' });
            // "3:Title" is stored as "3", and text without a colon is kept whole.
            return strs[0];
        }
        protected override string BeforeToString(string str)
        {
            if (_styleList == null)
            {
                return base.BeforeToString(str);
            }
            string strVal = null;
            try
            {
                // A key missing from the dictionary is fatal: after the message the process exits,
                // so the null return is never reached on that path.
                strVal = _styleList[str];
            }
            catch (Exception)
            {
                MessageBox.Show("引用的style:" + str + "不存在.\n点击确定后程序将退出!");
                Environment.Exit(0);
            }

            
            return strVal;
        }
        public override DataGridViewCell CreateCell()
        {
            if (_styleList == null)
            {
                return base.CreateCell();
            }
            DataGridViewComboBoxCell cell = new DataGridViewComboBoxCell();

            BiXmlAttrItemDescEnum desc = (BiXmlAttrItemDescEnum)typeInfo.strDescVal;

            foreach (string item in _styleList.Values)
            {
                cell.Items.Add(item);
            }

            cell.Value = ToString();
            cell.Tag = this; 

            _refCell = cell;

            return cell;
        }

        public override Control CreateControl()
        {
            if (_styleList == null)
            {
                return base.CreateControl();
            }
            ComboBox combox = new ComboBox();

            BiXmlAttrItemDescEnum desc = (BiXmlAttrItemDescEnum)typeInfo.strDescVal;

            foreach (string item in _styleList.Values)
            {
                combox.Items.Add(item);
            }

            combox.Text = ToString();

            return combox;
        }

        /// <summary>
        /// The "-1" before the colon is the key that BiKeyboardPanel.UpdateStyle maps to this same
        /// string, so a default value stored as "-1" turns back into this text.
        /// </summary>
        public static string s_strDefStyle = (-1).ToString() + ":" + s_strINVALID;
    }
}
