/*
 * Holds a theme's border image settings and writes them out. The image is saved as bar.png in the
 * theme folder, and the settings become the text of a "[BAR]" section.
 */
using System.Drawing;
using System.IO;

namespace BiThemeTool {
	/// <summary>
	/// 'bar.png'
	/// </summary>
    public class BiBar   {
		private string _dir;//主题所在位置
		public Image bar;
        public Image bar_n;
        public Rectangle B_INNER;
		public Rectangle B_INNER_n;
        /// <summary>
        /// "BACK" 边框主体的背景色图。如果BAR在三个位置至少有一个画了背景，
        /// 取最先有的那个背景，否则使用BACK_BAR为背景。
        /// </summary>
        public Color B_BACK_NM ;
		/// <summary>
		/// 数组分别为左，上，右，下
		/// </summary>
		public int[] B_PADDING;

		//这个是资源的缩放比例。
		public int B_SCALE = -1;

		/// <param name="dir">bar文件所在的路径</param>
		public BiBar(string dir) {
			_dir = dir;
		}

		/// <summary>
		/// 输出BAR的字符串信息，同时存储图片信息
		/// </summary>
		/// <returns></returns>
		public string ToString() {
			// Declared without override, so this runs only through a BiBar-typed reference. Each
			// call also saves or deletes bar.png.
			string strConf = "[BAR]\n";
			string strImgPath = _dir + "\\bar.png";
			if (bar != null) {
				// FileMode.Create overwrites an existing bar.png.
				using (FileStream fs = new FileStream(strImgPath, FileMode.Create)) bar.Save(fs, System.Drawing.Imaging.ImageFormat.Png);
				if ( B_SCALE != -1 ) {
					strConf += "SCALE=" + B_SCALE + "\n";
				}
				if (B_INNER.Width != 0 && B_INNER.Height != 0) {
					strConf += "INNER_RECT=" + B_INNER.X + "," + B_INNER.Y + "," + B_INNER.Width + "," + B_INNER.Height + "\n";
				}
				if (B_PADDING != null && B_PADDING.Length == 4) {
					strConf += "PADDING=" + B_PADDING[0] + "," + B_PADDING[1] + "," + B_PADDING[2] + "," + B_PADDING[3] + "\n";
				}
			} else {
				// With no image, bar.png is removed and SCALE, INNER_RECT and PADDING are left
				// out, but BACK_NM below is still written.
				if (System.IO.File.Exists(strImgPath)) {
					System.IO.File.Delete(strImgPath);
				}
			}
			if (B_BACK_NM != Color.Empty) {//如果BACK_NM的值不为空，则将BiBar.B_BACK_NM转换为字符串，加入到strConf中
				strConf += "BACK_NM=" + Ex.ToHexColor(B_BACK_NM) + "\n";
			}
			return strConf;
		}
    }
}
