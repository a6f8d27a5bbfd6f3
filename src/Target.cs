/*
 * Collects the eligible folders and files directly inside each target path, without descending
 * into subfolders, asking FileCheck for each decision; both lists are filled once in the
 * constructor.
 */
using System.Collections.Generic;

namespace DesktopClear
{
    internal class Target
    {
        private readonly List<string> _dirs = new List<string>();
        private readonly List<string> _files = new List<string>();

        internal Target(TargetDir targetDir, FileCheck fileCheck)
        {

            // A path that does not exist makes GetDirectories throw, which nothing here catches,
            // and a path listed twice adds its items twice.
            foreach (string path in targetDir.Paths())
            {
                this.CheckDir(path, fileCheck);
            }

        }


        private void CheckDir(string targetPath, FileCheck fileCheck)
        {
            var di = new System.IO.DirectoryInfo(targetPath);
            var ds = di.GetDirectories("*", System.IO.SearchOption.TopDirectoryOnly);

            foreach (var dd in ds)
            {
                if (fileCheck.OkDir(dd))
                {
                    _dirs.Add(dd.FullName);
                }
            }

            var fs = System.IO.Directory.GetFiles(targetPath,
                "*",
                System.IO.SearchOption.TopDirectoryOnly);
            foreach (var ff in fs)
            {
                if (fileCheck.OkFile(ff))
                {
                    _files.Add(ff);
                }
            }


        }

        internal bool Exists()
        {
            return (this._dirs.Count + this._files.Count > 0);
        }
        /// <summary>
        /// Returns the live list rather than a copy, so changes by the caller affect this object.
        /// </summary>
        internal List<string> Files()
        {
            return this._files;
        }
        internal List<string> Dirs()
        {
            return this._dirs;
        }

    }
}
