/*
 * Accepts a scale only as exactly five comma-separated integers, for example "1,2,3,4,5".
 */
using System.Windows.Forms;

namespace BiThemeTool
{
    public class BiAttrScale : BiAttrType
    {
        public BiAttrScale(BiXmlAttrItem typeInfo)
            : base(typeInfo)
        {
        }
        protected override bool CheckValue(string str)
        {
            return IsInt(str, 5);
        }
    }
}
