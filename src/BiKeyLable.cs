/*
 * Paints a keyboard key as a Label by looking up its back and fore styles by name in the shared
 * keyboard control's CSS data and drawing the matching image slices over the label. Style names
 * come from the BACK_STYLE, FORE_STYLE and CENTER attributes of the BiConfCategoryItem held in
 * Tag, and each is matched against style names with their first five characters dropped. A matched
 * style's slice is cut out of its source image, optionally recoloured with a theme colour, and
 * fitted to the target by a nine-slice routine; without a usable slice, a flat style colour is
 * filled instead. Hover events toggle a highlight flag that switches between normal and highlight
 * theme colours. The static drawing helpers, also used for panel and bar backgrounds, read the
 * keyboard control stored by the latest constructor call, so a key must be constructed before any
 * of them run.
 */
using System.Windows.Forms;

using System;
using System.Collections.Generic;
using System.Drawing;

namespace BiThemeTool
{
    public class BiKeyLable : Label
    {
        protected static Dictionary<string, Image> _dictImages = null;
        protected static Dictionary<string, List<BiImgSlice>> _dictImgSlices = null;
        protected static List<BiCssStyle> _listStyles = null;
        /// <summary>
        /// Theme taken from the keyboard control's proxy at construction; it supplies the key
        /// background and font colours that DrawStyles uses.
        /// </summary>
        protected ThemeLoader _theme;
        /// <summary>
        /// True while the mouse hovers, and selects highlight instead of normal colours when
        /// painting.
        /// </summary>
        private bool showHightLight;
        /// <summary>
        /// Static, so each new key replaces it for every key; all the static drawing helpers read
        /// BiCss through it.
        /// </summary>
        private static BiKeyboardControl _biKeyboardControl;
        /// <summary>
        /// Returns the static slice table, which is shared by all keys and not held per instance.
        /// </summary>
        public Dictionary<string, List<BiImgSlice>> dictImgSlices
        {
            get
            {
                return _dictImgSlices;
            }
        }

        public Dictionary<string, Image> dictImages
        {
            get
            {
                return _dictImages;
            }
        }
        
        public BiKeyLable(Control parent, BiConfCategoryItem catItem, BiKeyboardControl biKeyboardControl)
        {
            _theme = biKeyboardControl.Proxy.ThemeLoader;
            Parent = parent;
            Tag = catItem;
            // Overwrites the shared control that every static Draw helper uses, including calls
            // made for other keys.
            _biKeyboardControl = biKeyboardControl;
            // A transparent background lets the parent's painting show wherever the styles draw
            // nothing.
            BackColor = Color.Transparent;
            this.Font = new Font("微软雅黑", 17);
        }

        protected override void OnPaint(PaintEventArgs arg)
        {
            // Base painting runs first, so the style images land on top of the Label's own
            // background and text.
            base.OnPaint(arg);
            DrawStyles(arg.Graphics);
        }

        private void OnMouseHover(object sender, EventArgs arg)
        {
            showHightLight = true;
            // Refresh forces an immediate repaint, so the highlight colours show without waiting
            // for another invalidation.
            Refresh();
        }

        private void OnMouseLeave(object sender, EventArgs arg)
        {
            showHightLight = false;
            Refresh();
        }

        /// <summary>
        /// Hover highlighting works only after this is called; each call adds another subscription
        /// to both events.
        /// </summary>
        public void InitEventHandlers()
        {
            MouseHover += new EventHandler(OnMouseHover);
            MouseLeave += new EventHandler(OnMouseLeave);
        }

        private BiIniOPProxy proxy
        {
            get
            {
                // Requires the parent to be a BiKeyboardPanel; otherwise the as-cast gives null
                // and reading proxy from it throws.
                return (Parent as BiKeyboardPanel).proxy;
            }
        }

