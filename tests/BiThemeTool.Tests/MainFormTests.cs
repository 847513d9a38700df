/*
 * Exercises the main window on a theme made by 新建. Covered are opening a zipped package into the
 * backup folder, saving changed colours, info and a demo picture into the work folder, and
 * switching to the land screen. That switch swaps in the land file list and reloads the preview,
 * and after a cache clear each screen reads its own style sheet. A layout edited on the current
 * screen is saved to that screen's file.
 */
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using Xunit;

namespace BiThemeTool.Tests
{
    public class MainFormTests : WithMainForm
    {
        [Fact]
        public void NewThemeFromTemplateLoadsThePages()
        {
            Assert.True(File.Exists(Work + @"\css.ini"));
            Assert.True(Keyboard.Proxy.HasLoad);
            Assert.Equal(Theme.K_BACK_NM, Find<Label>(Form, "BACK_NM").BackColor);
            // 0xffeeeeee is above int.MaxValue, so it needs an unchecked cast to be read as ARGB.
            Assert.Equal(Color.FromArgb(unchecked((int)0xffeeeeee)), Theme.BAR.B_BACK_NM);
            Assert.Equal("默认", Find<DataGridView>(Form, "infoGrid").Rows[0].Cells[1].Value);
            Assert.NotNull(Keyboard.refFileItem);
        }

        [Fact]
        public void OpenExtractsThePackageIntoBackupAndLoadsIt()
        {
            // The package is built from a temporary folder so that the test controls exactly what
            // the zip holds.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "css.ini"), "[KEY]\n; key colours\nBACK_NM=ff112233\n");
            File.WriteAllText(Path.Combine(folder, "Info.txt"), "name=zip\n");
            string zip = folder + ".zip";
            ZipFile.CreateFromDirectory(folder, zip);

            Form.OpenTheme(zip);

            // Opening extracts into BackupFolder, while Info.txt ends up in the work folder.
            Assert.True(File.Exists(Base + BiConst.BackupFolder + @"\css.ini"));
            Assert.Equal(Color.FromArgb(unchecked((int)0xff112233)), Theme.K_BACK_NM);
            Assert.Equal("zip", Find<DataGridView>(Form, "infoGrid").Rows[0].Cells[1].Value);
            Assert.Equal("name=zip\n", ReadWork("Info.txt"));
            Directory.Delete(folder, true);
            File.Delete(zip);
        }

        [Fact]
        public void SaveWritesChangedColoursAndDemo()
        {
            Theme.K_BACK_NM = Color.FromArgb(0x80, 0x10, 0x20, 0x30);
            Theme.L_FONT_HL = Color.FromArgb(255, 1, 2, 3);
            Theme.C_BACK_HL = Color.FromArgb(0, 0xaa, 0xbb, 0xcc);

            Item("saveTheme").PerformClick();

            string css = ReadWork("css.ini");
            // Colours are written as aarrggbb hex, and an alpha of 0 stays as "00".
            Assert.Contains("[KEY]\nBACK_HL=ffcce4ff\nBACK_NM=80102030\n", css);
            Assert.Contains("FONT_HL=ff010203\n", css);
            Assert.Contains("[CAND]\nBACK_HL=00aabbcc\n", css);
            Assert.True(File.Exists(Work + @"\demo.png"));
            Assert.True(Keyboard.Proxy.HasExport);
        }

        [Fact]
        public void InfoEditIsSavedToInfoTxt()
        {
            // Row 1 of the info grid is saved as the author line.
            Find<DataGridView>(Form, "infoGrid").Rows[1].Cells[1].Value = "me";

            Item("saveTheme").PerformClick();

            Assert.Contains("author=me", ReadWork("Info.txt"));
        }

        [Fact]
        public void SwitchingToLandReloadsThePreview()
        {
            BiConfFileItem port = Keyboard.refFileItem;

            ((ToolStripComboBox)Item("screenList")).SelectedIndex = 1;

            Assert.Equal(ScreenType.land, Keyboard.Proxy.ScreenType);
            // The land list becomes the current file list, and the preview takes a new item with
            // the same name.
            Assert.Same(Keyboard.confMgr.landConfFileList, Keyboard.confMgr.confFileList);
            Assert.NotSame(port, Keyboard.refFileItem);
            Assert.Equal(port.ToString(), Keyboard.refFileItem.ToString());
        }

        [Fact]
        public void AfterTheCacheIsClearedEachScreenReadsItsOwnSheet()
        {
            // The land sheet is the default one plus a STYLE8 section, so seeing style 8 proves
            // the land sheet was read.
            Directory.CreateDirectory(Base + @"\res\bds\land\res");
            File.WriteAllText(Base + @"\res\bds\land\res\land.css", File.ReadAllText(Base + @"\res\bds\res\default.css") + "[STYLE8]\nNM_COLOR=ff000000\n");
            // The conf cache is cleared and the keyboard set up again, so the sheets are read
            // afresh.
            Keyboard.cleanConf();
            Keyboard.InitKeyboard();

            ((ToolStripComboBox)Item("screenList")).SelectedIndex = 1;

            Assert.Contains("8", Keyboard.refFileItem.styleList.Keys);
        }

        [Fact]
        public void SaveKeepsTheLayoutEditedOnTheCurrentScreen()
        {
            ((ToolStripComboBox)Item("screenList")).SelectedIndex = 1;
            BiConfFileItem file = SelectFile("全键盘");
            SelectCategory("KEY").Rows[0].Cells["VIEW_RECT"].Value = "70,5,50,30";

            Item("saveTheme").PerformClick();

            // The edit made on the land screen reaches the file of the item selected there.
            Assert.Contains("[KEY1]\r\nVIEW_RECT=70,5,50,30\r\n", File.ReadAllText(file.fileName));
        }
    }
}
