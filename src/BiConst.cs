/*
 * Shared constants for the tool: relative paths under the application's work and res folders,
 * image-mode codes, per-panel template stylesheet paths, tab captions, colour-swatch size and
 * several enums. These are plain compile-time values. Other code joins the paths onto a base
 * directory; for example, BiUtil.BackUp appends BackupFolder to the application base directory,
 * and ListControl sizes its swatches from ColorRect.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace BiThemeTool
{
    public struct BiConst
    {
        /// <summary>
        /// Every path here starts with a backslash and has no drive, so it only works when appended
        /// to a base directory.
        /// </summary>
        public const string BackupFile = "\\work\\backup\\backup.zip";
        public const string BackupFolder = "\\work\\backup\\backup";
        public const string TemplateFolder = "\\res\\skin";
        public const string WorkingFolder = "\\work\\CurrentProject";
        public const string Bds_Folder = "\\res\\bds";
        public const string Template = "\\res\\template";
        /// <summary>
        /// A bare file name, unlike the rooted paths above.
        /// </summary>
        public const string DefaultCssBak = "default.css.bak";
        /// <summary>
        /// BiCssStyle.GetStr appends "_s" to any image reference whose name starts with this text.
        /// </summary>
        public const string Prefix = "template";

        /// <summary>
        /// The codes are not contiguous: 2, 6, 7 and 8 are unused. Compare against these constants,
        /// not against ordinal positions.
        /// </summary>
        public const int IMGMODE_NORMAL = 0;
        public const int IMGMODE_FIT = 1;
        public const int IMGMODE_TILE = 3;
        public const int IMGMODE_SCALE = 4;
        public const int IMGMODE_CENTER = 5;
        public const int IMGMODE_NPATCH = 9;
        public const int IMGMODE_COLOR = 10;
    }

	/// <summary>
	/// Each constant is one template stylesheet path under res\template, one per member of
	/// GroupPanels below.
	/// </summary>
	public struct TemplateCss
	{
		public const string backGroud = @"\res\template\backGroud.css";
		public const string btnBack = @"\res\template\btnBack.css";
		public const string cand = @"\res\template\cand.css";
		public const string list = @"\res\template\list.css";
		public const string btnFore = @"\res\template\btnFore.css";
		public const string btnClick = @"\res\template\btnClick.css";
		public const string keyPanel = @"\res\template\keyPanel.css";
	}
	
	/// <summary>
	/// Fixed display strings, one per tab name.
	/// </summary>
	public struct TabMenu
	{
		public const string Info = "信息";		
		public const string Bar = "候选条";
		public const string Panel = "面板";
		public const string Key = "按键";
		public const string List = "列表";
		public const string Cand = "候选字";
	}
	
	/// <summary>
	/// ListControl's constructor resizes each colour swatch label to WIDTH by HEIGHT pixels, which
	/// overrides the designer sizes.
	/// </summary>
	public struct ColorRect
	{
		public const int WIDTH = 50;
		public const int HEIGHT = 20;
	}
	
	/// <summary>
	/// 属性的类型
	/// </summary>
	public enum BiType
    {
        eString=0,
		eColor,
		eInt,
		eEnum,
		ePoint,
		eRect,
		eScale,
		eExternal,
		eStyle
    }
	/// <summary>
	/// css属性属于的控件
	/// </summary>
	public enum BiBelongTo
	{
		eDefualt=0,
		eGen,
		eSubFile
	}
	
    /// <summary>
    /// Numbering starts at 1, so default(MyColors), which is 0, matches no named member.
    /// </summary>
    public enum MyColors
    {
        Black = 1,
		DarkGray,
		DarkRed,
		Red,
		Orange,
		Yellow,
		White,
		LightGray,
		Brown,
		Pink,
		Gold,
		LightYellow,
		Green,
		Blue,
		Indigo,
		Purple,
		Violet,
		GoldEnrod,
		Lime,
		LightBlue,
		MediumSlateBlue,
		DeepPink,
		Lavender,
		Khaki
    }

    /// <summary>
    /// The Description text can be read through reflection or TypeDescriptor; the enum name itself
    /// stays "port" or "land".
    /// </summary>
    public enum ScreenType
    {
        [Description("port screen")]
        port,
        [Description("land screen")]
        land
    }

    public enum GroupPanels
    {
        backGroud,
        keyPanel,
        cand,
        list,
        buttonBack,
        buttonFore,
        buttonClick
    }
}
