/*
 * Panel for the theme's five list colours: normal and highlight background, normal and highlight
 * font, and border. UpdateConf must run first. It stores the proxy and theme and loads the current
 * colours into the swatch labels and track bars; until then clicks do nothing because _theme is
 * null. Clicking a swatch opens the colour picker and applies the matching track bar's alpha to
 * the chosen colour. The result is stored on the theme and shown on the swatch, then
 * KeyboardRefresh is called.
 */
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
			// Keeps each designer location but forces a uniform swatch size from ColorRect.
			Rectangle rt = BACK_NM.Bounds;
			rt.Width = ColorRect.WIDTH; rt.Height = ColorRect.HEIGHT;
			this.BACK_NM.Bounds = rt;
			
			rt = BACK_HL.Bounds;
			rt.Width = ColorRect.WIDTH; rt.Height = ColorRect.HEIGHT;
			this.BACK_HL.Bounds = rt;

			rt = FONT_HL.Bounds;
			rt.Width = ColorRect.WIDTH; rt.Height = ColorRect.HEIGHT;
			this.FONT_HL.Bounds = rt;

			rt = FONT_NM.Bounds;
			rt.Width = ColorRect.WIDTH; rt.Height = ColorRect.HEIGHT;
			this.FONT_NM.Bounds = rt;

			rt = BORD_NM.Bounds;
			rt.Width = ColorRect.WIDTH; rt.Height = ColorRect.HEIGHT;
			this.BORD_NM.Bounds = rt;

		}
		/// <summary>
		/// 更新配置文件
		/// </summary>
		public void UpdateConf(BiIniOPProxy proxy)
		{
			// Both fields are kept so that later click handlers write into this theme.
			base._proxy = proxy;
			this._theme = proxy.ThemeLoader;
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
			// An Empty result is treated as no choice, and nothing changes.
			Color color = colorPicker();
			if (color != Color.Empty && _theme != null)
			{
				// The track bar's range is 0 to 10 by default, scaled to alpha with integer
				// division: 10 gives 255, 5 gives 127, 0 gives fully transparent. Moving the
				// slider alone does nothing; it only takes effect on the next pick.
				int n = 255 * BACK_NM_P.Value / 10;
				Color nColor = Color.FromArgb(n, color);
				_theme.L_BACK_NM = nColor;
				this.BACK_NM.BackColor = nColor;
				KeyboardRefresh();
			}
		}
		/// <summary>
		/// Same flow as BACK_NM_Click, writing L_BACK_HL with the alpha from BACK_HL_P.
		/// </summary>
		private void BACK_HL_Click(object sender, EventArgs e)
		{
			Color color = colorPicker();
			if (color != Color.Empty && _theme != null)
			{
				int n = 255 * BACK_HL_P.Value / 10;
				Color nColor = Color.FromArgb(n, color);
				_theme.L_BACK_HL=nColor;
				this.BACK_HL.BackColor = nColor;
				KeyboardRefresh();
			}
		}
		/// <summary>
		/// Same flow, writing L_FONT_NM with the alpha from FONT_NM_P.
		/// </summary>
		private void FONT_NM_Click(object sender, EventArgs e)
		{
			Color color = colorPicker();
			if (color != Color.Empty && _theme != null) 
			{
				int n = 255 * FONT_NM_P.Value / 10;
				Color nColor = Color.FromArgb(n, color);
				_theme.L_FONT_NM = nColor;
				this.FONT_NM.BackColor = nColor;
				KeyboardRefresh();
			}
		}
		/// <summary>
		/// Same flow, writing L_FONT_HL with the alpha from FONT_HL_P.
		/// </summary>
		private void FONT_HL_Click(object sender, EventArgs e)
		{
			Color color = colorPicker();
			if (color != Color.Empty && _theme != null) 
			{
				int n = 255 * FONT_HL_P.Value / 10;
				Color nColor = Color.FromArgb(n, color);
				_theme.L_FONT_HL = nColor;
				this.FONT_HL.BackColor = nColor;
				KeyboardRefresh();
			}
		}
		/// <summary>
		/// Same flow, writing L_BORD_NM with the alpha from BORD_NM_P.
		/// </summary>
		private void BORD_NM_Click(object sender, EventArgs e)
		{
			Color color = colorPicker();
			if (color != Color.Empty && _theme != null)
			{
				int n = 255 * BORD_NM_P.Value / 10;
				Color nColor = Color.FromArgb(n, color);
				_theme.L_BORD_NM = nColor;
				this.BORD_NM.BackColor = nColor;
				KeyboardRefresh();
			}
		}
	}
}
