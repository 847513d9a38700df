using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace BiThemeTool {
	public class BaseControl : System.Windows.Forms.UserControl {
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		protected ThemeLoader _theme;//现在打开的主题
		protected BiIniOPProxy _proxy;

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
			// BaseControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "BaseControl";
			this.Size = new System.Drawing.Size(316, 299);
			this.ResumeLayout(false);

		}


		#endregion

		/// <summary>
		/// BaseControl的构造函数
		/// </summary>
		public BaseControl() {
			InitializeComponent();
		}

		/// <summary>
		/// 选取颜色面板
		/// </summary>
		/// <returns>选择的颜色</returns>
		protected Color colorPicker() {
			// Color.Empty is the result when the dialog is cancelled; callers test for it to mean
			// nothing was picked.
			Color color = new Color();
			using (ColorDialog dlg = new ColorDialog()) {
				dlg.FullOpen = true;
				if (dlg.ShowDialog() == DialogResult.OK) {
					color = dlg.Color;
				}
			}
			return color;
		}

		/// <summary>
		/// 刷新页面
		/// </summary>
		protected void KeyboardRefresh() {
			// Without a proxy the refresh is skipped.
			if (_proxy != null) {
				_proxy.Main.RefreshKeyboard();
			}
		}

		/// <summary>
		/// 修改trackBar的Value值
		/// </summary>
		/// <param name="bar">TrackBar类型的控件</param>
		/// <param name="color">颜色值</param>
		protected void UpdateP(TrackBar bar, Color color) {
			if (!color.Equals(Color.Empty)) {//颜色不为空白时，确定透明度是属于哪个级别的。设置给bar
				// Maps alpha 0..255 onto the trackbar's 0..10 with integer division: A=255 gives
				// 10, A=128 gives 5, A=25 gives 0.
				bar.Value = (color.A * 10) / 255;//这是让透明度恢复到它的有效范围。存进去的是 000 到 255.1到10的映射
			}
		}

		private void label4_Click(object sender, EventArgs e) {

		}
	}
}
