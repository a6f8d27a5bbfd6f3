/*
 * File-system helpers used by the rest of the program: creating folders, locating the executable's
 * folder, appending and reading text lines, and moving a folder by copying its tree and then
 * deleting the source.
 */
using System.Collections.Generic;

namespace DesktopClear
{
    internal class Util
    {


        /// <summary>
        /// Returns true only when it created the folder, so callers can tell a new folder from one
        /// that was already there.
        /// </summary>
        internal static bool CreateDir(string dir)
        {

            if (!System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
                return true;
            }
            return false;
        }


        internal static string getExeDir()
        {
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string globalDir = System.IO.Directory.GetParent(myAssembly.Location).FullName;
            return globalDir;
        }

        internal static void WriteFile(string path, List<string> files)
        {
            // The true argument opens the file for appending and creates it when absent, so
            // existing content is never overwritten.
            using (System.IO.StreamWriter wt = new System.IO.StreamWriter(path, true))
            {
                foreach (var s in files)
                {
                    wt.WriteLine(s);
                }
            }
        }




        internal static List<string> ReadFileList(string path)
        {
            var files = new List<string>();
            string chkLine;
            using (System.IO.StreamReader sr = new System.IO.StreamReader(path))
            {
                while ((chkLine = sr.ReadLine()) != null)
                {
                    files.Add(chkLine);
                }
            }

            return files;
        }

        /// <summary>
        /// The source is deleted recursively only after Copy returns without throwing; a folder
        /// already at the destination is not merged into, and the source stays.
        /// </summary>
        internal static void Move(string fullPath, string destDirName)
        {
            // Without this check, Copy would write into the existing folder and overwrite files
            // with the same names.
            if (System.IO.Directory.Exists(destDirName))
            {
                throw new System.IO.IOException("The directory '" + destDirName + "' already exists.");
            }
            // If Copy throws partway, the partial copy stays at the destination and the source is
            // left intact.
            Copy(fullPath, destDirName);
            System.IO.Directory.Delete(fullPath, true);
        }
        public static void Copy(string sourceDirName, string destDirName)
        {
            if (!System.IO.Directory.Exists(destDirName))
            {
                System.IO.Directory.CreateDirectory(destDirName);
            }
            //File.SetAttributes destination directory like source directory (like attributes)
            System.IO.File.SetAttributes(destDirName, System.IO.File.GetAttributes(sourceDirName));
            // A trailing separator lets child names be appended by plain concatenation below.
            if (destDirName[destDirName.Length - 1] != System.IO.Path.DirectorySeparatorChar)
                destDirName = destDirName + System.IO.Path.DirectorySeparatorChar;

            string[] files = System.IO.Directory.GetFiles(sourceDirName);

            foreach (var file in files)
            {
                // Files go first, then each subfolder by recursion, which also gives every copied
                // subfolder its source's attributes.
                System.IO.File.Copy(file, destDirName + System.IO.Path.GetFileName(file), true);
            }
            string[] dirs = System.IO.Directory.GetDirectories(sourceDirName);
            foreach (var dir in dirs)
            {
                Copy(dir, destDirName + System.IO.Path.GetFileName(dir));
            }
        }

    }
}
