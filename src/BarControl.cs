/*
 * Builds a settings panel with a three-choice drop-down and a BiCustomBoxControl bound to a
 * BarPics made from the same proxy. Choosing an entry writes its leading digit to the theme
 * loader's S_TYPE and refreshes the keyboard; UpdateConf goes the other way, reloading the
 * pictures and selecting the entry matching S_TYPE.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace BiThemeTool
{
	/// <summary>
	/// 面板切换区域设置
	/// </summary>
	public class BarControl : BaseControl
	{
		private System.ComponentModel.IContainer components;
		private Label label1;
		private ComboBox TYPE;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.TYPE = new ComboBox();
			this.label1 = new Label();
			this.SuspendLayout();
			// 
			// TYPE
			// 
			this.TYPE.FormattingEnabled = true;
			this.TYPE.Items.AddRange(new object[] {
				"0：默认",
				"1：强制绘制",
				"2：强制不绘"});
			this.TYPE.Location = new Point(170, 337);
			this.TYPE.Name = "TYPE";
			this.TYPE.Size = new Size(93, 20);
			this.TYPE.TabIndex = 33;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(3, 345);
			this.label1.Name = "label1";
			this.label1.Size = new Size(161, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "面板切换区域是否显示外框：";
			// 
			// BarControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.TYPE);
			this.Controls.Add(this.label1);
			this.Name = "BarControl";
			this.Size = new Size(428, 372);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		#region 
		private BarPics _barPics;
		/// <summary>
		/// BarControl 构造函数
		/// </summary>
		/// <param name="proxy"></param>
		public BarControl(BiIniOPProxy proxy)
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			_proxy = proxy;
			_barPics = new BarPics(proxy);
			BiCustomBoxControl bgs = new BiCustomBoxControl(_barPics);
			bgs.proxy = proxy;
			bgs.biColorBoxControl.proxy = proxy;
			Controls.Add(bgs);
			TYPE.DropDownStyle = ComboBoxStyle.DropDownList;
			TYPE.SelectedIndexChanged+=new EventHandler(TYPE_SelectedIndexChanged);
		}
		
		private int _lastIndex;
		void TYPE_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(_proxy!=null)
			{
				string str = (string)TYPE.SelectedItem;
				// The leading character of the item text is the value, so "2：强制不绘" gives 2, which
				// also equals that item's index.
				int i = int.Parse(str.Substring(0,1));
				if(i!=_lastIndex)
				{
					_proxy.ThemeLoader.S_TYPE = i;
					_lastIndex = i;
					_proxy.Main.RefreshKeyboard();
				}
			}
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		public void UpdateConf()
		{
			if(_barPics!=null)
				_barPics.UpdateConf();
			// S_TYPE is used directly as the index, so it must be 0 to 2; a changed index raises
			// SelectedIndexChanged, which writes back only when the value differs from _lastIndex.
			TYPE.SelectedIndex=_proxy.ThemeLoader.S_TYPE;
		}
		#endregion
	}
}