        public void DrawStyles(Graphics g)
        {
            // Tag must hold the BiConfCategoryItem given to the constructor, with BACK_STYLE,
            // FORE_STYLE and CENTER entries in attrList; ToRawString hands over the stored text
            // without the BeforeToString display hook.
            BiConfCategoryItem _cat = Tag as BiConfCategoryItem;
            string styleName = _cat.attrList["BACK_STYLE"].ToRawString();
            // Bounds supplies only the size; the origin is reset to 0,0 because the drawing uses
            // the label's own Graphics.
            Rectangle rect = this.Bounds;
            rect.X = 0;
            rect.Y = 0;
            // The background is painted before the foreground, so the fore style lies on top of
            // it.
            DrawBackStyle(rect, g, styleName, true, showHightLight, _theme);// false表示应忽略颜色
            styleName = _cat.attrList["FORE_STYLE"].ToRawString();
            string center = _cat.attrList["CENTER"].ToRawString();
            string text = "";
            bool bGotIt = false;
            // Only the CENTER values F16, F1 and F6 get a fixed single-character text; every other
            // key draws its FORE_STYLE image instead.
            switch (center)
            {
                case "F16":
                    text = "中";
                    bGotIt = true;
                    break;
                case "F1":
                    text = "符";
                    bGotIt = true;
                    break;
                case "F6":
                    text = "数";
                    bGotIt = true;
                    break;
            }
            if (bGotIt)//特殊按键,绘制文字
            {
                StringFormat stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
                Color color = new Color();
                if (showHightLight)
                {
                    color = _theme.K_FONT_HL;
                }
                else
                {
                    color = _theme.K_FONT_NM;
                }

                // An empty theme font colour means no text is drawn: the key falls back to its
                // fore style, drawn untinted through DrawStyle.
                if (color.Equals(Color.Empty))//用主题色
                {
                    DrawStyle(rect, g, styleName, true);
                }
                else
                {
                    using (Brush brush = new SolidBrush(color))
                    {
                        // The text is centred both ways inside the key, using the label's font and
                        // the state's theme font colour.
                        g.DrawString(text, this.Font, brush, rect, stringFormat);
                    }
                }
                stringFormat.Dispose();
            }
            else
            {
                // Ordinary keys tint the fore style with the theme font colour for the current
                // state through DrawForeStyle, or draw it untinted when that colour is empty.
                if (showHightLight)
                {
                    if (_theme.K_FONT_HL.Equals(Color.Empty))//用主题色
                    {
                        DrawStyle(rect, g, styleName, true);
                    }
                    else
                    {
                        DrawForeStyle(rect, g, styleName, true, _theme.K_FONT_HL);
                    }
                }
                else
                {
                    if (_theme.K_FONT_NM.Equals(Color.Empty))
                    {
                        DrawStyle(rect, g, styleName, true);
                    }
                    else
                    {
                        DrawForeStyle(rect, g, styleName, true, _theme.K_FONT_NM);
                    }
                }
            }
        }

        /// <summary>
        /// Convenience overload that covers the whole client area of ctrl, taking the size from
        /// Bounds and moving the origin to 0,0.
        /// </summary>
        public static void DrawStyle(Control ctrl, Graphics g, string styleName, bool bDrawColor)
        {
            Rectangle destRect = ctrl.Bounds;
            destRect.X = 0;
            destRect.Y = 0;
            DrawStyle(destRect, g, styleName, bDrawColor);
        }

        public static void DrawBackStyle(Rectangle destRect, Graphics g, string styleName, bool bDrawColor, bool showHighLight, ThemeLoader theme)
        {
            BiCssStyle _style = null;
            string strTheme;
            // Linear search of the shared CSS styles: each styleName has its first five characters
            // dropped before comparing, and the first match wins. A name shorter than five
            // characters makes Substring throw. With no match, _style stays null and the overloads
            // below draw nothing.
            foreach (BiCssStyle style in _biKeyboardControl.BiCss.GetCssStyle())
            {
                strTheme = style.styleName.Substring(5);
                if (strTheme == styleName)
                {
                    _style = style;
                    break;
                }
            }

            // The hover flag picks both the routine and the theme colour: K_BACK_HL with
            // DrawBackHLStyle, otherwise K_BACK_NM with the normal back routine.
            if (showHighLight)
            {
                DrawBackHLStyle(destRect, g, _style, bDrawColor, theme.K_BACK_HL);
            }
            else
            {
                DrawBackStyle(destRect, g, _style, bDrawColor, theme.K_BACK_NM);
            }
        }

        public static void DrawForeStyle(Rectangle destRect, Graphics g, string styleName, bool bDrawColor, Color color)
        {
            BiCssStyle _style = null;
            string strTheme;
            // Same name lookup as DrawBackStyle; the colour given here tints the matched style's
            // normal slice.
            foreach (BiCssStyle style in _biKeyboardControl.BiCss.GetCssStyle())
            {
                strTheme = style.styleName.Substring(5);
                if (strTheme == styleName)
                {
                    _style = style;
                    break;
                }
            }
            DrawForeStyle(destRect, g, _style, bDrawColor, color);
        }

        public static void DrawStyle(Rectangle destRect, Graphics g, string styleName, bool bDrawColor)
        {
            BiCssStyle _style = null;
            string strTheme;
            // Same name lookup, but the matched style is drawn with no recolouring.
            foreach (BiCssStyle style in _biKeyboardControl.BiCss.GetCssStyle())
            {
                strTheme = style.styleName.Substring(5);
                if (strTheme == styleName)
                {
                    _style = style;
                    break;
                }
            }
            DrawStyle(destRect, g, _style, bDrawColor);
        }

