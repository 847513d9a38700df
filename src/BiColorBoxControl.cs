/*
 * Shows a grid of colour swatches. A click on a filled swatch writes its colour as the normal back
 * colour of either the bar or the panel in the shared theme, then asks the main window to redraw
 * the keyboard. The constructor lays out the swatches once, and both paint and click walk that
 * same array. IParent and proxy must therefore be set before the first click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BiThemeTool
{
	/// <summary>
	/// 颜色面板：24种预设颜色，6个自定义颜色
	/// </summary>
	public class BiColorBoxControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Thirty swatches in rows of six make five rows. The last one, index 29, spans x 186..216
		/// and y 110..130, which stays inside the 233x175 designer size.
		/// </summary>
		private const int KEY_COUNT = 30;       // 色块总数
		private const int KEY_COLUMNS = 6;      // 每行色块数
		private const int KEY_WIDTH = 30;       // 色块宽
		private const int KEY_HEIGHT = 20;      // 色块高
		private const int KEY_SPACE = 6;        // 色块间距

		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		/// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region 组件设计器生成的代码

		/// <summary> 
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent() {
			this.SuspendLayout();
			// 
			// BiColorBoxControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "BiColorBoxControl";
			this.Size = new System.Drawing.Size(233, 175);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.BiColorBoxControl_MouseClick);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// BiColorBoxControl的构造函数：前24格为MyColors的颜色，后6格为自定义颜色
		/// </summary>
		public BiColorBoxControl() {
			InitializeComponent();
			string[] names = Enum.GetNames(typeof(MyColors));
			_arrKeys = new BiColorKey[KEY_COUNT];
			for (int i = 0; i < KEY_COUNT; i++) {
				// Index i goes to column i % 6 and row i / 6. For i = 7 that is column 1, row 1,
				// giving a 30x20 rectangle at (42, 32).
				Rectangle rect = new Rectangle(KEY_SPACE + i % KEY_COLUMNS * (KEY_WIDTH + KEY_SPACE),
					KEY_SPACE + i / KEY_COLUMNS * (KEY_HEIGHT + KEY_SPACE), KEY_WIDTH, KEY_HEIGHT);
				// Swatches past the number of MyColors names stay Color.Empty and act as blank
				// slots.
				_arrKeys[i] = new BiColorKey(rect, i < names.Length ? Color.FromName(names[i]) : Color.Empty);
			}
		}

		//界面绘制
		protected override void OnPaint(PaintEventArgs pea) {
			base.OnPaint(pea);
			foreach (BiColorKey key in _arrKeys) {
				key.DrawStyles(pea.Graphics);
			}
		}

		#region 字段，属性
		private Type _iParent;
		private BiIniOPProxy _proxy;
		private BiColorKey[] _arrKeys;

		/// <summary>
		/// 所在页面的类型（BarPics或PanelPics）
		/// </summary>
		public Type IParent {
			get { return _iParent; }
			set { _iParent = value; }
		}

		/// <summary>
		/// 主题IO
		/// </summary>
		public BiIniOPProxy proxy {
			get { return _proxy; }
			set { _proxy = value; }
		}

		/// <summary>
		/// 色块
		/// </summary>
		public BiColorKey[] arrKeys {
			get { return _arrKeys; }
			set { _arrKeys = value; }
		}
		#endregion

		//选取颜色：设置边框或面板的背景色
		private void BiColorBoxControl_MouseClick(object sender, MouseEventArgs e) {
			foreach (BiColorKey key in _arrKeys) {
				// Swatches do not overlap, so at most one matches, and blank slots ignore clicks.
				if (key.Rect.Contains(e.Location) && key.Color != Color.Empty) {
					if (_iParent == typeof(BarPics)) {
						_proxy.ThemeLoader.BAR.B_BACK_NM = key.Color;
					} else if (_iParent == typeof(PanelPics)) {
						_proxy.ThemeLoader.PANEL.P_BACK_NM = key.Color;
					}
					// The keyboard is redrawn after any hit, even when IParent is neither page
					// type and nothing was written.
					_proxy.Main.RefreshKeyboard();
				}
			}
		}
	}

	/// <summary>
	/// 颜色面板上的一个色块
	/// </summary>
	public class BiColorKey
	{
		private Rectangle _rect;
		private Color _color;

		/// <param name="rect">色块在面板上的位置</param>
		/// <param name="color">色块的颜色，Color.Empty为空格</param>
		public BiColorKey(Rectangle rect, Color color) {
			_rect = rect;
			_color = color;
		}

		/// <summary>
		/// 色块在面板上的位置
		/// </summary>
		public Rectangle Rect {
			get { return _rect; }
		}

		/// <summary>
		/// 色块的颜色
		/// </summary>
		public Color Color {
			get { return _color; }
			set { _color = value; }
		}

		/// <summary>
		/// 绘制色块：有颜色时填充，空格只画边框
		/// </summary>
		public void DrawStyles(Graphics g) {
			// Blank swatches get only the gray outline, which is drawn after the fill so it stays
			// visible on filled ones.
			if (_color != Color.Empty) {
				using (SolidBrush brush = new SolidBrush(_color)) {
					g.FillRectangle(brush, _rect);
				}
			}
			g.DrawRectangle(Pens.Gray, _rect);
		}
	}
}
