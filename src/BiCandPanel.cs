/*
 * Builds a preview of the candidate window from a theme configuration item. SetCand reads the CAND
 * category's styles and each ICON category's PERSIST, BACK_STYLE, FORE_STYLE, POS, ANCHOR_TYPE and
 * SIZE, turning them into styled rectangles placed relative to nine anchor points of the candidate
 * area. DrawCand then either adds sample input and candidate labels as child controls, or paints
 * the lower part of the panel from a cached bitmap of those rectangles. SetCand must run before
 * DrawCand, because it builds the rectangles and labels and discards the previous cached bitmap.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace BiThemeTool
{
	public class BiCandPanel : Panel
	{
		private BiConfFileItem _item;
		private List<BiConfCategoryItem> _iconItems;
		private Point[] _anchors;
		private Rectangle[] _arrRects;
		private KeyValuePair<int, int>[] _arrStyles;
		private int _backStyle;
		private int _foreStyle;
		private CandLabel[] _labels;
		private InputLabel _input;
		private bool _belongToPanel = true;
		public Size cand_size;
		public Size input_size;
		private bool _noBar;
		public bool NoBar
		{
			get { return _noBar;}
			set {_noBar = value;}
		}
		
		private ThemeLoader _theme;
		public ThemeLoader Theme
		{
			get { return _theme; }
			set { _theme = value; }
		}
		
		public BiCandPanel()
		{
			this.BackColor = Color.Transparent;
		}
		
		private Bitmap _candImg;
		public void DrawCand(Graphics g, bool showCandLabel)
		{
			if(showCandLabel)
			{
				ReplaceLables();
			}else
			{
				Image img = GetBitmap();
				Rectangle destRect = Bounds;
				destRect.X=0;
				// For example, with Bounds (10,20,300,60) and a candidate height of 40, the
				// bitmap's top 40 rows are drawn at (0,40,300,40).
				destRect.Y=destRect.Bottom - cand_size.Height;
				destRect.Height = cand_size.Height;
				g.DrawImage(img, destRect, new Rectangle(0, 0, Width, cand_size.Height), GraphicsUnit.Pixel);
			}
		}
		
		private Bitmap GetBitmap()
		{
			// The bitmap is cached until SetCand disposes it and clears the field.
			if(_candImg != null)
			{
				return _candImg;
			}
			
			_candImg = new Bitmap(Width, Height);
			Graphics g = Graphics.FromImage(_candImg);
			
			// While _belongToPanel keeps its initial value of true, the CAND back style is not
			// painted and only the icon rectangles are.
			if(!_belongToPanel)
			{
				BiKeyLable.DrawStyle(this, g, _backStyle+"", true);
			}
			// Icons skipped in SetCand keep an empty rectangle and the styles (0,0), and are still
			// passed to the drawing calls.
			for(int i = 0; i < _arrRects.Length; i ++)
			{
				BiKeyLable.DrawStyle(_arrRects[i], g, _arrStyles[i].Key.ToString(), true);
				// Index 0 draws its Value as a second background style. Later entries draw their
				// Value as a foreground style in the theme's font colour, or black when that
				// colour is Color.Empty. Entry 1 gets no foreground when S_TYPE is 2.
				if(i > 0)
				{
					if(i!= 1 || _theme.S_TYPE != 2 )
					{
						if(_theme.K_FONT_NM.Equals(Color.Empty))
						{
							BiKeyLable.DrawForeStyle(_arrRects[i], g, _arrStyles[i].Value.ToString(), false, Color.Black);
						}else
						{
							BiKeyLable.DrawForeStyle(_arrRects[i], g, _arrStyles[i].Value.ToString(), false, _theme.K_FONT_NM);
						}
					}	
				}else
				{
					BiKeyLable.DrawStyle(_arrRects[i], g, _arrStyles[i].Value.ToString(), false);
				}
			}
			g.Dispose();

			return _candImg;
		}
		
		
		public void InitCandLabels()
		{
			string input = "bai'du";
			string[] output = {"百度", "财富", "拜读", "摆渡", ""};
			int iWidth = 60;
			// The input label takes half the candidate height, and the five candidates share the
			// width below it. For example, a 300x40 area gives a 60x20 input and 60x40 candidates
			// at x 0, 60, 120, 180 and 240, with y 20.
			int iHeight = (int)(cand_size.Height * 0.5);
			Rectangle rectInput = new Rectangle(0, 0, iWidth, iHeight);
			_input = new InputLabel(_theme, input);
			_input.Bounds = rectInput;
			
			int count = output.Length;
			int iCandWidth = cand_size.Width / 5;
			int iCandHeight = cand_size.Height;
			
			_labels = new CandLabel[count];
			
			for(int index = 0; index < count; index ++)
			{
				_labels[index] = new CandLabel(_theme, output[index]);
				_labels[index].Bounds = new Rectangle(index * iCandWidth, iHeight, iCandWidth, iCandHeight);
			}
		}
		
		
		public void ReplaceLables()
		{
			if(_input != null && _labels != null)
			{
				// Only labels not already present are added, so repeated calls do not duplicate
				// them.
				if(!Controls.Contains(_input))
				{
					Controls.Add(_input);
				}
				int count = _labels.Length;
				for (int i = 0; i < count; i++)
				{
					if(!Controls.Contains(_labels[i]))
					{
						Controls.Add(_labels[i]);
					}
				}
			}
		}
		
		private void ClearLabels()
		{
			// Count is read first. Always disposing index 0 removes it, which empties the collection
			// as it shrinks.
			int count = Controls.Count;
			for(int i = 0; i < count; i++)
			{
				Controls[0].Dispose();
			}
		}
		
		
		public void SetCand(Size panelSize, BiConfFileItem item)
		{
			if(_candImg != null)
			{
				_candImg.Dispose();
			}
			_candImg = null;
			// The previous labels are disposed before InitCandLabels creates new ones.
			ClearLabels();
			_item = item;
			cand_size = panelSize;
			input_size = new Size(80, (int)(cand_size.Height * 0.5));
			// The panel is one and a half candidate heights tall; the extra half row above holds
			// the input label.
			Size = new Size(cand_size.Width, (int)(cand_size.Height * 1.5));
			
			_anchors = null;
			
			// The anchors form a 3x3 grid over the candidate area, and ANCHOR_TYPE 1 to 9 selects
			// _anchors[type-1]. For example, a 300x40 area with type 5 gives (150,20).
			_anchors = new Point[9];
			_anchors[0] = new Point(0, 0);
			_anchors[1] = new Point(panelSize.Width/2, 0);
			_anchors[2] = new Point(panelSize.Width, 0);
			_anchors[3] = new Point(0, panelSize.Height/2);
			_anchors[4] = new Point(panelSize.Width/2, + panelSize.Height/2);
			_anchors[5] = new Point(panelSize.Width, + panelSize.Height/2);
			_anchors[6] = new Point(0, panelSize.Height);
			_anchors[7] = new Point(panelSize.Width/2, + panelSize.Height);
			_anchors[8] = new Point(panelSize.Width, panelSize.Height);
			
			RefreshIcons();
			
			_arrRects = new Rectangle[_iconItems.Count];
			_arrStyles = new KeyValuePair<int, int>[_iconItems.Count];
			// Index i keeps each icon at its own position in _iconItems, so _arrRects and
			// _arrStyles stay aligned with the icon list.
			for(int i = _iconItems.Count - 1; i >=0; i--)
			{
				BiConfCategoryItem candItem = _iconItems[i];
				int iPersist = 1;
				if(candItem.attrList.ContainsKey("PERSIST"))
				{
					string strPersist = candItem.attrList["PERSIST"].ToRawString();
					if(!strPersist.Contains(BiAttrType.s_strINVALID))
					{
						iPersist = Convert.ToInt32(strPersist);
					}
				}
				// PERSIST 0 or 2 skips the icon. A missing or invalid PERSIST counts as 1.
				switch(iPersist)
				{
					case 0:continue;
					case 2:continue;
				}
				
				int backStyle;
				if(!candItem.attrList.ContainsKey("BACK_STYLE"))
				{
					backStyle = 0;
				}else
				{
					string strBackStyle = candItem.attrList["BACK_STYLE"].ToRawString();
					if(!strBackStyle.Contains(BiAttrType.s_strINVALID))
					{
						backStyle = Convert.ToInt32(strBackStyle);
					}else
					{
						backStyle = 0;
					}
				}

				int foreStyle;
				if(!candItem.attrList.ContainsKey("FORE_STYLE"))
				{
					foreStyle = 0;
				}else
				{
					string strForeStyle = candItem.attrList["FORE_STYLE"].ToRawString();
					if(!strForeStyle.Contains(BiAttrType.s_strINVALID))
					{
						foreStyle = Convert.ToInt32(strForeStyle);
					}else
					{
						foreStyle = 0;
					}
				}
				
				Point pos;
				if(!candItem.attrList.ContainsKey("POS"))
				{
					pos = new Point(0, 0);
				}else
				{
					String strPos = candItem.attrList["POS"].ToRawString();
					if(!strPos.Contains(BiAttrType.s_strINVALID))
					{
						String[] arrPositions = strPos.Split(',');
						// POS holds "x,y", an offset from the chosen anchor, and must contain two
						// integers or parsing throws.
						pos = new Point(Convert.ToInt32(arrPositions[0]), Convert.ToInt32(arrPositions[1]));
					}else
					{
						pos = new Point(0, 0);
					}
				}
				
				int anchorType;
				if(!candItem.attrList.ContainsKey("ANCHOR_TYPE"))
				{
					anchorType = 1;
				}else
				{
					string strAnchorType = candItem.attrList["ANCHOR_TYPE"].ToRawString();
					if(!strAnchorType.Contains(BiAttrType.s_strINVALID))
					{
						anchorType = Convert.ToInt32(strAnchorType);
					}else
					{
						anchorType = 1;
					}
				}
				Point base_pos = _anchors[anchorType-1];
				
				Size size_ex;
				if(!candItem.attrList.ContainsKey("SIZE"))
				{
						size_ex = new Size(0, 0);
				}else
				{
					// SIZE must hold two comma-separated integers "w,h", or parsing throws. The
					// invalid marker counts as no SIZE.
					String strSize = candItem.attrList["SIZE"].ToRawString();
					if(!strSize.Contains(BiAttrType.s_strINVALID))
					{
						String[] arrSize = strSize.Split(',');
						size_ex = new Size(Convert.ToInt32(arrSize[0]), Convert.ToInt32(arrSize[1]));
					}else
					{
						size_ex = new Size(0, 0);
					}
				} 
				
				_arrStyles[i] = new KeyValuePair<int, int>(backStyle, foreStyle);
				// For example, anchor 5 at (150,20) with POS "10,-5" and SIZE "40,20" gives the
				// rectangle (160,15,40,20).
				_arrRects[i] = new Rectangle(base_pos.X + pos.X, base_pos.Y + pos.Y, size_ex.Width, size_ex.Height);
			}
			InitCandLabels();
		}
				
		private void RefreshIcons()
		{
			_iconItems = null;
			_iconItems = new List<BiConfCategoryItem>();

			if(_item == null)
			{
				return;
			}
			// ICON categories are collected in the dictionary's enumeration order. When there is
			// no CAND category, _backStyle and _foreStyle keep their earlier values.
			foreach(KeyValuePair<string, BiConfCategoryItem> kvp in _item.categoryList)
			{
				string key = kvp.Key;
				if(key.StartsWith("ICON"))
				{
					_iconItems.Add(kvp.Value);
				}else if(key.Equals("CAND"))
				{
					BiConfCategoryItem item = kvp.Value;
					if(item.attrList.ContainsKey("BACK_STYLE"))
					{
						String value = item.attrList["BACK_STYLE"].ToRawString();
						if(!value.Contains(BiAttrType.s_strINVALID))
						{
							_backStyle = Convert.ToInt32(item.attrList["BACK_STYLE"].ToRawString());
						}else
						{
							_backStyle = 0;
						}
					}else
					{
						_backStyle = 0;
					}
					if(item.attrList.ContainsKey("FORE_STYLE"))
					{
						String value = item.attrList["FORE_STYLE"].ToRawString();
						if(!value.Contains(BiAttrType.s_strINVALID))
						{
							_foreStyle = Convert.ToInt32(value);
						}else
						{
							_foreStyle = 0;
						}
					}else
					{
						_foreStyle = 0;
					}
				}
			}
		}
	}
}
