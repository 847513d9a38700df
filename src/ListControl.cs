using System;
using System.Drawing;
using System.Windows.Forms;
namespace BiThemeTool
{
	public partial class ListControl : BaseControl
	{
		public ListControl()
		{
			InitializeComponent();
			// Each swatch is resized to 50×20 (the ColorRect size), keeping the designer location
			// and overriding the designer sizes.
			Rectangle rt = BACK_NM.Bounds;
			rt.Width = 50; rt.Height = 20;
			this.BACK_NM.Bounds = rt;
			
			rt = BACK_HL.Bounds;
			rt.Width = 50; rt.Height = 20;
			this.BACK_HL.Bounds = rt;

			rt = FONT_HL.Bounds;
			rt.Width = 50; rt.Height = 20;
			this.FONT_HL.Bounds = rt;

			rt = FONT_NM.Bounds;
			rt.Width = 50; rt.Height = 20;
			this.FONT_NM.Bounds = rt;

			rt = BORD_NM.Bounds;
			rt.Width = 50; rt.Height = 20;
			this.BORD_NM.Bounds = rt;

		}
		/// <summary>
		/// 更新配置文件
		/// </summary>
		public void UpdateConf(BiIniOPProxy proxy)
		{
			base.c = proxy;
			this._theme = proxy.ThemeLoader;
			// When ThemeLoader is null, the swatches and trackbars keep whatever they showed
			// before.
			if (_theme != null)
			{
				this.BACK_NM.BackColor = _theme.L_BACK_NM;
				UpdateP(BACK_NM_P,_theme.L_BACK_NM);
				this.BACK_HL.BackColor = _theme.L_BACK_HL;
				UpdateP(BACK_HL_P, _theme.L_BACK_HL);
				this.FONT_NM.BackColor = _theme.L_FONT_NM;
				UpdateP(FONT_NM_P, _theme.L_FONT_NM);
				this.FONT_HL.BackColor = _theme.L_FONT_HL;
				UpdateP(FONT_HL_P, _theme.L_FONT_HL);
				this.BORD_NM.BackColor = _theme.L_BORD_NM;
				UpdateP(BORD_NM_P, _theme.L_BORD_NM);
			}
		}
		
		private void BACK_NM_Click(object sender, EventArgs e)
		{
			Color cj = colorPicker();
			// Color.Empty means no colour was picked, so the theme is left unchanged.
			if (cj != Color.Empty && _theme != null)
			{
				// The trackbar (0..10) is scaled to an alpha of 0..255 with integer division. For
				// example, 10 gives 255 and 5 gives 1275/10 = 127. A trackbar maximum above 10
				// would push alpha past 255, and FromArgb would throw.
				int n = 255 * BACK_NM_P.Value / 10;
				Color ncj = Color.FromArgb(n, cj);
				_theme.L_BACK_NM = ncj;
				this.BACK_NM.BackColor = ncj;
				KeyboardRefresh();
			}
		}
		private void BACK_HL_Click(object sender, EventArgs e)
		{
			Color cj = colorPicker();
			if (cj != Color.Empty && _theme != null)
			{
				int n = 255 * BACK_HL_P.Value / 10;
				Color ncj = Color.FromArgb(n, cj);
				_theme.L_BACK_HL=ncj;
				this.BACK_HL.BackColor = ncj;
				KeyboardRefresh();
			}
		}
		private void FONT_NM_Click(object sender, EventArgs e)
		{
			Color cj = colorPicker();
			if (cj != Color.Empty && _theme != null) 
			{
				int n = 255 * FONT_NM_P.Value / 10;
				Color ncj = Color.FromArgb(n, cj);
				_theme.L_FONT_NM = ncj;
				this.FONT_NM.BackColor = ncj;
				KeyboardRefresh();
			}
		}
		private void FONT_HL_Click(object sender, EventArgs e)
		{
			Color cj = colorPicker();
			if (cj != Color.Empty && _theme != null) 
			{
				int n = 255 * FONT_HL_P.Value / 10;
				Color ncj = Color.FromArgb(n, cj);
				_theme.L_FONT_HL = ncj;
				this.FONT_HL.BackColor = ncj;
				KeyboardRefresh();
			}
		}
		private void BORD_NM_Click(object sender, EventArgs e)
		{
			Color cj = colorPicker();
			if (cj != Color.Empty && _theme != null)
			{
				int n = 255 * BORD_NM_P.Value / 10;
				Color ncj = Color.FromArgb(n, cj);
				_theme.L_BORD_NM = ncj;
				this.BORD_NM.BackColor = ncj;
				KeyboardRefresh();
			}
		}
	}
}
