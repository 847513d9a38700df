/*
 * Edits the panel background of the theme held by a BiIniOPProxy: its picture, its scale mode and
 * its inner rectangle. UpdateConf copies ThemeLoader.PANEL into the controls. button1 takes an
 * image through CustomPicture. 确定 (button2) checks the four rectangle fields in UpdatePanel,
 * writes the scale and rectangle into the held BiPanel, stores it back as ThemeLoader.PANEL and
 * has the main window redraw the keyboard. _panel is the state these paths share, and while it is
 * null 确定 does nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BiThemeTool
{
    /// <summary>
    /// 面板背景图设置
    /// </summary>
    public class PanelPics : System.Windows.Forms.UserControl
    {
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
			this.button1 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SCALE = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.INNER_RECT0 = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.INNER_RECT1 = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.INNER_RECT2 = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.INNER_RECT3 = new System.Windows.Forms.TextBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.button2 = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(3, 3);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "设置图片";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(84, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(65, 12);
			this.label1.TabIndex = 1;
			this.label1.Text = "缩放模式：";
			// 
			// SCALE
			// 
			this.SCALE.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.SCALE.FormattingEnabled = true;
			this.SCALE.Items.AddRange(new object[] {
				"0：NORMAL",
				"1：FIT",
				"3：TILE",
				"4：SCALE",
				"5：CENTER",
				"9：NPATCH",
				"10：COLOR"});
			this.SCALE.Location = new System.Drawing.Point(150, 4);
			this.SCALE.Name = "SCALE";
			this.SCALE.Size = new System.Drawing.Size(101, 20);
			this.SCALE.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(3, 35);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(107, 12);
			this.label2.TabIndex = 3;
			this.label2.Text = "内框(INNER_RECT)：";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(3, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(23, 12);
			this.label3.TabIndex = 4;
			this.label3.Text = "X：";
			// 
			// INNER_RECT0
			// 
			this.INNER_RECT0.Location = new System.Drawing.Point(24, 53);
			this.INNER_RECT0.Name = "INNER_RECT0";
			this.INNER_RECT0.Size = new System.Drawing.Size(34, 21);
			this.INNER_RECT0.TabIndex = 5;
			this.INNER_RECT0.Text = "0";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(64, 56);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(23, 12);
			this.label4.TabIndex = 6;
			this.label4.Text = "Y：";
			// 
			// INNER_RECT1
			// 
			this.INNER_RECT1.Location = new System.Drawing.Point(85, 53);
			this.INNER_RECT1.Name = "INNER_RECT1";
			this.INNER_RECT1.Size = new System.Drawing.Size(34, 21);
			this.INNER_RECT1.TabIndex = 7;
			this.INNER_RECT1.Text = "0";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(125, 56);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(29, 12);
			this.label5.TabIndex = 8;
			this.label5.Text = "宽：";
			// 
			// INNER_RECT2
			// 
			this.INNER_RECT2.Location = new System.Drawing.Point(152, 53);
			this.INNER_RECT2.Name = "INNER_RECT2";
			this.INNER_RECT2.Size = new System.Drawing.Size(34, 21);
			this.INNER_RECT2.TabIndex = 9;
			this.INNER_RECT2.Text = "0";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(190, 56);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(29, 12);
			this.label6.TabIndex = 10;
			this.label6.Text = "高：";
			// 
			// INNER_RECT3
			// 
			this.INNER_RECT3.Location = new System.Drawing.Point(217, 53);
			this.INNER_RECT3.Name = "INNER_RECT3";
			this.INNER_RECT3.Size = new System.Drawing.Size(34, 21);
			this.INNER_RECT3.TabIndex = 11;
			this.INNER_RECT3.Text = "0";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(3, 80);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(232, 115);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox1.TabIndex = 12;
			this.pictureBox1.TabStop = false;
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(160, 203);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 13;
			this.button2.Text = "确定";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// PanelPics
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.button2);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.INNER_RECT3);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.INNER_RECT2);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.INNER_RECT1);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.INNER_RECT0);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.SCALE);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button1);
			this.Name = "PanelPics";
			this.Size = new System.Drawing.Size(254, 242);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// PanelPics的构造函数
		/// </summary>
		/// <param name="proxy">BiIniOPProxy转换器</param>
		public PanelPics(BiIniOPProxy proxy) {
			// The controls must exist before UpdateConf fills them, so InitializeComponent runs
			// first.
			InitializeComponent();
			this._proxy = proxy;
			UpdateConf();
		}

		//清空页面
		private void ClearConf() {
			// With index -1 no scale mode is shown, and UpdatePanel later turns that into -1.
			SCALE.SelectedIndex = -1;
			INNER_RECT0.Text = "0";
			INNER_RECT1.Text = "0";
			INNER_RECT2.Text = "0";
			INNER_RECT3.Text = "0";
			pictureBox1.Image = null;
			// Dropping the panel makes 确定 a no-op until UpdateConf or Add supplies one.
			_panel = null;
		}

		//更新配置信息
		public void UpdateConf() {
			// Clearing first means a missing proxy leaves the page blank with zeros rather than
			// showing the previous theme.
			ClearConf();
			if (_proxy != null) {
				_panel = _proxy.ThemeLoader.PANEL;
				// A P_SCALE with no matching item, such as -1, leaves the box unselected.
				foreach (string item in SCALE.Items) {
					if (GetScale(item) == _panel.P_SCALE) {
						SCALE.SelectedItem = item;
					}
				}
				INNER_RECT0.Text = _panel.P_INNER_RECT.X.ToString();
				INNER_RECT1.Text = _panel.P_INNER_RECT.Y.ToString();
				INNER_RECT2.Text = _panel.P_INNER_RECT.Width.ToString();
				INNER_RECT3.Text = _panel.P_INNER_RECT.Height.ToString();
				pictureBox1.Image = _panel.back;
			}
		}

		/// <summary>
		/// 添加面板，用于“添加”功能
		/// </summary>
		/// <param name="panel">添加的BiPanel</param>
		public void Add(BiPanel panel) {
			// Only the panel and preview change here; the text fields keep their values, and 确定
			// applies them to this panel.
			_panel = panel;
			pictureBox1.Image = _panel.back;
		}

		#region 字段，属性
		private BiIniOPProxy _proxy;
		private BiPanel _panel;

		/// <summary>
		/// 主题IO
		/// </summary>
		public BiIniOPProxy Proxy {
			get { return _proxy; }
			set { _proxy = value; }
		}

		#endregion

		#region 触发事件
		private Button button1;
		private Label label1;
		private ComboBox SCALE;
		private Label label2;
		private Label label3;
		private TextBox INNER_RECT0;
		private Label label4;
		private TextBox INNER_RECT1;
		private Label label5;
		private TextBox INNER_RECT2;
		private Label label6;
		private TextBox INNER_RECT3;
		private PictureBox pictureBox1;
		private Button button2;

		//设置图片
		private void button1_Click(object sender, EventArgs e)
		{
			Image img = null;
			OpenFileDialog ofdOpen = new OpenFileDialog();
			ofdOpen.Filter = "*.jpg,*.jpeg,*.bmp,*.gif,*.png" +
                            "|*.jpg;*.jpeg;*.bmp;*.gif;*.png";
			// The dialog result is not read; only the chosen file name decides whether an image is
			// opened.
			ofdOpen.ShowDialog();
			if (ofdOpen.FileName != "openFileDialog1"
				&& ofdOpen.FileName != "")
			{
				img = Image.FromFile(ofdOpen.FileName);
				//打开一个图形编辑器。可以进行裁剪、缩放处理。
				CustomPicture form = new CustomPicture( this,  img);
				form.StartPosition = FormStartPosition.CenterScreen;
				form.ShowDialog();
				form.Dispose();
			}
			ofdOpen.Dispose();
		}

		//确认
		private void button2_Click(object sender, EventArgs e)
		{
			// The short-circuit means UpdatePanel never touches a null panel.
			if (_panel != null
				&& UpdatePanel())
			{
				//修改SCALE、INNER_RECT后，刷新界面
				_proxy.ThemeLoader.PANEL = _panel;
				_proxy.Main.RefreshKeyboard();
			}
		}

		#region 自定义方法
		private bool UpdatePanel() {
			int x, y, width, height;//分解
			x = 0;
			// An empty field counts as 0, and surrounding spaces are trimmed, so " 12 " gives 12;
			// a field holding only spaces fails to parse and is rejected.
			if ( INNER_RECT0.Text != "" && !int.TryParse( INNER_RECT0.Text.Trim(), out x) ) {
				return ShowMessage();
			}
			y = 0;
			if ( INNER_RECT1.Text != "" && !int.TryParse( INNER_RECT1.Text.Trim(), out y) ) {
				return ShowMessage();
			}
			width = 0;
			if ( INNER_RECT2.Text != "" && !int.TryParse( INNER_RECT2.Text.Trim(), out width) ) {
				return ShowMessage();
			}
			height = 0;
			if ( INNER_RECT3.Text != "" && !int.TryParse( INNER_RECT3.Text.Trim(), out height) ) {
				return ShowMessage();
			}
			//更新，未选择缩放模式时为-1
			_panel.P_SCALE = SCALE.SelectedItem == null ? -1 : GetScale((string)SCALE.SelectedItem);
			_panel.P_INNER_RECT = new Rectangle(x, y, width, height);
			return true;
		}

		//"9：NPATCH"取出9
		private int GetScale(string item) {
			// The number before the full-width colon is the mode, so "10：COLOR" gives 10; each
			// item must contain that colon.
			return int.Parse(item.Substring(0, item.IndexOf("：")));
		}

		/// <summary>
		/// It always returns false, so each failed check can report the error and end UpdatePanel
		/// in one statement.
		/// </summary>
		private bool ShowMessage() {
			MessageBox.Show("INNER_RECT值有错误。");
			return false;
		}

		#endregion
		#endregion
	}
}
