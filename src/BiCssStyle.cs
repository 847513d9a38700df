/*
 * Holds one style section's font, colour, border and image-slice settings, and converts between
 * that section and an INI-like text file. LoadStyles reads the file through BiIni and builds one
 * BiCssStyle for each section whose name starts with "STYLE". Each referenced .til slice file is
 * loaded only once into a shared dictionary, keyed by the prefix argument plus the file name, and
 * styles keep references into it. GetStr writes a style back out in the same key format that
 * LoadStyles reads. Clone is shallow, so copies share slices, font, brush and pen with the
 * original.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace BiThemeTool
{
    /// <summary>
    /// Instances are built field by field in LoadStyles and read back by GetStr. Loading and
    /// writing use matching key names.
    /// </summary>
    [Serializable]
    public class BiCssStyle : ICloneable
    {

        #region ====Field====
        /// <summary>
        /// css样式。如果此块图片需要横跨两个方向需要指定
        /// </summary>
        public string styleName = "";

        /// <summary>
        /// An empty string means no FONT_NAME line is written.
        /// </summary>
        public string fontName = "";

        /// <summary>
        /// 字体尺寸。或者是垂直方向上的图片宽度
        /// </summary>
        public int fontSize = 0;

        /// <summary>
        /// 字体粗细或者是垂直方向上的图片宽度
        /// </summary>
        public int fontWeight = 0;

        /// <summary>
        /// Read from FONT_CLEARTYPE. GetStr writes it back only when it is nonzero.
        /// </summary>
        public int fontClearType = 0;

        /// <summary>
        /// 普通颜色
        /// </summary>
        public Color colorNormal = Color.Empty;

        /// <summary>
        /// 高亮状态颜色
        /// </summary>
        public Color colorHighLight =Color.Empty;

        /// <summary>
        /// 边框颜色
        /// </summary>
        public Color colorBorder = Color.Empty;

        /// <summary>
        /// 边框粗细
        /// </summary>
        public int borderSize = 0;
       

        /// <summary>
        /// 图片参考名称
        /// </summary>
        public string refSliceNameNormal = null;

        /// <summary>
        /// 高亮状态参照的图片名字
        /// </summary>
        public string refSliceNameHighLight = null;

        /// <summary>
        /// 正常状态时候的参考切片
        /// </summary>
        public BiImgSlice sliceNormal = null;

        /// <summary>
        /// 高亮状态的参照切片
        /// </summary>
        public BiImgSlice sliceHighLight = null;

        /// <summary>
        /// 正常状态时候的切片下标
        /// </summary>
        public int imgIndexNormal = -1;

        /// <summary>
        /// 高亮状态参照的切片索引
        /// </summary>
        public int imgIndexHighLight = -1;

        /// <summary>
        /// 字体
        /// </summary>
        public Font font;

        /// <summary>
        /// 文本画刷
        /// </summary>
        public Brush brush;

        /// <summary>
        /// 笔刷
        /// </summary>
        public Pen penBorder;

        /// <summary>
        /// 正常状态图片文件名
        /// </summary>
        public string imgNormalName;

        /// <summary>
        /// 高亮状态下图片文件名
        /// </summary>
        public string imgHighLightName;


        /// <summary>
        /// 是否是用户定制
        /// </summary>
        public bool fromUser;

        #endregion

        #region ====ToString====
        /// <summary>
        /// Drops the first five characters. A loaded section named "STYLE12" displays as "12". A
        /// name shorter than five characters, including the default "", throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public override string ToString()
        {
            return styleName.Substring(5);
        }
        #endregion

        #region ====Clone====
        /// <summary>
        /// This is a shallow copy. Slices, font, brush and pen stay the same objects in the clone,
        /// so disposing or changing them affects both copies.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// 得到用于写入配置文件的字符串
        /// </summary>
        public string GetStr()
        {
            // For each state, a colour takes precedence over an image. An image line is written
            // only when both the reference name and the index are set. Zero-valued numbers, an
            // empty font name or border colour and a false user flag are omitted.
            string str =  "[" + styleName + "]\r\n";
            // Color equality also compares name and state, so a loaded colour whose hex value is
            // 00000000 still differs from Color.Empty and is still written.
            if (this.colorNormal != Color.Empty)
            {
                 str += this.GetColorNormalStr();
            }
            else if (this.refSliceNameNormal != null && this.imgIndexNormal != -1)
            {
                str += GetNormalImageStr();
            }
            if (this.colorHighLight != Color.Empty)
            {
                str += GetColorHLStr();
            }
            else if (this.refSliceNameHighLight != null && this.imgIndexHighLight != -1)
            {
                str += GetHLImageStr();
            }
            if (this.fontClearType != 0)
            {
                str += "FONT_CLEARTYPE=" + fontClearType + "\r\n";
            }
            if (this.fontSize != 0)
            {
                str += "FONT_SIZE=" + fontSize + "\r\n";
            }
            if (this.fontWeight != 0)
            {
                str += "FONT_WEIGHT=" + fontWeight + "\r\n";
            }
            if (this.borderSize != 0)
            {
                str += "BORDER_SIZE=" + borderSize + "\r\n";
            }
            if (this.fontName != "")
            {
                str += "FONT_NAME=" + fontName + "\r\n";
            }
            if (this.colorBorder != Color.Empty)
            {
                // Written as eight hex digits in AARRGGBB order, which LoadStyles parses back. For
                // example, "ff008000" becomes the int -16744448, which gives opaque green again.
                str += "BORDER_COLOR=" + Ex.ToHexColor(colorBorder) + "\r\n";
            }
            if (this.fromUser)
            {
                str += "FROM_USER=1\r\n";
            }
            return str;
        }

        /// <summary>
        /// Uses the stored reference name, which already includes the prefix that LoadStyles
        /// prepended. A stored name "templatekey" with index 3 becomes "HL_IMG=templatekey_s,3". It
        /// throws if refSliceNameHighLight is null, so GetStr calls it only after a null check.
        /// </summary>
        private string GetHLImageStr()
        {
            string refName = refSliceNameHighLight;
            if (refName.StartsWith(BiConst.Prefix))
            {
                refName = refName + "_s";
            }
            return "HL_IMG=" + refName + "," + imgIndexHighLight + "\r\n";
        }
        /// <summary>
        /// Same rule as GetHLImageStr, for the normal state and the NM_IMG key.
        /// </summary>
        private string GetNormalImageStr()
        {
            string refName = refSliceNameNormal;
            if (refName.StartsWith(BiConst.Prefix)) {
                refName = refName + "_s";
            }
            return "NM_IMG=" + refName + "," + imgIndexNormal + "\r\n";
        }

        /// <summary>
        /// 返回设置正常状态颜色的字符串
        /// </summary>
        public string GetColorNormalStr()
        {
            // Ex.ToHexColor returns lowercase digits with alpha first, with no '#'.
            return "NM_COLOR=" + Ex.ToHexColor(colorNormal) + "\r\n";
        }

        /// <summary>
        /// 返回设置高亮状态颜色的字符串
        /// </summary>
        public string GetColorHLStr() 
        {
            return "HL_COLOR=" + Ex.ToHexColor(colorHighLight) + "\r\n";
        }
        #endregion

        #region ====Initialize====
        /// <summary>
        /// 从Path 中加载 样式，以及样式所需要的图片文件
        /// </summary>
        public static void LoadStyles(string path,bool getImage,out List<BiCssStyle> styleListOut,out Dictionary<string,List<BiImgSlice>> dictImgSlicesOut, out Dictionary<string, Image> dictImagesOut,string prefix) 
        {
            // These are set first so the out parameters are definitely assigned on the exception
            // path as well.
            styleListOut = null;
            dictImgSlicesOut = null;
            dictImagesOut = null;
            try
            {
                // Derives the built-in res folder by walking up from the file. For example,
                // "C:\app\work\CurrentProject\config.css" gives "C:\app\work\CurrentProject", then
                // "C:\app\work", then "C:\app\", and finally "C:\app\res\". A path with no
                // backslash makes Substring(0, -1) throw, which ends in the catch block.
                string resBuildinPath = path.Substring(0, path.LastIndexOf('\\'));
                if (Directory.Exists(resBuildinPath))
                {
                    resBuildinPath = resBuildinPath.Substring(0, resBuildinPath.LastIndexOf('\\'));
                }
                if (Directory.Exists(resBuildinPath)) {
                    resBuildinPath = resBuildinPath.Substring(0,resBuildinPath.LastIndexOf('\\')+1);
                }
                resBuildinPath = resBuildinPath + "res\\";

                // Caching by prefix plus file name means several styles or states that name the
                // same .til file share one loaded slice list.
                Dictionary<string, List<BiImgSlice>> outSlices = new Dictionary<string, List<BiImgSlice>>();//对应第几个参照是哪个资源
                Dictionary<string, Image> outImages = new Dictionary<string, Image>();

                List<BiCssStyle> outStyleList = new List<BiCssStyle>();
                dictImagesOut = null;
                // Ends with a backslash. A .til file next to the stylesheet takes priority over
                // the one in the built-in res folder.
                string ParentFolder = path.Substring(0, path.LastIndexOf('\\') + 1);
                BiIni ini = new BiIni(path);
                string[] MainKeys = ini.GetMainkeyNames();//得到config.css中的ItemList值
                foreach (string key in MainKeys)
                {
                    string[] SubKeys = ini.GetSubkeyNames(key);
                    // The GLOBAL section produces no style. Sections that are neither GLOBAL nor
                    // start with "STYLE" are ignored.
                    switch (key)
                    {
                        case "GLOBAL":
                            int STYLE_NUM = (int)ini.GetKeyValueLong(key, "STYLE_NUM");
                            break;
                        default:
                            if (key.StartsWith("STYLE"))
                            {
                                //对于每一种style的对待
                                BiCssStyle cssStyle = new BiCssStyle();
                                cssStyle.styleName = key;
                                // Unrecognised sub keys are skipped. A value that fails int.Parse
                                // throws and ends the process through the catch block.
                                foreach (string SubKey in SubKeys)
                                {
                                    switch (SubKey)
                                    {
                                        case "FONT_NAME":
                                            cssStyle.fontName = ini.GetKeyValue(key, "FONT_NAME");
                                            break;
                                        case "FONT_SIZE":
                                            cssStyle.fontSize = int.Parse(ini.GetKeyValue(key, "FONT_SIZE"));
                                            break;
                                        case "FONT_WEIGHT":
                                            cssStyle.fontWeight = int.Parse(ini.GetKeyValue(key, "FONT_WEIGHT"));
                                            break;
                                        case "FONT_CLEARTYPE":
                                            cssStyle.fontClearType = int.Parse(ini.GetKeyValue(key, "FONT_CLEARTYPE"));
                                            break;
                                        case "NM_COLOR":
                                            // The hex text is parsed as a signed ARGB int. For
                                            // example, "FF0000FF" becomes -16776961, which is
                                            // opaque blue.
                                            cssStyle.colorNormal = Color.FromArgb(int.Parse(ini.GetKeyValue(key, "NM_COLOR"), System.Globalization.NumberStyles.HexNumber));
                                            break;
                                        case "HL_COLOR":
                                            cssStyle.colorHighLight = Color.FromArgb(int.Parse(ini.GetKeyValue(key, "HL_COLOR"), System.Globalization.NumberStyles.HexNumber));
                                            break;
                                        case "BORDER_COLOR":
                                            cssStyle.colorBorder = Color.FromArgb(int.Parse(ini.GetKeyValue(key, "BORDER_COLOR"), System.Globalization.NumberStyles.HexNumber));
                                            break;
                                        case "BORDER_SIZE":
                                            cssStyle.borderSize = int.Parse(ini.GetKeyValue(key, "BORDER_SIZE"));
                                            break;
                                        case "FROM_USER":
                                            // Only the value 1 sets the flag; any other number
                                            // leaves it false.
                                            cssStyle.fromUser = int.Parse(ini.GetKeyValue(key, "FROM_USER")) == 1 ? true : false;
                                            break;
                                        case "NM_IMG":
                                            //如果没有初始化
                                            string[] refInfoNormal = ini.GetKeyValue(key, "NM_IMG").Split(",".ToCharArray());
                                            //正常状态获取图片文件名的方法
                                            string imgNormalName = null;
                                            // The prefix keeps the same file name loaded under
                                            // different prefixes as separate entries.
                                            string templateImageName = prefix + refInfoNormal[0];
                                            if (!outSlices.ContainsKey(templateImageName))
                                            {
                                                int useAlpha = 0;

                                                //用来输出所导入图片的变量
                                                Image img = null;

                                                //图片的名字
                                                string fileName = ParentFolder + refInfoNormal[0] + ".til";
                                                if (!System.IO.File.Exists(fileName)) {
                                                    fileName = resBuildinPath + refInfoNormal[0] + ".til";                                                    
                                                }
                                                outSlices[templateImageName] = BiImgSlice.LoadSlices(fileName, getImage, out useAlpha, out imgNormalName, out img);
                                                // Bitmaps are kept only when getImage is true.
                                                // Otherwise dictImagesOut stays null.
                                                if (getImage)
                                                    outImages[templateImageName] = img;
                                            }

                                            // The index in the file is 1-based and is stored
                                            // unchanged. "keys,3" sets imgIndexNormal to 3 and
                                            // takes list element 2. An index of 0, or one past the
                                            // slice count, throws.
                                            cssStyle.sliceNormal = outSlices[templateImageName][(cssStyle.imgIndexNormal = int.Parse(refInfoNormal[1])) - 1];
                                            cssStyle.refSliceNameNormal = templateImageName;
                                            break;
                                        case "HL_IMG":
                                            //高亮状态获取图片文件名的方法
                                            string[] refInfoHL = ini.GetKeyValue(key, "HL_IMG").Split(",".ToCharArray());
                                            string imgHighLightName = null;
                                            string templateImageNameHL = prefix + refInfoHL[0];
                                            if (!outSlices.ContainsKey(templateImageNameHL))
                                            {
                                                int useAlpha = 0;
                                                Image img = null;
                                                string fileName = ParentFolder + refInfoHL[0] + ".til";
                                                if (!System.IO.File.Exists(fileName))
                                                {
                                                    fileName = resBuildinPath + refInfoHL[0] + ".til"; 
                                                }
                                                outSlices[templateImageNameHL] = BiImgSlice.LoadSlices(fileName, getImage, out useAlpha, out imgHighLightName, out img);
                                                if (getImage)
                                                    outImages[templateImageNameHL] = img;
                                            }
                                            // Same 1-based lookup as NM_IMG, for the highlight
                                            // state.
                                            cssStyle.sliceHighLight = outSlices[templateImageNameHL][(cssStyle.imgIndexHighLight = int.Parse(refInfoHL[1])) - 1];
                                            cssStyle.refSliceNameHighLight = templateImageNameHL;
                                            break;
                                    }//end switch of every style  sub key
                                }
                                // Built after all sub keys are read, so the position of
                                // BORDER_COLOR in the section does not matter. Without that key
                                // the pen uses Color.Empty.
                                cssStyle.penBorder = new Pen(cssStyle.colorBorder);
                                outStyleList.Add(cssStyle);//添加样式
                            }
                            break;
                    }//end switch
                }//end foreach 

                // The outputs are assigned only after the whole file has parsed.
                styleListOut = outStyleList;//得到所有的样式
                dictImgSlicesOut = outSlices;
                if(getImage)
                    dictImagesOut = outImages;

            }
            catch (Exception ex)
            {
                // Any failure shows the path and message, then ends the process with exit code 0.
                // Callers never receive partial results.
                System.Windows.Forms.MessageBox.Show(path + "\n"+ex.Message+"\n点击确定后程序将退出!");
                System.Environment.Exit(0);
            }
        }
        #endregion
    }
}
