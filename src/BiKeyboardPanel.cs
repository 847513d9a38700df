/*
 * Lays out and paints an on-screen keyboard. InitKeybord positions the panel in its parent and
 * builds one key label per KEY category of a configuration file. It places every label at its
 * VIEW_RECT before wiring any event handlers. Painting draws the theme's panel background, then
 * lets the parent container draw the candidate and list areas, and stays blank until a keyboard
 * exists. NoBar and Cand_size shift the background and keys down, and key placement happens only
 * inside InitKeybord, so both must be set before it is called.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System;

namespace BiThemeTool
{
    public class BiKeyboardPanel : Panel
    {
        protected BiConfMgr _confMgr = new BiConfMgr();

        protected BiConfigFileList _confFileList = null;
        private BiKeyLable[] _arrKeys = null;
        private BiIniOPProxy _proxy = null;
        private BiKeyboardControl _biKeyboardControl = null;
        private ThemeLoader _themeLoader = null;
        private bool _noBar = false;
        private Size cand_size;
        public BiKeyboardPanel()
            : base()
        {
            this.Paint += new PaintEventHandler(BiKeyboardPanel_Paint);
            this.MouseMove += new MouseEventHandler(BiKeyboardPanel_MouseMove);
        }

        private void BiKeyboardPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (_arrKeys == null)
            {
                return;
            }

            // Shows every key whose bounds, in panel coordinates, contain the pointer.
            foreach (BiKeyLable key in _arrKeys)
            {
                if (key.Bounds.Contains(e.Location))
                {
                    key.Show();
                }
            }
        }
        private void BiKeyboardPanel_Paint(object sender, PaintEventArgs e)
        {
            // Both are set by InitKeybord, and Clean clears the keys, so nothing is painted before
            // the first InitKeybord or after Clean.
            if (_biKeyboardControl == null || _arrKeys == null)
            {
                return;
            }

            DrawStyles(e.Graphics);
            keyBoardCantainer.DrawCandAndList(e.Graphics, this);
        }


        private void DrawStyles(Graphics g)
        {
            Bitmap bmp = new Bitmap(Width, Height);
            Graphics newG = Graphics.FromImage(bmp);
            Rectangle rect = this.Bounds;
            rect.X = 0;
            // With no bar, the background starts half a candidate height down: a candidate height
            // of 40 gives Y 20 and cuts the height by 20. The keys are shifted further, by 1.5
            // times that height, in RelpaceControls.
            if (_noBar)
            {
                rect.Y = (int)(cand_size.Height * .5);
                rect.Height = rect.Height - rect.Y;
            }
            else
            {
                rect.Y = 0;
            }
            BiKeyLable.DrawPanelBackImg(g, rect, _themeLoader);
            g.DrawImage(bmp, rect);
            newG.Dispose();
            bmp.Dispose();
        }

        public void UpdateStyle(List<BiCssStyle> lstStyles)
        {
            if (_styleList == null)
            {
                _styleList = new Dictionary<string, string>();
            }
            _styleList.Clear();
            // Key "-1" maps to the default style string, so an unset style value still turns into
            // text.
            _styleList.Add((-1).ToString(), BiAttrStyle.s_strDefStyle);//for css text

            foreach (BiCssStyle item in lstStyles)
            {
                // Drops the first five characters of the name, so "style3" gives key and text "3".
                // A name shorter than five characters throws, and two names with the same
                // remainder make Add throw on the duplicate key.
                string strNum = item.styleName.Substring(5);
                _styleList.Add(strNum, strNum);
            }
        }
        protected Dictionary<string, string> _styleList;

        public void InitKeybord(BiIniOPProxy proxy, Size size, BiConfFileItem refFileItem, BiKeyboardControl biKeyboardControl, ThemeLoader loader)
        {
            _themeLoader = loader;

            // Removes and disposes earlier key controls; it does nothing when no keys exist yet.
            Clean();
            // Parent must already be set, since the size and position come from the parent's
            // bounds.
            SetKeyboardSize(size);

            _proxy = proxy;
            _biKeyboardControl = biKeyboardControl;
            List<BiConfCategoryItem> list = refFileItem.GetCatItemList("KEY");
            // One label per KEY category, in list order; RelpaceControls turns that order into
            // each key's TabIndex.
            _arrKeys = new BiKeyLable[list.Count];

            int pos = 0;
            foreach (BiConfCategoryItem cat in list)
            {
                _arrKeys[pos] = new BiKeyLable(this, cat, _biKeyboardControl);
                pos++;
            }

            // Every key is positioned before any key's InitEventHandlers runs.
            RelpaceControls();

            foreach (BiKeyLable key in _arrKeys)
            {
                key.InitEventHandlers();
            }

            this.Refresh();
        }

        public void RefreshKey(int iIndex)
        {
            // A call with no keys, or an index at or past the key count, is ignored.
            if (_arrKeys == null || iIndex >= _arrKeys.Length)
            {
                return;
            }
            _arrKeys[iIndex].Refresh();
        }
        public void Clean()
        {
            // With no keys it returns at once, leaving _proxy and the child controls as they are.
            if (_arrKeys == null)
            {
                return;
            }
            _proxy = null;
            // Child controls are removed from the panel before each label is disposed.
            this.Controls.Clear();
            foreach (BiKeyLable key in _arrKeys)
            {
                key.Dispose();
            }
            _arrKeys = null;
            this.Refresh();
        }

        public BiIniOPProxy proxy
        {
            get { return _proxy; }
        }

        #region Essential layout
        public void SetKeyboardSize(Size size)
            {
                Rectangle parentBounds = new Rectangle();
                parentBounds.Size = this.Parent.Bounds.Size;
                Point ptStart = new Point();
                // Centres the panel horizontally. A parent 800 wide and a keyboard 600 wide leave
                // 200, so X is 100. A keyboard wider than the parent widens the parent to fit and
                // starts at X 0.
                int space = parentBounds.Width - size.Width;
                if (space >= 0)
                {
                    ptStart.X = parentBounds.X + space / 2;
                }
                else
                {
                    this.Parent.Width = size.Width;
                    ptStart.X = parentBounds.X;
                }
                // Puts the keyboard's bottom 10 pixels above the parent's bottom: a parent height
                // of 500 and a keyboard height of 300 give Y 190.
                int barHeight = parentBounds.Height - size.Height - 10;
                ptStart.Y = parentBounds.Y + barHeight;

                this.Location = ptStart;
                this.Size = size;
            }
        private void RelpaceControls()
        {
            for (int i = 0; i < _arrKeys.Length; i++)
            {
                // Each label's Tag is read back as its configuration category, and labels without
                // one keep their bounds.
                BiConfCategoryItem key = (BiConfCategoryItem)_arrKeys[i].Tag;
                if (key != null)
                {
                    // The cast requires every KEY category to hold VIEW_RECT as a rectangle
                    // attribute.
                    Rectangle rect = ((BiAttrRect)key.attrList["VIEW_RECT"]).ToRect();
                    _arrKeys[i].TabIndex = i;
                    if (NoBar)
                    {
                        // With no bar, the key moves down by 1.5 candidate heights, for example 60
                        // pixels for a height of 40.
                        rect.Y = rect.Y + (int)(cand_size.Height * 1.5);
                    }
                    _arrKeys[i].Bounds = rect;
                    _arrKeys[i].BringToFront();
                }
            }
        }
        #endregion

        private BiKeyBoardCantainer keyBoardCantainer
        {
            get { return this.Parent as BiKeyBoardCantainer; }
        }
        public bool NoBar
        {
            get { return _noBar; }
            set { _noBar = value; }
        }

        public Size Cand_size
        {
            get { return cand_size; }
            set { cand_size = value; }
        }

    }
}
