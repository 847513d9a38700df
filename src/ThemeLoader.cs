/*
 * Holds the settings of a theme directory. Load reads css.ini entry by entry into color and number
 * fields and into the PANEL and BAR objects, then loads back.png and bar.png if they exist. Save
 * writes the same settings back to css.ini in a fixed section order. It also creates demo.png from
 * one of the images if none exists yet, then saves Info.txt. The constructor only creates PANEL,
 * BAR and the info text holder, so every field keeps its default until Load runs. Colors that were
 * never read stay Color.Empty and are left out when saving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;

namespace BiThemeTool
{
    public class ThemeLoader
    {
        // <css tag>
        private const string CATE_CAND = "CAND";
        private const string CATE_LIST = "LIST";
        private const string CATE_PANEL = "PANEL";
        private const string CATE_INPUT = "INPUT";
        private const string CATE_LINE = "LINE";
        private const string CATE_BAR = "BAR";
        private const string CATE_KEY = "KEY";
        private const string CATE_MORE = "MORE";
        private const string CATE_SWITCH = "SWITCH";

        // <color and int tag>
        protected const string THM_BACK_NM = "BACK_NM";
        protected const string THM_BACK_HL = "BACK_HL";
        protected const string THM_FONT_NM = "FONT_NM";
        protected const string THM_FONT_HL = "FONT_HL";
        protected const string THM_BORD_NM = "BORD_NM";
        protected const string THM_SCALE = "SCALE";
        protected const string THM_INNER_RECT = "INNER_RECT";
        protected const string THM_PADDING = "PADDING";

        /// <summary>
        /// TYPE is read only under SWITCH. The other key names are shared by several sections, so
        /// the same key sets a different field depending on its section.
        /// </summary>
        protected const string THM_TYPE = "TYPE";
        #region <Paramaters>
        /////////////////////////////First/////////////////////////////
        public BiPanel PANEL;

        /////////////////////////////Second/////////////////////////////
        //候选词区域
        public Color C_BACK_NM;
        public Color C_BACK_HL;
        public Color C_FONT_NM;
        public Color C_FONT_HL;

        ///////////////////////////Third///////////////////////////
        //长列表
        public Color L_BACK_NM;
        public Color L_BACK_HL;
        public Color L_FONT_NM;
        public Color L_FONT_HL;
        public Color L_BORD_NM;

        ////////////////////////////////////////////////////////////////
        //输入区域
        public Color I_BACK_NM;
        public Color I_FONT_NM;
        public Color I_BORD_NM;

        ////////////////////////////////////////////////////////////////
        public Color K_BACK_NM;
        public Color K_BACK_HL;
        public Color K_FONT_NM;
        public Color K_FONT_HL;

        ////////////////////////////////////////////////////////////////
        public Color M_BACK_NM;
        public Color M_BACK_HL;
        public Color M_FONT_NM;
        public Color M_FONT_HL;

        ////////////////////////////////////////////////////////////////
        public BiBar BAR;

        public Color LINE_FONT_NM;
        #endregion
        /// <summary>
        /// Read from SWITCH/TYPE and written back as a plain integer, 0 if it was never loaded.
        /// </summary>
        public int S_TYPE;

        /// <summary>
        /// The parsed css.ini from the last Load; Save rebuilds the file from the fields, not from
        /// this object.
        /// </summary>
        private BiIni _ini;
        private string _dir;
        /// <summary>
        /// File names inside the theme directory, joined to it with a backslash.
        /// </summary>
        private string css = "css.ini";
        private string back_png = "back.png";
        private string bar_png = "bar.png";
        private string info_txt = "Info.txt";
        public InfoTxt infoTxt;

        public ThemeLoader(string dir)
        {
            _dir = dir;
            BAR = new BiBar(dir);
            PANEL = new BiPanel(dir);
            // The path of Info.txt is fixed here at construction, while css.ini is only read in
            // Load.
            infoTxt = new InfoTxt(dir + @"\" + info_txt);
        }

        /// <summary>
        /// Calling Load again re-reads css.ini over the current fields; keys missing from the file
        /// keep their earlier values.
        /// </summary>
        public void Load()
        {
            _ini = new BiIni(_dir + "\\" + css);
            // Every key of every section goes to convertParam. Sections and keys it does not know
            // are ignored. A number or color that fails to parse throws, which stops the load with
            // the rest unread and the images not loaded.
            foreach (var item in _ini.ListMainKey)
            {
                foreach (var subItem in item.Value.subKeys)
                {
                    convertParam(item.Key, subItem.Key, subItem.Value);
                }
            }

            string img_path = _dir + "\\" + back_png;
            // A missing image file is not an error; the image is simply not assigned.
            if (File.Exists(img_path))
            {
                // Opened with shared read/write so the file is not locked against other writers,
                // and closed once copied; the image keeps the copy in memory, as an image needs
                // its stream for as long as it is used.
                using (FileStream fs = new FileStream(img_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    MemoryStream ms = new MemoryStream();
                    fs.CopyTo(ms);
                    PANEL.back = Image.FromStream(ms);
                }
            }

            img_path = _dir + "\\" + bar_png;
            if (File.Exists(img_path))
            {
                using (FileStream fs = new FileStream(img_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    MemoryStream ms = new MemoryStream();
                    fs.CopyTo(ms);
                    BAR.bar = Image.FromStream(ms);
                }
            }
        }

        private Color StringToColor(string color_s)
        {
            // Parses the text as hex into a packed ARGB value, so "FF8000" becomes 0x00FF8000,
            // whose alpha is 0.
            Color color = Color.FromArgb(int.Parse(color_s, System.Globalization.NumberStyles.HexNumber));
            // Six digits carry no alpha and are made fully opaque, so "FF8000" ends with alpha
            // 255. Eight digits keep their own alpha: "80FF8000" stays half transparent and
            // "00FF8000" stays fully transparent.
            if (color.A == 0 && color_s.Length == 6)
            {
                color = Color.FromArgb(255, color);
            }
            return color;
        }

        public void Save()
        {
            // PANEL and BAR write their own sections through ToString, and the other sections are
            // built here. A color line is written only when its field is not Color.Empty, while
            // TYPE under SWITCH is always written.
            string str = PANEL.ToString();
            str += "[CAND]\n";
            str += Get_BACK_HL_str(C_BACK_HL);
            str += Get_BACK_NM_str(C_BACK_NM);

            str += Get_FONT_HL_str(C_FONT_HL);
            str += Get_FONT_NM_str(C_FONT_NM);

            str += "[LIST]\n";
            str += Get_BORD_NM_str(L_BORD_NM);
            str += Get_BACK_HL_str(L_BACK_HL);
            str += Get_BACK_NM_str(L_BACK_NM);
            str += Get_FONT_HL_str(L_FONT_HL);
            str += Get_FONT_NM_str(L_FONT_NM);

            str += "[INPUT]\n";
            str += Get_BORD_NM_str(I_BORD_NM);
            str += Get_BACK_NM_str(I_BACK_NM);
            str += Get_FONT_NM_str(I_FONT_NM);

            str += "[KEY]\n";
            str += Get_BACK_HL_str(K_BACK_HL);
            str += Get_BACK_NM_str(K_BACK_NM);
            str += Get_FONT_HL_str(K_FONT_HL);
            str += Get_FONT_NM_str(K_FONT_NM);

            str += "[MORE]\n";
            str += Get_BACK_HL_str(M_BACK_HL);
            str += Get_BACK_NM_str(M_BACK_NM);
            str += Get_FONT_HL_str(M_FONT_HL);
            str += Get_FONT_NM_str(M_FONT_NM);

            str += BAR.ToString();
            str += "[LINE]\n";
            str += Get_FONT_NM_str(LINE_FONT_NM);
            str += "[SWITCH]\n";
            str += "TYPE=" + S_TYPE + "\n";

            // Overwrites css.ini instead of appending, encoded as UTF-8, which puts a byte-order
            // mark at the start.
            using (StreamWriter w = new StreamWriter(_dir + @"\" + css, false, Encoding.UTF8))
            {
                w.WriteLine(str);
            }

            string path = _dir + @"\demo.png";
            // The preview is made only once; an existing demo.png is never replaced.
            if (!File.Exists(path))
            {
                if (BAR.bar != null)
                {
                    // The bar image takes precedence over the panel background. A part of it,
                    // chosen by BiUtil.GetPart from the bar's height and width, goes to
                    // BackEdit.ImgResize with a 90×90 size and is written as PNG. With neither
                    // image, no preview is made.
                    Image imgKey = BiUtil.GetPart(BAR.bar, 0, 0, BAR.bar.Height, BAR.bar.Height, BAR.bar.Width - BAR.bar.Height, 0);

                    Image img = BackEdit.ImgResize(imgKey, new Size(90, 90));
                    using (FileStream fs = new FileStream(path, FileMode.Create)) img.Save(fs, System.Drawing.Imaging.ImageFormat.Png);
                    imgKey.Dispose();
                    img.Dispose();
                }
                else if (PANEL.back != null)
                {
                    Image img = BackEdit.ImgResize(PANEL.back, new Size(90, 90));
                    using (FileStream fs = new FileStream(path, FileMode.Create)) img.Save(fs, System.Drawing.Imaging.ImageFormat.Png);
                    img.Dispose();
                }
            }

            // Runs after css.ini and the preview are written, so an exception in either earlier
            // step leaves Info.txt unsaved.
            infoTxt.Save();
        }
        /// <summary>
        /// Each of these helpers returns one line such as "BORD_NM=" plus the text from ToHexColor
        /// and a newline for a set color, and an empty string for Color.Empty.
        /// </summary>
        private string Get_BORD_NM_str(Color color)
        {
            string str = "";
            if (color != Color.Empty)
            {
                str += ("BORD_NM=" + color.ToHexColor() + "\n");
            }
            return str;
        }
        private string Get_BACK_HL_str(Color color)
        {
            string str = "";
            if (color != Color.Empty)
            {
                str += ("BACK_HL=" + color.ToHexColor() + "\n");
            }
            return str;
        }

        private string Get_BACK_NM_str(Color color)
        {
            string str = "";
            if (color != Color.Empty)
            {
                str += ("BACK_NM=" + color.ToHexColor() + "\n");
            }
            return str;
        }

        private string Get_FONT_NM_str(Color color)
        {
            string str = "";
            if (color != Color.Empty)
            {
                str += ("FONT_NM=" + color.ToHexColor() + "\n");
            }
            return str;
        }

        private string Get_FONT_HL_str(Color color)
        {
            string str = "";
            if (color != Color.Empty)
            {
                str += ("FONT_HL=" + color.ToHexColor() + "\n");
            }
            return str;
        }

        protected void convertParam(string type, string key, string value)
        {
            // Sends one css.ini entry to its field by section and then by key. Unknown pairs have
            // no effect, and a key repeated later overwrites the earlier value.
            switch (type)
            {
                case CATE_CAND:
                    switch (key)
                    {
                        case THM_BACK_NM: C_BACK_NM = StringToColor(value); break;
                        case THM_BACK_HL: C_BACK_HL = StringToColor(value); break;
                        case THM_FONT_NM: C_FONT_NM = StringToColor(value); break;
                        case THM_FONT_HL: C_FONT_HL = StringToColor(value); break;
                    }
                    break;
                case CATE_LIST:
                    switch (key)
                    {
                        case THM_BACK_NM: L_BACK_NM = StringToColor(value); break;
                        case THM_BACK_HL: L_BACK_HL = StringToColor(value); break;
                        case THM_FONT_NM: L_FONT_NM = StringToColor(value); break;
                        case THM_FONT_HL: L_FONT_HL = StringToColor(value); break;
                        case THM_BORD_NM: L_BORD_NM = StringToColor(value); break;
                    }
                    break;
                case CATE_PANEL:
                    switch (key)
                    {
                        // SCALE is a plain integer, and int.Parse throws on anything else.
                        case THM_SCALE: PANEL.P_SCALE = int.Parse(value); break;
                        case THM_BACK_NM: PANEL.P_BACK_NM = StringToColor(value); break;
                        case THM_INNER_RECT:
                            {
                                // INNER_RECT is "x,y,width,height", so "4,4,100,30" becomes
                                // Rectangle(4, 4, 100, 30). Fewer than four parts throws, and
                                // extra parts are ignored.
                                string[] res = value.Split(new char[] { ',' });
                                PANEL.P_INNER_RECT =
                                    new Rectangle(int.Parse(res[0])
                                        , int.Parse(res[1])
                                        , int.Parse(res[2])
                                        , int.Parse(res[3]));
                                res = null;
                            }
                            break;
                    }
                    break;
                case CATE_INPUT:
                    switch (key)
                    {
                        case THM_BACK_NM: I_BACK_NM = StringToColor(value); break;
                        case THM_FONT_NM: I_FONT_NM = StringToColor(value); break;
                        case THM_BORD_NM: I_BORD_NM = StringToColor(value); break;
                    }
                    break;
                case CATE_LINE:
                    switch (key)
                    {
                        case THM_FONT_NM: LINE_FONT_NM = StringToColor(value); break;
                    }
                    break;
                case CATE_BAR:
                    switch (key)
                    {
                        case THM_BACK_NM: BAR.B_BACK_NM = StringToColor(value); break;
                        case THM_SCALE: BAR.B_SCALE = int.Parse(value); break;
                        case THM_PADDING:
                            {
                                string[] res = value.Split(new char[] { ',' });
                                // A new four-slot array is filled from the first four values, so
                                // "1,2,3,4" fills it in order. A shorter list throws, and a longer
                                // one is cut to four.
                                BAR.B_PADDING = new int[4];
                                for (int i = 0; i < 4; i++)
                                {
                                    BAR.B_PADDING[i] = int.Parse(res[i]);
                                }
                            }
                            break;
                        case THM_INNER_RECT:
                            {
                                string[] res = value.Split(new char[] { ',' });
                                // Same "x,y,width,height" layout as the panel's INNER_RECT.
                                BAR.B_INNER = new Rectangle()
                                {
                                    X = int.Parse(res[0])
                                    , Y = int.Parse(res[1])
                                    , Width = int.Parse(res[2])
                                    , Height = int.Parse(res[3])
                                };
                                res = null;
                            }
                            break;
                    }
                    break;
                case CATE_KEY:
                    switch (key)
                    {
                        case THM_BACK_NM: K_BACK_NM = StringToColor(value); break;
                        case THM_BACK_HL: K_BACK_HL = StringToColor(value); break;
                        case THM_FONT_NM: K_FONT_NM = StringToColor(value); break;
                        case THM_FONT_HL: K_FONT_HL = StringToColor(value); break;
                    }
                    break;
                case CATE_MORE:
                    switch (key)
                    {
                        case THM_BACK_NM: M_BACK_NM = StringToColor(value); break;
                        case THM_BACK_HL: M_BACK_HL = StringToColor(value); break;
                        case THM_FONT_NM: M_FONT_NM = StringToColor(value); break;
                        case THM_FONT_HL: M_FONT_HL = StringToColor(value); break;
                    }
                    break;
                case CATE_SWITCH:
                    switch (key)
                    {
                        // TYPE is parsed as an integer and written back unchanged by Save.
                        case THM_TYPE: S_TYPE = int.Parse(value); break;
                    }
                    break;
            }
        }

    }
}
