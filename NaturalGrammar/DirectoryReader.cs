/*
 * Collects the full paths of every file under a start directory, walking its subdirectories
 * depth-first through a private recursive helper that appends into one shared list.
 */
using System.Collections.Generic;
using System.IO;

namespace NaturalGrammar
{
    public class DirectoryReader
    {
        /// <summary>
        /// Read files in all subdirectories
        /// </summary>
        public static List<string> ReadDirectoryRecursive(string startdir)
        {
            List<string> list = new List<string>();
            ReadDirectoryRecursive_Helper(list, startdir);
            return list;
        }

        /// <summary>
        /// Adds this directory's own files before descending, so each directory's files come before
        /// those of its subdirectories in the result.
        /// </summary>
        private static void ReadDirectoryRecursive_Helper(List<string> list, string startdir)
        {
            DirectoryInfo di = new DirectoryInfo(startdir);
            FileInfo[] files = di.GetFiles();
            for (int i = 0; i < files.Length; i++)
            {
                FileInfo fi = files[i];
                list.Add(fi.FullName);
            }

            DirectoryInfo[] dirs = di.GetDirectories();
            for (int i = 0; i < dirs.Length; i++)
            {
                DirectoryInfo d = dirs[i];
                ReadDirectoryRecursive_Helper(list, d.FullName);
            }
        }
    }
}
