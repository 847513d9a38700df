using System.Collections.Generic;

namespace BiThemeTool
{
    /// <summary>
    /// One section of a layout file, such as [PANEL] or [KEY3], with its attributes.
    /// </summary>
    public class BiConfCategoryItem
    {
        public BiConfAttrList attrList;
        public string categoryName;
        public BiXmlCategoryItem xmlCategoryItem;
        public BiBelongTo belongTo = BiBelongTo.eDefualt;
        public string strDesc;

        /// <summary>
        /// One attribute per schema attribute of the category, at its default value.
        /// </summary>
        public void CreateDefAttrItem(Dictionary<string, string> styleList)
        {
            foreach (BiXmlAttrItem attrItem in xmlCategoryItem._xmlAttrItemList)
            {
                attrList[attrItem.strAttrName] = BiAttrType.CreateAttr(attrItem, styleList);
            }
        }

        public override string ToString()
        {
            return categoryName;
        }
    }
}
