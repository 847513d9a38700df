/*
 * Handles an external attribute exactly as a plain string attribute.
 */
using System.Windows.Forms;

namespace BiThemeTool
{
    public class BiAttrExternal : BiAttrString
    {
        public BiAttrExternal(BiXmlAttrItem typeInfo)
            : base(typeInfo)
        {

        }
    }
}
