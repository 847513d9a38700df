/*
 * Accepts every text as a string attribute; CreateAttr also falls back to this type for any data
 * type it does not list.
 */
using System.Windows.Forms;

namespace BiThemeTool
{
    public class BiAttrString : BiAttrType
    {
        /// <summary>
        /// constructor
        /// </summary>
        public BiAttrString(BiXmlAttrItem typeInfo)
            : base(typeInfo)
        {
        }

        protected override bool CheckValue(string str)
        {
            return true;
        }
    }
}