        /// <summary>
        /// draw back highlight style for the specified style on destRect
        /// </summary>
        /// <param name="destRect">destination</param>
        /// <param name="g">Graphics</param>
        /// <param name="style"></param>
        /// <param name="theme_color">theme highlight color</param>
        public static void DrawBackHLStyle(Rectangle destRect, Graphics g, BiCssStyle style, bool bDrawColor, Color theme_color)
        {
            // The slice path needs a style, a slice name and an index other than -1. Indexes are
            // one-based, so index 1 selects the first entry in the named slice list.
            if (style != null && style.refSliceNameHighLight != null && style.imgIndexHighLight != -1)
            {
                // srcRect and innerRect of a slice are given in the coordinates of the whole
                // source image.
                Rectangle srcRect = _biKeyboardControl.BiCss.GetSlice()[style.refSliceNameHighLight][style.imgIndexHighLight - 1].srcRect;
                Rectangle innerRect = _biKeyboardControl.BiCss.GetSlice()[style.refSliceNameHighLight][style.imgIndexHighLight - 1].innerRect;
                // GetPart copies just this slice into a new bitmap of the slice's size, so
                // recolouring touches only those pixels.
                Image img = GetPart(_biKeyboardControl.BiCss.GetImage()[style.refSliceNameHighLight], 0, 0, srcRect.Width, srcRect.Height, srcRect.X, srcRect.Y);
                ImgColorChanger imgColorChanger = new ImgColorChanger();
                // ChangeColor returns a separate image; both bitmaps are disposed once drawing is
                // done.
                Image _img = imgColorChanger.ChangeColor(img, theme_color);
                // A zero inner width means the slice has no nine-slice insets. Otherwise the inner
                // rect is shifted into slice-local coordinates to match the cropped bitmap:
                // srcRect (40,10,30,20) with innerRect (45,15,20,10) becomes (0,0,30,20) with
                // (5,5,20,10).
                if (innerRect.Width != 0)
                {
                    innerRect.X -= srcRect.X;
                    innerRect.Y -= srcRect.Y;
                }
                // The source must start at 0,0 because DrawStretchedImage reads innerRect.X and
                // innerRect.Y directly as the left and top inset widths.
                srcRect.X = 0;
                srcRect.Y = 0;
                DrawStretchedImage(destRect, g, srcRect, innerRect, _img);
                img.Dispose();
                _img.Dispose();


                /*****************nomal***********************/
                // A style may have a highlight image without a normal one.
                if (style.refSliceNameNormal != null && style.imgIndexNormal != -1)
                {
                    // The normal slice is drawn after the highlight slice, so it lies over it, and
                    // it is recoloured with the same highlight theme colour.
                    Rectangle srcRect_n = _biKeyboardControl.BiCss.GetSlice()[style.refSliceNameNormal][style.imgIndexNormal - 1].srcRect;
                    Rectangle innerRect_n = _biKeyboardControl.BiCss.GetSlice()[style.refSliceNameNormal][style.imgIndexNormal - 1].innerRect;
                    Image img_n = GetPart(_biKeyboardControl.BiCss.GetImage()[style.refSliceNameNormal], 0, 0, srcRect_n.Width, srcRect_n.Height, srcRect_n.X, srcRect_n.Y);
                    Image _img_n = imgColorChanger.ChangeColor(img_n, theme_color);
                    if (innerRect_n.Width != 0)
                    {
                        innerRect_n.X -= srcRect_n.X;
                        innerRect_n.Y -= srcRect_n.Y;
                    }
                    srcRect_n.X = 0;
                    srcRect_n.Y = 0;
                    DrawStretchedImage(destRect, g, srcRect_n, innerRect_n, _img_n);
                    img_n.Dispose();
                    _img_n.Dispose();
                }

                // Returning here skips the flat fill, so a style with a highlight slice never uses
                // colorHighLight.
                return;
            }
            else
            {
                // Without a highlight slice, a non-empty colorHighLight fills destRect only when
                // bDrawColor is set; theme_color plays no part here, and a null style draws
                // nothing.
                if (bDrawColor && style != null && style.colorHighLight != Color.Empty)
                {
                    Color color = style.colorHighLight;

                    Brush brush = new SolidBrush(color);
                    g.FillRectangle(brush, destRect);
                    brush.Dispose();
                }
            }
        }

