using System;
using System.Windows.Forms;
using System.Drawing;

namespace BiThemeTool
{
    public class CandLabel : Label
    {
        private string _fore;
        private ThemeLoader _theme;
        public CandLabel(ThemeLoader theme, string fore)
        {
            _theme = theme;
            _fore = fore;
            this.MouseHover += new EventHandler(CandLabel_OnMouseHover);
            this.MouseLeave += new EventHandler(CandLabel_OnMouseLeave);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle bounds = this.Bounds;
            bounds.X = 0;
            bounds.Y = 0;
            Color backColor = isHover ? _theme.C_BACK_HL : _theme.C_BACK_NM;
            Color foreColor = isHover ? _theme.C_FONT_HL : _theme.C_FONT_NM;
            // An unset font colour falls back to black. The background colour has no fallback.
            if (foreColor.Equals(Color.Empty))
            {
                foreColor = Color.Black;
            }
            BiKeyLable.DrawColor(bounds, e.Graphics, backColor);
            // Text is placed as in ListLabel, a third of the width in and a quarter of the height
            // down.
            e.Graphics.DrawString(_fore, new Font("", 12f), new SolidBrush(foreColor), new PointF(bounds.X + bounds.Width / 3, bounds.Y + bounds.Height / 4));
        }

        bool isHover;
        /// <summary>
        /// MouseHover fires only after the pointer rests, so the highlight appears with a delay.
        /// MouseLeave always clears it.
        /// </summary>
        private void CandLabel_OnMouseHover(object sender, EventArgs e)
        {
            isHover = true;
            this.Refresh();
        }

        private void CandLabel_OnMouseLeave(object sender, EventArgs e)
        {
            isHover = false;
            this.Refresh();
        }

    }
}
