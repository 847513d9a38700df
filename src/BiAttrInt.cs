/*
 * Accepts an integer attribute only when int.Parse succeeds on the whole text.
 */
using System;
using System.Windows.Forms;

namespace BiThemeTool
{
    public class BiAttrInt : BiAttrType
    {
        /// <summary>
        /// constructor
        /// </summary>
        public BiAttrInt(BiXmlAttrItem typeInfo)
            : base(typeInfo)
        {
        }

        protected override bool CheckValue(string str)
        {
            bool _b = true;
            // Format, overflow and null errors all end in the catch, so "2147483648" or "1.5"
            // return false.
            try
            {
                int val = int.Parse(str);
            }
            catch (Exception)
            {
                _b = false;
            }
            return _b;
        }
    }
}
