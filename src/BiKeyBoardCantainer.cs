using System;
using System.Windows.Forms;
using System.Drawing;

namespace BiThemeTool
{
    /// <summary>
    /// Hosts a keyboard panel, a bar panel, a list panel and a candidate panel, and lays them out
    /// from the theme's config file. InitKeyboard must run before the layout methods that read
    /// _themeLoader, _refOpProxy or the config items stored in Tag properties.
    /// </summary>
    public class BiKeyBoardCantainer : Panel
    {
        /// <summary>
        /// Assigned by InitKeyboard from the proxy and null until then; SetBarPosition checks for
        /// null, so the SizeChanged handler can run before initialization.
        /// </summary>
        private ThemeLoader _themeLoader;
        /// <summary>
        /// _candRect keeps only the width and height of the CAND VIEW_RECT. _panelRect records the
        /// keyboard size chosen in InitKeyboard.
        /// </summary>
        private Size _panelRect, _candRect;
        protected BiIniOPProxy _refOpProxy;
        protected BiConfFileItem _refFileItem;
        private BiKeyboardPanel _keyPan = new BiKeyboardPanel();
        private BiBarPanel _barPan = new BiBarPanel();
        private BiListPanel _listPan = new BiListPanel();
        private BiCandPanel _candPan = new BiCandPanel();
        /// <summary>
        /// Parsed TYPE values of the LIST and CAND categories. Each is 0 when TYPE holds the
        /// invalid marker, and each decides where its panel is parented and placed.
        /// </summary>
        private int _listType,_candType;
        private BiKeyboardControl _biKeyboardControl;
        /// <summary>
        /// True when the theme has neither a bar image nor a bar background colour. Candidates and
        /// list then live inside the keyboard area, shifted down.
        /// </summary>
        private bool _noBar;

        /// <summary>
        /// The bar panel is added here unconditionally; ClearGra later re-adds it only when the
        /// theme defines a bar. The keyboard takes this.Size, which stays the default until
        /// ResetSize runs.
        /// </summary>
        public BiKeyBoardCantainer()
        {
            _keyPan.Location = new Point(0, 0);
            _keyPan.Size = this.Size;
            _keyPan.Show();
            this.Controls.Add(_keyPan);
            this.Controls.Add(_barPan);
            this.SizeChanged += new EventHandler(BiKeyBoardCantainer_SizeChanged);
        }

