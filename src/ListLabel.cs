/*
 * A Label that paints itself from ThemeLoader list colours. It uses the normal or hover background
 * and text colour, and can draw a 3-pixel line along its bottom. MouseHover and MouseLeave flip
 * the hover flag and force an immediate repaint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace BiThemeTool
{
    public class ListLabel : Label
    {
        private string _fore;
        private ThemeLoader _theme;
        private bool _drawBorder;
        public ListLabel(string fore, ThemeLoader theme, bool drawBorder)
        {
            _fore = fore;
            _theme = theme;
            _drawBorder = drawBorder;
            this.MouseHover += new EventHandler(ListLabel_OnMouseHover);
            this.MouseLeave += new EventHandler(ListLabel_OnMouseLeave);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            //从实际规格看全硬件只有alpha=0的全透明和alpha=ff的不透明，所以用颜色叠加分块的方法实现透明背景，这个方法也能支持alpha的实现
            Rectangle bounds = this.Bounds;
            bounds.X = 0;
            bounds.Y = 0;
            Color backColor = isHover?_theme.L_BACK_HL:_theme.L_BACK_NM;
            Color foreColor = isHover ? _theme.L_FONT_HL : _theme.L_FONT_NM;
            // An empty text colour falls back to black, but the background colour has no fallback
            // and is passed on as it is.
            if (foreColor.Equals(Color.Empty))
            {
                foreColor = Color.Black;
            }
            BiKeyLable.DrawColor(bounds, e.Graphics, backColor);
            using (Font font = new Font("", 12f))
            using (Brush brush = new SolidBrush(foreColor))
            {
                // Text starts at one third of the width and one quarter of the height; a 120 by 40
                // label draws at (40, 10).
                e.Graphics.DrawString(_fore, font, brush, new PointF(bounds.X + bounds.Width / 3, bounds.Y + bounds.Height / 4));
            }
            if (this._drawBorder)
            {
                Color borderColor = _theme.L_BORD_NM;
                if (borderColor.Equals(Color.Empty))
                {
                    borderColor = Color.Black;
                }
                Pen borderPen = new Pen(borderColor, 3f);//加粗线条
                // The line is inset 5 pixels on each side and drawn along y equal to the height.
                // Part of the 3-pixel pen therefore falls outside the label.
                float left = bounds.Left + 5;
                float bottom = bounds.Bottom;
                float right = bounds.Right - 5;
                float bottomY = bounds.Bottom;
                e.Graphics.DrawLine(borderPen, left, bottom, right, bottomY);
                borderPen.Dispose();
            }
        }

        /// <summary>
        /// Starts false, so the first paint uses the normal colours until the mouse hovers.
        /// </summary>
        bool isHover;
        private void ListLabel_OnMouseHover(object sender, EventArgs e)
        {
            isHover = true;
            this.Refresh();
        }

        private void ListLabel_OnMouseLeave(object sender, EventArgs e)
        {
            isHover = false;
            this.Refresh();
        }

    }
}
