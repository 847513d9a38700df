/*
 * Turns Style.xml into a schema tree: one BiXmlFileItem per File element, each holding its
 * categories by name, and each category holding its attributes in document order. Every attribute
 * links back to its category. Enum and style attributes also get a key lookup built from their
 * description.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace BiThemeTool
{
    /// <summary>
    /// Description of an attribute in Style.xml; for a file reference it is the extension.
    /// </summary>
    public class BiXmlAttrItemDesc
    {
        public string strDesc;
    }

    /// <summary>
    /// Description of an enum or style attribute: "key:label|key:label", each key mapped to its
    /// whole "key:label" text, so a label chosen in the grid gives its key back.
    /// </summary>
    public class BiXmlAttrItemDescEnum : BiXmlAttrItemDesc
    {
        /// <summary>
        /// For a desc of "a:x|b:y" this maps "a" to "a:x" and "b" to "b:y". A repeated key keeps
        /// the last entry.
        /// </summary>
        public Dictionary<string, string> strEnums = new Dictionary<string, string>();
    }

    public class BiXmlAttrItem
    {
        public string strAttrName;
        public BiType dataType;
        public BiXmlAttrItemDesc strDescVal;
        /// <summary>
        /// Points back to the category that declared this attribute.
        /// </summary>
        public BiXmlCategoryItem refCatItem;
    }

    public class BiXmlCategoryItem
    {
        public string _strCategoryname;
        /// <summary>
        /// True only when the repeat attribute is exactly "true"; any other value, or none, gives
        /// false.
        /// </summary>
        public bool _bRepeat;
        public List<BiXmlAttrItem> _xmlAttrItemList = new List<BiXmlAttrItem>();

        public override string ToString()
        {
            return _strCategoryname;
        }
    }

    public class BiXmlCategoryItemList : Dictionary<string, BiXmlCategoryItem>
    {
    }

    public class BiXmlFileItem
    {
        public string _strExt;
        public BiXmlCategoryItemList _xmlCategoryItemList = new BiXmlCategoryItemList();
    }

    public class BiXmlFileList : List<BiXmlFileItem>
    {
    }

    /// <summary>
    /// Reads Style.xml: File (ext) holds Category (name, repeat) holds Attr (name, type, desc).
    /// </summary>
    public class BiXmlParser
    {
        public BiXmlFileList Load(string path)
        {
            BiXmlFileList fileList = new BiXmlFileList();
            XmlDocument doc = new XmlDocument();
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                doc.Load(fs);
            }
            // GetElementsByTagName searches all descendants, not only direct children, so nested
            // elements of the same name are collected too.
            foreach (XmlElement xmlFile in doc.DocumentElement.GetElementsByTagName("File"))
            {
                BiXmlFileItem fileItem = new BiXmlFileItem();
                fileItem._strExt = xmlFile.GetAttribute("ext");
                foreach (XmlElement xmlCat in xmlFile.GetElementsByTagName("Category"))
                {
                    BiXmlCategoryItem catItem = new BiXmlCategoryItem();
                    catItem._strCategoryname = xmlCat.GetAttribute("name");
                    catItem._bRepeat = xmlCat.GetAttribute("repeat") == "true";
                    foreach (XmlElement xmlAttr in xmlCat.GetElementsByTagName("Attr"))
                    {
                        BiXmlAttrItem attrItem = new BiXmlAttrItem();
                        attrItem.strAttrName = xmlAttr.GetAttribute("name");
                        // Enum.Parse throws when the type attribute is not a BiType member name,
                        // which stops the whole load.
                        attrItem.dataType = (BiType)Enum.Parse(typeof(BiType), xmlAttr.GetAttribute("type"));
                        attrItem.refCatItem = catItem;
                        string strDesc = xmlAttr.GetAttribute("desc");
                        if (attrItem.dataType == BiType.eEnum || attrItem.dataType == BiType.eStyle)
                        {
                            BiXmlAttrItemDescEnum descEnum = new BiXmlAttrItemDescEnum();
                            // Empty pieces from doubled or trailing '|' are dropped, and each
                            // remaining piece is keyed by its text before the first ':'.
                            foreach (string strEnum in strDesc.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                descEnum.strEnums[strEnum.Split(':')[0]] = strEnum;
                            }
                            attrItem.strDescVal = descEnum;
                        }
                        else
                        {
                            attrItem.strDescVal = new BiXmlAttrItemDesc();
                        }
                        // Set after the branch so enum and style attributes keep the raw
                        // description text as well as the lookup.
                        attrItem.strDescVal.strDesc = strDesc;
                        catItem._xmlAttrItemList.Add(attrItem);
                    }
                    // Add throws on a second category with the same name in one File, unlike the
                    // indexer used for enum keys.
                    fileItem._xmlCategoryItemList.Add(catItem._strCategoryname, catItem);
                }
                fileList.Add(fileItem);
            }
            return fileList;
        }
    }
}
