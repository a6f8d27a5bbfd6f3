/*
 * Builds the list of folders to scan: only the user's desktop when isDesktop is set, otherwise
 * each comma-separated entry of the configured dirs, trimmed.
 */
using System;
using System.Collections.Generic;

namespace DesktopClear
{
    internal  class TargetDir
    {
        private readonly List<string> paths = new List<string>();
        public TargetDir(bool isDesktop, string targetDir)
        {

            if (isDesktop)
            {
                var dt = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                paths.Add(dt);

            }
            else
            {
                // Empty entries are kept, so an empty dirs value yields one empty path.
                foreach (var k in targetDir.Split(",".ToCharArray()))
                {
                    paths.Add(k.Trim());
                }
            }
        }

        internal List<string> Paths()
        {
            return paths;
        }
    }
}
