/*
 * Produces recoloured copies of an image by reading it pixel by pixel into a new bitmap of the
 * same size, leaving the input untouched. Pixels that are entirely zero stay transparent in the
 * result, because the new bitmap starts out blank and those pixels are never written.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace BiThemeTool
{
    public class ImgColorChanger
    {
        public ImgColorChanger()
        {
        }
        /// <summary>
        /// 只能换色，无法调整透明度
        /// </summary>
        /// <param name="img"></param>
        /// <param name="newcolor"></param>
        /// <returns></returns>
        public System.Drawing.Image ChangeColor(Image img, Color newcolor)
        {
            Bitmap source = new Bitmap(img);
            Bitmap newbitmap = new Bitmap(source.Size.Width, source.Size.Height);

            for (int y = 0; y < source.Height; ++y)
            {
                for (int x = 0; x < source.Width; ++x)
                {
                    Color pixel = source.GetPixel(x, y);
                    // Every pixel that is not entirely zero takes the new RGB but keeps its own
                    // alpha, so soft edges stay soft; the alpha of the new colour is ignored.
                    if (pixel.R > 0 || pixel.G > 0 || pixel.B > 0 || pixel.A > 0)
                    {
                        Color color = Color.FromArgb(pixel.A, newcolor.R, newcolor.G, newcolor.B);
                        newbitmap.SetPixel(x, y, color);
                    }
                }
            }

            source.Dispose();
            return newbitmap;
        }

        /// <summary>
        /// Works like ChangeColor but scales each alpha by the new colour's alpha; for example,
        /// pixel alpha 200 with new alpha 128 gives 200*128/255 = 100 after integer division.
        /// </summary>
        public System.Drawing.Image ChangeColor_A(Image img, Color newcolor)
        {
            Bitmap source = new Bitmap(img);
            Bitmap newbitmap = new Bitmap(source.Size.Width, source.Size.Height);

            for (int y = 0; y < source.Height; ++y)
            {
                for (int x = 0; x < source.Width; ++x)
                {
                    Color pixel = source.GetPixel(x, y);
                    if (pixel.R > 0 || pixel.G > 0 || pixel.B > 0 || pixel.A > 0)
                    {
                        Color color = Color.FromArgb(pixel.A * (newcolor.A) / 255,
                            newcolor.R, newcolor.G, newcolor.B);
                        newbitmap.SetPixel(x, y, color);
                    }
                }
            }

            source.Dispose();
            return newbitmap;
        }

        /// <summary>
        /// Copies every pixel with nonzero alpha unchanged, then fills the transparent gap between
        /// two opaque runs in a row with the new colour.
        /// </summary>
        public System.Drawing.Image ChangeBackColor(Image img, Color newcolor)
        {
            Bitmap source = new Bitmap(img);
            Bitmap newbitmap = new Bitmap(source.Size.Width, source.Size.Height);
            
                    for (int y = 0; y < source.Height; ++y)
                    {
                        // arr records run edges: the x where an opaque run starts, and the x of
                        // the first transparent pixel after it. A run that reaches the right edge
                        // adds no end entry.
                        ArrayList arr = new ArrayList();
                        bool bFirst = true;
                        for (int x = 0; x < source.Width; ++x)
                        {
                            Color pixel = source.GetPixel(x, y);
                            if (pixel.A > 0) 
                            {
                                newbitmap.SetPixel(x, y, pixel);
                                if (bFirst)
                                    arr.Add(x);
                                bFirst = false;
                            }
                            else
                            {
                                if (!bFirst)
                                    arr.Add(x);
                                bFirst = true;
                            }
                        }
                        // Only rows with exactly two closed opaque runs are filled, from the end
                        // of the first run to the start of the second. For example, opaque pixels
                        // at x 2-4 and 8-9 in a row 12 wide give arr 2,5,8,10, so x 5 to 7 are
                        // filled; rows with any other run count keep their gap transparent.
                        if (arr.Count == 4)
                        {
                            int left = (int)arr[1];
                            int right = (int)arr[2];
                            for (int x = left; x < right; x++)
                            {
                                newbitmap.SetPixel(x, y, newcolor);
                            }
                        }
                    }
            source.Dispose();
            return newbitmap;
        }
    }
}
