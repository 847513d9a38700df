/*
 * Accepts a colour attribute only if ColorTranslator.FromHtml can parse it once a "#" is put in
 * front; any text that FromHtml rejects by throwing counts as invalid.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BiThemeTool
{ 
    public class BiAttrColor : BiAttrType
    {
        /// <summary>
        /// constructor
        /// </summary>
        public BiAttrColor(BiXmlAttrItem typeInfo): base(typeInfo)
        {
        }
        
        protected override bool CheckValue(string str)
        {
            bool _b = true;
            // "#{0:x2}{1:x2}{2:x2}{3:x2}"// RGBA
            string s = "#" + str;
            try
            {
                ColorTranslator.FromHtml(s);
            }
            catch (Exception)
            {
                _b = false;
            }
            return _b;
        }
    }
}
