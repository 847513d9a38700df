/*
 * Control that hosts a BiCustomBoxControl editing a PanelPics built from the given .ini proxy, and
 * UpdateConf passes through to that PanelPics.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BiThemeTool
{
    public class PanelControl : BaseControl
    {
        private PanelPics _panelPics;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The same proxy goes to PanelPics, to the property control and to its colour box, and the
        /// property control is then added to Controls.
        /// </summary>
        public PanelControl(BiIniOPProxy proxy)
        {
            InitializeComponent();
            InitializeComponent();
            _panelPics = new PanelPics(proxy);
            BiCustomBoxControl propery = new BiCustomBoxControl(_panelPics);
            propery.proxy = proxy;
            propery.biColorBoxControl.proxy = proxy;
            Controls.Add(propery);
        }

        /// <summary>
        /// Passes through to PanelPics.UpdateConf when a PanelPics exists.
        /// </summary>
        public void UpdateConf()
        {
            if (_panelPics != null)
            {
                _panelPics.UpdateConf();
            }
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PanelControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PanelControl";
            this.Size = new System.Drawing.Size(316, 273);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
