/*
 * Edits the padding of the theme's border image ("bar"). Four text boxes hold the left, top, right
 * and bottom values as B_PADDING indexes 0 to 3, and a picture box previews the image cut down by
 * them. UpdateConf copies the BiBar from the proxy's ThemeLoader into _bar and into the boxes.
 * UpdatePic validates the boxes, writes them into _bar and redraws the preview. The confirm button
 * then stores _bar back on the ThemeLoader and asks the main window to redraw the keyboard.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BiThemeTool
{
    /// <summary>
    /// 主界面边框设置
    /// </summary>
    public class BarPics : System.Windows.Forms.UserControl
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
			this.PADDING1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.button2 = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.PADDING3 = new System.Windows.Forms.TextBox();
			this.PADDING0 = new System.Windows.Forms.TextBox();
			this.PADDING2 = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(3, 25);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "设置图片";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// PADDING1
			// 
			this.PADDING1.Location = new System.Drawing.Point(131, 3);
			this.PADDING1.Name = "PADDING1";
			this.PADDING1.Size = new System.Drawing.Size(34, 21);
			this.PADDING1.TabIndex = 32;
			this.PADDING1.Text = "0";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(84, 10);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(53, 12);
			this.label1.TabIndex = 31;
			this.label1.Text = "上边距：";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(3, 71);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(232, 115);
			this.pictureBox1.TabIndex = 33;
			this.pictureBox1.TabStop = false;
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(160, 203);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 34;
			this.button2.Text = "确定";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(84, 38);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(53, 12);
			this.label2.TabIndex = 35;
			this.label2.Text = "下边距：";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(171, 10);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(53, 12);
			this.label3.TabIndex = 36;
			this.label3.Text = "左边距：";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(171, 38);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(53, 12);
			this.label4.TabIndex = 37;
			this.label4.Text = "右边距：";
			// 
			// PADDING3
			// 
			this.PADDING3.Location = new System.Drawing.Point(131, 35);
			this.PADDING3.Name = "PADDING3";
			this.PADDING3.Size = new System.Drawing.Size(34, 21);
			this.PADDING3.TabIndex = 38;
			this.PADDING3.Text = "0";
			// 
			// PADDING0
			// 
			this.PADDING0.Location = new System.Drawing.Point(219, 3);
			this.PADDING0.Name = "PADDING0";
			this.PADDING0.Size = new System.Drawing.Size(32, 21);
			this.PADDING0.TabIndex = 39;
			this.PADDING0.Text = "0";
			// 
			// PADDING2
			// 
			this.PADDING2.Location = new System.Drawing.Point(219, 35);
			this.PADDING2.Name = "PADDING2";
			this.PADDING2.Size = new System.Drawing.Size(32, 21);
			this.PADDING2.TabIndex = 40;
			this.PADDING2.Text = "0";
			// 
			// BarPics
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.PADDING2);
			this.Controls.Add(this.PADDING0);
			this.Controls.Add(this.PADDING3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.PADDING1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button1);
			this.Name = "BarPics";
			this.Size = new System.Drawing.Size(254, 242);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// BarPics的构造函数
		/// </summary>
		/// <param name="proxy">BiIniOPProxy转换器</param>
		public BarPics(BiIniOPProxy proxy) {
			// InitializeComponent must run first, because UpdateConf writes into the text boxes
			// and picture box it creates.
			InitializeComponent();
			this._proxy = proxy;
			UpdateConf();
		}

		//界面绘制
		protected override void OnPaint(PaintEventArgs pea) {
			base.OnPaint(pea);
		}

		//清空页面
		private void ClearConf() {
			// Every box is reset to "0" and the preview and _bar are dropped, so nothing from a
			// previously loaded theme survives when the new one has no padding or image.
			PADDING0.Text = "0"; 
			PADDING1.Text = "0";
			PADDING2.Text = "0";
			PADDING3.Text = "0";
			pictureBox1.Image = null;
			_bar = null;
		}

		//更新配置信息
		public void UpdateConf() {
			ClearConf();
			if (_proxy != null) {
				_bar = _proxy.ThemeLoader.BAR;
				if ( _bar.B_PADDING != null ) {
					PADDING0.Text = _bar.B_PADDING[0].ToString();
					PADDING1.Text = _bar.B_PADDING[1].ToString();
					PADDING2.Text = _bar.B_PADDING[2].ToString();
					PADDING3.Text = _bar.B_PADDING[3].ToString();
				}
				UpdatePic();
			}
		}

		/// <summary>
		/// 添加边框，用于“添加”功能
		/// </summary>
		/// <param name="bar">添加的BiBar</param>
		public void Add(BiBar bar) {
			// The boxes are not reset, so the padding already typed is applied to the new image.
			_bar = bar;
			UpdatePic();
		}

		#region 字段，属性
		private BiIniOPProxy _proxy;
		private BiBar _bar;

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
		private TextBox PADDING1;
		private Label label1;
		private PictureBox pictureBox1;
		private Button button2;
		private Label label2;
		private Label label3;
		private Label label4;
		private TextBox PADDING3;
		private TextBox PADDING0;
		private TextBox PADDING2;

		//设置图片
		private void button1_Click(object sender, EventArgs e)
		{
			Image img = null;
			OpenFileDialog ofdOpen = new OpenFileDialog();
			ofdOpen.Filter = "*.jpg,*.jpeg,*.bmp,*.gif,*.png" +
                            "|*.jpg;*.jpeg;*.bmp;*.gif;*.png";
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
			// UpdatePic must succeed first. It has already written the validated padding into
			// _bar, and on invalid input nothing is stored or redrawn.
			if (_bar != null
				&& UpdatePic())
			{
				//修改PADING后，刷新界面
				_proxy.ThemeLoader.BAR = _bar;
				_proxy.Main.RefreshKeyboard();
			}
		} 

		#region 自定义方法
		private bool UpdatePic() {
			if (_bar != null && _bar.bar != null) {
				int padding0, padding1, padding2, padding3;//分解
				padding0 = 0;
				// An empty box counts as 0. Text of only spaces is not empty, though: it trims to
				// "" and fails TryParse, so it shows the error.
				if ( PADDING0.Text != "" && !int.TryParse( PADDING0.Text.Trim(), out padding0) ) {
					return ShowMessage();
				}
				padding1 = 0;
				if ( PADDING1.Text != "" && !int.TryParse( PADDING1.Text.Trim(), out padding1) ) {
					return ShowMessage();
				}
				padding2 = 0;
				if (PADDING2.Text != "" &&  !int.TryParse( PADDING2.Text.Trim(), out padding2)) {
					return ShowMessage();
				}
				padding3 = 0;
				if ( PADDING3.Text != "" && !int.TryParse( PADDING3.Text.Trim(), out padding3)) {
					return ShowMessage();
				}
				int width = _bar.bar.Width;
				int height = _bar.bar.Height;
				int wNew = width - padding0 - padding2;
				int hNew = height - padding3;
				// The top value is only checked here and not used for the crop: it may not exceed
				// the height left after the bottom padding. Example with a 200x100 image, left 10,
				// right 20, bottom 5: wNew is 170 and hNew is 95, and any top above 95 is
				// rejected.
				if ( padding0 < 0
					|| padding1 < 0
					|| padding2 < 0
					|| padding3 < 0
					|| wNew <= 0
					|| hNew <= 0
					|| padding0 - width > 0
					|| padding1 - ( height - padding3 ) > 0) {
					return ShowMessage();
				}
				if ( _bar.B_PADDING == null ) {
					_bar.B_PADDING = new int[4];
				}
				//更新
				_bar.B_PADDING[0] = padding0;
				_bar.B_PADDING[1] = padding1;
				_bar.B_PADDING[2] = padding2;
				_bar.B_PADDING[3] = padding3;
				// GetPart gets the width reduced by the left and right values, the height reduced
				// by the bottom value, and the left value. Zoom fits the result into the fixed
				// 232x115 box.
				pictureBox1.Image = BiUtil.GetPart(_bar.bar, 0, 0, width - padding0 - padding2, height - padding3, padding0, 0);
				pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns false so each failed check can report and leave UpdatePic in one statement.
		/// </summary>
		private bool ShowMessage() {
			MessageBox.Show("PADDING值有错误。");
			return false;
		}

		#endregion
		#endregion
	}
}
