/*
 * Decides which items are eligible to move: an item qualifies only if it is old enough, neither
 * hidden nor system, and its name contains no excluded fragment. The constructor prepares the
 * cutoff and fragment array once; OkDir and OkFile then apply the checks in the same order,
 * stopping at the first failure.
 */
using System;
using System.Linq;

namespace DesktopClear
{
    internal class FileCheck
    {
        private int oldDayCnt;
        private DateTime dtChk;
        private string[] exculdeds = new string[] { };
        public FileCheck(Config config)
        {
            // A value that is not an integer makes int.Parse throw from this constructor.
            this.oldDayCnt = int.Parse(config.oldDayCnt);
            // With oldDayCnt 7, AddDays(-6) and truncation give midnight six days ago, so an item
            // last written on that day or later stays; 0 turns the age check off.
            var d = DateTime.Now.AddDays(1 - this.oldDayCnt);
            this.dtChk = new DateTime(d.Year, d.Month, d.Day, 0, 0, 0, 0);

            if (config.exculded.Length > 0)
            {
                // RemoveEmptyEntries matters because an empty fragment would match every name in
                // OkName; entries are not trimmed, so a space after a comma becomes part of the
                // fragment.
                this.exculdeds = config.exculded.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            }
        }


        private bool OkLastWriteTime(DateTime lastWriteTime)
        {
            if (this.oldDayCnt == 0 || lastWriteTime < this.dtChk)
            {
                return true;
            }
            return false;
        }
        private bool OkAttributes(string path)
        {
            var att = System.IO.File.GetAttributes(path);
            if ((att & System.IO.FileAttributes.Hidden) == System.IO.FileAttributes.Hidden)
            {
                return false;
            }
            if ((att & System.IO.FileAttributes.System) == System.IO.FileAttributes.System)
            {
                return false;
            }
            return true;
        }
        private bool OkName(string name)
        {
            foreach (var e in this.exculdeds)
            {
                // Case-sensitive substring match anywhere in the name, so ".lnk" also excludes
                // "a.lnk.txt".
                if (name.Contains(e))
                {
                    return false;
                }
            }
            return true;
        }


        internal bool OkDir(System.IO.DirectoryInfo dir)
        {

            if (!this.OkLastWriteTime(dir.LastWriteTime))
            {
                return false;
            }
            if (!this.OkAttributes(dir.FullName))
            {
                return false;
            }
            if (!this.OkName(dir.Name))
            {
                return false;
            }
            return true;
        }
        internal bool OkFile(string path)
        {
            if (!this.OkLastWriteTime(System.IO.File.GetLastWriteTime(path)))
            {
                return false;
            }
            if (!this.OkAttributes(path))
            {
                return false;
            }
            if (!this.OkName(System.IO.Path.GetFileName(path)))
            {
                return false;
            }
            return true;
        }



    }
}
