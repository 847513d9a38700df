/*
 * Drives the layout editor of the main window on the new theme: cell edits move the preview keys,
 * rows added through the grid's new row or deleted from it keep the count attribute in step, and
 * saving renumbers the sections and writes a .bak copy. It also checks which attributes are
 * read-only, that a value of the wrong shape is refused, and that a style attribute without a
 * style list falls back to a text box.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BiThemeTool.Tests
{
    public class EditorTests : WithMainForm
    {
        private string KeyNum(BiConfFileItem file)
        {
            // KEY_NUM under PANEL holds the key count as raw text.
            return file.categoryList["PANEL"].attrList["KEY_NUM"].ToRawString();
        }

        [Fact]
        public void EditAddDeleteAndSaveKeysOfTheLayout()
        {
            BiConfFileItem file = SelectFile("全键盘");
            DataGridView grid = SelectCategory("KEY");
            // Only rows with a Tag are counted, which leaves out the grid's empty new row.
            Assert.Equal(6, grid.Rows.Cast<DataGridViewRow>().Count(r => r.Tag != null));

            grid.Rows[0].Cells["VIEW_RECT"].Value = "60,5,100,48";
            // A VIEW_RECT string is read as X,Y,width,height, so the KEY1 label's bounds become
            // (60,5,100,48).
            Assert.Equal(new Rectangle(60, 5, 100, 48), Keyboard.BiKeyBoardCantainer.KeyPan.Controls.OfType<BiKeyLable>().Single(l => l.Tag == file.categoryList["KEY1"]).Bounds);

            // Entering the new row alone adds nothing, so the count stays at 6.
            grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells["VIEW_RECT"];
            Assert.Equal("6", KeyNum(file));
            // Committing a value creates KEY7, and both the count and the preview labels rise to
            // 7.
            CommitInNewRow(grid, "VIEW_RECT", "1,2,3,4");
            Assert.Equal("7", KeyNum(file));
            Assert.Equal(7, Keyboard.BiKeyBoardCantainer.KeyPan.Controls.OfType<BiKeyLable>().Count());
            Assert.Equal("1,2,3,4", file.categoryList["KEY7"].attrList["VIEW_RECT"].ToRawString());

            // Deleting the second row removes KEY2 and brings the count back to 6.
            grid.Rows.RemoveAt(1);
            Assert.Equal("6", KeyNum(file));
            Assert.False(file.categoryList.ContainsKey("KEY2"));

            Raise(Find<Button>(Form, "saveFile"), "OnClick", EventArgs.Empty);
            string saved = File.ReadAllText(file.fileName);
            Assert.True(File.Exists(file.fileName + ".bak"));
            // The save renumbers the sections after the gap, so the added KEY7 is written as KEY6
            // and the count is 6.
            Assert.Contains("KEY_NUM=6\r\n", saved);
            Assert.Contains("[KEY1]\r\nVIEW_RECT=60,5,100,48\r\n", saved);
            Assert.Contains("[KEY6]\r\nVIEW_RECT=1,2,3,4\r\n", saved);
            Assert.DoesNotContain("170,5,95,48", saved);
        }

        /// <summary>
        /// Types a value into the grid's new row and leaves the row, as a user does.
        /// </summary>
        private static void CommitInNewRow(DataGridView grid, string column, string value)
        {
            // Leaving the new row for row 0 is what commits the typed value.
            grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells[column];
            grid.BeginEdit(true);
            grid.EditingControl.Text = value;
            grid.EndEdit();
            grid.CurrentCell = grid.Rows[0].Cells[0];
        }

        /// <summary>
        /// The three file kinds keep their counts in different places: ICON_NUM under CAND or
        /// GLOBAL, and STYLE_NUM under GLOBAL. For cand.cnd, for example, the count goes 3, then 4
        /// after the add, then 3 after the delete.
        /// </summary>
        [Theory]
        [InlineData("cand.cnd", "ICON", "CAND", "ICON_NUM", "3", "POS", "1,2")]
        [InlineData("symbol.pop", "ICON", "GLOBAL", "ICON_NUM", "1", "POS", "1,2")]
        [InlineData(@"..\res\default.css", "STYLE", "GLOBAL", "STYLE_NUM", "5", "BORDER_SIZE", "1")]
        public void CountFollowsAddedAndDeletedRows(string name, string category, string countCategory, string count, string before, string column, string value)
        {
            Form.AddFile(Port + @"\" + name);
            BiConfFileItem file = (BiConfFileItem)Find<ListBox>(Form, "fileList").SelectedItem;
            DataGridView grid = SelectCategory(category);
            BiAttrType attr = file.categoryList[countCategory].attrList[count];
            Assert.Equal(before, attr.ToRawString());

            CommitInNewRow(grid, column, value);
            Assert.Equal((int.Parse(before) + 1).ToString(), attr.ToRawString());
            // Row 0 is removed while no cell is current, so the edit state does not follow the
            // removed row.
            grid.CurrentCell = null;
            grid.Rows.RemoveAt(0);

            Assert.Equal(before, attr.ToRawString());
            Assert.Equal(int.Parse(before), file.GetCatItemList(category).Count);
        }

        [Fact]
        public void StyleAndCountAttributesAreReadOnlyAndAWrongValueIsRefused()
        {
            BiConfFileItem file = SelectFile("全键盘");
            BiOperationProxy proxy = Keyboard.Proxy;
            BiConfCategoryItem panel = file.categoryList["PANEL"];
            BiConfCategoryItem key = file.categoryList["KEY1"];

            // Count and style attributes are read-only, while VIEW_RECT stays editable.
            Assert.True(proxy.IsReadOnly(panel, panel.attrList["KEY_NUM"]));
            Assert.True(proxy.IsReadOnly(key, key.attrList["BACK_STYLE"]));
            Assert.False(proxy.IsReadOnly(key, key.attrList["VIEW_RECT"]));
            Assert.True(SelectCategory("PANEL").Rows[0].Cells["KEY_NUM"].ReadOnly);
            // "1,2" has two numbers where a rectangle needs four, so it throws and the old value
            // stays.
            Assert.Throws<ArgumentException>(() => key.attrList["VIEW_RECT"].Value = "1,2");
            Assert.Equal("70,5,95,48", key.attrList["VIEW_RECT"].ToRawString());
        }

        [Fact]
        public void StyleAttributeWithoutAStyleListIsEditedAsText()
        {
            // LoadFile builds the item without a style list, so the editor has no choices to
            // offer.
            BiAttrType style = LoadFile(Port + @"\keyboard.ini").categoryList["KEY1"].attrList["BACK_STYLE"];

            Control editor = style.CreateControl();

            Assert.IsType<TextBox>(editor);
            Assert.Equal(style.ToRawString(), editor.Text);
        }
    }
}
