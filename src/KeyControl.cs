/*
 * A settings panel for keyboard colours: normal and highlighted key background, normal and
 * highlighted key font, and a line colour. Each colour has a swatch label and an opacity trackbar.
 * UpdateConf fills the swatches and trackbars from the proxy's ThemeLoader. Clicking a swatch
 * picks a colour, combines it with the matching trackbar's opacity, writes it back to the theme
 * and updates the swatch.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BiThemeTool
{
      public class KeyControl : BaseControl
      {
          private IContainer components;
          private Label label1;
          private Label BACK_NM;
          private Label label3;
          private Label BACK_HL;
          private Label label5;
          private Label FONT_NM;
          private Label label7;
          private Label FONT_HL;
          private Label label2;
          private TrackBar BACK_NM_P;
          private TrackBar BACK_HL_P;
          private TrackBar FONT_NM_P;
          private TrackBar FONT_HL_P;

          private Label label6;
          private Label label4;
          private Label label8;
          private Label label9;
          private TrackBar LINE_FONT_NM_P;
          private Label LINE_FONT_NM;
          private Label label11;
          protected override void Dispose(bool disposing)
          {
              if (disposing && (this.components != null))
              {
                  this.components.Dispose();
              }
              base.Dispose(disposing);
          }
          /// <summary>
          /// BACK_NM_P and BACK_HL_P are hidden, so the user cannot move them; the alpha for those
          /// two colours comes from whatever value UpdateP last set.
          /// </summary>
          private void InitializeComponent()
          {
              this.FONT_HL_P = new System.Windows.Forms.TrackBar();
              this.FONT_NM_P = new System.Windows.Forms.TrackBar();
              this.BACK_HL_P = new System.Windows.Forms.TrackBar();
              this.BACK_NM_P = new System.Windows.Forms.TrackBar();
              this.label2 = new System.Windows.Forms.Label();
              this.FONT_HL = new System.Windows.Forms.Label();
              this.label7 = new System.Windows.Forms.Label();
              this.FONT_NM = new System.Windows.Forms.Label();
              this.label5 = new System.Windows.Forms.Label();
              this.BACK_HL = new System.Windows.Forms.Label();
              this.label3 = new System.Windows.Forms.Label();
              this.BACK_NM = new System.Windows.Forms.Label();
              this.label1 = new System.Windows.Forms.Label();
              this.label6 = new System.Windows.Forms.Label();
              this.label4 = new System.Windows.Forms.Label();
              this.label8 = new System.Windows.Forms.Label();
              this.label9 = new System.Windows.Forms.Label();
              this.LINE_FONT_NM_P = new System.Windows.Forms.TrackBar();
              this.LINE_FONT_NM = new System.Windows.Forms.Label();
              this.label11 = new System.Windows.Forms.Label();
              ((System.ComponentModel.ISupportInitialize)(this.FONT_HL_P)).BeginInit();
              ((System.ComponentModel.ISupportInitialize)(this.FONT_NM_P)).BeginInit();
              ((System.ComponentModel.ISupportInitialize)(this.BACK_HL_P)).BeginInit();
              ((System.ComponentModel.ISupportInitialize)(this.BACK_NM_P)).BeginInit();
              ((System.ComponentModel.ISupportInitialize)(this.LINE_FONT_NM_P)).BeginInit();
              this.SuspendLayout();
              // 
              // FONT_HL_P
              // 
              this.FONT_HL_P.BackColor = System.Drawing.Color.White;
              this.FONT_HL_P.Location = new System.Drawing.Point(178, 191);
              this.FONT_HL_P.Name = "FONT_HL_P";
              this.FONT_HL_P.Size = new System.Drawing.Size(75, 45);
              this.FONT_HL_P.TabIndex = 12;
              this.FONT_HL_P.Value = 10;
              // 
              // FONT_NM_P
              // 
              this.FONT_NM_P.BackColor = System.Drawing.Color.White;
              this.FONT_NM_P.Location = new System.Drawing.Point(178, 150);
              this.FONT_NM_P.Name = "FONT_NM_P";
              this.FONT_NM_P.Size = new System.Drawing.Size(75, 45);
              this.FONT_NM_P.TabIndex = 11;
              this.FONT_NM_P.Value = 10;
              // 
              // BACK_HL_P
              // 
              this.BACK_HL_P.BackColor = System.Drawing.Color.White;
              this.BACK_HL_P.Location = new System.Drawing.Point(178, 109);
              this.BACK_HL_P.Name = "BACK_HL_P";
              this.BACK_HL_P.Size = new System.Drawing.Size(75, 45);
              this.BACK_HL_P.TabIndex = 10;
              this.BACK_HL_P.Value = 10;
              this.BACK_HL_P.Visible = false;
              // 
              // BACK_NM_P
              // 
              this.BACK_NM_P.BackColor = System.Drawing.Color.White;
              this.BACK_NM_P.Location = new System.Drawing.Point(178, 69);
              this.BACK_NM_P.Name = "BACK_NM_P";
              this.BACK_NM_P.Size = new System.Drawing.Size(75, 45);
              this.BACK_NM_P.TabIndex = 9;
              this.BACK_NM_P.Value = 10;
              this.BACK_NM_P.Visible = false;
              // 
              // label2
              // 
              this.label2.AutoSize = true;
              this.label2.Location = new System.Drawing.Point(185, 51);
              this.label2.Name = "label2";
              this.label2.Size = new System.Drawing.Size(41, 12);
              this.label2.TabIndex = 8;
              this.label2.Text = "透明度";
              // 
              // FONT_HL
              // 
              this.FONT_HL.BackColor = System.Drawing.SystemColors.Control;
              this.FONT_HL.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
              this.FONT_HL.Location = new System.Drawing.Point(122, 191);
              this.FONT_HL.Name = "FONT_HL";
              this.FONT_HL.Size = new System.Drawing.Size(50, 14);
              this.FONT_HL.TabIndex = 7;
              this.FONT_HL.Text = "选色";
              this.FONT_HL.Click += new System.EventHandler(this.FONT_HL_Click);
              // 
              // label7
              // 
              this.label7.AutoSize = true;
              this.label7.Location = new System.Drawing.Point(15, 191);
              this.label7.Name = "label7";
              this.label7.Size = new System.Drawing.Size(89, 12);
              this.label7.TabIndex = 6;
              this.label7.Text = "高亮状态字体色";
              // 
              // FONT_NM
              // 
              this.FONT_NM.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
              this.FONT_NM.Location = new System.Drawing.Point(122, 150);
              this.FONT_NM.Name = "FONT_NM";
              this.FONT_NM.Size = new System.Drawing.Size(50, 20);
              this.FONT_NM.TabIndex = 5;
              this.FONT_NM.Text = "选色";
              this.FONT_NM.Click += new System.EventHandler(this.FONT_NM_Click);
              // 
              // label5
              // 
              this.label5.AutoSize = true;
              this.label5.Location = new System.Drawing.Point(15, 150);
              this.label5.Name = "label5";
              this.label5.Size = new System.Drawing.Size(89, 12);
              this.label5.TabIndex = 4;
              this.label5.Text = "正常状态字体色";
              // 
              // BACK_HL
              // 
              this.BACK_HL.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
              this.BACK_HL.Location = new System.Drawing.Point(122, 109);
              this.BACK_HL.Name = "BACK_HL";
              this.BACK_HL.Size = new System.Drawing.Size(29, 12);
              this.BACK_HL.TabIndex = 3;
              this.BACK_HL.Text = "选色";
              this.BACK_HL.Click += new System.EventHandler(this.BACK_HL_Click);
              // 
              // label3
              // 
              this.label3.AutoSize = true;
              this.label3.Location = new System.Drawing.Point(15, 109);
              this.label3.Name = "label3";
              this.label3.Size = new System.Drawing.Size(89, 12);
              this.label3.TabIndex = 2;
              this.label3.Text = "高亮状态背景色";
              // 
              // BACK_NM
              // 
              this.BACK_NM.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
              this.BACK_NM.Location = new System.Drawing.Point(122, 69);
              this.BACK_NM.Name = "BACK_NM";
              this.BACK_NM.Size = new System.Drawing.Size(50, 12);
              this.BACK_NM.TabIndex = 1;
              this.BACK_NM.Text = "选色";
              this.BACK_NM.Click += new System.EventHandler(this.BACK_NM_Click);
              // 
              // label1
              // 
              this.label1.AutoSize = true;
              this.label1.Location = new System.Drawing.Point(15, 69);
              this.label1.Name = "label1";
              this.label1.Size = new System.Drawing.Size(89, 12);
              this.label1.TabIndex = 0;
              this.label1.Text = "正常状态背景色";
              // 
              // label6
              // 
              this.label6.AutoSize = true;
              this.label6.Location = new System.Drawing.Point(26, 23);
              this.label6.Name = "label6";
              this.label6.Size = new System.Drawing.Size(29, 12);
              this.label6.TabIndex = 20;
              this.label6.Text = "按键";
              // 
              // label4
              // 
              this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
              this.label4.Location = new System.Drawing.Point(82, 33);
              this.label4.Name = "label4";
              this.label4.Size = new System.Drawing.Size(180, 2);
              this.label4.TabIndex = 21;
              // 
              // label8
              // 
              this.label8.AutoSize = true;
              this.label8.Location = new System.Drawing.Point(26, 252);
              this.label8.Name = "label8";
              this.label8.Size = new System.Drawing.Size(29, 12);
              this.label8.TabIndex = 22;
              this.label8.Text = "划线";
              // 
              // label9
              // 
              this.label9.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
              this.label9.Location = new System.Drawing.Point(82, 262);
              this.label9.Name = "label9";
              this.label9.Size = new System.Drawing.Size(180, 2);
              this.label9.TabIndex = 23;
              // 
              // LINE_FONT_NM_P
              // 
              this.LINE_FONT_NM_P.BackColor = System.Drawing.Color.White;
              this.LINE_FONT_NM_P.Location = new System.Drawing.Point(178, 293);
              this.LINE_FONT_NM_P.Name = "LINE_FONT_NM_P";
              this.LINE_FONT_NM_P.Size = new System.Drawing.Size(75, 45);
              this.LINE_FONT_NM_P.TabIndex = 27;
              this.LINE_FONT_NM_P.Value = 10;
              // 
              // LINE_FONT_NM
              // 
              this.LINE_FONT_NM.BackColor = System.Drawing.SystemColors.Control;
              this.LINE_FONT_NM.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
              this.LINE_FONT_NM.Location = new System.Drawing.Point(92, 293);
              this.LINE_FONT_NM.Name = "LINE_FONT_NM";
              this.LINE_FONT_NM.Size = new System.Drawing.Size(50, 14);
              this.LINE_FONT_NM.TabIndex = 25;
              this.LINE_FONT_NM.Text = "选色";
              this.LINE_FONT_NM.Click += new System.EventHandler(this.LINE_FONT_NM_Click);
              // 
              // label11
              // 
              this.label11.AutoSize = true;
              this.label11.Location = new System.Drawing.Point(15, 293);
              this.label11.Name = "label11";
              this.label11.Size = new System.Drawing.Size(53, 12);
              this.label11.TabIndex = 24;
              this.label11.Text = "划线颜色";
              // 
              // KeyControl
              // 
              this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
              this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
              this.Controls.Add(this.LINE_FONT_NM_P);
              this.Controls.Add(this.LINE_FONT_NM);
              this.Controls.Add(this.label11);
              this.Controls.Add(this.label9);
              this.Controls.Add(this.label8);
              this.Controls.Add(this.label4);
              this.Controls.Add(this.label6);
              this.Controls.Add(this.FONT_HL_P);
              this.Controls.Add(this.FONT_NM_P);
              this.Controls.Add(this.BACK_HL_P);
              this.Controls.Add(this.BACK_NM_P);
              this.Controls.Add(this.label2);
              this.Controls.Add(this.FONT_HL);
              this.Controls.Add(this.label7);
              this.Controls.Add(this.FONT_NM);
              this.Controls.Add(this.label5);
              this.Controls.Add(this.BACK_HL);
              this.Controls.Add(this.label3);
              this.Controls.Add(this.BACK_NM);
              this.Controls.Add(this.label1);
              this.Name = "KeyControl";
              this.Size = new System.Drawing.Size(338, 439);
              ((System.ComponentModel.ISupportInitialize)(this.FONT_HL_P)).EndInit();
              ((System.ComponentModel.ISupportInitialize)(this.FONT_NM_P)).EndInit();
              ((System.ComponentModel.ISupportInitialize)(this.BACK_HL_P)).EndInit();
              ((System.ComponentModel.ISupportInitialize)(this.BACK_NM_P)).EndInit();
              ((System.ComponentModel.ISupportInitialize)(this.LINE_FONT_NM_P)).EndInit();
              this.ResumeLayout(false);
              this.PerformLayout();

          }
        #region 构造函数
        /// <summary>
        /// Resizes four swatches to ColorRect's size while keeping their designer positions.
        /// LINE_FONT_NM keeps its designer size of 50 by 14.
        /// </summary>
        public KeyControl()
        {
            InitializeComponent();
            Rectangle r = this.BACK_NM.Bounds;
            r.Width = ColorRect.WIDTH;
            r.Height = ColorRect.HEIGHT;
            this.BACK_NM.Bounds = r;

            Rectangle r1 = this.BACK_HL.Bounds;
            r1.Width = ColorRect.WIDTH;
            r1.Height = ColorRect.HEIGHT;
            this.BACK_HL.Bounds = r1;

            Rectangle r2 = this.FONT_HL.Bounds;
            r2.Width = ColorRect.WIDTH;
            r2.Height = ColorRect.HEIGHT;
            this.FONT_HL.Bounds = r2;

            Rectangle r3 = this.FONT_NM.Bounds;
            r3.Width = ColorRect.WIDTH;
            r3.Height = ColorRect.HEIGHT;
            this.FONT_NM.Bounds = r3;

        }
        #endregion

        /// <summary>
        /// If the proxy has no ThemeLoader, the swatches and trackbars keep whatever they showed
        /// before. The click handlers then change nothing.
        /// </summary>
        public void UpdateConf(BiIniOPProxy proxy)
        {
            // _proxy and _theme are not declared in this class, so they come from BaseControl; the
            // click handlers read _theme.
            this._proxy = proxy;
            _theme = proxy.ThemeLoader;
            if (_theme != null)
            {
                this.BACK_NM.BackColor = _theme.K_BACK_NM;
                UpdateP(this.BACK_NM_P, _theme.K_BACK_NM);
                this.BACK_HL.BackColor = _theme.K_BACK_HL;
                UpdateP(this.BACK_HL_P, _theme.K_BACK_HL);
                this.FONT_NM.BackColor = _theme.K_FONT_NM;
                UpdateP(this.FONT_NM_P, _theme.K_FONT_NM);
                    this.FONT_HL.BackColor = _theme.K_FONT_HL;
                UpdateP(this.FONT_HL_P, _theme.K_FONT_HL);
                this.LINE_FONT_NM.BackColor = _theme.LINE_FONT_NM;
                UpdateP(this.LINE_FONT_NM_P, _theme.LINE_FONT_NM);
            }
        }
        private void BACK_NM_Click(object sender, EventArgs e)
        {
            Color color = this.colorPicker();
            // An empty result from colorPicker leaves the theme unchanged, as does a missing
            // theme.
            if (color != Color.Empty && _theme != null)
            {
                // With the TrackBar default range of 0 to 10, the value scales to alpha by integer
                // division: 10 gives 255, 5 gives 127, 0 gives fully transparent. Any alpha in the
                // picked colour is replaced.
                int a = 255 * this.BACK_NM_P.Value / 10;
                Color nColor = System.Drawing.Color.FromArgb(a, color);
                _theme.K_BACK_NM = nColor;
                this.BACK_NM.BackColor = nColor;
                KeyboardRefresh();
            }
        }

        private void BACK_HL_Click(object sender, EventArgs e)
        {
            Color color = this.colorPicker();
            if (color != Color.Empty && _theme != null)
            {
                int a = 255 * this.BACK_HL_P.Value / 10;
                Color nColor = System.Drawing.Color.FromArgb(a, color);
                _theme.K_BACK_HL = nColor;
                this.BACK_HL.BackColor = nColor;
                KeyboardRefresh();
            }
        }

        private void FONT_NM_Click(object sender, EventArgs e)
        {
            Color color = this.colorPicker();
            if (color != Color.Empty && _theme != null)
            {
                int a = 255 * this.FONT_NM_P.Value / 10;
                Color nColor = System.Drawing.Color.FromArgb(a, color);
                _theme.K_FONT_NM = nColor;
                this.FONT_NM.BackColor = nColor;
                KeyboardRefresh();
            }
        }

        private void FONT_HL_Click(object sender, EventArgs e)
        {
            Color color = this.colorPicker();
            if (color != Color.Empty && _theme != null)
            {
                int a = 255 * this.FONT_HL_P.Value / 10;
                Color nColor = System.Drawing.Color.FromArgb(a, color);
                _theme.K_FONT_HL = nColor;
                this.FONT_HL.BackColor = nColor;
                KeyboardRefresh();
            }
        }
        private void LINE_FONT_NM_Click(object sender, EventArgs e)
        {
            Color color = colorPicker();
            if (color != Color.Empty && _theme != null)
            {
                // Uses the same 0 to 10 opacity scaling as the other swatches, stored into the
                // theme's LINE_FONT_NM.
                int a = 255 * this.LINE_FONT_NM_P.Value / 10;
                Color nColor = Color.FromArgb(a, color);
                this._theme.LINE_FONT_NM = nColor;
                this.LINE_FONT_NM.BackColor = nColor;
            }
        }
    }
}
