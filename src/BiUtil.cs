/*
 * Static file and bitmap helpers. GetPart copies a rectangle of an image into a new bitmap.
 * DeleteFolder removes a directory tree, clearing read-only flags on the way. BackUp copies a file
 * to a destination, clears the backup folder under the application base directory, then hands both
 * to BackEdit.ExtractZip.
 */
using System;
using System.Drawing;
using System.IO;

namespace BiThemeTool
{
    class BiUtil
    {
        /// <summary>
        /// 从工程目录中获取切片
        /// </summary>
        public static Bitmap GetPart(Image originalImg, int pPartStartPointX, int pPartStartPointY, int pPartWidth, int pPartHeight, int pOrigStartPointX, int pOrigStartPointY)
		{			
			//声明局部子位图
			Bitmap hBmpPart = new Bitmap(pPartWidth,pPartHeight);
			//获取子位图的绘图层
			Graphics hGPartImage = Graphics.FromImage(hBmpPart);
			//新建需要截取的矩形
			Rectangle hRectTarget = new Rectangle(new Point(pPartStartPointX,pPartStartPointY),new Size(pPartWidth,pPartHeight));
			//新建需要截取的原始图象的矩形
			Rectangle hRectSource = new Rectangle(new Point(pOrigStartPointX,pOrigStartPointY),new Size(pPartWidth,pPartHeight));
			//截取位图
			hGPartImage.DrawImage(originalImg,hRectTarget,hRectSource,GraphicsUnit.Pixel);
			// The source rectangle at the origin point is drawn into the target rectangle at the
			// part start point, inside a bitmap of the part's size. With width 40 and a part start
			// of (10,0), columns 10–39 receive the source pixels and columns 0–9 stay transparent.
			// The caller owns the returned bitmap.
			hGPartImage.Dispose();

			return hBmpPart;
		}


        /// <summary>
        /// 删除指定目录
        /// </summary>
        public static  void DeleteFolder(string dir)
        {
            // A missing directory is not an error; the method just returns.
            if (!Directory.Exists(dir)) return;
            foreach (string d in Directory.GetFileSystemEntries(dir))
            {
                if (File.Exists(d))
                {
                    FileInfo fi = new FileInfo(d);
                    // File.Delete throws on read-only files, so the flag is cleared first.
                    if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1) fi.Attributes = FileAttributes.Normal;
                    File.Delete(d);
                }
                else
                    DeleteFolder(d);
            }
            // By this point every entry has been removed, which Directory.Delete requires.
            Directory.Delete(dir);
        }

        /// <summary>
        /// 备份到文件。备份完成后，将该文件解压到备份区
        /// </summary>
        /// <param name="src">备份文件来源</param>
        /// <param name="dest">备份目标硬盘存储位置</param>
        public static void BackUp(string src,string dest)
        {
            // Creates dest's parent directory. A dest with no backslash makes Substring(0, -1)
            // throw.
            if (!Directory.Exists(dest.Substring(0, dest.LastIndexOf("\\"))))
            {
                Directory.CreateDirectory(dest.Substring(0, dest.LastIndexOf("\\")));
            }
            // File.Copy without the overwrite flag throws if dest exists, so an existing file is
            // deleted first.
            if (File.Exists(dest)) File.Delete(dest);
            File.Copy(src, dest);

            string folder = AppDomain.CurrentDomain.BaseDirectory + BiConst.BackupFolder;

            // The previous extraction is removed so files left from an older backup do not mix
            // with the new one.
            if (Directory.Exists(folder))
                BiUtil.DeleteFolder(folder);

            BackEdit.ExtractZip(dest, folder);
        }
    }
}
