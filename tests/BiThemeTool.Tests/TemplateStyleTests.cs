/*
 * Tests where template styles picked from the group panels end up. Saving writes them into the
 * layout's style sheet with their slice images, and the layouts and candidate file refer to them
 * by their new numbers. On the landscape screen, whose sheet is shared, the templates take the
 * next free numbers. A background template is written to the background file and to the gen ini
 * key list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BiThemeTool.Tests
{
    public class TemplateStyleTests : WithMainForm
    {
        [Fact]
        public void AppliedTemplateStylesAreSavedInTheSheetAndNamedByTheLayouts()
        {
            SelectFile("全键盘");

            StyleItem(GroupPanels.buttonBack, "STYLE1").PerformClick();
            StyleItem(GroupPanels.cand, "STYLE2").PerformClick();
            // A user style is added beside the two templates and must come back with its font,
            // border colour and fromUser flag.
            Keyboard.AddCurrentStyle(new BiCssStyle { styleName = "STYLE8", fontName = "宋体", colorBorder = Color.FromArgb(unchecked((int)0xff102030)), fromUser = true });
            Item("saveTheme").PerformClick();

            string folder = Base + @"\res\bds\res\";
            // The first 20 characters of the file named by DefaultCssBak show five styles, while
            // the saved sheet holds 8: those 5, templates STYLE6 and STYLE7, and STYLE8.
            Assert.Equal("[GLOBAL]\nSTYLE_NUM=5", File.ReadAllText(folder + BiConst.DefaultCssBak).Substring(0, 20));
            List<BiCssStyle> styles;
            Dictionary<string, List<BiImgSlice>> slices;
            Dictionary<string, Image> images;
            BiCssStyle.LoadStyles(folder + "default.css", true, out styles, out slices, out images, "");
            Assert.Equal(8, styles.Count);
            BiCssStyle user = styles.Single(s => s.styleName == "STYLE8");
            Assert.Equal("宋体", user.fontName);
            Assert.Equal(Color.FromArgb(unchecked((int)0xff102030)), user.colorBorder);
            Assert.True(user.fromUser);
            // The button-back template became STYLE6 with a highlight slice, and the candidate
            // template became STYLE7 with a normal slice.
            Assert.Equal("templatebtnBack_s", styles.Single(s => s.styleName == "STYLE6").refSliceNameHighLight);
            Assert.Equal("templatecand_s", styles.Single(s => s.styleName == "STYLE7").refSliceNameNormal);
            Assert.Equal(new Size(40, 20), images["templatebtnBack_s"].Size);
            // The layout is read again from disk, so every KEY's BACK_STYLE of 6 is checked as
            // saved.
            Assert.All(LoadLayout("全键盘").GetCatItemList("KEY"), key => Assert.Equal("6", key.attrList["BACK_STYLE"].ToRawString()));
            Assert.Contains("BACK_STYLE=7", File.ReadAllText(Port + @"\cand.cnd"));
        }

        [Fact]
        public void StylesAppliedOnLandWithTheSharedSheetTakeNewNumbers()
        {
            ((ToolStripComboBox)Item("screenList")).SelectedIndex = 1;

            StyleItem(GroupPanels.buttonBack, "STYLE1").PerformClick();
            StyleItem(GroupPanels.cand, "STYLE2").PerformClick();

            // The two templates are appended as 6 and 7 after the existing 1 to 5, beside the "-1"
            // entry.
            Assert.Equal(new[] { "-1", "1", "2", "3", "4", "5", "6", "7" }, Keyboard.refFileItem.styleList.Keys);
        }

        [Fact]
        public void BackgroundTemplateGoesToTheBackgroundFileAndGenIni()
        {
            BiConfFileItem file = SelectFile("全键盘");

            StyleItem(GroupPanels.backGroud, "STYLE1").PerformClick();

            BiConfFileItem background = Keyboard.confMgr.confFileList.Find(f => f.ToString() == "背景");
            BiAttrType attr = background.categoryList["PANEL"].attrList["BACK_STYLE"];
            Assert.Equal("6", attr.ToRawString());
            // The value sits in the background file as a subfile attribute, while the selected
            // layout's PANEL attribute is marked gen, and the static gen key list also holds 6.
            Assert.Equal(BiBelongTo.eSubFile, attr.belongTo);
            Assert.Equal(BiBelongTo.eGen, file.categoryList["PANEL"].attrList["BACK_STYLE"].belongTo);
            Assert.Equal("6", BiConfFileItem.genIniMainKeyList["PANEL"]["BACK_STYLE"].strVal);
            Item("saveTheme").PerformClick();
            Assert.Contains("BACK_STYLE=6", File.ReadAllText(Port + @"\background.ini"));
        }
    }
}