        /// <summary>
        /// Fills rect with a solid colour; unlike the style fallbacks, it does not check for an
        /// empty colour.
        /// </summary>
        public static void DrawColor(Rectangle rect, Graphics g, Color color)
        {
            Brush brush = new SolidBrush(color);
            g.FillRectangle(brush, rect);
            brush.Dispose();
        }
        /// <summary>
        /// draw front style for the specified style on destRect
        /// </summary>
        /// <param name="destRect">destination</param>
        /// <param name="g">Graphics</param>
        /// <param name="style"></param>
        public static void DrawForeStyle(Rectangle destRect, Graphics g, BiCssStyle style, bool bDrawColor, Color theme_color)
        {
            // Same slice rules and coordinate shift as the back routines, but the normal slice is
            // recoloured with ChangeColor_A rather than ChangeColor.
            if (style != null && style.refSliceNameNormal != null && style.imgIndexNormal != -1)
            {
                Rectangle srcRect = _biKeyboardControl.BiCss.GetSlice()[style.refSliceNameNormal][style.imgIndexNormal - 1].srcRect;
                Rectangle innerRect = _biKeyboardControl.BiCss.GetSlice()[style.refSliceNameNormal][style.imgIndexNormal - 1].innerRect;
                Image img = GetPart(_biKeyboardControl.BiCss.GetImage()[style.refSliceNameNormal], 0, 0, srcRect.Width, srcRect.Height, srcRect.X, srcRect.Y);
                ImgColorChanger imgColorChanger = new ImgColorChanger();
                Image _img = imgColorChanger.ChangeColor_A(img, theme_color);
                // draw image to destination by using 9 tile algorighm
                if (innerRect.Width != 0)
                {
                    innerRect.X -= srcRect.X;
                    innerRect.Y -= srcRect.Y;
                }
                srcRect.X = 0;
                srcRect.Y = 0;
                DrawStretchedImage(destRect, g, srcRect, innerRect, _img);
                img.Dispose();
                _img.Dispose();
                return;
            }
            else
            {
                // The fallback fill uses the style's own colorNormal; the theme colour tints only
                // the image path.
                if (bDrawColor && style != null && style.colorNormal != Color.Empty)
                {
                    Color color = style.colorNormal;

                    Brush brush = new SolidBrush(color);
                    g.FillRectangle(brush, destRect);
                    brush.Dispose();
                }
            }
        }
        /// <summary>
        /// draw back style for the specified style on destRect
        /// </summary>
        /// <param name="destRect">destination</param>
        /// <param name="g">Graphics</param>
        /// <param name="style"></param>
        public static void DrawBackStyle(Rectangle destRect, Graphics g, BiCssStyle style, bool bDrawColor, Color theme_color)
        {
            // Normal-state back drawing: the same slice lookup and shift as DrawBackHLStyle,
            // recoloured with ChangeColor and the normal theme colour, with no second layer on
            // top.
            if (style != null && style.refSliceNameNormal != null && style.imgIndexNormal != -1)
            {
                Rectangle srcRect = _biKeyboardControl.BiCss.GetSlice()[style.refSliceNameNormal][style.imgIndexNormal-1].srcRect;
                Rectangle innerRect = _biKeyboardControl.BiCss.GetSlice()[style.refSliceNameNormal][style.imgIndexNormal - 1].innerRect;
                Image img = GetPart(_biKeyboardControl.BiCss.GetImage()[style.refSliceNameNormal], 0, 0, srcRect.Width, srcRect.Height, srcRect.X, srcRect.Y);
                ImgColorChanger imgColorChanger = new ImgColorChanger();
                Image _img = imgColorChanger.ChangeColor(img, theme_color);
                // draw image to destination by using 9 tile algorighm
                if (innerRect.Width != 0)
                {
                    innerRect.X -= srcRect.X;
                    innerRect.Y -= srcRect.Y;
                }
                srcRect.X = 0;
                srcRect.Y = 0;
                DrawStretchedImage(destRect, g, srcRect, innerRect, _img);
                img.Dispose();
                _img.Dispose();
                return;
            }
            else
            {
                if (bDrawColor && style != null && style.colorNormal != Color.Empty)
                {
                    Color color = style.colorNormal;

                    Brush brush = new SolidBrush(color);
                    g.FillRectangle(brush, destRect);
                    brush.Dispose();
                }
            }
        }

        public static void DrawStyle(Rectangle destRect, Graphics g, BiCssStyle style, bool bDrawColor)
        {
            // Untinted variant: the cropped slice is fitted directly, so only one bitmap needs
            // disposing.
            if (style != null && style.refSliceNameNormal != null && style.imgIndexNormal != -1)
            {
                Rectangle srcRect = _biKeyboardControl.BiCss.GetSlice()[style.refSliceNameNormal][style.imgIndexNormal - 1].srcRect;
                Rectangle innerRect = _biKeyboardControl.BiCss.GetSlice()[style.refSliceNameNormal][style.imgIndexNormal - 1].innerRect;
                Image img = GetPart(_biKeyboardControl.BiCss.GetImage()[style.refSliceNameNormal], 0, 0, srcRect.Width, srcRect.Height, srcRect.X, srcRect.Y);
                // draw image to destination by using 9 tile algorighm
                if (innerRect.Width != 0)
                {
                    innerRect.X -= srcRect.X;
                    innerRect.Y -= srcRect.Y;
                }
                srcRect.X = 0;
                srcRect.Y = 0;
                DrawStretchedImage(destRect, g, srcRect, innerRect, img);
                img.Dispose();
                return;
            }
            else
            {
                // With no usable slice, colorNormal fills destRect when bDrawColor is set and the
                // colour is not empty.
                if (bDrawColor && style != null && style.colorNormal != Color.Empty)
                {
                    Color color = style.colorNormal;

                    Brush brush = new SolidBrush(color);
                    g.FillRectangle(brush, destRect);
                    brush.Dispose();
                }
            }
        }

