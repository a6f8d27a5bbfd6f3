/*
 * Creates a run's destination folder, moves the collected items into it, then logs what moved.
 * CreateDir must run first because it sets the paths MoveDir, MoveFile and WriteList use; one
 * Today captured at construction gives them all the same timestamp.
 */
using System;
using System.Collections.Generic;

namespace DesktopClear
{
    internal class ToDir
    {
        private string yearDir = "";
        private string monthDir = "";
        private string dayTimeDir = "";

        private readonly List<string> moveNames = new List<string>();
        private readonly Today today = new Today();


        internal bool CreateDir(bool isDay, bool isToDir, string toDir)
        {
            string inPath = Util.getExeDir();

            // With isToDir false the configured folder is the base; if it is empty, Path.Combine
            // yields a relative path resolved against the working directory.
            if (!isToDir)
            {
                inPath = toDir;
            }

            //年月時yearMonthDay
            this.yearDir = System.IO.Path.Combine(inPath, today.Year());
            this.monthDir = System.IO.Path.Combine(this.yearDir, today.Month());
            this.dayTimeDir = System.IO.Path.Combine(this.monthDir, today.DayTime(isDay));

            Util.CreateDir(this.yearDir);
            Util.CreateDir(this.monthDir);
            // Only the last result counts, since year and month folders usually exist already; the
            // run proceeds only when this folder is new.
            return Util.CreateDir(this.dayTimeDir);
        }
        internal void MoveDir(List<string> dirs)
        {
            foreach (var path in dirs)
            {
                var name = System.IO.Path.GetFileName(path);
                try
                {
                    Util.Move(path, System.IO.Path.Combine(this.dayTimeDir, name));
                    // Names are recorded only after a successful move; a failure, such as a name
                    // already taken by an item from another target folder, is printed and skipped.
                    this.moveNames.Add(name);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(name + " " + e.Message);
                }
            }
        }
        internal void MoveFile(List<string> files)
        {
            foreach (var path in files)
            {
                var name = System.IO.Path.GetFileName(path);
                try
                {
                    System.IO.File.Move(path, System.IO.Path.Combine(this.dayTimeDir, name));
                    this.moveNames.Add(name);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(name + " " + e.Message);
                }
            }
        }

        internal void WriteList()
        {
            // The same block is appended to both the year and month list.txt, even when no move
            // succeeded.
            var yearList = System.IO.Path.Combine(this.yearDir, "list.txt");
            var monthList = System.IO.Path.Combine(this.monthDir, "list.txt");

            WriteLine(yearList, moveNames);
            WriteLine(monthList, moveNames);
        }


        private void WriteLine(string path, List<string> files)
        {
            using (System.IO.StreamWriter wt = new System.IO.StreamWriter(path, true))
            {
                wt.WriteLine(this.dayTimeDir);
                wt.WriteLine(today.String());
                foreach (var s in files)
                {
                    wt.WriteLine(s);
                }
            }
        }

    }
}
