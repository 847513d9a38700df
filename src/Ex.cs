/*
 * Formats a Color as eight lowercase hex digits in AARRGGBB order, with no '#'. For example,
 * A=255, R=0, G=128, B=10 gives "ff00800a". BiCssStyle writes colours this way and parses them
 * back as a hex int.
 */
using System;
namespace BiThemeTool 
{
    public static class Ex {
        /// <summary>
        /// 将Color转换为.Net开发使用的16进制表达形式（形如 #FF00FF00 这种格式）
        /// </summary>
        /// <param name="color">要转换的颜色</param>
        /// <returns>返回Color的16进制字符串表示</returns>
        public static string ToHexColor(this System.Drawing.Color color) {
	        string red = Convert.ToString(color.R, 16);
	        red = ConvertColorStr(red);
	        string green = Convert.ToString(color.G, 16);
	        green = ConvertColorStr(green);
	        string blue = Convert.ToString(color.B, 16);
	        blue = ConvertColorStr(blue);
	        string alpha = Convert.ToString(color.A, 16);
	        alpha = ConvertColorStr(alpha);
	        return alpha + red + green + blue;
        }

        /// <summary>
        /// 转正单个16进制字符串处理问题。
        /// 如果给定的值是 “F" 将被转换为 ”0F"
        /// </summary>
        /// <param name="str">需要处理的字符串</param>
        /// <returns>转换后的字符串</returns>
        public static string ConvertColorStr(string str) {
	        // A byte in base 16 is one or two digits, so this single pad always yields exactly
	        // two.
	        if (str.Length < 2) {
		        str = "0" + str;
	        }
	        return str;
        }
    }
 }//end namespace