        public static void DrawPanelBackImg(Graphics g, Rectangle dest, ThemeLoader theme)
        {
            // Panel background: with an image and a P_SCALE other than -1, the image mode decides
            // the layout; otherwise P_BACK_NM fills dest if it is set. A P_SCALE value that
            // matches no case draws nothing.
            BiPanel pl = theme.PANEL;
            if (pl.back != null && pl.P_SCALE != -1)
            {
                Image img = pl.back;
                switch (pl.P_SCALE)
                {
                    case BiConst.IMGMODE_CENTER://COORDINATE CENTER
                        // Centres the image at its natural size. A 200x100 dest and a 50x40 image
                        // give offsets of 75 and 30; a larger image gives negative offsets, so it
                        // overhangs dest equally on both sides.
                        int x = (dest.Width - img.Width) / 2;
                        int y = (dest.Height - img.Height) / 2;

                        g.DrawImage(img, new Rectangle(dest.X + x, dest.Y + y, img.Width, img.Height), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
                        break;
                    case BiConst.IMGMODE_FIT://STRETCH
                        // Stretches the whole image to dest, without keeping the aspect ratio.
                        g.DrawImage(img, new Rectangle(dest.X, dest.Y, dest.Width, dest.Height), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
                        break;
                    case BiConst.IMGMODE_NORMAL:
                        // Draws the image at its natural size, anchored at dest's top-left corner.
                        Rectangle r = new Rectangle(dest.X, dest.Y, img.Width, img.Height);
                        g.DrawImage(img, r);
                        break;
                    case BiConst.IMGMODE_NPATCH:
                        // Nine-slice drawing over the full image, with P_INNER_RECT as the inner
                        // rectangle in image coordinates.
                        Rectangle r0 = new Rectangle(0, 0, img.Width, img.Height);
                        DrawStretchedImage(dest, g, r0, pl.P_INNER_RECT, pl.back); 
                        break;
                    case BiConst.IMGMODE_SCALE://UNIFORM
                        // Crops a top-left region of the image with dest's aspect ratio, then
                        // stretches it into dest. For a 200x100 dest and a 300x300 image, s1 is
                        // 0.67, s2 is 0.33 and s is 2, so the full width of 300 is kept and a
                        // height of 150 is taken.
                        Rectangle r1=new Rectangle();
                        double s1 = (double)dest.Width / (double)img.Width;
                        double s2 = (double)dest.Height / (double)img.Height;
                        double s = (double)dest.Width / (double)dest.Height;
                        if (s1 >= s2)
                        {
                            r1.Width = img.Width;
                            r1.Height = (int)(r1.Width / s);
                        }
                        else
                        {
                            r1.Height = img.Height;
                            r1.Width = (int)(r1.Height * s);
                        }
                        g.DrawImage(img, dest, r1, GraphicsUnit.Pixel);
                        break;
                    case BiConst.IMGMODE_TILE:
                        // Tiles whole copies from dest's top-left corner; the last row and column
                        // may extend past dest's right and bottom edges.
                        DrawTileX_Y(img, dest, new Rectangle(0, 0, img.Width, img.Height), g);
                        break;
                }
            }
            else if (pl.P_BACK_NM != Color.Empty)
            {
                // Without a drawable image, a non-empty P_BACK_NM fills the whole of dest.
                Color color = pl.P_BACK_NM;
                Brush brush = new SolidBrush(color);
                g.FillRectangle(brush, dest);
                brush.Dispose();
            }
        }

        public static void DrawBarImg(Graphics g, Rectangle dest, ThemeLoader theme, Size candRect)
        {
            // Bar background: the branch needs bar, bar_n and a B_SCALE other than -1, but only
            // bar_n is drawn, into a strip along the bottom of dest as tall as bar_n. A dest of
            // (0,0,300,200) with a 40-pixel-high bar_n gives destBar (0,160,300,40).
            BiBar pl = theme.BAR;
            if (pl.bar != null && pl.B_SCALE != -1 && pl.bar_n != null)
            {
                Image img = pl.bar_n;
                Rectangle destBar = new Rectangle(dest.X, dest.Bottom - img.Height, dest.Width, img.Height);
                Rectangle destInner = pl.B_INNER_n;
                // Some modes, NORMAL and SCALE among them, leave the bar undrawn.
                switch (pl.B_SCALE)
                {
                    case BiConst.IMGMODE_CENTER://COORDINATE CENTER
                        int x = (destBar.Width - img.Width) / 2;
                        int y = (destBar.Height - img.Height) / 2;

                        g.DrawImage(img, new Rectangle(destBar.X + x, destBar.Y + y, img.Width, img.Height), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
                        break;
                    case BiConst.IMGMODE_FIT://STRETCH
                        g.DrawImage(img, destBar, new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
                        break;
                    case BiConst.IMGMODE_NORMAL:
                        break;
                    case 2:
                        break;
                    case BiConst.IMGMODE_NPATCH:
                        Rectangle r0 = new Rectangle(0, 0, img.Width, img.Height);
                        // Nine-slice drawing of the full bar_n image, using B_INNER_n as its inner
                        // rectangle.
                        DrawStretchedImage(destBar, g, r0, destInner, img);
                        break;
                    case BiConst.IMGMODE_SCALE://UNIFORM
                        break;
                    case BiConst.IMGMODE_TILE://TILE

                        // With an inner rect, tile mode becomes a nine-slice whose centre and
                        // bottom middle repeat horizontally; otherwise the whole image is tiled
                        // over destBar with a texture brush.
                        if (destInner.Width != 0)
                        {
                            Rectangle srcRect = new Rectangle(0, 0, img.Width, img.Height);
                            Draw_9_tile_Image(destBar, g, srcRect, destInner, img);
                            return;
                            
                        }
                        // The using block disposes the texture brush once the strip is filled.
                        Brush brush = new TextureBrush(img, System.Drawing.Drawing2D.WrapMode.Tile, new System.Drawing.Rectangle(0, 0, img.Width, img.Height));
                        using (brush)
                        {
                            g.FillRectangle(brush, destBar);
                        }
                        break;

                }
            }
            else if (pl.B_BACK_NM != Color.Empty)
            {
                Color color = pl.B_BACK_NM;
                // Without a bar image, a block the size of candRect at dest's bottom-left corner
                // is filled with B_BACK_NM.
                Rectangle destCand = new Rectangle(dest.X, dest.Bottom - candRect.Height, candRect.Width, candRect.Height);
                Brush brush = new SolidBrush(color);
                g.FillRectangle(brush, destCand);
                brush.Dispose();
            }
        }

        /// <summary>
        /// Nine-slice drawing like DrawStretchedImage, except that the centre and bottom middle
        /// cells are repeated horizontally with DrawTileX instead of stretched; the top middle is
        /// still stretched.
        /// </summary>
        protected static void Draw_9_tile_Image(Rectangle destRect, Graphics g, Rectangle srcRect, Rectangle innerRect, Image img)
        {
            if (img == null || g == null)
            {
                return;
            }
            // A zero inner width draws the whole image at natural size, centred in destRect: a
            // 100x40 destRect at the origin and a 30x20 srcRect place it at (35,10).
            if (innerRect.Width == 0) // no inner rect, meaning all inside
            {
                innerRect = srcRect;
                innerRect.X = destRect.X + (destRect.Width - srcRect.Width) / 2;
                innerRect.Y = destRect.Y + (destRect.Height - srcRect.Height) / 2;
                g.DrawImage(img, innerRect);
                return;
            }
            // 在大小相同，及平铺单个图片大小时，采用DrawImage算法实现要优于下面的算法
            // 而其他情况则下面的算法实现显著优于DrawImage方法
            if (innerRect == srcRect) // same size
            {
                // An inner rect equal to srcRect leaves no fixed edges, so the image is stretched
                // into destRect as a whole.
                g.DrawImage(img, destRect);
                return;
            }
            Rectangle srcSubRect = new Rectangle();
            Rectangle destSubRect = new Rectangle();
            // Corners keep their size while the edges and centre fill the rest.
            int innerLeft = innerRect.X;
            // The insets assume srcRect starts at 0,0, as every shown caller arranges: innerRect.X
            // is the left width, and the gap from innerRect.Right to srcRect.Right is the right
            // width. A 30x20 srcRect with innerRect (5,5,20,10) gives 5 on every side.
            int innerRight = srcRect.Right - innerRect.Right;

            int innerTop = innerRect.Y;
            int innerBottomY = srcRect.Bottom - innerRect.Bottom;
            // first row, include 3 images con
            // 左上部
            srcSubRect.Width = innerLeft;
            // The top-left corner is copied at source size, with no scaling.
            srcSubRect.Height = innerTop;
            destSubRect = srcSubRect;
            destSubRect.X = destRect.X;
            destSubRect.Y = destRect.Y;
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);
            // 中上部
            srcSubRect.X = innerLeft;
            // Middle columns take whatever width the insets leave: with 5-pixel insets and a
            // 100-wide destRect, a source width of 20 maps to a destination width of 90, starting
            // 5 in from the left.
            srcSubRect.Width = srcRect.Width - innerLeft - innerRight;
            destSubRect.X = destRect.X + innerLeft;
            destSubRect.Width = destRect.Width - innerLeft - innerRight;
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);
            //右上部
            srcSubRect.X = srcRect.Right - innerRight;
            srcSubRect.Width = innerRight;
            destSubRect.X = destRect.Right - innerRight;
            destSubRect.Width = innerRight;
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);
            // second row, include 3 images
            //左中部
            srcSubRect.X = 0;
            srcSubRect.Y = innerTop;
            srcSubRect.Width = innerLeft;
            // The middle row's height is what the top and bottom insets leave, which is 10 in the
            // source and 30 for a 40-high destRect in the example above.
            srcSubRect.Height = srcRect.Height - innerTop - innerBottomY;
            destSubRect.X = destRect.X;
            destSubRect.Y = destRect.Y + innerTop;
            destSubRect.Width = innerLeft;
            destSubRect.Height = destRect.Height - innerTop - innerBottomY;
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);
            // 中中部
            srcSubRect.X = innerLeft;
            srcSubRect.Width = srcRect.Width - innerLeft - innerRight;
            destSubRect.X = destRect.X + innerLeft;
            destSubRect.Width = destRect.Width - innerLeft - innerRight;
            // The centre is repeated at source size along one row from the left edge, so it is not
            // stretched vertically, and the last copy can run past its cell.
            DrawTileX(img, destSubRect, srcSubRect, g);
            // 右中部
            srcSubRect.X = srcRect.Width - innerRight;
            srcSubRect.Width = innerRight;
            destSubRect.X = destRect.Right - innerRight;
            destSubRect.Width = innerRight;
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);
            // third row, include 3 imges
            // 左下部
            srcSubRect.X = 0;
            // The bottom row's source starts innerBottomY above the source bottom, and its
            // destination sits flush with destRect's bottom.
            srcSubRect.Y = srcRect.Height - innerBottomY;
            srcSubRect.Width = innerLeft;
            srcSubRect.Height = innerBottomY;
            destSubRect.X = destRect.X;
            destSubRect.Y = destRect.Bottom - innerBottomY;
            destSubRect.Width = innerLeft;
            destSubRect.Height = innerBottomY;
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);

