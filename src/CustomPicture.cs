/*
 * Lets the user crop an image with a draggable frame and scale the crop to a typed size. The
 * result goes to the bar or panel page that opened the dialog, as a new entry that keeps the
 * page's current settings. Which constructor ran decides the page, since exactly one of _barPics
 * and _panelPics is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BiThemeTool
{
    /// <summary>
    /// 图片编辑器：裁剪、缩放边框或面板的图片
    /// </summary>
    public class CustomPicture : System.Windows.Forms.Form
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

		#region Windows 窗体设计器生成的代码

		/// <summary> 
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent() {
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.panelFrame = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.WIDTH = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.HEIGHT = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.pictureBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.pictureBox1);
			this.panel1.Location = new System.Drawing.Point(12, 12);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(460, 330);
			this.panel1.TabIndex = 0;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Controls.Add(this.panelFrame);
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(100, 50);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// panelFrame
			// 
			this.panelFrame.BackColor = System.Drawing.Color.Transparent;
			this.panelFrame.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelFrame.Location = new System.Drawing.Point(0, 0);
			this.panelFrame.Name = "panelFrame";
			this.panelFrame.Size = new System.Drawing.Size(100, 50);
			this.panelFrame.TabIndex = 0;
			this.panelFrame.SizeChanged += new System.EventHandler(this.panelFrame_SizeChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 356);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(29, 12);
			this.label1.TabIndex = 1;
			this.label1.Text = "宽：";
			// 
			// WIDTH
			// 
			this.WIDTH.Location = new System.Drawing.Point(41, 353);
			this.WIDTH.Name = "WIDTH";
			this.WIDTH.Size = new System.Drawing.Size(50, 21);
			this.WIDTH.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(103, 356);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(29, 12);
			this.label2.TabIndex = 3;
			this.label2.Text = "高：";
			// 
			// HEIGHT
			// 
			this.HEIGHT.Location = new System.Drawing.Point(132, 353);
			this.HEIGHT.Name = "HEIGHT";
			this.HEIGHT.Size = new System.Drawing.Size(50, 21);
			this.HEIGHT.TabIndex = 4;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(397, 351);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 5;
			this.button1.Text = "确定";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// CustomPicture
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(484, 386);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.HEIGHT);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.WIDTH);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CustomPicture";
			this.Text = "图片编辑";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.pictureBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// 编辑边框图片
		/// </summary>
		/// <param name="owner">边框设置页面</param>
		/// <param name="img">要编辑的图片</param>
		public CustomPicture(BarPics owner, Image img) {
			_barPics = owner;
			Init(owner.Proxy, img);
		}

		/// <summary>
		/// 编辑面板图片
		/// </summary>
		/// <param name="owner">面板设置页面</param>
		/// <param name="img">要编辑的图片</param>
		public CustomPicture(PanelPics owner, Image img) {
			_panelPics = owner;
			Init(owner.Proxy, img);
		}

		//显示图片，裁剪框默认为整张图片
		private void Init(BiIniOPProxy proxy, Image img) {
			// Controls are created here, so this must come before anything below touches them.
			InitializeComponent();
			_img = img;
			pictureBox1.Image = img;
			panelFrame.Size = img.Size;
			// Filled explicitly because SizeChanged does not fire when the image is already
			// 100x50, the frame's designer size.
			WIDTH.Text = panelFrame.Width.ToString();
			HEIGHT.Text = panelFrame.Height.ToString();
			//裁剪框可以拖动和缩放
			_boundControl = new BiBoundControl(panelFrame, proxy);
			_boundControl.ShowHandlesAndSelect(true);
		}

		#region 字段
		private BarPics _barPics;
		private PanelPics _panelPics;
		private Image _img;
		private BiBoundControl _boundControl;

		private Panel panel1;
		private PictureBox pictureBox1;
		private Panel panelFrame;
		private Label label1;
		private TextBox WIDTH;
		private Label label2;
		private TextBox HEIGHT;
		private Button button1;
		#endregion

		#region 触发事件
		//裁剪框大小改变时，结果大小跟着改变
		private void panelFrame_SizeChanged(object sender, EventArgs e) {
			// Resizing the frame overwrites any typed size, so a size that differs from the crop
			// must be typed after the last drag.
			WIDTH.Text = panelFrame.Width.ToString();
			HEIGHT.Text = panelFrame.Height.ToString();
		}

		//确定：裁剪、缩放，交给所在页面
		private void button1_Click(object sender, EventArgs e) {
			int width, height;
			if (!int.TryParse(WIDTH.Text.Trim(), out width)
				|| !int.TryParse(HEIGHT.Text.Trim(), out height)
				|| width <= 0
				|| height <= 0) {
				MessageBox.Show("宽度或高度值有错误。");
				return;
			}
			Image img = BiUtil.GetPart(_img, 0, 0, panelFrame.Width, panelFrame.Height, panelFrame.Left, panelFrame.Top);
			// The typed size scales the crop: a 200x100 frame with 100 and 50 typed gives a
			// half-size image.
			img = BackEdit.ImgResize(img, new Size(width, height));
			string dir = AppDomain.CurrentDomain.BaseDirectory + BiConst.WorkingFolder;
			if (_barPics != null) {
				BiBar cur = _barPics.Proxy.ThemeLoader.BAR;
				BiBar bar = new BiBar(dir);
				bar.bar = img;
				// Settings are copied from the current bar so the new entry differs only in its
				// image.
				bar.B_INNER = cur.B_INNER;
				bar.B_BACK_NM = cur.B_BACK_NM;
				bar.B_PADDING = cur.B_PADDING;
				bar.B_SCALE = cur.B_SCALE;
				_barPics.Add(bar);
			} else {
				// Reached only through the PanelPics constructor, since _barPics is null there.
				BiPanel cur = _panelPics.Proxy.ThemeLoader.PANEL;
				BiPanel panel = new BiPanel(dir);
				panel.back = img;
				panel.P_SCALE = cur.P_SCALE;
				panel.P_BACK_NM = cur.P_BACK_NM;
				panel.P_INNER_RECT = cur.P_INNER_RECT;
				_panelPics.Add(panel);
			}
			Close();
		}
		#endregion
	}
}
