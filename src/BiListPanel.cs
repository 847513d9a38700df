using System;
using System.Windows.Forms;
using System.Drawing;

namespace BiThemeTool
{
    /// <summary>
    /// Preview of the list. The container sizes and places the panel, and the parent draws its
    /// back style through DrawList from its own paint.
    /// </summary>
    public class BiListPanel : Panel
    {
        private BiConfCategoryItem _list;
        private ThemeLoader _theme;
        public ThemeLoader Theme
        {
            get { return _theme; }
            set { _theme = value; }
        }

        private bool _noBar;
        public bool NoBar
        {
            get { return _noBar; }
            set { _noBar = value; }
        }

        private Size cand_size;
        public Size Cand_size
        {
            get { return cand_size; }
            set { cand_size = value; }
        }

        /// <summary>
        /// The size comes from the LIST SIZE attribute. Four sample entries are stacked over it,
        /// each a quarter of the height, and all but the last draw a bottom border. With a SIZE of
        /// 60,160 the entries are 60x40 at y 0, 40, 80 and 120.
        /// </summary>
        public Size SetList(BiConfCategoryItem list)
        {
            _list = list;
            Controls.Clear();
            Point size = (_list.attrList["SIZE"] as BiAttrPoint).ToPoint();
            string[] entries = {"，", "。", "？", "！"};
            int count = entries.Length;
            // Integer division leaves the remainder pixels at the bottom uncovered.
            int iHeight = size.Y / count;
            for (int index = 0; index < count; index++)
            {
                ListLabel label = new ListLabel(entries[index], _theme, index < count - 1);
                label.Bounds = new Rectangle(0, index * iHeight, size.X, iHeight);
                Controls.Add(label);
            }
            return new Size(size.X, size.Y);
        }

        /// <summary>
        /// Draws the LIST back style at this panel's Bounds on the parent's Graphics.
        /// </summary>
        public void DrawList(Graphics g)
        {
            string backStyle = _list.attrList["BACK_STYLE"].ToRawString();
            BiKeyLable.DrawStyle(Bounds, g, backStyle, true);
        }
    }
}
