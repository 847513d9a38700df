/*
 * Holds one configurable attribute value as a string and defines the validation and display
 * pipeline that its typed subclasses share. CreateAttr picks a subclass from the item's data type,
 * then seeds the value through the Value setter with DefaultValue. Text containing the "[None]"
 * marker is stored and shown unchanged. Other text passes through BeforSetValue and must satisfy
 * the subclass's CheckValue, or the setter throws. ToString applies BeforeToString for display,
 * ToRawString returns the stored text, and CreateCell and CreateControl hand the display text to
 * the editor grid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BiThemeTool
{
    //type of xml elemnet attribute which gui can config
    public abstract class BiAttrType
    {
        #region -CONST-
        /// <summary>
        /// value of attr is invalid.
        /// </summary>
        public static readonly string s_strINVALID = "[None]";
        #endregion

        #region -Data Member-
        // attribute value
        protected string _val = s_strINVALID;

        //dispaly in DataGridView
        protected DataGridViewCell _refCell;
        protected string _strDesc;

        //back reference to attr info, like DataType，not real data
        protected BiXmlAttrItem _typeInfo = null;

        //Display Item
        private BiBelongTo _belongTo = BiBelongTo.eDefualt;
        #endregion

        #region -Constructors-

        /// <summary>
        /// protected constructor, this class can't be instance directly
        /// </summary>
        /// <param name="typeInfo"></param>
        protected BiAttrType(BiXmlAttrItem typeInfo)
        {
            _typeInfo = typeInfo;
        }
        #endregion

        #region -Properties-
        public string strDesc
        {
            get { return _strDesc; }  // can use directly
            set { _strDesc = value; } // can use directly
        }

        /// <summary>
        /// set/get belongto
        /// </summary>
        public BiBelongTo belongTo
        {
            get { return _belongTo; }
            set { _belongTo = value; }
        }

        /// <summary>
        /// set/get strValue
        /// </summary>
        public string Value
        {
            set
            {
                // value must not be null, because Contains is called on it directly.
                string _str = value;
                // Text containing the marker anywhere skips both the hook and CheckValue and is
                // stored exactly as given.
                if (!_str.Contains(s_strINVALID))
                {
                    // BeforSetValue may rewrite the text; if its result contains the marker, that
                    // result is stored without CheckValue.
                    _str = BeforSetValue(value);
                    if (!_str.Contains(s_strINVALID))
                    {
                        if (!CheckValue(_str))
                        {
                            // Throwing before the assignment leaves the previous value in place.
                            throw new ArgumentException(); //if string wrong, report error
                        }
                    }
                   
                }
                _val = _str;
            }
        }

        public BiXmlAttrItem typeInfo
        {
            get { return _typeInfo; }
        }
        #endregion

        #region -public Methods-
        public string ToRawString()
        {
            return _val;
        }
        // human readMethods
        public override string ToString()
        {
            // Marker text is shown raw; all other text goes through the BeforeToString display
            // hook, the counterpart of BeforSetValue.
            if (_val.Contains(s_strINVALID))
            {
                return _val;
            }
            return BeforeToString(_val);
        }
        public virtual DataGridViewCell CreateCell()
        {
            // The cell's Tag points back to this attribute, and _refCell keeps only the most
            // recently created cell.
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            cell.Value = ToString();
            cell.Tag = this;
            _refCell = cell;
            return cell;
        }

        // used when editor using TextBox to edit.
        public virtual Control CreateControl()
        {
            // Seeds the box with the display text; nothing here writes edits back into Value.
            TextBox _ctrl = new TextBox();
            _ctrl.Text = ToString();
            return _ctrl;
        }

        public static BiAttrType CreateAttr(BiXmlAttrItem typeInfo, Dictionary<string, string> styleList)
        {
            BiAttrType _type = null;
            // Any data type not listed here, unknown ones included, becomes a plain string
            // attribute; styleList is passed only to the style type.
            switch (typeInfo.dataType)
            {
                case BiType.eColor:
                    _type = new BiAttrColor(typeInfo);
                    break;
                case BiType.eInt:
                    _type = new BiAttrInt(typeInfo);
                    break;
                case BiType.eEnum:
                    _type = new BiAttrEnum(typeInfo);
                    break;
                case BiType.ePoint:
                    _type = new BiAttrPoint(typeInfo);
                    break;
                case BiType.eRect:
                    _type = new BiAttrRect(typeInfo);
                    break;
                case BiType.eScale:
                    _type = new BiAttrScale(typeInfo);
                    break;
                case BiType.eExternal:
                    _type = new BiAttrExternal(typeInfo);
                    break;
                case BiType.eStyle:
                    _type = new BiAttrStyle(typeInfo, styleList);
                    break;
                default:
                    _type = new BiAttrString(typeInfo);
                    break;
            }
            // Seeding goes through the setter, so a subclass default that fails CheckValue makes
            // CreateAttr throw; the base default is the marker, which is stored unchecked.
            _type.Value = _type.DefaultValue();
            _type._belongTo = BiBelongTo.eDefualt;
            return _type;
        }

        /// <summary>
        /// The base default is the invalid marker, which the setter accepts without any check.
        /// </summary>
        public virtual string DefaultValue()
        {
            return s_strINVALID;
        }
        public DataGridViewCell refCell
        {
            get { return _refCell; }
        }
        #endregion

        #region -Support Methods-
        /// <summary>
        /// Check string is int, count defines the size
        /// </summary>
        /// <param name="str"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        protected static bool IsInt(string str, int count)
        {
            // Splits on commas and requires exactly count parts, each accepted by int.Parse. With
            // count 5, "1,2,3,4,5" passes, "1,2,3" fails on the count, and "1,,3,4,5" fails
            // because the empty part throws. A null str throws in Split and is caught as well.
            bool _b = true;
            try
            {
                string[] _strs = str.Split(new char[] { ',' });
                if (_strs.Length == count) // test in point
                {
                    for (int i = 0; i < count; ++i)
                    {
                        int val = int.Parse(_strs[i]); // int array
                    }
                }
                else
                {
                    _b = false;
                }
            }
            catch (Exception)
            {
                _b = false;
            }
            return _b;
        }
        #endregion

        #region -Interface For Derived-
        /// <summary>
        /// Each subclass decides what text is valid; it sees the text after BeforSetValue and never
        /// text that holds the marker.
        /// </summary>
        protected abstract bool CheckValue(string str);
        /// <summary>
        /// The default hooks return their input unchanged, so subclasses that do not override them
        /// store and show text as given.
        /// </summary>
        protected virtual string BeforSetValue(string str)
        {
            return str;
        }
        protected virtual string BeforeToString(string str)
        {
            return str;
        }
        #endregion
    }
}
