/*
 * Edits the four candidate colours of the loaded theme: normal and highlighted background, and
 * normal and highlighted font. UpdateConf must run first, since it stores the proxy and theme and
 * shows the current colours on the swatches. Each swatch click then picks a colour, applies its
 * trackbar's alpha, writes the result to the theme and calls KeyboardRefresh.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BiThemeTool
{
	/// <summary>
	/// Panel for the candidate word (候选字) colours. Each swatch label is paired with a
	/// trackbar that sets the alpha of the next picked colour.
	/// </summary>
	public class CandControl : BaseControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;
		private Label label1;
		private Label BACK_NM;
		private Label label3;
		private Label BACK_HL;
		private Label label5;
		private Label FONT_NM;
		private Label label7;
		private Label FONT_HL;
		private Label label4;
		/// <summary>
		/// Each trackbar starts at 10, so colours picked before moving it are fully opaque.
		/// </summary>
		private TrackBar BACK_NM_P;
		private TrackBar BACK_HL_P;
		private TrackBar FONT_NM_P;
		private TrackBar FONT_HL_P;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.FONT_HL = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.FONT_NM = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.BACK_HL = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.BACK_NM = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.BACK_NM_P = new System.Windows.Forms.TrackBar();
			this.BACK_HL_P = new System.Windows.Forms.TrackBar();
			this.FONT_NM_P = new System.Windows.Forms.TrackBar();
			this.FONT_HL_P = new System.Windows.Forms.TrackBar();
			this.label4 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.BACK_NM_P)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.BACK_HL_P)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.FONT_NM_P)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.FONT_HL_P)).BeginInit();
			this.SuspendLayout();
			// 
			// FONT_HL
			// 
			this.FONT_HL.BackColor = System.Drawing.SystemColors.Control;
			this.FONT_HL.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.FONT_HL.Location = new System.Drawing.Point(103, 175);
			this.FONT_HL.Name = "FONT_HL";
			this.FONT_HL.Size = new System.Drawing.Size(50, 20);
			this.FONT_HL.TabIndex = 7;
			this.FONT_HL.Text = "选色";
			this.FONT_HL.Click += new System.EventHandler(this.FONT_HL_Click);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(8, 176);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(89, 12);
			this.label7.TabIndex = 6;
			this.label7.Text = "高亮状态字体色";
			// 
			// FONT_NM
			// 
			this.FONT_NM.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.FONT_NM.Location = new System.Drawing.Point(103, 137);
			this.FONT_NM.Name = "FONT_NM";
			this.FONT_NM.Size = new System.Drawing.Size(50, 20);
			this.FONT_NM.TabIndex = 5;
			this.FONT_NM.Text = "选色";
			this.FONT_NM.Click += new System.EventHandler(this.FONT_NM_Click);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(8, 137);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(89, 12);
			this.label5.TabIndex = 4;
			this.label5.Text = "正常状态字体色";
			// 
			// BACK_HL
			// 
			this.BACK_HL.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.BACK_HL.Location = new System.Drawing.Point(103, 99);
			this.BACK_HL.Name = "BACK_HL";
			this.BACK_HL.Size = new System.Drawing.Size(50, 20);
			this.BACK_HL.TabIndex = 3;
			this.BACK_HL.Text = "选色";
			this.BACK_HL.Click += new System.EventHandler(this.BACK_HL_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(8, 99);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(89, 12);
			this.label3.TabIndex = 2;
			this.label3.Text = "高亮状态背景色";
			// 
			// BACK_NM
			// 
			this.BACK_NM.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.BACK_NM.Location = new System.Drawing.Point(103, 63);
			this.BACK_NM.Name = "BACK_NM";
			this.BACK_NM.Size = new System.Drawing.Size(50, 20);
			this.BACK_NM.TabIndex = 1;
			this.BACK_NM.Text = "选色";
			this.BACK_NM.Click += new System.EventHandler(this.BACK_NM_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 63);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(89, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "正常状态背景色";
			// 
			// BACK_NM_P
			// 
			this.BACK_NM_P.BackColor = System.Drawing.Color.White;
			this.BACK_NM_P.Location = new System.Drawing.Point(181, 63);
			this.BACK_NM_P.Name = "BACK_NM_P";
			this.BACK_NM_P.Size = new System.Drawing.Size(70, 45);
			this.BACK_NM_P.TabIndex = 8;
			this.BACK_NM_P.Value = 10;
			// 
			// BACK_HL_P
			// 
			this.BACK_HL_P.BackColor = System.Drawing.Color.White;
			this.BACK_HL_P.Location = new System.Drawing.Point(181, 99);
			this.BACK_HL_P.Name = "BACK_HL_P";
			this.BACK_HL_P.Size = new System.Drawing.Size(70, 45);
			this.BACK_HL_P.TabIndex = 9;
			this.BACK_HL_P.Value = 10;
			// 
			// FONT_NM_P
			// 
			this.FONT_NM_P.BackColor = System.Drawing.Color.White;
			this.FONT_NM_P.Location = new System.Drawing.Point(181, 137);
			this.FONT_NM_P.Name = "FONT_NM_P";
			this.FONT_NM_P.Size = new System.Drawing.Size(70, 45);
			this.FONT_NM_P.TabIndex = 10;
			this.FONT_NM_P.Value = 10;
			// 
			// FONT_HL_P
			// 
			this.FONT_HL_P.BackColor = System.Drawing.Color.White;
			this.FONT_HL_P.Location = new System.Drawing.Point(181, 176);
			this.FONT_HL_P.Name = "FONT_HL_P";
			this.FONT_HL_P.Size = new System.Drawing.Size(70, 45);
			this.FONT_HL_P.TabIndex = 11;
			this.FONT_HL_P.Value = 10;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(189, 33);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(41, 12);
			this.label4.TabIndex = 12;
			this.label4.Text = "透明度";
			// 
			// CandControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label4);
			this.Controls.Add(this.FONT_HL_P);
			this.Controls.Add(this.FONT_NM_P);
			this.Controls.Add(this.BACK_HL_P);
			this.Controls.Add(this.BACK_NM_P);
			this.Controls.Add(this.FONT_HL);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.FONT_NM);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.BACK_HL);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.BACK_NM);
			this.Controls.Add(this.label1);
			this.Name = "CandControl";
			((System.ComponentModel.ISupportInitialize)(this.BACK_NM_P)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.BACK_HL_P)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.FONT_NM_P)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.FONT_HL_P)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		public CandControl()
		{
			InitializeComponent();
		}
		/// <summary>
		/// 更新配置文件
		/// </summary>
		public void UpdateConf(BiIniOPProxy proxy)
		{
			base._proxy = proxy;
			this._theme = proxy.ThemeLoader;
			// With no theme loaded, the swatches keep their designer look.
			if (_theme != null)
			{
				this.BACK_NM.BackColor = _theme.C_BACK_NM;
				UpdateP(BACK_NM_P, _theme.C_BACK_NM);
				this.BACK_HL.BackColor = _theme.C_BACK_HL;
				UpdateP(BACK_HL_P, _theme.C_BACK_HL);
				this.FONT_NM.BackColor = _theme.C_FONT_NM;
				UpdateP(FONT_NM_P, _theme.C_FONT_NM);
				this.FONT_HL.BackColor = _theme.C_FONT_HL;
				UpdateP(FONT_HL_P, _theme.C_FONT_HL);
			}
		}

		private void BACK_NM_Click(object sender, EventArgs e)
		{
			Color color = colorPicker();
			// Color.Empty means nothing was picked, and the theme is left unchanged.
			if (color != Color.Empty)
			{
				// The trackbar (0..10) is scaled to an alpha of 0..255 with integer division.
				int n = 255 * BACK_NM_P.Value / 10;
				// Multiplying before dividing matters: a value of 7 gives 1785 / 10 = 178, where
				// 255 * (7 / 10) would be 0. FromArgb keeps the picked red, green and blue and
				// replaces only the alpha.
				Color nColor = Color.FromArgb(n, color);
				_theme.C_BACK_NM = nColor;
				this.BACK_NM.BackColor = nColor;
				// The theme is written before the refresh so the redraw sees the new colour.
				KeyboardRefresh();
			}
		}
		private void BACK_HL_Click(object sender, EventArgs e)
		{
			Color color = colorPicker();
			if (color != Color.Empty)
			{
				// Same alpha scaling as the normal background; a value of 5 gives 127.
				int n = 255 * BACK_HL_P.Value / 10;
				Color nColor = Color.FromArgb(n, color);
				_theme.C_BACK_HL = nColor;
				this.BACK_HL.BackColor = nColor;
				KeyboardRefresh();
			}
		}
		private void FONT_NM_Click(object sender, EventArgs e)
		{
			Color color = colorPicker();
			if (color != Color.Empty)
			{
				int n = 255 * FONT_NM_P.Value / 10;
				Color nColor = Color.FromArgb(n, color);
				_theme.C_FONT_NM = nColor;
				this.FONT_NM.BackColor = nColor;
				KeyboardRefresh();
			}
		}
		private void FONT_HL_Click(object sender, EventArgs e)
		{
			Color color = colorPicker();
			if (color != Color.Empty)
			{
				int n = 255 * FONT_HL_P.Value / 10;
				Color nColor = Color.FromArgb(n, color);
				_theme.C_FONT_HL = nColor;
				this.FONT_HL.BackColor = nColor;
				KeyboardRefresh();
			}
		}
	}
}
