/*
 * Draws the bar image across the whole panel, then lets the parent container draw the candidate
 * and list areas on top. Nothing is drawn until Init supplies a theme.
 */
using System.Drawing;
using System.Windows.Forms;
namespace BiThemeTool
{
    public class BiBarPanel : Panel
    {
        private ThemeLoader _theme;
        private Size _candRect;
        public BiBarPanel()
            : base()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (_theme != null)
            {
                DrawStyles(e.Graphics);
                // Assumes the parent is a BiKeyBoardCantainer, because the as-cast yields null for
                // any other parent.
                keyBoardCantainer.DrawCandAndList(e.Graphics, this);
            }
        }

        public void Init(ThemeLoader theme, Size candRect)
        {
            _theme = theme;
            _candRect = candRect;
        }

        public void DrawStyles(Graphics g)
        {
            Rectangle rect = this.Bounds;
            // Bounds are in parent coordinates, so zeroing X and Y keeps the size but draws from
            // the panel's own corner.
            rect.X = rect.Y = 0;
            BiKeyLable.DrawBarImg(g, rect, _theme, _candRect);
        }

        private BiKeyBoardCantainer keyBoardCantainer
        {
            get { return this.Parent as BiKeyBoardCantainer; }
        }

    }
}
