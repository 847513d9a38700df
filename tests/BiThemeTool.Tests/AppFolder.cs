using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BiThemeTool.Tests
{
    /// <summary>
    /// Each test runs on the program's own folder (the test output folder): the shipped layout
    /// data is put back and the work folder removed afterwards.
    /// </summary>
    public abstract class AppFolder : IDisposable
    {
        public static readonly string Base = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string Port = Base + @"\res\bds\port";
        public static readonly string Work = Base + BiConst.WorkingFolder;
        private readonly string _saved = Path.Combine(Path.GetTempPath(), "bds" + Guid.NewGuid().ToString("N"));

        static AppFolder()
        {
            BiConfMgr.IniTypeInfo(Application.StartupPath + @"\XMLSchema\Style.xml");
        }

        protected AppFolder()
        {
            new FileManager().CopyFolder(Base + BiConst.Bds_Folder, _saved);
        }

        public void Dispose()
        {
            Directory.Delete(Base + BiConst.Bds_Folder, true);
            new FileManager().CopyFolder(_saved, Base + BiConst.Bds_Folder);
            Directory.Delete(_saved, true);
            if (Directory.Exists(Base + @"\work"))
            {
                Directory.Delete(Base + @"\work", true);
            }
            BiConfFileItem.CleanGenConf();
        }

        /// <summary>
        /// The layout files of the shipped port folder, as the preview lists them.
        /// </summary>
        protected static BiConfFileItem LoadLayout(string name)
        {
            BiConfMgr mgr = new BiConfMgr();
            mgr.LoadKeyboardConfs(Port, ".ini", null, ScreenType.port);
            BiConfFileItem file = mgr.confFileList.Find(f => f.ToString() == name);
            file.LoadConfFile();
            return file;
        }

        protected static BiConfFileItem LoadFile(string path)
        {
            BiConfFileItem file = new BiConfFileItem(null, BiConfMgr.SkinCHs);
            file.fileName = path;
            file.LoadConfFile();
            return file;
        }

        protected static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Raises a control's event as a user would, whether or not the control is on screen.
        /// </summary>
        protected static void Raise(Control control, string onEvent, EventArgs e)
        {
            control.GetType().GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }
    }

    /// <summary>
    /// The main window with a theme made from the shipped template by 新建.
    /// </summary>
    public abstract class WithMainForm : AppFolder
    {
        protected readonly MainForm Form = new MainForm();

        protected WithMainForm()
        {
            Item("newTheme").PerformClick();
        }

        protected ToolStripItem Item(string name)
        {
            return Find<ToolStrip>(Form, "toolStrip1").Items.Find(name, true)[0];
        }

        /// <summary>
        /// A style of the 式样 menu: part, then the style's section name.
        /// </summary>
        protected ToolStripItem StyleItem(GroupPanels part, string style)
        {
            ToolStripMenuItem partItem = (ToolStripMenuItem)((ToolStripDropDownButton)Item("styleMenu")).DropDownItems[part.ToString()];
            return partItem.DropDownItems[part + style];
        }

        protected BiKeyboardControl Keyboard
        {
            get { return Find<BiKeyboardControl>(Form, "biKeyboardControl"); }
        }

        protected ThemeLoader Theme
        {
            get { return Keyboard.Proxy.ThemeLoader; }
        }

        /// <summary>
        /// Selects a file of the editor's list by its display name.
        /// </summary>
        protected BiConfFileItem SelectFile(string name)
        {
            ListBox files = Find<ListBox>(Form, "fileList");
            foreach (BiConfFileItem file in files.Items)
            {
                if (file.ToString() == name)
                {
                    files.SelectedItem = file;
                    return file;
                }
            }
            throw new ArgumentException(name);
        }

        protected DataGridView SelectCategory(string name)
        {
            ListBox categories = Find<ListBox>(Form, "categoryList");
            foreach (object item in categories.Items)
            {
                if (item.ToString() == name)
                {
                    categories.SelectedItem = item;
                }
            }
            return Find<DataGridView>(Form, "attrGrid");
        }

        protected string ReadWork(string file)
        {
            return File.ReadAllText(Work + @"\" + file);
        }
    }
}
