/*
 * Loads and saves layout files directly, without the main window. Values taken from the generated
 * ini are merged in on load, marked eGen and not written back. Sections are renumbered on save,
 * and the old file is kept as .bak. Comment lines survive a save. Values of the wrong type are
 * refused, and style and enum values store only the key before the colon.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace BiThemeTool.Tests
{
    public class LayoutFileTests : AppFolder
    {
        [Fact]
        public void LoadMergesGenIniAndSaveWritesOwnValuesRenumberedWithBak()
        {
            string path = Port + @"\keyboard.ini";
            string original = File.ReadAllText(path);
            BiConfFileItem file = LoadLayout("全键盘");

            Assert.Equal("70,5,95,48", file.categoryList["KEY1"].attrList["VIEW_RECT"].ToRawString());
            BiAttrType size = file.categoryList["PANEL"].attrList["SIZE"];
            Assert.Equal("370,110", size.ToRawString());
            // SIZE comes from the generated ini, which is why the save below does not write it and
            // a reload still shows it.
            Assert.Equal(BiBelongTo.eGen, size.belongTo);
            // Every KEYn section shares the one KEY definition of the schema.
            Assert.Same(file.xmlCategoryItemList["KEY"], file.categoryList["KEY3"].xmlCategoryItem);

            file.categoryList.Remove("KEY2");
            // mapRepeatInfo["KEY"] is 6 here, so the new section is KEY7.
            BiConfCategoryItem added = file.AddCategoryItem("KEY" + (file.mapRepeatInfo["KEY"] + 1), null);
            Assert.Equal("KEY7", added.categoryName);
            added.attrList["VIEW_RECT"].Value = "1,2,3,4";
            // Both the attribute and its section are marked eSubFile so that Save writes them into
            // this file.
            added.attrList["VIEW_RECT"].belongTo = BiBelongTo.eSubFile;
            added.belongTo = BiBelongTo.eSubFile;
            file.Save(null, null);

            string saved = File.ReadAllText(path);
            // The .bak file is the file as it was before the save.
            Assert.Equal(original, File.ReadAllText(path + ".bak"));
            Assert.DoesNotContain("SIZE=370", saved);
            // Once KEY2 is gone, the added KEY7 is saved as KEY6.
            Assert.DoesNotContain("[KEY7]", saved);
            Assert.Contains("[KEY6]\r\n", saved);
            Assert.DoesNotContain("170,5,95,48", saved);
            Assert.Contains("\r\nVIEW_RECT=1,2,3,4\r\n", saved);
            Assert.Equal("370,110", LoadLayout("全键盘").categoryList["PANEL"].attrList["SIZE"].ToRawString());
        }

        [Fact]
        public void CommentLinesBeforeSectionsAndKeysAreSavedBack()
        {
            string path = Port + @"\symbol.pop";
            // Comment lines come before the section and before the key, with and without a space
            // after the semicolon.
            File.WriteAllText(path, "; icons\r\n[GLOBAL]\r\n; count\r\n;of icons\r\nICON_NUM=1\r\n[ICON1]\r\nPOS=1,2\r\n");
            LoadFile(path).Save(null, null);

            string saved = File.ReadAllText(path);
            Assert.Contains("; icons\r\n[GLOBAL]\r\n; count\r\n;of icons\r\nICON_NUM=1\r\n", saved);
            Assert.Contains("[ICON1]\r\nPOS=1,2\r\n", saved);
        }

        [Theory]
        [InlineData(BiType.eColor, "ff102030", "xyz")]
        [InlineData(BiType.ePoint, "1,2", "1,2,3")]
        [InlineData(BiType.eRect, "1,2,3,4", "1,2,3")]
        [InlineData(BiType.eInt, "12", "1x")]
        [InlineData(BiType.eScale, "1,1,0,0,1", "1,1")]
        public void ValueOfTheWrongTypeIsRefusedAndTheOldOneKept(BiType type, string good, string bad)
        {
            // An empty description is enough here, since only the type decides what is accepted.
            BiAttrType attr = BiAttrType.CreateAttr(new BiXmlAttrItem { strAttrName = "A", dataType = type, strDescVal = new BiXmlAttrItemDesc() }, null);
            attr.Value = good;

            Assert.Throws<ArgumentException>(() => attr.Value = bad);
            Assert.Equal(good, attr.ToRawString());
        }

        [Fact]
        public void StyleAndEnumValuesStoreTheKeyBeforeTheColon()
        {
            BiXmlAttrItemDescEnum desc = new BiXmlAttrItemDescEnum();
            desc.strEnums["3"] = "3:底";
            // For a style attribute, "3:label" keeps only the key 3.
            BiAttrType style = BiAttrType.CreateAttr(new BiXmlAttrItem { strAttrName = "BACK_STYLE", dataType = BiType.eStyle, strDescVal = desc }, new Dictionary<string, string> { { "3", "3" } });
            BiAttrType enumAttr = BiAttrType.CreateAttr(new BiXmlAttrItem { strAttrName = "TYPE", dataType = BiType.eEnum, strDescVal = desc }, null);

            style.Value = "3:label";
            enumAttr.Value = "3:底";

            Assert.Equal("3", style.ToRawString());
            Assert.Equal("3", enumAttr.ToRawString());
            // The enum stores "3" but shows the full "3:底" text from strEnums.
            Assert.Equal("3:底", enumAttr.ToString());
        }
    }
}
