/*
 * Tests the keyboard preview built for a selected layout file. One label is expected per KEY
 * category, placed at its VIEW_RECT. The list panel sits inside the key panel. The candidate strip
 * sits in the bar panel, or, once the bar's back colour is cleared, on top of the keyboard with
 * everything below shifted down by its height. AssertKeysAt holds the placement check shared by
 * the first two tests; the others read the candidate panel's icon rectangles by reflection and
 * draw a hovered key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Xunit;

namespace BiThemeTool.Tests
{
    public class PreviewTests : WithMainForm
    {
        /// <summary>
        /// Counts must match first so no extra label goes unnoticed; each KEY category is then
        /// paired with the one label whose Tag is that same object (Single fails on none or
        /// several), and the label must sit at VIEW_RECT moved down by offsetY.
        /// </summary>
        private void AssertKeysAt(int offsetY)
        {
            List<BiKeyLable> labels = Keyboard.BiKeyBoardCantainer.KeyPan.Controls.OfType<BiKeyLable>().ToList();
            List<BiConfCategoryItem> keys = Keyboard.refFileItem.GetCatItemList("KEY");
            Assert.Equal(keys.Count, labels.Count);
            foreach (BiConfCategoryItem key in keys)
            {
                Rectangle rect = ((BiAttrRect)key.attrList["VIEW_RECT"]).ToRect();
                rect.Y += offsetY;
                Assert.Equal(rect, labels.Single(l => l.Tag == key).Bounds);
            }
        }

        [Fact]
        public void PreviewHoldsOneKeyPerKeyCategoryAndPlacesListAndCandidates()
        {
            SelectFile("全键盘");
            BiKeyBoardCantainer container = Keyboard.BiKeyBoardCantainer;

            AssertKeysAt(0);
            Assert.Equal(6, container.KeyPan.Controls.OfType<BiKeyLable>().Count());
            Assert.Same(container.KeyPan, container.ListPan.Parent);
            Assert.Equal(new Rectangle(5, 5, 55, 100), container.ListPan.Bounds);
            Assert.Same(container.BarPan, container.CandPan.Parent);
            // The 60-high strip fills the bottom of a 200-high bar, so its top is 200 - 60 = 140.
            Assert.Equal(new Rectangle(0, 200 - 60, 370, 60), container.CandPan.Bounds);

            // 背景 names no candidate file: the strip of the file before is not kept
            SelectFile("背景");
            Assert.Null(Keyboard.candFileItem);
            Assert.Null(container.CandPan.Parent);
        }

        [Fact]
        public void WithoutBarTheCandidateStripSitsOnTheKeyboardAndKeysMoveDown()
        {
            SelectFile("全键盘");
            // Clearing the bar's normal back colour and rebuilding puts the strip at y 0 of the
            // key panel, so keys and list move down 60: the list goes from y 5 to 65.
            Theme.BAR.B_BACK_NM = Color.Empty;

            Form.RefreshKeyboard();

            BiKeyBoardCantainer container = Keyboard.BiKeyBoardCantainer;
            AssertKeysAt(60);
            Assert.Same(container.KeyPan, container.CandPan.Parent);
            Assert.Equal(new Rectangle(0, 0, 370, 60), container.CandPan.Bounds);
            Assert.Equal(new Rectangle(5, 65, 55, 100), container.ListPan.Bounds);
        }

        [Fact]
        public void SetCandSkipsHiddenIconsAndAnchorsTheOthers()
        {
            BiConfFileItem cand = LoadFile(Port + @"\cand.cnd");
            BiCandPanel panel = new BiCandPanel();
            // The icon rectangles live only in this non-public field, so the test reads it by
            // reflection.
            FieldInfo rects = typeof(BiCandPanel).GetField("_arrRects", BindingFlags.NonPublic | BindingFlags.Instance);

            panel.SetCand(new Size(300, 40), cand);

            Assert.Equal(new Size(300, 60), panel.Size);
            // The first icon sits 5 in from the left; the third is anchored right at 300 - 5 - 30
            // = 265; the second yields an empty rectangle.
            Assert.Equal(new[] { new Rectangle(5, 5, 30, 30), Rectangle.Empty, new Rectangle(265, 5, 30, 30) }, (Rectangle[])rects.GetValue(panel));

            // PERSIST 2 empties the first icon, and ANCHOR_TYPE 9 moves the third from y 5 to y 45
            // while its x stays 265.
            cand.categoryList["ICON1"].attrList["PERSIST"].Value = "2";
            cand.categoryList["ICON3"].attrList["ANCHOR_TYPE"].Value = "9";
            panel.SetCand(new Size(300, 40), cand);

            Assert.Equal(new[] { Rectangle.Empty, Rectangle.Empty, new Rectangle(265, 45, 30, 30) }, (Rectangle[])rects.GetValue(panel));

            // an icon without SIZE has no size
            cand.categoryList["ICON3"].attrList["SIZE"].Value = BiAttrType.s_strINVALID;
            panel.SetCand(new Size(300, 40), cand);

            Assert.Equal(new[] { Rectangle.Empty, Rectangle.Empty, new Rectangle(265, 45, 0, 0) }, (Rectangle[])rects.GetValue(panel));
        }

        [Fact]
        public void HoveredKeyShowsTheClickTemplateOverAColourBack()
        {
            SelectFile("全键盘");
            foreach (BiConfCategoryItem key in Keyboard.refFileItem.GetCatItemList("KEY"))
            {
                key.attrList["BACK_STYLE"].Value = "1";
            }
            // All keys were first switched to BACK_STYLE 1, and then the button-click template
            // STYLE1 is applied.
            StyleItem(GroupPanels.buttonClick, "STYLE1").PerformClick();
            BiKeyLable label = Keyboard.BiKeyBoardCantainer.KeyPan.Controls.OfType<BiKeyLable>().First();

            Raise(label, "OnMouseHover", EventArgs.Empty);
            using (Bitmap bmp = new Bitmap(label.Width, label.Height))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                label.DrawStyles(g);
                // Pixel (2, 2), near the corner, must show the theme's key highlight colour.
                Assert.Equal(Theme.K_BACK_HL.ToArgb(), bmp.GetPixel(2, 2).ToArgb());
            }
        }
    }
}
