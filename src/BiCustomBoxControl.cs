/*
 * Hosts a theme editor in two tabs: the first shows the BarPics or PanelPics passed to the
 * constructor, the second a BiColorBoxControl with a custom colour button. Picked colours fill
 * slots 24 to 29 of the colour box's arrKeys. The picker does nothing until proxy is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BiThemeTool {
	public class BiCustomBoxControl : System.Windows.Forms.UserControl {
		private BiIniOPProxy _proxy;

		//选择式样接口
		public UserControl pictureStyleControl;

		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private BiColorBoxControl biColorBoxControl1;
		private BiColorBoxControl biColorBoxControl2;
		private System.Windows.Forms.Button colorPicker;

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
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.biColorBoxControl2 = new BiColorBoxControl();
			this.biColorBoxControl1 = new BiColorBoxControl();
			this.colorPicker = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Location = new System.Drawing.Point(3, 3);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(287, 270);
			this.tabControl1.TabIndex = 6;
			// 
			// tabPage1
			// 
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(279, 244);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "式样";
			this.tabPage1.UseVisualStyleBackColor = true;
            // 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.colorPicker);
			this.tabPage2.Controls.Add(this.biColorBoxControl2);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(279, 244);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "颜色";
			this.tabPage2.UseVisualStyleBackColor = true;
            // 
			// biColorBoxControl2
			// 
			this.biColorBoxControl2.IParent = null;
			this.biColorBoxControl2.Location = new System.Drawing.Point(0, 0);
			this.biColorBoxControl2.Name = "biColorBoxControl2";
			this.biColorBoxControl2.proxy = null;
			this.biColorBoxControl2.Size = new System.Drawing.Size(233, 175);
			this.biColorBoxControl2.TabIndex = 2;
			// 
			// colorPicker
			// 
			this.colorPicker.Location = new System.Drawing.Point(6, 181);
			this.colorPicker.Name = "colorPicker";
			this.colorPicker.Size = new System.Drawing.Size(75, 23);
			this.colorPicker.TabIndex = 3;
			this.colorPicker.Text = "自定义颜色";
			this.colorPicker.UseVisualStyleBackColor = true;
			this.colorPicker.Click += new System.EventHandler(this.colorPicker_Click);
			// 
			// biColorBoxControl1
			// 
			this.biColorBoxControl1.arrKeys = null;
			this.biColorBoxControl1.IParent = null;
			this.biColorBoxControl1.Location = new System.Drawing.Point(6, 7);
			this.biColorBoxControl1.Name = "biColorBoxControl1";
			this.biColorBoxControl1.proxy = null;
			this.biColorBoxControl1.Size = new System.Drawing.Size(225, 258);
			this.biColorBoxControl1.TabIndex = 0;
			// 
			// BiCustomBoxControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl1);
			this.Name = "BiCustomBoxControl";
			this.Size = new System.Drawing.Size(334, 302);
			this.tabControl1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public BiCustomBoxControl() {
			InitializeComponent();
		}

		public BiCustomBoxControl(BarPics pic) {
			InitializeComponent();
			pictureStyleControl = pic;
			// AutoScroll lets an editor larger than the tab be scrolled. The colour box is given
			// the editor's runtime type through IParent.
			tabControl1.TabPages[0].Controls.Add(pic);
			tabControl1.TabPages[0].AutoScroll = true;
			biColorBoxControl.IParent = pic.GetType();
		}

		public BiCustomBoxControl(PanelPics pic) {
			InitializeComponent();
			pictureStyleControl = pic;
			// Same setup as the BarPics constructor, for a PanelPics editor.
			tabControl1.TabPages[0].Controls.Add(pic);
			tabControl1.TabPages[0].AutoScroll = true;
			biColorBoxControl.IParent = pic.GetType();
		}

		//选取颜色
		private void colorPicker_Click(object sender, EventArgs e) {
			if (_proxy == null) {
				return;
			}
			using (ColorDialog dlg = new ColorDialog()) {
				dlg.FullOpen = true;
				if (dlg.ShowDialog() == DialogResult.OK) {
					UpdateColorBox(dlg.Color);
				}
			}
		}

		//将颜色放入自定义颜色格，格满时前移
		private void UpdateColorBox(Color color) {
			// Fills the first empty slot from 24 to 29. When all six hold colours, they shift down
			// one and slot 24's colour is dropped. Example: full slots A to F plus a new G give B,
			// C, D, E, F, G. arrKeys needs at least 30 entries.
			bool full = true;
			using (Graphics g = biColorBoxControl.CreateGraphics()) {
				for (int i = 24; i < 30; i++) {
					if (biColorBoxControl.arrKeys[i].Color.Equals(Color.Empty)) {
						biColorBoxControl.arrKeys[i].Color = color;
						biColorBoxControl.arrKeys[i].DrawStyles(g);
						full = false;
						break;
					}
				}
				if (full) {
					for (int i = 24; i < 29; i++) {
						biColorBoxControl.arrKeys[i].Color = biColorBoxControl.arrKeys[i + 1].Color;
						biColorBoxControl.arrKeys[i].DrawStyles(g);
					}
					biColorBoxControl.arrKeys[29].Color = color;
					biColorBoxControl.arrKeys[29].DrawStyles(g);
				}
			}
		}

		public BiIniOPProxy proxy {
			get { return _proxy; }
			set { _proxy = value; }
		}

		//这是颜色面板
		public BiColorBoxControl biColorBoxControl {
			// Refers to biColorBoxControl2, the box placed on the colour tab.
			get { return biColorBoxControl2; }
			set { biColorBoxControl2 = value; }
		}
	}
}