        public BiKeyboardPanel keyPan
        {
            get { return _keyPan; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        /// <summary>
        /// Draws the list and candidates onto g only for whichever panel currently has p as parent,
        /// so painting one parent control draws just the panels it hosts.
        /// </summary>
        public void DrawCandAndList(Graphics g, Control p)
        {
            if (_listPan.Parent == p)
            {
                _listPan.DrawList(g);
            }

            if (_candPan.Parent == p)
            {
                // ShowCandLabel is read at paint time, so _refOpProxy must already be set by
                // InitKeyboard.
                _candPan.DrawCand(g, _refOpProxy.ShowCandLabel);
            }
        }
        public void DrawCand(Graphics g, Control p)
        {
            if (_candPan.Parent == p)
            {
                _candPan.DrawCand(g, _refOpProxy.ShowCandLabel);
            }
           

        }
        public void DrawList(Graphics g, Control p)
        {
            if (_listPan.Parent == p)
            {
                _listPan.DrawList(g);
            }
        }

        /// <summary>
        /// Rebuilds the child list with the keyboard at the origin, plus the bar panel only when
        /// BAR has an image or a non-empty back colour. The list and candidate panels are dropped
        /// here and re-parented by InitList and InitCand.
        /// </summary>
        private void ClearGra()
        {
            this.Controls.Clear();
            _keyPan.Location = new Point(0, 0);
            _keyPan.Size = this.Size;
            _keyPan.Show();
            this.Controls.Add(_keyPan);
            BiBar bar = _themeLoader.BAR;
            if (bar.bar != null || bar.B_BACK_NM != Color.Empty)
            {
                this.Controls.Add(_barPan);
            }
        }

        /// <summary>
        /// Order matters: _themeLoader is needed by ClearGra and InitBar, and ResetSize resizes the
        /// container, firing SizeChanged. The candidate size comes from CAND VIEW_RECT and the
        /// keyboard size from PANEL SIZE, then one of two layouts is built.
        /// </summary>
        public void InitKeyboard(BiIniOPProxy proxy, BiConfFileItem refFileItem, BiKeyboardControl biKeyboardControl)
        {
            _themeLoader = proxy.ThemeLoader;
            ClearGra();
            ResetSize(biKeyboardControl);
            _refFileItem = refFileItem;
            _biKeyboardControl = biKeyboardControl;
            _refOpProxy = proxy;
        
            BiConfCategoryItem candConfCategoryItem = _refFileItem.categoryList["CAND"];
            _candPan.Tag = candConfCategoryItem;
            BiAttrRect candBiAttrRect = candConfCategoryItem.attrList["VIEW_RECT"] as BiAttrRect;
            Rectangle candRect = candBiAttrRect.ToRect();
            _candRect = new Size();
            _candRect.Width = candRect.Width;
            _candRect.Height = candRect.Height;

            Size panelRect = new Size();
            BiAttrPoint sizeP = (BiAttrPoint)(_refFileItem.categoryList["PANEL"].attrList["SIZE"]);
            panelRect.Width = sizeP.ToPoint().X;
            // Both branches below overwrite this starting height.
            panelRect.Height = sizeP.ToPoint().Y + _candRect.Height;


            // This is the same bar test as in ClearGra, so the bar panel is in Controls exactly
            // when this branch lays it out.
            BiBar bar = _themeLoader.BAR;
            if (bar.bar != null || bar.B_BACK_NM != Color.Empty)
            {
                _noBar = false;
                // With a bar, the keyboard gets exactly the PANEL SIZE height, and the candidates
                // go into the bar panel.
                panelRect.Height = sizeP.ToPoint().Y;
                _panelRect = panelRect;//PanelRect_Size

                keyPan.NoBar = false;
                ListPan.NoBar = false;
                CandPan.NoBar = false;
                 keyPan.InitKeybord(_refOpProxy, panelRect, _refFileItem, _biKeyboardControl, _themeLoader);

                this.Tag = _refFileItem;
               
                // The bar is positioned before InitCand, because SetCandPosition places candidates
                // using _barPan.Height.
                SetBarPosition();
                InitBar();
                InitList(_refFileItem);
                InitCand(_refFileItem, _barPan);
            }
            else
            {
                _noBar = true;
                // Without a bar, the keyboard grows by 1.5 candidate heights to hold the
                // candidates. For example, SIZE Y 200 and candidate height 40 give 260. The same
                // factor appears in SetCandPosition and SetLisPosition.
                panelRect.Height = sizeP.ToPoint().Y + (int)(_candRect.Height * 1.5);
                _panelRect = panelRect;
                _candPan.SetCand(_candRect, _refFileItem);
                keyPan.Cand_size = _candRect;
                keyPan.NoBar = true;
                ListPan.NoBar = true;
                CandPan.NoBar = true;
                ListPan.Cand_size = _candRect;
                keyPan.InitKeybord(_refOpProxy, panelRect, _refFileItem, _biKeyboardControl, _themeLoader);
                this.Tag = _refFileItem;
                InitList(_refFileItem);
                InitCand(_refFileItem, _keyPan);
            }
          
        }

        /// <summary>
        /// Crops the bar image by its padding, then scales it so that its height minus the top
        /// padding equals the candidate height, storing results in bar_n and B_INNER_n.
        /// </summary>
        private void InitBar()
        {

            if (_themeLoader.BAR.bar != null)
            {
                if (_themeLoader.BAR.B_PADDING == null)
                {
                    // Missing padding counts as all zeros, read as left, top, right, bottom.
                    _themeLoader.BAR.B_PADDING = new int[4];
                }
                int barW = _themeLoader.BAR.bar.Width;
                int barH = _themeLoader.BAR.bar.Height;
                int padLeft = _themeLoader.BAR.B_PADDING[0];
                int padRight = _themeLoader.BAR.B_PADDING[2];
                int padBottom = _themeLoader.BAR.B_PADDING[3];
                // The crop removes the left, right and bottom padding. The top padding stays in
                // the image and is subtracted in barHNew.
                Image img = BiUtil.GetPart(_themeLoader.BAR.bar, 0, 0, barW - padLeft - padRight, barH - padBottom, padLeft, 0);
                int padTop = _themeLoader.BAR.B_PADDING[1];
                int barHNew = img.Height - padTop;
                if (barHNew <= 0)
                {
                    ShowErr();
                    return;
                }

                // The scale factor is candidate height divided by barHNew. For example, a 300x60
                // crop with padTop 20 and candidate height 30 gives barHNew 40 and a new size of
                // 225x45.
                int newHeight = img.Height * _candRect.Height / barHNew;
                int newWidth = img.Width * _candRect.Height / barHNew;
                // Either error return skips _barPan.Init and leaves bar_n unchanged.
                if (newHeight > 5000 || newWidth > 5000)
                {
                    ShowErr();
                    return;
                }

                _themeLoader.BAR.bar_n = BackEdit.ImgResize(img, new Size(newWidth, newHeight));
                // B_INNER is in cropped, unscaled coordinates. An origin outside the image resets
                // to 0, and a negative size extends to the image edge.
                Rectangle r = _themeLoader.BAR.B_INNER;
                if (r.X < 0 || r.X > img.Width)
                {
                    r.X = 0;
                }
                if (r.Y < 0 || r.Y > img.Height)
                {
                    r.Y = 0;
                }
                if (r.Width < 0)
                {
                    r.Width = img.Width - r.X;
                }
                if (r.Height < 0)
                {
                    r.Height = img.Height - r.Y;
                }
                // A zero width leaves B_INNER_n untouched. Each value is scaled by the image
                // factor, and a positive size that rounds to 0 becomes 1; for example, height 1 at
                // factor 30/40 gives 0, raised to 1.
                if (r.Width != 0)
                {
                    int y = r.Y * _candRect.Height / barHNew;
                    int height = r.Height * _candRect.Height / barHNew;
                    if (height == 0 & r.Height > 0)
                    {
                        height = 1;
                    }
                    int x = r.X * _candRect.Height / barHNew;
                    int width = r.Width * _candRect.Height / barHNew;
                    if (width == 0 & r.Width > 0)
                    {
                        width = 1;
                    }
                    _themeLoader.BAR.B_INNER_n = new Rectangle(x, y, width, height);

                }

            }

            _barPan.Init(_themeLoader, _candRect);
        }

        private void ShowErr()
        {
            MessageBox.Show("PADDING值错误。");
        }

        private void ResetSize(BiKeyboardControl control)
        {
            // The container stays 5 pixels smaller than the owning control in each dimension.
            this.Width = control.Bounds.Width - 5;
            this.Height = control.Bounds.Height - 5;
        }
        private void BiKeyBoardCantainer_SizeChanged(object sender, EventArgs e)
        {
            // Each positioning call below returns early when its state is not ready.
            _keyPan.SetKeyboardSize(_keyPan.Size);
            SetBarPosition();
            SetCandPosition();
            SetLisPosition();
        }
        /// <summary>
        /// When there is no LIST category, only the theme is set. Otherwise the LIST category is
        /// stored in _keyPan.Tag, where SetLisPosition reads POS back.
        /// </summary>
        private void InitList(BiConfFileItem item)
        {
            _listPan.Theme = _themeLoader;
            if (!item.categoryList.ContainsKey("LIST"))
            {
                return;
            }
            BiConfCategoryItem listConfCategoryItem = item.categoryList["LIST"];
            Size s = _listPan.SetList(listConfCategoryItem);   
            this._keyPan.Tag = listConfCategoryItem;

            _listType = 0;
            BiAttrType type = (BiAttrType)listConfCategoryItem.attrList["TYPE"];
            // int.Parse throws on TYPE text that is neither numeric nor contains the invalid
            // marker.
            if (!type.ToRawString().Contains(BiAttrType.s_strINVALID))
            {
                _listType = int.Parse(type.ToRawString());
            }

            _listPan.Size = s;
            // Types 0 and 1 put the list inside the keyboard at its POS. Type 2 and above make it
            // a child of this container, above the keyboard.
            if (_listType < 2)
            {
                _listPan.Parent = _keyPan;
            }
            else
            {
                _listPan.Parent = this;
            }
            SetLisPosition();
            _listPan.BackColor = Color.Transparent;
            _listPan.Refresh();
        }

        /// <summary>
        /// Expects this.Parent to be a BiKeyboardControl. Without its candFileItem the candidate
        /// panel is detached, so drawing and SetCandPosition skip it. Size comes from the passed
        /// item's CAND category, overwriting _candRect, while styling comes from candFileItem.
        /// </summary>
        private void InitCand(BiConfFileItem item, Control parent)
        {
            BiKeyboardControl con = this.Parent as BiKeyboardControl;
            _candPan.Theme = _themeLoader;
            if (con.candFileItem == null)
            {
                _candPan.Parent = null;
                return;
            }

            BiConfCategoryItem candConfCategoryItem = item.categoryList["CAND"];
            _candPan.Tag = candConfCategoryItem;
            BiAttrRect candBiAttrRect = candConfCategoryItem.attrList["VIEW_RECT"] as BiAttrRect;
            Rectangle candRect = candBiAttrRect.ToRect();
            _candRect = new Size();
            _candRect.Width = candRect.Width;
            _candRect.Height = candRect.Height;


            _candPan.SetCand(candRect.Size, con.candFileItem);
            _candType = 0;
            BiAttrType type = (BiAttrType)candConfCategoryItem.attrList["TYPE"];
            if (!type.ToRawString().Contains(BiAttrType.s_strINVALID))
            {
                _candType = int.Parse(type.ToRawString());
            }
            // The parent is _barPan with a bar and _keyPan without one, as passed by InitKeyboard.
            _candPan.Parent = parent;
            _candPan.BackColor = Color.Transparent;
            SetCandPosition();
            _candPan.Refresh();

        }

        /// <summary>
        /// Places a bar panel 200 pixels tall directly above the keyboard, at candidate width. With
        /// the keyboard top at 0, the bar's Y is -200.
        /// </summary>
        private void SetBarPosition()
        {
            if(_themeLoader == null){ return; }
            Point p = new Point();
            Size s = new Size();
            p.X = _keyPan.Left;
            p.Y = _keyPan.Top - 200;
            s.Width = _candRect.Width;
            s.Height = 200;
            _barPan.Bounds = new Rectangle(p, s);
        }

        /// <summary>
        /// Types below 2 use LIST POS as given. For example, with type 2 or more, keyboard top 0,
        /// list height 30 and a type-2 candidate panel 45 high, Y becomes -75.
        /// </summary>
        private void SetLisPosition()
        {
            if (_listPan.Parent == null)
            {
                return;
            }
            BiConfCategoryItem listConfCategoryItem = _keyPan.Tag as BiConfCategoryItem;
            BiAttrPoint posBiAttrPoint = listConfCategoryItem.attrList["POS"] as BiAttrPoint;
            Point p = posBiAttrPoint.ToPoint();
            Size s = _listPan.Size;
            if (_listType >= 2)//放在行前 或上
            {

                p.X = _keyPan.Left;
                p.Y = _keyPan.Top;
                // Because | binds tighter than &&, this tests parent set and (type 2 or type 4).
                if (_candPan.Parent != null && _candType == 2 | _candType == 4)//顶 底
                {
                    p.Y -= _candPan.Height;
                }
                p.Y -= s.Height;
             
                

            }

            if (_noBar)
            {
                // This matches the extra space added in InitKeyboard; a candidate height of 40
                // shifts the list down by 60.
                p.Y = p.Y + (int)(_candRect.Height * 1.5);
            }
            
            _listPan.Bounds = new Rectangle(p, s);
        }

        private void SetCandPosition()
        {
            if (_candPan.Parent == null)
            {
                return;
            }
            BiConfCategoryItem candConfCategoryItem = _candPan.Tag as BiConfCategoryItem;
            BiAttrRect candBiAttrRect = candConfCategoryItem.attrList["VIEW_RECT"] as BiAttrRect;
            Rectangle r = candBiAttrRect.ToRect();
            // Candidate height is scaled by 1.5 here too. Types 2 and 4 discard the VIEW_RECT
            // origin.
            r.Height = (int)(r.Height * 1.5);
            if (_candType == 2 || _candType == 4)
            {
                // Both branches below overwrite this X.
                r.X = _keyPan.Left - r.X;
                if (_candPan.Parent == _barPan)
                {
                    r.X = 0;
                    // The candidates sit at the bar's bottom. For example, a bar height of 200 and
                    // a candidate height of 40 give Y = 140.
                    r.Y = _barPan.Height - (int)(_candRect.Height * 1.5);
                }
                else
                {
                    r.X = r.Y = 0;
                }
            }

            _candPan.BackColor = Color.Transparent;
            _candPan.Bounds = r;
        }

        public BiConfFileItem refFileItem
        {
            get { return _refFileItem; }
        }



        /// <summary>
        /// Replacing a panel through these setters does not change Controls or parenting. Later
        /// layout and drawing use the new instance.
        /// </summary>
        public BiBarPanel BarPan
        {
            get { return _barPan; }
            set { _barPan = value; }
        }


        public BiKeyboardPanel KeyPan
        {
            get { return _keyPan; }
            set { _keyPan = value; }
        }

       public BiListPanel ListPan
        {
            get { return _listPan; }
            set { _listPan = value; }
        }

       public BiCandPanel CandPan
        {
            get { return _candPan; }
            set { _candPan = value; }
        }

    }


}
