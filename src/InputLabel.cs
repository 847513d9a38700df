using System;
using System.Windows.Forms;
using System.Drawing;

namespace BiThemeTool
{
    public class InputLabel : Label
    {
        private string _fore;
        private ThemeLoader _theme;
        public InputLabel(ThemeLoader theme, string fore)
        {
            _theme = theme;
            _fore = fore;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle bounds = this.Bounds;
            bounds.X = 0;
            bounds.Y = 0;
            Color foreColor = _theme.I_FONT_NM;
            // An unset font or border colour falls back to black. The background colour has no
            // fallback.
            if (foreColor.Equals(Color.Empty))
            {
                foreColor = Color.Black;
            }
            BiKeyLable.DrawColor(bounds, e.Graphics, _theme.I_BACK_NM);
            // The input row is half a candidate height, so the text starts at the top-left corner.
            e.Graphics.DrawString(_fore, new Font("", 12f), new SolidBrush(foreColor), new PointF(bounds.X, bounds.Y));
            Color borderColor = _theme.I_BORD_NM;
            if (borderColor.Equals(Color.Empty))
            {
                borderColor = Color.Black;
            }
            // The border is drawn just inside the label's edges.
            e.Graphics.DrawRectangle(new Pen(borderColor), bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
        }
    }
}