            // 中下部
            srcSubRect.X = innerLeft;
            srcSubRect.Width = srcRect.Width - innerLeft - innerRight;
            destSubRect.X = destRect.X + innerLeft;
            destSubRect.Width = destRect.Width - innerLeft - innerRight;
            // The bottom middle is tiled the same way as the centre, rather than stretched.
            DrawTileX(img, destSubRect, srcSubRect, g);         
            // 右下部
            srcSubRect.X = srcRect.Width - innerRight;
            srcSubRect.Width = innerRight;
            destSubRect.X = destRect.Right - innerRight;
            destSubRect.Width = innerRight;
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);

        }

        /// <summary>
        /// Draws copies of src at their own size from left to right, starting at dest.X, while a
        /// copy's left edge is still before dest's right edge. The last copy is not clipped, and
        /// src.Width must be positive for the loop to move on.
        /// </summary>
        private static void DrawTileX(Image img, Rectangle dest, Rectangle src, Graphics g)
        {
            Rectangle taget = new Rectangle(dest.X, dest.Y, src.Width, src.Height);
            int right = dest.X + dest.Width;
            while (taget.X < right)
            {
                g.DrawImage(img, taget, src, GraphicsUnit.Pixel);
                taget.X += src.Width;
            }
        }
        private static void DrawTileX_Y(Image img, Rectangle dest, Rectangle src, Graphics g)
        {
            // Repeats DrawTileX-style rows downward, resetting X to dest.X after each row; src
            // needs a positive width and height for both loops to finish.
            int bottom = dest.Y + dest.Height;

            Rectangle taget = new Rectangle(dest.X, dest.Y, src.Width, src.Height);
            while (taget.Y < bottom)
            {
                int right = dest.X + dest.Width;
                while (taget.X < right)
                {
                    g.DrawImage(img, taget, src, GraphicsUnit.Pixel);
                    taget.X += src.Width;
                }
                taget.X = dest.X;
                taget.Y += src.Height;
            }
        }

        /// <summary>
        /// draw image to destination by using 9 tile algorighm
        /// </summary>
        /// <param name="destRect">destination</param>
        /// <param name="g">Graphics</param>
        /// <param name="srcRect">source image rect</param>
        /// <param name="innerRect">source inner rect</param>
        /// <param name="img">Source Image</param>
        protected static void DrawStretchedImage(Rectangle destRect, Graphics g, Rectangle srcRect, Rectangle innerRect, Image img)
        {
            // Returns without drawing when either the image or the Graphics is null.
            if (img == null || g == null)
            {
                return;
            }
            // A zero inner width draws the image unscaled, centred in destRect, using srcRect's
            // size.
            if (innerRect.Width==0) // no inner rect, meaning all inside
            {
                innerRect = srcRect;
                innerRect.X = destRect.X + (destRect.Width - srcRect.Width) / 2;
                innerRect.Y = destRect.Y + (destRect.Height - srcRect.Height) / 2;
                g.DrawImage(img, innerRect);
                return;
            }
            // 在大小相同，及平铺单个图片大小时，采用DrawImage算法实现要优于下面的算法
            // 而其他情况则下面的算法实现显著优于DrawImage方法
            if (innerRect == srcRect) // same size
            {
                // DrawImage here draws the whole img, which matches srcRect because shown callers
                // pass either a cropped slice or a rectangle covering the full image.
                g.DrawImage(img, destRect);
                return;
            }
            Rectangle srcSubRect = new Rectangle();
            Rectangle destSubRect = new Rectangle();
            // Corners keep their source size, edge cells stretch along one axis, and the centre
            // stretches along both.
            int innerLeft = innerRect.X;
            int innerRight = srcRect.Right - innerRect.Right;

            int innerTop = innerRect.Y;
            int innerBottomY = srcRect.Bottom - innerRect.Bottom;
            // first row, include 3 images con
            // 左上部
            srcSubRect.Width = innerLeft;
            srcSubRect.Height = innerTop;
            destSubRect = srcSubRect;
            destSubRect.X = destRect.X;
            destSubRect.Y = destRect.Y;
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);
            // 中上部
            srcSubRect.X = innerLeft;
            srcSubRect.Width = srcRect.Width - innerLeft - innerRight;
            destSubRect.X = destRect.X + innerLeft;
            destSubRect.Width = destRect.Width - innerLeft - innerRight;
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);
            //右上部
            srcSubRect.X = srcRect.Right - innerRight;
            srcSubRect.Width = innerRight;
            destSubRect.X = destRect.Right - innerRight;
            destSubRect.Width = innerRight;
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);
            // second row, include 3 images
            //左中部
            srcSubRect.X = 0;
            srcSubRect.Y = innerTop;
            srcSubRect.Width = innerLeft;
            srcSubRect.Height = srcRect.Height - innerTop - innerBottomY;
            destSubRect.X = destRect.X;
            destSubRect.Y = destRect.Y + innerTop;
            destSubRect.Width = innerLeft;
            destSubRect.Height = destRect.Height - innerTop - innerBottomY;
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);
            // 中中部
            srcSubRect.X = innerLeft;
            srcSubRect.Width = srcRect.Width - innerLeft - innerRight;
            destSubRect.X = destRect.X + innerLeft;
            destSubRect.Width = destRect.Width - innerLeft - innerRight;
            // Unlike Draw_9_tile_Image, the centre cell is stretched in both directions to fill
            // its destination.
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);
            // 右中部
            srcSubRect.X = srcRect.Width - innerRight;
            srcSubRect.Width = innerRight;
            destSubRect.X = destRect.Right - innerRight;
            destSubRect.Width = innerRight;
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);
            // third row, include 3 imges
            // 左下部
            srcSubRect.X = 0;
            srcSubRect.Y = srcRect.Height - innerBottomY;
            srcSubRect.Width = innerLeft;
            srcSubRect.Height = innerBottomY;
            destSubRect.X = destRect.X;
            destSubRect.Y = destRect.Bottom - innerBottomY;
            destSubRect.Width = innerLeft;
            destSubRect.Height = innerBottomY;
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);
            // 中下部
            srcSubRect.X = innerLeft;
            srcSubRect.Width = srcRect.Width - innerLeft - innerRight;
            destSubRect.X = destRect.X + innerLeft;
            destSubRect.Width = destRect.Width - innerLeft - innerRight;
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);
            // 右下部
            srcSubRect.X = srcRect.Width - innerRight;
            srcSubRect.Width = innerRight;
            destSubRect.X = destRect.Right - innerRight;
            destSubRect.Width = innerRight;
            g.DrawImage(img, destSubRect, srcSubRect, GraphicsUnit.Pixel);
        }

        //参数说明：
        //originalImg是原图片，这里需要指定部分剪切图片是从哪里来的。
        //PPartStartPointX和pPartStartPointY是局部图片在原图片中开始描绘的点。也就是说局部图片的左上角位置。
        //pPartWidth和pPartHeight是局部图片的长宽。也就是说该局部图片的像素宽度和高度。
        //pOrigStartPointX和pOrigStartPointY是局部图片放在画布中的位置（起始点的位置）
        private static Bitmap GetPart(Image originalImg, Int32 pPartStartPointX, Int32 pPartStartPointY, Int32 pPartWidth, Int32 pPartHeight, Int32 pOrigStartPointX, Int32 pOrigStartPointY)
        {
            // Returns a new bitmap the size of the part; the caller owns it, and every shown
            // caller disposes of it after drawing.
            Bitmap _retBmp = new Bitmap(pPartWidth, pPartHeight);
            Graphics _retG = Graphics.FromImage(_retBmp);

            Rectangle _destRect = new Rectangle(new Point(pPartStartPointX, pPartStartPointY), new Size(pPartWidth, pPartHeight));

            // Only the pOrig pair sets where in originalImg the copy starts. The pPart pair places
            // it inside the new bitmap, and callers pass 0,0 so the slice fills the bitmap
            // exactly.
            Rectangle _srcRect = new Rectangle(new Point(pOrigStartPointX, pOrigStartPointY), new Size(pPartWidth, pPartHeight));
            _retG.DrawImage(originalImg, _destRect, _srcRect, GraphicsUnit.Pixel);
            _retG.Dispose();
            return _retBmp;
        }
    }
}
