/*
 * Runs the theme editor window: a theme comes from a template folder or a zip package, is copied
 * into the working folder and loaded by LoadTheme, which feeds the settings tabs, the info grid
 * and the keyboard preview through the shared _proxy. Picking a file in fileList chooses an edit
 * proxy and lists its categories, and picking a category fills attrGrid with one row per category
 * and one column per schema attribute. Grid edits are written into the attribute objects, passed
 * to the edit proxy and redrawn in the preview. The style menu clones template styles into the
 * current css and points a panel part at them, and saving rewrites the css only after that has
 * happened. The _filling flag must be set around every programmatic grid fill so the change
 * handlers ignore it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BiThemeTool
{
    /// <summary>
    /// 主界面：左边是键盘预览和配置文件编辑，右边是主题的各个设置页
    /// </summary>
    public class MainForm : Form
    {
        #region 设计器代码
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the designer container only on an explicit dispose, before the base form
        /// disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The six tab pages are added in the order Info, Bar, Panel, Key, List, Cand; infoGrid
        /// goes on page 0 and LoadTheme adds the settings controls to pages 1 to 5 by index, so
        /// reordering the array moves controls onto the wrong tabs.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.templateList = new System.Windows.Forms.ToolStripComboBox();
            this.newTheme = new System.Windows.Forms.ToolStripButton();
            this.openTheme = new System.Windows.Forms.ToolStripButton();
            this.saveTheme = new System.Windows.Forms.ToolStripButton();
            this.screenList = new System.Windows.Forms.ToolStripComboBox();
            this.showCand = new System.Windows.Forms.CheckBox();
            this.styleMenu = new System.Windows.Forms.ToolStripDropDownButton();
            this.biKeyboardControl = new BiKeyboardControl(FirstLayoutIndex());
            this.fileList = new System.Windows.Forms.ListBox();
            this.addFile = new System.Windows.Forms.Button();
            this.saveFile = new System.Windows.Forms.Button();
            this.categoryList = new System.Windows.Forms.ListBox();
            this.attrGrid = new System.Windows.Forms.DataGridView();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.infoGrid = new System.Windows.Forms.DataGridView();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.templateList,
            this.newTheme,
            this.openTheme,
            this.saveTheme,
            this.screenList,
            new System.Windows.Forms.ToolStripControlHost(this.showCand),
            this.styleMenu});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // templateList
            // 
            this.templateList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.templateList.Name = "templateList";
            // 
            // newTheme
            // 
            this.newTheme.Name = "newTheme";
            this.newTheme.Text = "新建";
            this.newTheme.Click += new System.EventHandler(this.newTheme_Click);
            // 
            // openTheme
            // 
            this.openTheme.Name = "openTheme";
            this.openTheme.Text = "打开";
            this.openTheme.Click += new System.EventHandler(this.openTheme_Click);
            // 
            // saveTheme
            // 
            this.saveTheme.Name = "saveTheme";
            this.saveTheme.Text = "保存";
            this.saveTheme.Click += new System.EventHandler(this.saveTheme_Click);
            // 
            // screenList
            // 
            this.screenList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.screenList.Name = "screenList";
            this.screenList.SelectedIndexChanged += new System.EventHandler(this.screenList_SelectedIndexChanged);
            // 
            // showCand
            // 
            this.showCand.Name = "showCand";
            this.showCand.Text = "显示候选";
            this.showCand.CheckedChanged += new System.EventHandler(this.showCand_CheckedChanged);
            // 
            // styleMenu
            // 
            this.styleMenu.Name = "styleMenu";
            this.styleMenu.Text = "式样";
            // 
            // biKeyboardControl
            // 
            this.biKeyboardControl.Location = new System.Drawing.Point(5, 30);
            this.biKeyboardControl.Name = "biKeyboardControl";
            this.biKeyboardControl.Size = new System.Drawing.Size(500, 360);
            // 
            // fileList
            // 
            this.fileList.Location = new System.Drawing.Point(5, 400);
            this.fileList.Name = "fileList";
            this.fileList.Size = new System.Drawing.Size(150, 110);
            this.fileList.SelectedIndexChanged += new System.EventHandler(this.fileList_SelectedIndexChanged);
            // 
            // addFile
            // 
            this.addFile.Location = new System.Drawing.Point(5, 515);
            this.addFile.Name = "addFile";
            this.addFile.Size = new System.Drawing.Size(72, 23);
            this.addFile.Text = "添加文件";
            this.addFile.Click += new System.EventHandler(this.addFile_Click);
            // 
            // saveFile
            // 
            this.saveFile.Location = new System.Drawing.Point(83, 515);
            this.saveFile.Name = "saveFile";
            this.saveFile.Size = new System.Drawing.Size(72, 23);
            this.saveFile.Text = "保存文件";
            this.saveFile.Click += new System.EventHandler(this.saveFile_Click);
            // 
            // categoryList
            // 
            this.categoryList.Location = new System.Drawing.Point(5, 545);
            this.categoryList.Name = "categoryList";
            this.categoryList.Size = new System.Drawing.Size(150, 110);
            this.categoryList.SelectedIndexChanged += new System.EventHandler(this.categoryList_SelectedIndexChanged);
            // 
            // attrGrid
            // 
            this.attrGrid.Location = new System.Drawing.Point(160, 400);
            this.attrGrid.Name = "attrGrid";
            this.attrGrid.RowHeadersWidth = 70;
            this.attrGrid.Size = new System.Drawing.Size(345, 255);
            this.attrGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.attrGrid_CellValueChanged);
            this.attrGrid.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.attrGrid_UserDeletedRow);
            this.attrGrid.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.attrGrid_RowsRemoved);
            this.attrGrid.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.attrGrid_RowHeaderMouseClick);
            this.attrGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.attrGrid_DataError);
            // 
            // tabControl
            // 
            this.tabControl.Location = new System.Drawing.Point(510, 30);
            this.tabControl.Name = "tabControl";
            this.tabControl.Size = new System.Drawing.Size(360, 625);
            foreach (string page in new string[] { TabMenu.Info, TabMenu.Bar, TabMenu.Panel, TabMenu.Key, TabMenu.List, TabMenu.Cand })
            {
                TabPage tabPage = new TabPage(page);
                tabPage.AutoScroll = true;
                this.tabControl.TabPages.Add(tabPage);
            }
            this.tabControl.TabPages[0].Controls.Add(this.infoGrid);
            // 
            // infoGrid
            // 
            this.infoGrid.AllowUserToAddRows = false;
            this.infoGrid.Columns.Add("key", "key");
            this.infoGrid.Columns.Add("value", "value");
            this.infoGrid.Columns[0].ReadOnly = true;
            this.infoGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoGrid.Name = "infoGrid";
            this.infoGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.infoGrid_CellValueChanged);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(875, 660);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.attrGrid);
            this.Controls.Add(this.categoryList);
            this.Controls.Add(this.saveFile);
            this.Controls.Add(this.addFile);
            this.Controls.Add(this.fileList);
            this.Controls.Add(this.biKeyboardControl);
            this.Controls.Add(this.toolStrip1);
            this.Name = "MainForm";
            this.Text = "BiThemeTool";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripComboBox templateList;
        private System.Windows.Forms.ToolStripButton newTheme;
        private System.Windows.Forms.ToolStripButton openTheme;
        private System.Windows.Forms.ToolStripButton saveTheme;
        private System.Windows.Forms.ToolStripComboBox screenList;
        private System.Windows.Forms.CheckBox showCand;
        private System.Windows.Forms.ToolStripDropDownButton styleMenu;
        private BiKeyboardControl biKeyboardControl;
        private System.Windows.Forms.ListBox fileList;
        private System.Windows.Forms.Button addFile;
        private System.Windows.Forms.Button saveFile;
        private System.Windows.Forms.ListBox categoryList;
        private System.Windows.Forms.DataGridView attrGrid;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.DataGridView infoGrid;
        #endregion

        /// <summary>
        /// The main proxy shared with the keyboard control and the Bar and Panel pages; its HasLoad
        /// flag gates saving, screen rebuilds and applying styles.
        /// </summary>
        private BiIniOPProxy _proxy = new BiIniOPProxy();
        /// <summary>
        /// The proxy for the file selected in fileList: the same object as _proxy for .ini files,
        /// otherwise one created from the file extension; all attrGrid handlers route through it.
        /// </summary>
        private BiOperationProxy _editProxy;
        /// <summary>
        /// Schema category whose attributes are the current attrGrid columns; AddCategory and
        /// attrGrid_RowsRemoved read it.
        /// </summary>
        private BiXmlCategoryItem _gridXmlCat;
        /// <summary>
        /// True while code fills infoGrid or attrGrid itself, so CellValueChanged and RowsRemoved
        /// do not treat those fills as user edits.
        /// </summary>
        private bool _filling;
        /// <summary>
        /// Set by ApplyStyle; saveTheme_Click rewrites the css only when it is true.
        /// </summary>
        private bool _styleAdded;
        private BarControl _barControl;
        private PanelControl _panelControl;
        private KeyControl _keyControl;
        private ListControl _listControl;
        private CandControl _candControl;
        /// <summary>
        /// Every resource path below is built by string concatenation onto this directory.
        /// </summary>
        private static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

        public MainForm()
        {
            BiConfMgr.IniTypeInfo();
            InitializeComponent();
            _proxy.Main = this;
            _proxy.KeyboardControl = biKeyboardControl;
            // Each template folder holding a css.ini adds its folder name; newTheme_Click later
            // copies the folder named by templateList.Text, and selecting index 0 just below needs
            // at least one such folder.
            foreach (FileInfo file in new FileManager().getFile(BaseDir + BiConst.TemplateFolder, ".ini"))
            {
                if (file.Name == "css.ini")
                {
                    templateList.Items.Add(file.Directory.Name);
                }
            }
            templateList.SelectedIndex = 0;
            // Entries follow ScreenType's declaration order and screenList_SelectedIndexChanged
            // casts the index straight back to ScreenType, so the enum values must run 0, 1, 2 in
            // that order; selecting index 0 runs the handler, which only sets ScreenType while
            // nothing is loaded.
            foreach (ScreenType screenType in Enum.GetValues(typeof(ScreenType)))
            {
                DescriptionAttribute desc = (DescriptionAttribute)Attribute.GetCustomAttribute(typeof(ScreenType).GetField(screenType.ToString()), typeof(DescriptionAttribute));
                screenList.Items.Add(desc.Description);
            }
            screenList.SelectedIndex = 0;
            InitStyleMenu();
        }

        /// <summary>
        /// 预览从第一个不是gen.ini的布局文件开始，顺序与BiConfMgr列出的相同
        /// </summary>
        private static int FirstLayoutIndex()
        {
            // Returns the position of the first file not named gen.ini in Directory.GetFiles
            // order, for example 1 for gen.ini followed by a.ini, and -1 when only gen.ini exists.
            string[] files = Directory.GetFiles(BaseDir + BiConst.Bds_Folder + "\\port", "*.ini");
            return Array.FindIndex(files, f => Path.GetFileName(f) != "gen.ini");
        }

        #region 主题
        private void newTheme_Click(object sender, EventArgs e)
        {
            string work = BaseDir + BiConst.WorkingFolder;
            // Clearing the working folder first drops files from the previous theme, including
            // unsaved edits, before the chosen template is copied in.
            BiUtil.DeleteFolder(work);
            new FileManager().CopyFolder(BaseDir + BiConst.TemplateFolder + "\\" + templateList.Text, work);
            LoadTheme();
        }

        private void openTheme_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // Only zip packages are offered; OpenTheme unpacks them through the backup folder.
            dlg.Filter = "*.zip|*.zip";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                OpenTheme(dlg.FileName);
            }
        }

        /// <summary>
        /// 主题包先备份并解压到work\backup，再复制到工作目录
        /// </summary>
        public void OpenTheme(string file)
        {
            BiUtil.BackUp(file, BaseDir + BiConst.BackupFile);
            string work = BaseDir + BiConst.WorkingFolder;
            // The working folder is emptied so only the newly unpacked package files remain after
            // the copy.
            BiUtil.DeleteFolder(work);
            new FileManager().CopyFolder(BaseDir + BiConst.BackupFolder, work);
            LoadTheme();
        }

        /// <summary>
        /// 设置页在第一次加载后创建，因为它们的构造函数要读主题
        /// </summary>
        private void LoadTheme()
        {
            // A fresh ThemeLoader is built on every load, so the settings pages must re-read it
            // through UpdateConf below.
            _proxy.ThemeLoader = new ThemeLoader(BaseDir + BiConst.WorkingFolder);
            _proxy.ThemeLoader.Load();
            // A null _barControl marks the first load; all five pages are created together, so
            // testing one is enough. Bar and Panel get the proxy in their constructors, while Key,
            // List and Cand receive it on each UpdateConf call.
            if (_barControl == null)
            {
                _barControl = new BarControl(_proxy);
                _panelControl = new PanelControl(_proxy);
                _keyControl = new KeyControl();
                _listControl = new ListControl();
                _candControl = new CandControl();
                tabControl.TabPages[1].Controls.Add(_barControl);
                tabControl.TabPages[2].Controls.Add(_panelControl);
                tabControl.TabPages[3].Controls.Add(_keyControl);
                tabControl.TabPages[4].Controls.Add(_listControl);
                tabControl.TabPages[5].Controls.Add(_candControl);
            }
            _barControl.UpdateConf();
            _panelControl.UpdateConf();
            _keyControl.UpdateConf(_proxy);
            _listControl.UpdateConf(_proxy);
            _candControl.UpdateConf(_proxy);
            // Filling under _filling keeps infoGrid_CellValueChanged from writing each loaded pair
            // straight back; when Confs is null the grid is left empty.
            _filling = true;
            infoGrid.Rows.Clear();
            if (_proxy.ThemeLoader.infoTxt.Confs != null)
            {
                foreach (KeyValuePair<string, string> kv in _proxy.ThemeLoader.infoTxt.Confs)
                {
                    infoGrid.Rows.Add(kv.Key, kv.Value);
                }
            }
            _filling = false;
            // Only the first load initialises the keyboard with the proxy and fills the file list;
            // later loads keep the list and rebuild the preview from the current reference file,
            // and HasLoad is set after either branch.
            if (!_proxy.HasLoad)
            {
                biKeyboardControl.InitKeyboard(_proxy);
                FillFileList();
            }
            else
            {
                RefreshKeyboard();
            }
            _proxy.HasLoad = true;
        }

        private void infoGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_filling)
            {
                return;
            }
            DataGridViewRow row = infoGrid.Rows[e.RowIndex];
            // Convert.ToString turns an emptied value cell into an empty string; the key column is
            // read-only, so its text names the entry being updated.
            _proxy.ThemeLoader.infoTxt.UpdateConf((string)row.Cells[0].Value, Convert.ToString(row.Cells[1].Value));
        }

        private void saveTheme_Click(object sender, EventArgs e)
        {
            // Does nothing until a theme has loaded; then the theme, every conf file and the
            // candidate files are written, and the css only if a template style was applied.
            if (!_proxy.HasLoad)
            {
                return;
            }
            _proxy.ThemeLoader.Save();
            biKeyboardControl.confMgr.SaveAll(_proxy);
            biKeyboardControl.SaveAllCand(_proxy);
            if (_styleAdded)
            {
                SaveCss();
            }
            _proxy.HasExport = true;
        }

        private void screenList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index maps directly to the enum; after a load the keyboard is rebuilt and the
            // file list refilled from confMgr for the new screen type.
            _proxy.ScreenType = (ScreenType)screenList.SelectedIndex;
            if (_proxy.HasLoad)
            {
                biKeyboardControl.InitKeyboard();
                FillFileList();
            }
        }

        private void showCand_CheckedChanged(object sender, EventArgs e)
        {
            _proxy.ShowCandLabel = showCand.Checked;
            RefreshKeyboard();
        }

        /// <summary>
        /// 用当前布局文件和主题重建预览
        /// </summary>
        public void RefreshKeyboard()
        {
            // Passing the current reference file back to the control's own selection handler
            // rebuilds the preview with the latest attribute values and theme.
            biKeyboardControl.OnFileSelectionChanged(biKeyboardControl.refFileItem);
        }
        #endregion

        #region 配置文件编辑
        private void FillFileList()
        {
            fileList.Items.Clear();
            foreach (BiConfFileItem file in biKeyboardControl.confMgr.confFileList)
            {
                fileList.Items.Add(file);
            }
            // Selecting the reference file raises fileList_SelectedIndexChanged, which loads it
            // and fills the category list.
            fileList.SelectedItem = biKeyboardControl.refFileItem;
        }

        private void addFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "*.ini;*.cnd;*.pop;*.css|*.ini;*.cnd;*.pop;*.css";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                AddFile(dlg.FileName);
            }
        }

        public void AddFile(string file)
        {
            // The conf manager receives the current css style list; a null result leaves the list
            // unchanged, otherwise the item is appended and selected, which loads it like a user
            // selection.
            BiConfFileItem fileItem = biKeyboardControl.confMgr.AddConfFile(file, biKeyboardControl.BiCss.GetStyleList());
            if (fileItem != null)
            {
                fileList.SelectedIndex = fileList.Items.Add(fileItem);
            }
        }

        private void saveFile_Click(object sender, EventArgs e)
        {
            // The list index is handed to confMgr as its file index, which matches while fileList
            // was filled from confFileList in order.
            biKeyboardControl.confMgr.Save(fileList.SelectedIndex, _proxy);
        }

        private void fileList_SelectedIndexChanged(object sender, EventArgs e)
        {
            BiConfFileItem file = (BiConfFileItem)fileList.SelectedItem;
            file.LoadConfFile();
            // Layout .ini files are edited through the main proxy after AfterLoad hands it the
            // file; other extensions get a proxy for that extension.
            if (file.xmlFileItem._strExt == ".ini")
            {
                _proxy.AfterLoad(file);
                _editProxy = _proxy;
            }
            else
            {
                _editProxy = BiOperationProxy.CreateOpProxy(file.xmlFileItem._strExt);
            }
            _editProxy.OnFileSelectionChanged(file);
            // Only .ini layouts other than gen.ini become the preview, matching FirstLayoutIndex,
            // and the file already shown is not passed again.
            if (_editProxy == _proxy && !file.fileName.Contains("gen.ini") && file != biKeyboardControl.refFileItem)
            {
                biKeyboardControl.OnFileSelectionChanged(file);
            }
            categoryList.Items.Clear();
            // Non-repeating categories appear as BiConfCategoryItem entries if the proxy shows
            // them; each repeating schema category is added once as a BiXmlCategoryItem that
            // stands for all its instances, and categoryList_SelectedIndexChanged tells the two
            // apart with as.
            foreach (BiConfCategoryItem catItem in file.categoryList.Values)
            {
                if (_editProxy.ShowOnCategoryList(catItem))
                {
                    categoryList.Items.Add(catItem);
                }
            }
            foreach (BiXmlCategoryItem xmlCatItem in file.xmlCategoryItemList.Values)
            {
                if (xmlCatItem._bRepeat)
                {
                    categoryList.Items.Add(xmlCatItem);
                }
            }
        }

        /// <summary>
        /// 一行一个category，一列一个schema属性；重复的category可以增删行
        /// </summary>
        private void categoryList_SelectedIndexChanged(object sender, EventArgs e)
        {
            BiConfFileItem file = (BiConfFileItem)fileList.SelectedItem;
            BiConfCategoryItem single = categoryList.SelectedItem as BiConfCategoryItem;
            // A single category's schema comes from the item itself; a group entry is the schema.
            _gridXmlCat = single != null ? single.xmlCategoryItem : (BiXmlCategoryItem)categoryList.SelectedItem;
            _filling = true;
            attrGrid.Rows.Clear();
            attrGrid.Columns.Clear();
            // Column Name is the attribute name; attrGrid_CellValueChanged looks the attribute up
            // by that name.
            foreach (BiXmlAttrItem attrItem in _gridXmlCat._xmlAttrItemList)
            {
                attrGrid.Columns.Add(attrItem.strAttrName, attrItem.strAttrName);
            }
            // Rows can be added or deleted only for repeating categories, whose instances each
            // occupy one row.
            attrGrid.AllowUserToAddRows = _gridXmlCat._bRepeat;
            attrGrid.AllowUserToDeleteRows = _gridXmlCat._bRepeat;
            foreach (BiConfCategoryItem catItem in single != null ? new List<BiConfCategoryItem> { single } : file.GetCatItemList(_gridXmlCat))
            {
                DataGridViewRow row = new DataGridViewRow();
                row.HeaderCell.Value = catItem.categoryName;
                // The Tag links the row to its category for editing, deleting and header clicks;
                // only the new row the user types into has no Tag.
                row.Tag = catItem;
                foreach (BiXmlAttrItem attrItem in _gridXmlCat._xmlAttrItemList)
                {
                    row.Cells.Add(catItem.attrList[attrItem.strAttrName].CreateCell());
                }
                attrGrid.Rows.Add(row);
                for (int i = 0; i < _gridXmlCat._xmlAttrItemList.Count; i++)
                {
                    // Read-only flags are set after the row is in the grid, each chosen by the
                    // edit proxy per category and attribute.
                    row.Cells[i].ReadOnly = _editProxy.IsReadOnly(catItem, catItem.attrList[_gridXmlCat._xmlAttrItemList[i].strAttrName]);
                }
            }
            _filling = false;
        }

        private void attrGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell = attrGrid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (_filling)
            {
                return;
            }
            // A row with no Tag is the new row, so the first committed value in it creates the
            // category.
            BiConfCategoryItem catItem = (BiConfCategoryItem)attrGrid.Rows[e.RowIndex].Tag ?? AddCategory(attrGrid.Rows[e.RowIndex]);
            BiAttrType attr = catItem.attrList[attrGrid.Columns[e.ColumnIndex].Name];
            // The attribute's Value setter throws ArgumentException for a value it rejects.
            try
            {
                // Mono reads a new row's Value as empty until the commit is over
                attr.Value = Convert.ToString(cell.EditedFormattedValue);
            }
            catch (ArgumentException)
            {
                // The rejected text is reported and the cell is reset to the attribute's current
                // value under _filling, so the reset does not re-enter this handler.
                MessageBox.Show(attrGrid.Columns[e.ColumnIndex].Name + " 的值不能为:" + cell.EditedFormattedValue);
                _filling = true;
                cell.Value = attr.ToString();
                _filling = false;
                return;
            }
            // Both the attribute and its category are marked as belonging to the sub file before
            // the edit proxy is told and the preview redrawn.
            attr.belongTo = BiBelongTo.eSubFile;
            catItem.belongTo = BiBelongTo.eSubFile;
            _editProxy.OnCellValueChanged(e.RowIndex, catItem, attr);
            RefreshKeyboard();
        }

        /// <summary>
        /// 新行是最后一个编号之后的下一个category, added once a value is committed in it: Mono
        /// raises UserAddedRow as soon as the new row is entered
        /// </summary>
        private BiConfCategoryItem AddCategory(DataGridViewRow row)
        {
            BiConfFileItem file = (BiConfFileItem)fileList.SelectedItem;
            string name = _gridXmlCat._strCategoryname;
            // The new name is the schema name plus the last number plus one: with
            // mapRepeatInfo["KEY"] at 12 the category becomes KEY13.
            BiConfCategoryItem catItem = file.AddCategoryItem(name + (file.mapRepeatInfo[name] + 1), file.styleList);
            // Header and Tag are set so later edits in the same row reach this category instead of
            // adding another.
            row.HeaderCell.Value = catItem.categoryName;
            row.Tag = catItem;
            _editProxy.OnUserAddedRow(catItem);
            return catItem;
        }

        /// <summary>
        /// Mono removes rows on the Delete key without UserDeletedRow: a category that no row
        /// holds any more is deleted.
        /// </summary>
        private void attrGrid_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Rows.Clear in categoryList_SelectedIndexChanged raises this event too; _filling
            // keeps that clear from deleting every category.
            if (_filling)
            {
                return;
            }
            // Every remaining row's Tag is collected, including the null of the new row; any
            // category of the shown group missing from it is deleted.
            List<object> tags = new List<object>();
            foreach (DataGridViewRow row in attrGrid.Rows)
            {
                tags.Add(row.Tag);
            }
            foreach (BiConfCategoryItem catItem in ((BiConfFileItem)fileList.SelectedItem).GetCatItemList(_gridXmlCat))
            {
                if (!tags.Contains(catItem))
                {
                    DeleteCategory(catItem);
                }
            }
        }

        private void attrGrid_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            // If attrGrid_RowsRemoved has already deleted this category, DeleteCategory no longer
            // finds it, so the proxy is told only once.
            DeleteCategory(e.Row.Tag as BiConfCategoryItem);
            e.Row.HeaderCell.Value = null;
        }

        private void DeleteCategory(BiConfCategoryItem catItem)
        {
            BiConfFileItem file = (BiConfFileItem)fileList.SelectedItem;
            // The search compares by reference; returning right after Remove stops the foreach
            // before it continues over the changed dictionary, which would throw.
            foreach (KeyValuePair<string, BiConfCategoryItem> kv in file.categoryList)
            {
                if (kv.Value == catItem)
                {
                    file.categoryList.Remove(kv.Key);
                    _editProxy.OnUserDeletedRow(catItem);
                    return;
                }
            }
        }

        private void attrGrid_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The proxy is told about the clicked row's category, null for the new row.
            _editProxy.OnRowHeaderMouseClick(attrGrid.Rows[e.RowIndex].Tag as BiConfCategoryItem);
            if (_editProxy == _proxy)
            {
                // For layout files, every selected row holding a KEY category is collected and
                // passed on as the selected keys.
                List<BiConfCategoryItem> keys = new List<BiConfCategoryItem>();
                foreach (DataGridViewRow row in attrGrid.SelectedRows)
                {
                    BiConfCategoryItem catItem = row.Tag as BiConfCategoryItem;
                    if (catItem != null && catItem.xmlCategoryItem._strCategoryname == "KEY")
                    {
                        keys.Add(catItem);
                    }
                }
                _proxy.OnSelectKeys(keys);
            }
        }

        /// <summary>
        /// 未设置的值不在下拉列表里，照原样显示
        /// </summary>
        private void attrGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }
        #endregion

        #region 模板式样
        /// <summary>
        /// 每个GroupPanels部分一个子菜单，列出res\template下对应css的式样
        /// </summary>
        private void InitStyleMenu()
        {
            // The array is indexed by (int)part, so its order must follow GroupPanels' numeric
            // values.
            string[] sheets = { TemplateCss.backGroud, TemplateCss.keyPanel, TemplateCss.cand, TemplateCss.list, TemplateCss.btnBack, TemplateCss.btnFore, TemplateCss.btnClick };
            foreach (GroupPanels part in Enum.GetValues(typeof(GroupPanels)))
            {
                ToolStripMenuItem partItem = new ToolStripMenuItem(part.ToString());
                partItem.Name = part.ToString();
                List<BiCssStyle> styles;
                Dictionary<string, List<BiImgSlice>> slices;
                Dictionary<string, Image> images;
                // Each part's styles, slices and images are loaded with the template prefix; each
                // menu item's handler captures the part's own slices and images.
                BiCssStyle.LoadStyles(BaseDir + sheets[(int)part], true, out styles, out slices, out images, BiConst.Prefix);
                foreach (BiCssStyle style in styles)
                {
                    ToolStripMenuItem styleItem = new ToolStripMenuItem(style.styleName);
                    // Prefixing the part name keeps item names unique when several parts offer a
                    // style of the same name.
                    styleItem.Name = part + style.styleName;
                    styleItem.Click += delegate { ApplyStyle(part, style, slices, images); };
                    partItem.DropDownItems.Add(styleItem);
                }
                styleMenu.DropDownItems.Add(partItem);
            }
        }

        /// <summary>
        /// 模板式样以新编号加入当前css，再让对应部分引用它
        /// </summary>
        private void ApplyStyle(GroupPanels part, BiCssStyle template, Dictionary<string, List<BiImgSlice>> slices, Dictionary<string, Image> images)
        {
            // Does nothing before a theme is loaded, since it needs the preview's css and
            // reference file.
            if (!_proxy.HasLoad)
            {
                return;
            }
            BiCss css = biKeyboardControl.BiCss;
            css.LoadTemplateRes(slices, images);
            // Template slices and images are loaded into the current css and merged before any
            // style refers to them.
            css.MergeTemplateRes();
            BiConfFileItem fileItem = biKeyboardControl.refFileItem;
            List<BiConfCategoryItem> keys = fileItem.GetCatItemList("KEY");
            // The template is cloned so renaming the copy leaves the menu's template unchanged.
            BiCssStyle style = (BiCssStyle)template.Clone();
            if (part == GroupPanels.buttonClick && keys.Count > 0)
            {
                // 按下效果：按键现有的背景式样，高亮部分取自模板
                BiCssStyle back = css.GetCssStyle().Find(s => s.ToString() == keys[0].attrList["BACK_STYLE"].ToRawString());
                // If no css style matches the first key's BACK_STYLE text, the plain template
                // clone is used instead.
                if (back != null)
                {
                    style = (BiCssStyle)back.Clone();
                    style.refSliceNameHighLight = template.refSliceNameHighLight;
                    style.imgIndexHighLight = template.imgIndexHighLight;
                    style.sliceHighLight = template.sliceHighLight;
                    style.colorHighLight = template.colorHighLight;
                }
            }
            // Numbering continues after the highest existing style: with a maximum of 7 the copy
            // becomes STYLE8.
            style.styleName = "STYLE" + (css.GetMax() + 1);
            biKeyboardControl.AddCurrentStyle(style);
            string styleName = style.ToString();
            // The reference file's position in confFileList tells the update calls which layout to
            // change.
            int index = biKeyboardControl.confMgr.confFileList.IndexOf(fileItem);
            switch (part)
            {
                case GroupPanels.backGroud:
                    biKeyboardControl.confMgr.UpdateGenConfFile("PANEL", index, styleName, "BACK_STYLE");
                    break;
                case GroupPanels.keyPanel:
                    biKeyboardControl.UpdateConfFileList("PANEL", index, styleName, "BACK_STYLE");
                    break;
                case GroupPanels.list:
                    biKeyboardControl.UpdateConfFileList("LIST", index, styleName, "BACK_STYLE");
                    break;
                case GroupPanels.cand:
                    biKeyboardControl.UpdateCandFileItem(styleName);
                    break;
                default:
                    foreach (BiConfCategoryItem key in keys)
                    {
                        // All three button parts edit every KEY category; buttonFore sets
                        // FORE_STYLE, and buttonBack and buttonClick set BACK_STYLE.
                        key.attrList[part == GroupPanels.buttonFore ? "FORE_STYLE" : "BACK_STYLE"].Value = styleName;
                    }
                    break;
            }
            _styleAdded = true;
            RefreshKeyboard();
        }

        /// <summary>
        /// 第一次保存时留下原css的备份；模板切片以"_s"名复制到css旁边
        /// </summary>
        private void SaveCss()
        {
            BiCss css = biKeyboardControl.BiCss;
            string cssFile = css.GetCss();
            // Keeps the folder with its trailing backslash: a css at C:\w\css.ini gives C:\w\.
            string folder = cssFile.Substring(0, cssFile.LastIndexOf('\\') + 1);
            // The backup is written only when absent, so it always holds the css as it was before
            // the first save.
            if (!File.Exists(folder + BiConst.DefaultCssBak))
            {
                File.Copy(cssFile, folder + BiConst.DefaultCssBak);
            }
            // The whole css is rebuilt as a GLOBAL section with the style count followed by each
            // style's own text.
            string str = "[GLOBAL]\r\nSTYLE_NUM=" + css.GetCssStyle().Count + "\r\n";
            foreach (BiCssStyle style in css.GetCssStyle())
            {
                str += style.GetStr();
                CopyTemplateSlice(folder, style.refSliceNameNormal);
                CopyTemplateSlice(folder, style.refSliceNameHighLight);
            }
            File.WriteAllText(cssFile, str, Encoding.UTF8);
        }

        private static void CopyTemplateSlice(string folder, string sliceName)
        {
            // Only slice names starting with the prefix come from templates; others are left
            // alone.
            if (sliceName == null || !sliceName.StartsWith(BiConst.Prefix))
            {
                return;
            }
            // The template file name is the slice name without the prefix; when no .til exists
            // there, a file beside the css under the full name is used.
            string source = BaseDir + BiConst.Template + "\\" + sliceName.Substring(BiConst.Prefix.Length);
            if (!File.Exists(source + ".til"))
            {
                source = folder + sliceName;
            }
            // The .til and .png pair is copied beside the css with "_s" appended to the slice
            // name, replacing earlier copies.
            File.Copy(source + ".til", folder + sliceName + "_s.til", true);
            File.Copy(source + ".png", folder + sliceName + "_s.png", true);
        }
        #endregion
    }
}
