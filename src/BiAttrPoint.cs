/*
 * Holds an "x,y" text value and turns it into a Point, so "10,15" gives Point(10, 15). A value
 * containing the invalid marker gives the fallback (20, 20).
 */
using System;
using System.Linq;
using System.Drawing;

namespace BiThemeTool
{
    public class BiAttrPoint : BiAttrType
    {
        public BiAttrPoint(BiXmlAttrItem typeInfo)
            : base(typeInfo)
        {
        }

        public Point ToPoint()
        {
            if (_val.Contains(s_strINVALID))
            {
                return new Point(20, 20);
            }
            string[] strcoor = _val.Split(new char[] { ',' });
            return new Point()
            {
                X = int.Parse(strcoor[0]),
                Y = int.Parse(strcoor[1])
            };
        }
        protected override bool CheckValue(string str)
        {
            // The count of 2 matches the two numbers ToPoint reads.
            return IsInt(str, 2);
        }
    }
}
