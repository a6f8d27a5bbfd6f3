/*
 * Loads the tool's options from a key=value file next to the executable, writing default lines
 * first if the file is missing, and saves them back on request. The constructor assigns fields
 * line by line in file order, so a later line for the same key overrides an earlier one. The
 * exclusion list is held twice: comma-separated, and with newlines in place of commas.
 */
using System;
using System.Collections.Generic;

namespace DesktopClear
{
    /// <summary>
    /// Holds options read from DesktopClear.ini beside the executable, which is first written with
    /// the defaults when missing; every field keeps its default when a line fails to parse.
    /// </summary>
    internal class Config
    {
        private string path;
        internal string oldDayCnt = "7";
        internal bool isDay = true;
        internal bool isDesktop = true;
        internal bool isToDir = true;
        /// <summary>
        /// The raw comma-separated fragments, which FileCheck splits; exculdeds holds the same text
        /// with commas turned into newlines, and SaveConfig writes that copy back.
        /// </summary>
        internal string exculded = "";
        internal string exculdeds = "";
        internal string targetDir = "";
        internal string toDir = "";

        internal Config()
        {
            var dir = Util.getExeDir();
            this.path = System.IO.Path.Combine(dir, "DesktopClear.ini");


            // On first run the file is written with defaults and then read back like any other.
            if (! System.IO.File.Exists(this.path))
            {
                List<string> lines = new List<string>();
                lines.Add("oldDayCnt=7");
                lines.Add("isDay=true");
                lines.Add("isDesktop=true");
                lines.Add("isToDir=true");
                lines.Add("exculded=.lnk");
                lines.Add("dirs=");
                lines.Add("toDir=");

                Util.WriteFile(this.path, lines);
            }


            var ss = Util.ReadFileList(this.path);
            foreach (var s in ss)
            {
                try
                {
                    // Splitting on every '=' keeps only the text before a second '=' in a value; a
                    // line without '=' makes ns[1] throw and the empty catch skips it, as it does
                    // a bool that bool.Parse rejects, leaving that field unchanged.
                    var ns = s.Split("=".ToCharArray());

                    if (ns[0].Equals("oldDayCnt"))
                    {
                        this.oldDayCnt = ns[1].Trim();
                    }
                    else if (ns[0].Equals("isDay"))
                    {
                        this.isDay = bool.Parse(ns[1].Trim());
                    }
                    else if (ns[0].Equals("isDesktop"))
                    {
                        this.isDesktop = bool.Parse(ns[1].Trim());
                    }
                    else if (ns[0].Equals("isToDir"))
                    {
                        this.isToDir = bool.Parse(ns[1].Trim());
                    }
                    else if (ns[0].Equals("exculded"))
                    {
                        var e1 = ns[1].Trim();
                        var e2 = e1.Replace(",", Environment.NewLine);

                        this.exculded = e1;
                        this.exculdeds = e2;
                    }
                    else if (ns[0].Equals("dirs"))
                    {
                        this.targetDir = ns[1].Trim();
                    }
                    else if (ns[0].Equals("toDir"))
                    {
                        this.toDir = ns[1].Trim();
                    }
                }
                catch
                {
                }

            }
        }



        internal void SaveConfig()
        {
            // Newlines become commas again so the list fits on one line, e.g. two entries on
            // separate lines become ".lnk,.tmp".
            var str = exculdeds.Replace(Environment.NewLine, ",");

            List<string> lines = new List<string>();
            lines.Add("oldDayCnt=" + oldDayCnt);
            lines.Add("isDay=" + isDay.ToString());
            lines.Add("isDesktop=" + isDesktop.ToString());
            lines.Add("isToDir=" + isToDir.ToString());
            lines.Add("exculded=" + str);
            lines.Add("dirs=" + targetDir);
            lines.Add("toDir=" + toDir);

            // WriteFile appends, so these lines follow those already in the file; on the next load
            // the in-order loop keeps the last value of each key.
            Util.WriteFile(this.path, lines);
        }

    }
}
