using System.Drawing;
using System.IO.Compression;

namespace BiThemeTool
{
    /// <summary>
    /// 图片缩放与主题包解压
    /// </summary>
    public static class BackEdit
    {
        /// <summary>
        /// 将图片缩放到指定大小
        /// </summary>
        /// <param name="img">原图</param>
        /// <param name="size">新的大小</param>
        /// <returns>缩放后的图片</returns>
        public static Image ImgResize(Image img, Size size)
        {
            return new Bitmap(img, size);
        }

        /// <summary>
        /// 将zip文件解压到指定目录
        /// </summary>
        /// <param name="zipFile">zip文件</param>
        /// <param name="folder">解压目录</param>
        public static void ExtractZip(string zipFile, string folder)
        {
            ZipFile.ExtractToDirectory(zipFile, folder);
        }
    }
}
