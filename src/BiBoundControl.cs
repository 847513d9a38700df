/*
 * Lets a control be selected by click, dragged with the left mouse button, nudged with arrow keys
 * and resized through eight BiHandleLabel boxes at its corners and edge midpoints. BiBoundControl
 * hooks the target's mouse events and creates the handles on its first ShowHandles call. Each
 * handle repositions itself whenever the target moves or resizes, and forwards its own drags and
 * arrow keys to ControlSizeChanged. Keyboard input arrives through zero-sized TextBoxes that take
 * focus: the target's box moves it, and a handle's box resizes from that side. Every move or
 * resize is ignored until ShowHandlesAndSelect(true) sets _bSelect.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;


namespace BiThemeTool
{
	#region class BiHandleLabel
	/// <summary>
	/// 界面控件拖拉的把手
	/// </summary>
	internal class BiHandleLabel : Label
	{
		public static readonly int MIN_SIZE = 10;           // 控件缩放的最小值
		public static readonly int BOX_SIZE = 7;            // 把手所在小框的大小
		
		// 8个不同方向的箭头
		public static readonly Cursor[] s_arrArrows = new Cursor[]
		{
				Cursors.SizeNWSE, Cursors.SizeNS, Cursors.SizeNESW, Cursors.SizeWE, 
				Cursors.SizeWE, Cursors.SizeNESW, Cursors.SizeNS,	Cursors.SizeNWSE
		};

		// 8个把手所在的不同方位相对于控件位置的缩放比
		public static readonly PointF[] s_ptScales = new PointF[]
		{
				new PointF(0.0F, 0.0F), new PointF(0.5F, 0.0F), new PointF(1.0F, 0.0F), new PointF(0.0F, 0.5F), 
				new PointF(1.0F, 0.5F), new PointF(0.0F, 1.0F), new PointF(0.5F, 1.0F), new PointF(1.0F, 1.0F)
		};
		
		protected BiBoundControl _refBoundCtrl;             // 指向被操作的BiBoundControl对象的指针 


		#region constructors
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="iIndex">把手的序号</param>
		/// <param name="refBoundCtrl">被操作的BiBoundControl对象</param>
		internal BiHandleLabel(int iIndex, BiBoundControl refBoundCtrl)
		{
		    _refBoundCtrl = refBoundCtrl;
		    // The handle index is kept in TabIndex and later picks this handle's entry in
		    // s_ptScales and its case in ControlSizeChanged: 0 to 2 are the top row from left to
		    // right, 3 and 4 are the left and right edges, and 5 to 7 are the bottom row.
		    this.TabIndex = iIndex;
		    this.Text = iIndex.ToString();
		    this.FlatStyle = FlatStyle.Flat;
		    this.BorderStyle = BorderStyle.FixedSingle;
		    this.BackColor = Color.White;
		    
		    this.Cursor = s_arrArrows[iIndex];
		    this.MouseDown += new MouseEventHandler(handle_MouseDown);
		    this.MouseMove += new MouseEventHandler(OnMouseMove);
		    this.MouseUp += new MouseEventHandler(OnMouseUp);
		    this.MouseEnter += new EventHandler(BiHandleLabel_MouseEnter);
		    this.MouseLeave += new EventHandler(BiHandleLabel_MouseLeave);
		    // Following the target's LocationChanged and SizeChanged keeps the handle on its spot
		    // through moves and resizes from any source, including keyboard nudges.
		    refBoundCtrl.refCtrl.LocationChanged += new EventHandler(refCtrl_LocationChanged);
		    refBoundCtrl.refCtrl.SizeChanged += new EventHandler(refCtrl_SizeChanged);
		    
		    this.Visible = false;
		    // Handles are siblings of the target, so the target must already have a parent when
		    // the handles are first created.
		    this.Parent = _refBoundCtrl.refCtrl.Parent;
		    CreateTextBox();
		    ChangeBound();
		}
		
		private void BiHandleLabel_MouseLeave(object sender, EventArgs e)
		{
			// Hovering gives focus to this handle's hidden TextBox, so arrow keys then resize from
			// this handle's side instead of moving the target.
			_textbox.Focus();
		}
		
		private void BiHandleLabel_MouseEnter(object sender, EventArgs e)
		{
			_textbox.Focus();
		}
		
		private void refCtrl_SizeChanged(object sender, EventArgs e)
		{
			ChangeBound();
		}

		private void refCtrl_LocationChanged(object sender, EventArgs e)
		{
			ChangeBound();
		}
		
		/// <summary>
		/// 鼠标单击操作控件把手，设置可拖放标志
		/// </summary>
		/// <param name="sender">Object样式的参数列</param>
		/// <param name="e">MouseEventArgs对象，鼠标操作参数列</param>
		private void handle_MouseDown(Object sender, MouseEventArgs e)
		{
			// The bounds and the press point are captured once per drag; the handles stay shown,
			// since hiding the pressed one would end its pointer grab.
			_startRect = _refBoundCtrl.refCtrl.Bounds;
			_startPt = new Point(e.X, e.Y);
		}

		private Rectangle _startRect;
		private Point _startPt;
		
		/// <summary>
		/// 鼠标移动事件
		/// </summary>
		/// <param name="sender">Object样式的参数列</param>
		/// <param name="e">MouseEventArgs对象，鼠标操作参数列</param>
		private void OnMouseMove(Object sender, MouseEventArgs e)
		{
			// Pointer positions outside the parent's on-screen bounds are ignored, which pauses
			// the resize while the cursor is outside that area.
			if(Parent.Parent != null)
			{
				Rectangle rCtrlWindow = Parent.Parent.RectangleToScreen(Parent.Bounds);
	            Point pCtrlWindow = PointToScreen(new Point(e.X, e.Y));
	            if(!rCtrlWindow.Contains(pCtrlWindow))
	            {
	            	return;
	            }
			}
            if (e.Button != MouseButtons.Left) 
            {
            	return;
            }
            // The handle is re-laid out after every resize, so the cursor's position relative to
            // it drifts back toward _startPt; the difference passed here is therefore the movement
            // since the last step, not since the press.
            _refBoundCtrl.ControlSizeChanged(TabIndex, _startPt, e.Location);
		}
		
		/// <summary>
		/// 鼠标弹起事件
		/// </summary>
		/// <param name="sender">Object样式的参数列</param>
		/// <param name="e">MouseEventArgs对象，鼠标操作参数列</param>
		private void OnMouseUp(Object sender, MouseEventArgs e)
		{
			// Makes the enabled handles visible again once the drag ends.
			_refBoundCtrl.ShowHandles(true);
		}
		
		/// <summary>
		/// 改变BiHandleLabel控件的位置
		/// </summary>
		private void ChangeBound()
		{
			// Centres the 7-pixel box on its anchor. For example, with bounds (100,50,80,40),
			// handle 7 lands at (100+80-3, 50+40-3) = (177,87).
			int iDeltaX = BOX_SIZE / 2;
			Rectangle rCtrlBounds = _refBoundCtrl.refCtrl.Bounds;
			Point pos = new Point();
            pos.X = rCtrlBounds.X + (int)(s_ptScales[TabIndex].X * rCtrlBounds.Width) - iDeltaX;
            pos.Y = rCtrlBounds.Y + (int)(s_ptScales[TabIndex].Y * rCtrlBounds.Height) - iDeltaX;
            this.SetBounds(pos.X, pos.Y, BOX_SIZE, BOX_SIZE);
		}
		#endregion
		
		
		private TextBox _textbox;
		
		private void CreateTextBox()
		{
			_textbox = new TextBox();
			// Zero size keeps the box from showing while it still takes focus and key presses.
			_textbox.Width = 0;
			_textbox.Height = 0;
			_textbox.TabStop = true;
			_textbox.KeyDown += new KeyEventHandler(textBox_KeyDown);
			_textbox.CreateControl();
			_textbox.Parent = this.Parent;	
		}
		
		private void textBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Left, Up, Right and Down are consecutive Keys values, so this range check passes
			// only the four arrow keys.
			if((e.KeyCode < Keys.Left || e.KeyCode > Keys.Down))
			{
				return;
			}
            _refBoundCtrl.ControlSizeChanged(TabIndex, e.KeyCode);
		}
	}
	#endregion
	
	
	#region class BoundControl
	/// <summary>
	/// 可拖放的面板或控件
	/// </summary>
	public class BiBoundControl
	{
		public Control refCtrl
		{
			get { return _refCtrl; }
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="moveControl">Control，要拖放的控件</param>
		/// <param name="proxy">BiIniOPProxy，配置操作代理</param>
		public BiBoundControl(Control moveControl, BiIniOPProxy proxy)
		{
			if(_proxy == null)
			{
				_proxy = proxy;
			}
			// All eight handles are enabled; ShowHandles hides any handle whose flag is false.
			bool[] arrEnableFlag = new bool[8];
			for (int i = 0; i < arrEnableFlag.Length; i++)
			{
				arrEnableFlag[i] = true;
			}
			Initialize(moveControl, arrEnableFlag);
		}
		
		private const int MIN_SIZE = 10;           // 控件缩放的最小值
		private const int BOX_SIZE = 7;            // 把手所在小框的大小
				
		private TextBox _textbox;
		private Control _refCtrl;                   // 指向被操作的Panel对象的指针 
		private Point _oPointClicked;               // 鼠标在控件内的位置偏移量 
		private Label[] _arrHandles;                // 小把手的数组 
		private bool[] _arrEnableFlag;              // 小把手可用性的数组 
		private bool _bSelect;                      // 可拖放控件对象是否被选中 
		private BiIniOPProxy _proxy;
		private bool _bCanMoveByMouse = true;
		
		/// <summary>
		/// 创建小把手
		/// </summary>
		private void InitHandles()
		{
			// Handles and the TextBox are created once, on the first ShowHandles call, after the
			// target has a parent.
			if (_arrHandles != null)
			{
				return;
			}

			_arrHandles = new Label[8];

			for (int i = 0; i < 8; i++)
			{
			    _arrHandles[i] = new BiHandleLabel(i, this);
			}
			// The TextBox is parented to the target's parent, so that parent must exist at this
			// point.
			CreateTextBox();
		}
		
		private void Control_Click(Object sender, EventArgs e)
		{
			if(_bCanMoveByMouse)
			{
				// Focus moves to the hidden TextBox so that arrow keys move the selected target.
				_textbox.Focus();
			}
			_refCtrl = sender as Control;
            ShowHandlesAndSelect(true);
		}
		
		private void Control_MouseDown(object sender, MouseEventArgs e)
		{
			// This is the press point in target coordinates. Because the target follows the
			// cursor, the cursor returns near this point after each step, so every MouseMove delta
			// is relative to the last step.
			_oPointClicked = e.Location;
			// Handles are hidden during the drag and shown again on mouse up.
			ShowHandles(false);
		}

		private void Control_MouseUp(Object sender, MouseEventArgs e)
		{
			ShowHandles(true);
			// ControlLocality may have hidden the target while clamping it during the drag;
			// releasing the button shows it again.
			_refCtrl.Visible = true;
		}

		/// <summary>
		/// 创建文本框
		/// </summary>
		private void CreateTextBox()
		{
			_textbox = new TextBox();
			_textbox.CreateControl();
			_textbox.Width = 0;
			_textbox.Height = 0;
			_textbox.TabStop = true;
			_textbox.KeyDown += (sender, e) => ControlMove(e.KeyCode);
			_textbox.Parent = _refCtrl.Parent;
		}

		/// <summary>
		/// 控件移动，自动保证控件被包含在它所处的其他控件内
		/// </summary>
		private void ControlLocality()
		{
			// Any edge that lies past the parent is pulled back inside and the target is hidden;
			// callers make it visible again, at once for arrow keys and on mouse up for drags.
			if (_refCtrl.Location.X < 0)
			{
				_refCtrl.Visible = false;
				_refCtrl.Left = 0;
			}
			if (_refCtrl.Location.Y < 0)
			{
			    _refCtrl.Visible = false;
				_refCtrl.Top = 0;
			}
			if (_refCtrl.Location.X + _refCtrl.Width > _refCtrl.Parent.Width)
			{
				_refCtrl.Visible = false;
				_refCtrl.Left = _refCtrl.Parent.Width - _refCtrl.Width;
			}
			if (_refCtrl.Location.Y + _refCtrl.Height > _refCtrl.Parent.Height)
			{
				_refCtrl.Visible = false;
				_refCtrl.Top = _refCtrl.Parent.Height - _refCtrl.Height;
			}
		}

		#region Methods
		#region function
		/// <summary>
		/// 显示或隐藏小把手
		/// </summary>
		/// <param name="bVisible">bool类型的参数，为true时显示小把手，反之则隐藏</param>
		internal void ShowHandles(bool bVisible)
		{
			InitHandles();
			for (int i = 0; i < 8; i++)
			{
				// A disabled handle stays hidden even when bVisible is true.
				bool bHandleVisibility = _arrEnableFlag[i] ? bVisible : false;
				_arrHandles[i].Visible = bHandleVisibility;
				if (bHandleVisibility)
				{
					// Raising the visible handles above their siblings keeps them from being
					// covered by the target or other controls.
					_arrHandles[i].BringToFront();
				}
			}
		}

		/// <summary>
		/// 是否选中控件，保证一次只操作一个控件
		/// </summary>
		/// <param name="bVisible">tru表示选中，反之则没有被选中</param>
		public void ShowHandlesAndSelect(bool bVisible)
		{
			ShowHandles(bVisible);
			// Every move and resize method returns early unless this flag is set.
			_bSelect = bVisible;
		}
		#endregion

		#region initialization
		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="moveControl">可拖放的控件</param>
		/// <param name="arrEnableFlag">bool类型的参数组，表示出现的小把手中哪些是可用的</param>
		private void Initialize(Control moveControl, bool[] arrEnableFlag)
		{
			_arrEnableFlag = arrEnableFlag;
			_refCtrl = moveControl;

			_refCtrl.MouseDown += new MouseEventHandler(Control_MouseDown);
			_refCtrl.MouseUp += new MouseEventHandler(Control_MouseUp);
			// Drags move the target only while the left button is held; deltas are taken from the
			// press point recorded in Control_MouseDown.
			_refCtrl.MouseMove += (sender, e) => { if (e.Button == MouseButtons.Left) ControlMove(_oPointClicked, e.Location); };
			_refCtrl.Click += new EventHandler(Control_Click);
		}
		#endregion

		#region without_move
		/// <summary>
		/// 移动控件
		/// </summary>
		/// <param name="keyCode">Keys，按键</param>
		private void ControlMove(Keys keyCode)
		{
			if (!_bSelect)  
			{
				return;
			}

			switch (keyCode)
			{
				case Keys.Left:
					_refCtrl.Left -= 1;
					break;
				case Keys.Up:
					_refCtrl.Top -= 1;
					break;
				case Keys.Right:
					_refCtrl.Left += 1;
					break;
				case Keys.Down:
					_refCtrl.Top += 1;
					break;
				case Keys.Delete:
					// Delete removes the handles, the target and its TextBox from their parents;
					// nothing is disposed here.
					for(int i = 0; i < 8; i++)
					{
				        _refCtrl.Parent.Controls.Remove(_arrHandles[i]);
					}
					_refCtrl.Parent.Controls.Remove(_refCtrl);
					_textbox.Parent.Controls.Remove(_textbox);
					break;
			}

			// Only arrow keys reach this step: they clamp the target inside its parent, then show
			// it again in case ControlLocality hid it.
			if(keyCode >= Keys.Left && keyCode <= Keys.Down )
			{
				ControlLocality();
				_refCtrl.Visible = true;
			}
		}

		/// <summary>
		/// 控件移动
		/// </summary>
		/// <param name="oldPt">移动前控件的位置</param>
		/// <param name="newPt">移动后的控件位置</param>
		private void ControlMove(Point oldPt, Point newPt)
		{
            if (!_bSelect) 
            {
            	return;
            }

			// For example, with Left 40, a press at x 10 and a move to x 13, the new X is 43.
			int iNewX = _refCtrl.Left + newPt.X - oldPt.X;
			int iNewY = _refCtrl.Top + newPt.Y - oldPt.Y;
			int iWidth = _refCtrl.Width;
			int iHeight = _refCtrl.Height;
			
			// Clamping against the parent's client area keeps the whole target inside it;
			// ControlLocality then applies its own check against the parent's full size.
			iNewX = iNewX < 0 ? 0 : (iNewX + iWidth > _refCtrl.Parent.ClientRectangle.Width ? 
			                         _refCtrl.Parent.ClientRectangle.Width - iWidth : iNewX);
			iNewY = iNewY < 0 ? 0 : (iNewY + iHeight > _refCtrl.Parent.ClientRectangle.Height ? 
			                         _refCtrl.Parent.ClientRectangle.Height - iHeight : iNewY);
			_refCtrl.Left = iNewX;
			_refCtrl.Top = iNewY;
			
			ControlLocality();
		}
		#endregion

		#region with_move
		/// <summary>
		/// 控件大小改变
		/// </summary>
		/// <param name="tabIndex">改变大小的箭头在控件所处的不同位置</param>
		/// <param name="keyCode">按下的按键</param>
		public void ControlSizeChanged(int tabIndex, Keys keyCode)
		{
			// Keyboard resizing applies only to the edge handles: 3 and 4 with Left and Right, 1
			// and 6 with Up and Down. Corner handles ignore keys, and no minimum size is enforced
			// here.
			if (!_bSelect)  
			{
				return;
			}
			switch(keyCode)
			{
				case Keys.Left:
				    if (tabIndex == 3)
				    {
				    	// Moving the left edge out by one pixel while widening by one keeps the
				    	// right edge fixed.
				    	refCtrl.Left -= 1;
				    	refCtrl.Width += 1;
				    }
				    else if (tabIndex == 4)
				    {
				    	refCtrl.Width -= 1;
				    }
					break;
				case Keys.Up:
				    if (tabIndex == 1)
				    {
				    	refCtrl.Top -= 1;
				    	refCtrl.Height += 1;
				    }
				    else if (tabIndex == 6) 
				    {
				    	refCtrl.Height -= 1;
				    }
					break;
				case Keys.Right:
				    if (tabIndex == 3)
				    {
				    	refCtrl.Left += 1;
				    	refCtrl.Width -= 1;
				    }
				    else if (tabIndex == 4) 
				    {
				    	refCtrl.Width += 1;
				    }
					
				    break;
				case Keys.Down:
				    if (tabIndex == 1)
				    {
				    	refCtrl.Top += 1;
				    	refCtrl.Height -= 1;
				    }
				    else if (tabIndex == 6) 
				    {
				    	refCtrl.Height += 1;
				    }
					break;
			}
		}

		/// <summary>
		/// 控件大小改变
		/// </summary>
		/// <param name="tabIndex">改变大小的箭头在控件所处的不同位置</param>
		/// <param name="oldPt">改变大小前的控件位置</param>
		/// <param name="newPt">改变大小后的控件位置</param>
		public void ControlSizeChanged(int tabIndex, Point oldPt, Point newPt)
		{
            if (!_bSelect) 
            {
            	return;
            }
            
			// The new bounds start from the current bounds and are adjusted by the pointer delta
			// for the side the handle controls.
			Rectangle refCtrlBounds = refCtrl.Bounds;
			int iNewX = refCtrlBounds.Left;
			int iNewY = refCtrlBounds.Top;
			int iWidth = refCtrlBounds.Width;
			int iHeight = refCtrlBounds.Height;
			
			switch (tabIndex)
			{
				case 0:
					// For example, with bounds (100,50,80,40) and a delta of (-5,-2), width
					// becomes 85 and height 42, so X = 180-85 = 95 and Y = 90-42 = 48. The right
					// and bottom edges stay where they were.
					iWidth = iWidth - (newPt.X - oldPt.X);
					iHeight = iHeight - (newPt.Y - oldPt.Y);
					
					// Values at or below MIN_SIZE become MIN_SIZE, so neither side shrinks below
					// 10 pixels.
					iWidth = iWidth > MIN_SIZE ? iWidth : MIN_SIZE;
					iHeight = iHeight > MIN_SIZE ? iHeight : MIN_SIZE;
					
					// Deriving the origin from Right and Bottom after clamping keeps the opposite
					// edges fixed even when the minimum size applies.
					iNewX = refCtrlBounds.Right - iWidth;
					iNewY = refCtrlBounds.Bottom - iHeight;
					break;
				case 1:
					iHeight = iHeight - (newPt.Y - oldPt.Y);
					iHeight = iHeight > MIN_SIZE ? iHeight : MIN_SIZE;
					iNewY = refCtrlBounds.Bottom - iHeight;
					break;
				case 2:
					// The right edge grows with the horizontal delta, and the top edge moves while
					// the bottom stays fixed.
					iWidth = iWidth + (newPt.X - oldPt.X);
					iHeight = iHeight - (newPt.Y - oldPt.Y);
					
					iWidth = iWidth > MIN_SIZE ? iWidth : MIN_SIZE;
					iHeight = iHeight > MIN_SIZE ? iHeight : MIN_SIZE;
					
					iNewY = refCtrlBounds.Bottom - iHeight;
					break;
				case 3:
					iWidth = iWidth - (newPt.X - oldPt.X);
					iWidth = iWidth > MIN_SIZE ? iWidth : MIN_SIZE;
					iNewX = refCtrlBounds.Right - iWidth;
					break;
				case 4:
					iWidth = iWidth + (newPt.X - oldPt.X);
					iWidth = iWidth > MIN_SIZE ? iWidth : MIN_SIZE;
					break;
				case 5:
					iWidth = iWidth - (newPt.X - oldPt.X);
					iHeight = iHeight + (newPt.Y - oldPt.Y);
					
					iWidth = iWidth > MIN_SIZE ? iWidth : MIN_SIZE;
					iHeight = iHeight > MIN_SIZE ? iHeight : MIN_SIZE;
					
					iNewX = refCtrlBounds.Right - iWidth;
					break;
				case 6:
					iHeight = iHeight + (newPt.Y - oldPt.Y);
					iHeight = iHeight > MIN_SIZE ? iHeight : MIN_SIZE;
					break;
				case 7:
					iWidth = iWidth + (newPt.X - oldPt.X);
					iHeight = iHeight + (newPt.Y - oldPt.Y);
					
					iWidth = iWidth > MIN_SIZE ? iWidth : MIN_SIZE;
					iHeight = iHeight > MIN_SIZE ? iHeight : MIN_SIZE;
					break;
			}
			
			// Only the origin is clamped to 0; width and height are kept as computed.
			iNewX = iNewX < 0 ? 0 : iNewX;
			iNewY = iNewY < 0 ? 0 : iNewY;

			refCtrl.SetBounds(iNewX, iNewY, iWidth, iHeight);
		}
		#endregion
		#endregion
	}
	#endregion
}
