/*
 * Checks what leaves the image editor and the colour swatches. An image resized in CustomPicture,
 * or passed through unchanged, is applied to the bar or panel page, and after saving the work
 * folder holds it at that size, with css.ini carrying the scale, padding or inner rectangle.
 * Swatch clicks set the back colour of their own page only.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace BiThemeTool.Tests
{
    public class ImageEditTests : WithMainForm
    {
        private static Size SavedSize(string path)
        {
            // The stream is closed by the using block once the size is read, so the saved file is
            // released again.
            using (FileStream fs = new FileStream(path, FileMode.Open))
            using (Image img = Image.FromStream(fs))
            {
                return img.Size;
            }
        }

        [Fact]
        public void BarImageFromTheEditorIsSavedWithItsPadding()
        {
            BarPics pics = Find<BarPics>(Form, "BarPics");
            CustomPicture editor = new CustomPicture(pics, new Bitmap(120, 50));
            // The 120x50 source is resized to 100x40 by the editor's button1.
            Find<TextBox>(editor, "WIDTH").Text = "100";
            Find<TextBox>(editor, "HEIGHT").Text = "40";
            Raise(Find<Button>(editor, "button1"), "OnClick", EventArgs.Empty);
            Find<TextBox>(pics, "PADDING0").Text = "2";
            Find<TextBox>(pics, "PADDING1").Text = "3";
            Find<TextBox>(pics, "PADDING2").Text = "4";
            Find<TextBox>(pics, "PADDING3").Text = "5";

            Raise(Find<Button>(pics, "button2"), "OnClick", EventArgs.Empty);
            Item("saveTheme").PerformClick();

            Assert.Equal(new Size(100, 40), Theme.BAR.bar.Size);
            // Theme settings in css.ini use "\n" line ends, unlike the "\r\n" of the layout files.
            Assert.Contains("[BAR]\nSCALE=1\nPADDING=2,3,4,5\nBACK_NM=ffeeeeee\n", ReadWork("css.ini"));
            Assert.Equal(new Size(100, 40), SavedSize(Work + @"\bar.png"));
        }

        [Fact]
        public void PanelImageWithScaleModeAndInnerRectIsSaved()
        {
            PanelPics pics = Find<PanelPics>(Form, "PanelPics");
            // The editor is confirmed without a size change, so the 60x30 bitmap reaches back.png
            // at that size.
            Raise(Find<Button>(new CustomPicture(pics, new Bitmap(60, 30)), "button1"), "OnClick", EventArgs.Empty);
            ComboBox scale = Find<ComboBox>(pics, "SCALE");
            // FindString matches by prefix, so "9" picks "9：NPATCH", which GetScale reads as 9.
            scale.SelectedIndex = scale.FindString("9");
            Find<TextBox>(pics, "INNER_RECT0").Text = "5";
            Find<TextBox>(pics, "INNER_RECT1").Text = "6";
            Find<TextBox>(pics, "INNER_RECT2").Text = "20";
            Find<TextBox>(pics, "INNER_RECT3").Text = "10";

            Raise(Find<Button>(pics, "button2"), "OnClick", EventArgs.Empty);
            Item("saveTheme").PerformClick();

            Assert.Equal(BiConst.IMGMODE_NPATCH, Theme.PANEL.P_SCALE);
            Assert.StartsWith("[PANEL]\nSCALE=9\nINNER_RECT=5,6,20,10\nBACK_NM=ffd8dde6\n", ReadWork("css.ini"));
            Assert.Equal(new Size(60, 30), SavedSize(Work + @"\back.png"));
        }

        [Fact]
        public void SwatchClickSetsTheBackColourOfItsPage()
        {
            BiColorBoxControl barBox = Find<BarControl>(Form, "BarControl").Controls.Find("biColorBoxControl2", true)[0] as BiColorBoxControl;
            BiColorBoxControl panelBox = Find<PanelControl>(Form, "PanelControl").Controls.Find("biColorBoxControl2", true)[0] as BiColorBoxControl;
            // One pixel inside a swatch's rectangle, so the click hits that swatch and not its
            // edge.
            Point red = barBox.arrKeys[3].Rect.Location + new Size(1, 1);
            Point blue = panelBox.arrKeys[13].Rect.Location + new Size(1, 1);

            Raise(barBox, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, red.X, red.Y, 0));
            Raise(panelBox, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, blue.X, blue.Y, 0));

            Assert.Equal(Color.Red, Theme.BAR.B_BACK_NM);
            Assert.Equal(Color.Blue, Theme.PANEL.P_BACK_NM);
        }
    }
}
