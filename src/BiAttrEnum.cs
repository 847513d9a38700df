/*
 * Limits an attribute to a fixed set of keys taken from its type info, storing the key and showing
 * the matching display text. Input is cut at the first colon and checked against the allowed keys.
 * An unknown key is replaced by the shared default style string after a message box. The same
 * display texts fill both the grid combo cell and the standalone combo box.
 */
using System;
using System.Windows.Forms;

namespace BiThemeTool
{
    public class BiAttrEnum : BiAttrInt
    {
        public BiAttrEnum(BiXmlAttrItem typeInfo)
            : base(typeInfo)
        {
        }

        protected override string BeforSetValue(string str)
        {
            string[] strs = str.Split(new char[] { ':' });
            BiXmlAttrItemDescEnum desc = (BiXmlAttrItemDescEnum)typeInfo.strDescVal;

            // Only the part before the first colon is checked, so "2:Bold" is tested as "2"; input
            // without a colon is tested whole.
            string strKey = strs[0];
            if (!desc.strEnums.ContainsKey(strKey))
            {
                // The fallback is the full default string, "-1:" followed by the invalid marker,
                // not just "-1".
                strKey = BiAttrStyle.s_strDefStyle;
                string msgBox = string.Format("[{0}] - {1} 的值不能为:{2},只能为以下值:\n{3}\n现将其设为默认值{4}"
                    , typeInfo.refCatItem._strCategoryname
                    , typeInfo.strAttrName
                    , str
                    , typeInfo.strDescVal.strDesc
                    , strKey
                    );
                System.Windows.Forms.MessageBox.Show(msgBox);
            }
            return strKey;
        }
        public override string DefaultValue()
        {
            return BiAttrStyle.s_strDefStyle;
        }
        protected override string BeforeToString(string str)
        {
            BiXmlAttrItemDescEnum desc = (BiXmlAttrItemDescEnum)typeInfo.strDescVal;
            // Turns the stored key back into its display text.
            return desc.strEnums[str];
        }
        public override DataGridViewCell CreateCell()
        {
            DataGridViewComboBoxCell cell = new DataGridViewComboBoxCell();

            BiXmlAttrItemDescEnum desc = (BiXmlAttrItemDescEnum)typeInfo.strDescVal;

            foreach (string item in desc.strEnums.Values)
            {
                cell.Items.Add(item);
            }

            cell.Value = ToString();
            // Tag and _refCell tie the cell back to this attribute.
            cell.Tag = this;

            _refCell = cell;

            return cell;
        }

        public override Control CreateControl()
        {
            ComboBox combox = new ComboBox();

            BiXmlAttrItemDescEnum desc = (BiXmlAttrItemDescEnum)typeInfo.strDescVal;

            foreach (string item in desc.strEnums.Values)
            {
                combox.Items.Add(item);
            }

            combox.Text = ToString();

            return combox;
        }
    }
}
