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
            if (str != null && str.Length >= 1)
            {
                // Only the first character is checked: it must be 1 to 9. For example "9x" passes,
                // while "0" and "" fail.
                int val = str[0];
                if (val >= '1' && val <= '9')
                {
                    return true;
                }
            }
            return false;
        }
    }
}
