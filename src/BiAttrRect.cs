/*
 * Holds an "x,y,width,height" text value and turns it into a Rectangle, so "5,6,30,40" gives X 5,
 * Y 6, width 30 and height 40. A value containing the invalid marker gives a 20×20 rectangle at
 * the origin.
 */
using System;
using System.Linq;
using System.Drawing;

namespace BiThemeTool
{
    public class BiAttrRect : BiAttrType
    {
        public BiAttrRect(BiXmlAttrItem typeInfo)
            : base(typeInfo)
        {
        }

        public Rectangle ToRect()
        {
            if (_val.Contains(s_strINVALID))
            {
                return new Rectangle(0, 0, 20, 20);
            }
            string[] strcoor = _val.Split(new char[] { ',' });
            return new Rectangle()
            {
                X = int.Parse(strcoor[0]),
                Y = int.Parse(strcoor[1]),
                Width = int.Parse(strcoor[2]),
                Height = int.Parse(strcoor[3])
            };
        }

        protected override bool CheckValue(string str)
        {
            // The count of 4 matches the four fields ToRect reads.
            return IsInt(str, 4);
        }
    }
}
