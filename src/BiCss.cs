/*
 * Caches, per screen orientation (port or land), the css file found under the skin folder, the
 * styles, slices and images parsed from it, and a drop-down style list. SkinDir must be set before
 * ScreenType. Setting ScreenType runs InitData, which parses that orientation's css the first time
 * and merges in template resources given to LoadTemplateRes. When both orientations resolve to the
 * same css path, oneCss is set and the second orientation reuses the first one's dictionaries.
 * clearCache drops everything but the templates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace BiThemeTool {
	class BiCss {
		private ScreenType _screenType;
		private string _skinDir;//主题的文件夹
		public bool oneCss;

		private Dictionary<ScreenType, string> _cssPath;
		private Dictionary<ScreenType, List<BiCssStyle>> _cssStyles;//用什么名字标识，对应什么东西。这个就是风格包和画风风格包的对应。切换横竖屏，找对应的画风包。
		private Dictionary<ScreenType, Dictionary<string, List<BiImgSlice>>> _slices;
		private Dictionary<ScreenType, Dictionary<string, Image>> _images;
		private Dictionary<ScreenType, Dictionary<string, string>> _styleListDic;
		private Dictionary<ScreenType, int> _maxStyleNameDic;
		private Dictionary<string, List<BiImgSlice>> _templateImgSlices;
		private Dictionary<string, Image> _templateImages;

		//接收容器窗体的下拉列表的判断信息
		public ScreenType ScreenType {
			set { 
				_screenType = value; 
				InitData(); 
			}
		}

		//令没有布局风格皮肤的横竖屏也有切换
		public string SkinDir {
			get { return _skinDir; }
			set { _skinDir = value; }
		}

		/// <summary>
		/// 模板的布局
		/// </summary>
		public Dictionary<string, List<BiImgSlice>> TemplateImgSlices {
			get { return _templateImgSlices; }
			set { _templateImgSlices = value; }
		}

		/// <summary>
		/// 模板的图片
		/// </summary>
		public Dictionary<string, Image> TemplateImages {
			get { return _templateImages; }
			set { _templateImages = value; }
		}

		//初始化
		public BiCss() {

		}

		/// <returns>获取当前横竖屏下的最大数值</returns>
		public  int GetMax() {
			// With one shared css, the maximum is read from the port entry, which UpdateStyle
			// keeps in step. Otherwise it is read from the current orientation's entry, which
			// InitMax creates with -1.
			if ( oneCss ) {
				return _maxStyleNameDic[ScreenType.port];
			}
			return _maxStyleNameDic[_screenType];
		}

		//获取下拉列表的文字。
		public Dictionary<string, string> GetStyleList() {
			if ( _styleListDic == null ) { 
				_styleListDic = new Dictionary<ScreenType, Dictionary<string, string>>();
			}
			// The list is built once per orientation; later changes need an explicit UpdateStyle
			// call.
			if ( !_styleListDic.ContainsKey(_screenType) ) {
				UpdateStyle();
			}
			return _styleListDic[_screenType];
		}

		/// <summary>
		/// 加载基本风格的相关信息
		/// </summary>
		/// <param name="tempSilce">布局</param>
		/// <param name="tempImg">图片</param>
	    public void LoadTemplateRes(Dictionary<string, List<BiImgSlice>> tempSilce, Dictionary<string, Image> tempImg) {
			if ( _templateImgSlices == null ) {
				_templateImgSlices = new Dictionary<string, List<BiImgSlice>>();
			}
			if ( _templateImages == null ) {
				_templateImages = new Dictionary<string, Image>();
			}
			// Keys already present are overwritten, so a later call wins for the same name.
			foreach ( KeyValuePair<string, List<BiImgSlice>> kv in tempSilce ) {
				_templateImgSlices[kv.Key] = kv.Value;
			}
			foreach ( KeyValuePair<string, Image> kv in tempImg ) {
				_templateImages[kv.Key] = kv.Value;
			}
		}

		//将模板加入样式中
		public void MergeTemplateRes() {
			if ( _templateImages != null && _templateImgSlices != null ) {
				bool markTemp = false;
				// Templates go into the port dictionaries when _slices has a port entry, and into
				// the land ones when _images has a land entry. A template key replaces a
				// css-loaded key of the same name. When the two orientations share dictionaries,
				// both writes hit one object.
				if ( _slices.ContainsKey(ScreenType.port) ) {
					markTemp = true;
				}
				bool markIMGtemp = false;
				if ( _images.ContainsKey(ScreenType.land) ) {
					markIMGtemp = true;
				}
				foreach ( KeyValuePair<string, List<BiImgSlice>> kv in _templateImgSlices ) {
					if ( markTemp ) {
						_slices[ScreenType.port][kv.Key] = kv.Value;
					}
					if ( markIMGtemp ) {
						_slices[ScreenType.land][kv.Key] = kv.Value;
					}
				}
				foreach ( KeyValuePair<string, Image> kv in _templateImages ) {
					if ( markTemp ) {
						_images[ScreenType.port][kv.Key] = kv.Value;
					}
					if ( markIMGtemp ) {
						_images[ScreenType.land][kv.Key] = kv.Value;
					}
				}
			}
		}

		//当前主题包对应当前横竖屏的布局css包
		public string GetCss() {
			return GetCss(_screenType);
		}

		public string GetCss(ScreenType screenType) {
			if ( _cssPath == null ) {
				_cssPath = new Dictionary<ScreenType, string>();
			}
			// The result is cached even when it is null, so a missing css is not searched again
			// until clearCache.
			if ( !_cssPath.ContainsKey(screenType) ) {
				string strConfDir = _skinDir + "\\" + screenType.ToString();
				_cssPath[screenType] = GetCssFilePath(strConfDir);
			}
			return _cssPath[screenType];
		}


		private string GetCssFilePath(string strConfDir) {
			String strPath = null;
			strConfDir += "\\res";
			// Falls back two levels up. Example: if "skin\port\res" is missing, the path becomes
			// "skin\port", then "skin", then "skin\res", the folder both orientations share.
			if ( !Directory.Exists(strConfDir) ) {
				strConfDir = strConfDir.Substring(0, strConfDir.LastIndexOf('\\'));
				strConfDir = strConfDir.Substring(0, strConfDir.LastIndexOf('\\'));
				strConfDir += "\\res";
			}
			if ( Directory.Exists(strConfDir) ) {
				string[] Files = System.IO.Directory.GetFiles(strConfDir, "*.css");
				// Only exactly one .css file counts; none or several give null.
				if ( Files.Length == 1 ) {
					strPath = strConfDir + "\\" + Path.GetFileName(Files[0]);
				}
			}
			return strPath;
		}


		//当前css下的布局结构体
		public List<BiCssStyle> GetCssStyle() {
			return GetCssStyle(_screenType);
		}

		public List<BiCssStyle> GetCssStyle(ScreenType screenType) {
			// The indexer throws KeyNotFoundException unless setting ScreenType has loaded this
			// orientation. GetSlice and GetImage behave the same way.
			return _cssStyles[screenType];
		}

		//初始化某个方向的css
		private void LoadStyle(ScreenType screenType) {
			string css = GetCss(screenType);
			string cssp = GetCss(ScreenType.port);
			string cssl = GetCss(ScreenType.land);
			// Both paths are resolved to detect a shared css; once true, oneCss stays true until
			// clearCache.
			if ( cssp == cssl ) {
				oneCss = true;
			}
			if ( oneCss ) {
				// The other orientation's three dictionaries are reused as the same objects, so
				// later edits to one show in both.
				if ( screenType == ScreenType.land && _cssStyles.ContainsKey(ScreenType.port) ) {
					_cssStyles[screenType] = _cssStyles[ScreenType.port];
					_slices[screenType] = _slices[ScreenType.port];
					_images[screenType] = _images[ScreenType.port];
					return;
				} else if ( screenType == ScreenType.port && _cssStyles.ContainsKey(ScreenType.land) ) {
					_cssStyles[screenType] = _cssStyles[ScreenType.land];
					_slices[screenType] = _slices[ScreenType.land];
					_images[screenType] = _images[ScreenType.land];
					return;
				}
			}
			List<BiCssStyle> biCssStyle = null;
			Dictionary<string, List<BiImgSlice>> slices = null;
			Dictionary<string, Image> imageFile = null;
			BiCssStyle.LoadStyles(css, true, out biCssStyle, out slices, out imageFile, "");
			_cssStyles[screenType] = biCssStyle;
			_slices[screenType] = slices;
			_images[screenType] = imageFile;
		}

		//获取当前screenType下的图片尺寸信息
		public Dictionary<string, List<BiImgSlice>> GetSlice() {
			return GetSlice(_screenType);
		}

		public Dictionary<string, List<BiImgSlice>> GetSlice(ScreenType screenType) {
			return _slices[screenType];
		}

		public Dictionary<string, Image> GetImage() {
			return GetImage(_screenType);
		}
		//获取当前screenType下的图片
		public Dictionary<string, Image> GetImage(ScreenType screenType) {
			return _images[screenType];
		}

		//数据初始化
		private void InitData() {
			if ( _cssStyles == null ) {
				_cssStyles = new Dictionary<ScreenType, List<BiCssStyle>>();
			}
			if ( _slices == null ) {
				_slices = new Dictionary<ScreenType, Dictionary<string, List<BiImgSlice>>>();
			}
			if ( _images == null ) {
				_images = new Dictionary<ScreenType, Dictionary<string, Image>>();
			}
			// Parsing and the template merge happen only on the first selection of an orientation;
			// switching back reuses the cache.
			if ( !_cssStyles.ContainsKey(_screenType) ) {
				LoadStyle(_screenType);//横竖屏
				MergeTemplateRes();
			}
			InitMax();
			if ( GetCss(ScreenType.port) == GetCss(ScreenType.land) ) {
				oneCss = true;
			}
		}

		//最大值初始化
		private void InitMax() {
			if ( _maxStyleNameDic == null ) {
				_maxStyleNameDic = new Dictionary<ScreenType, int>();
			}
			if ( !_maxStyleNameDic.ContainsKey(_screenType) ) {
				_maxStyleNameDic[_screenType] = -1;
			}
		}

		//更新
		public void UpdateStyle() {
			if ( _styleListDic == null ) {
				_styleListDic = new Dictionary<ScreenType, Dictionary<string, string>>();
			}
			if ( !_styleListDic.ContainsKey(_screenType) ) {
				_styleListDic[_screenType] = new Dictionary<string, string>();
			}
			// Rebuilt from scratch each call, with key "-1" first for the default style.
			_styleListDic[_screenType].Clear();//清空
			_styleListDic[_screenType].Add((-1).ToString(), BiAttrStyle.s_strDefStyle);//添加 单独key为-1的
			int styleNameMaxNumber = -1;
			foreach ( BiCssStyle cssStyle in GetCssStyle() ) {//用布局包覆盖。
				// The first five characters of each style name are dropped, and the rest must be
				// an integer. A non-numeric rest throws FormatException in int.Parse, and a
				// repeated name throws ArgumentException in Add. For example, a rest of "7" adds
				// key "7" and raises the maximum to 7.
				string styleName = cssStyle.styleName.Substring(5);
				_styleListDic[_screenType].Add(styleName, styleName);
				int number = int.Parse(styleName);//择对号全是以数字为标识的。
				if ( number > styleNameMaxNumber ) {
					styleNameMaxNumber = number;
				}
			}
			InitMax();

			// The maximum only ever grows, and stays -1 when no style is found. With one shared css
			// it is also kept under port, the entry GetMax reads.
			if ( styleNameMaxNumber > _maxStyleNameDic[_screenType] ) {
				_maxStyleNameDic[_screenType] = styleNameMaxNumber;
			}
			if ( oneCss ) {
				_maxStyleNameDic[ScreenType.port] = _maxStyleNameDic[_screenType];
			}
		}

		//清理缓存。
		public void clearCache() {
			// Template resources are kept across a clear.
			_skinDir = null;
			oneCss = false;

			// After this, every getter needs SkinDir and then ScreenType set again, because the
			// dictionaries are null.
			_images = null;
			_cssPath = null;
			_cssStyles = null;
			_maxStyleNameDic = null;
			_styleListDic = null;
			_slices = null;
		}
	}
}
