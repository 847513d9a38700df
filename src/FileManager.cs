/*
 * Recursive directory helpers. getFile walks a tree and collects files with a given extension into
 * the instance's list. CopyFolder mirrors a directory tree, overwriting existing files. Both
 * swallow exceptions silently, so an unreadable folder just yields fewer results or an incomplete
 * copy. The list persists between calls, so a second getFile call on the same instance appends to
 * and returns the same list object.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

namespace BiThemeTool
{
    public class FileManager
    {
        #region ====Field====
        /// <summary>
        /// Never cleared. Results from every getFile call on this instance accumulate here.
        /// </summary>
        private List<FileInfo> lst = new List<FileInfo>();
        #endregion

        #region ====Method====
        /// <summary>
        /// 获取文件方法
        /// </summary>
        public List<FileInfo> getFile(string path, string extName) 
        {
            // getdir fills lst as a side effect. The returned value is that shared list, not a
            // copy.
            getdir(path,extName);
            return lst;
        }
        /// <summary>
        /// 获取给定目录下的给定扩展名的文件
        /// </summary>
        /// <param name="path">目录</param>
        /// <param name="extName">扩展名</param>
        private void getdir(string path, string extName) 
        {
            // An exception skips the rest of this directory. Errors in a subdirectory are caught
            // inside its own recursive call, so sibling folders are still scanned.
            try
            {
                string[] folderdir = Directory.GetDirectories(path);

                DirectoryInfo dir = new DirectoryInfo(path);
                FileInfo[] file = dir.GetFiles();
                if (file.Length != 0 || folderdir.Length != 0)
                {

                    foreach (FileInfo f in file)
                    {
                        // FileInfo.Extension includes the dot, so extName must be passed as
                        // ".css", not "css". Case is ignored on both sides.
                        if (extName.ToLower() == f.Extension.ToLower())
                        {
                            lst.Add(f);
                        }
                    }
                    foreach (string fpath in folderdir)
                    {
                        getdir(fpath, extName);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 把一个目录下所有文件和文件夹拷贝到另一个目录下
        /// </summary>
        public void CopyFolder(string sPath, string dPath)
        {
            // Any exception ends the copy at this level without notice. Files already copied stay
            // in place.
            try
            {
                if (!Directory.Exists(dPath))
                {
                    Directory.CreateDirectory(dPath);
                }

                DirectoryInfo source = new DirectoryInfo(sPath);

                FileInfo[] files = source.GetFiles();

                foreach (FileInfo file in files)
                {
                    // Passing true overwrites existing files of the same name in dPath.
                    file.CopyTo(dPath + "\\" + file.Name, true);
                }

                DirectoryInfo target = new DirectoryInfo(dPath);
                
                DirectoryInfo[] dirs = source.GetDirectories();

                foreach (DirectoryInfo dir in dirs)
                {
                    this.CopyFolder(dir.FullName, dPath + @"//" + dir.Name);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
