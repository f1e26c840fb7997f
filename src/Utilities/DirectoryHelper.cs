/*
 * File system helpers built on System.IO: rewriting a path through a regex, copying single folders
 * or whole trees, deleting trees normally or after clearing attributes, creating directories with
 * retries, and listing, moving and sizing folders. Most methods turn failures into a false result
 * or an empty list. DeleteDirectoryOrContents, ListFiles, GetDirectorySize and the file listing in
 * CopyFilesMatching let exceptions through. The methods are static and share no state;
 * CopyAllFiles, DeleteDirectory, GetDirectorySize and TryCreateWithRetry are thin wrappers over
 * their neighbours.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Diagnostics;

namespace Utilities
{
    public class DirectoryHelper
    {
        public static string RewritePath(string dir, string server, string userInfo)
        {
            string regex = App2.ResourceStrings.akgm();
            // The path is rewritten only when the akgm() pattern matches, ignoring case, and
            // server is non-blank; the named groups akgo() and akgp() carry parts of the original
            // path into the new format, and any other input comes back unchanged.
            Match m = Regex.Match(dir, regex, RegexOptions.IgnoreCase);
            string newDirectory = dir;

            if ((m.Success) && (App.Xml.TextHelper.IsNullOrBlank(server) == false))
            {
                // A non-blank userInfo selects the akgq() format, which takes it as an extra
                // argument; otherwise akgn() is used.
                if (App.Xml.TextHelper.IsNullOrBlank(userInfo) == false)
                {
                    newDirectory = string.Format(App2.ResourceStrings.akgq(), new object[] { server, userInfo, m.Groups[App2.ResourceStrings.akgo()].Value, m.Groups[App2.ResourceStrings.akgp()].Value });
                }
                else
                {
                    newDirectory = string.Format(App2.ResourceStrings.akgn(), server, m.Groups[App2.ResourceStrings.akgo()].Value, m.Groups[App2.ResourceStrings.akgp()].Value);
                }
            }
            return newDirectory;	
        }

        public static bool CopyAllFiles(string src, string dst)
        {
            return CopyFilesMatching(src, dst, App2.ResourceStrings.afan());
        }

        public static bool CopyFilesMatching(string src, string destDir, string pattern)
        {
            bool success = true;
            // The destination is created if missing; if that fails, nothing is copied.
            if ((Directory.Exists(destDir) == false) && (false == TryCreateDirectory(destDir, true)))
            {
                return false;
            }

            // Only files directly inside src are copied, not subfolders; a missing src throws
            // here, outside the per-file try.
            string[] files = Directory.GetFiles(src, pattern);
            foreach (string fileName in files)
            {
                try
                {
                    FileInfo fi = new FileInfo(fileName);
                    string dstFile = Path.Combine(destDir, fi.Name);
                    // Existing files are overwritten; a failed copy marks the result false, but
                    // the remaining files are still tried, so false can mean a partial copy.
                    File.Copy(fileName, dstFile, true);
                }
                catch
                {
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Copies one directory structure to a destination
        /// </summary>
        /// <param name="sourceDirName">Source directory</param>
        /// <param name="destDirName">Destintation directory</param>
        /// <param name="overwrite">boolean to denote the overwriting of an existing directory</param>
        public static bool CopyDirectory(string sourceDirName, string destDirName, bool overwrite)
        {
            DirectoryInfo dir;
            DirectoryInfo[] dirs;

            try
            {
                dir = new DirectoryInfo(sourceDirName);
                if (false == dir.Exists)
                {
                    return false;
                }

                DirectoryInfo dirDest = new DirectoryInfo(destDirName);
                // With overwrite set, the existing destination is deleted outright rather than
                // merged; without it, an existing destination returns false before anything is
                // copied.
                if (dirDest.Exists)
                {
                    if (false == overwrite)
                    {
                        return false;
                    }

                    dirDest.Delete(true);
                }

                dirDest.Create();

                //
                // Get the files in the directory and copy them to the new location.
                //
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo fi in files)
                {
                    string destfileName = Path.Combine(destDirName, fi.Name);
                    fi.CopyTo(destfileName, true);
                }

                dirs = dir.GetDirectories();
                foreach (DirectoryInfo diSourceSubDir in dirs)
                {
                    string destSubDirName = Path.Combine(destDirName, diSourceSubDir.Name);
                    // Subfolders land in the freshly created destination, so the overwrite flag
                    // never matters below the top level; the first failing subfolder stops the
                    // copy and leaves what was done so far.
                    bool success = CopyDirectory(diSourceSubDir.FullName, destSubDirName, overwrite);
                    if (!success)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                // Any exception ends the copy with false and leaves whatever was already copied in
                // place.
                return false;
            }
        }

        public static void DeleteDirectory(string directory)
        {
            // Not fast and not silent, so failures are rethrown to the caller.
            DeleteDirectoryOrContents(directory, false, false);
        }
        public static void DeleteDirectoryOrContents(string directory, bool fast, bool silentFailure = false)
        {
            try
            {
                if (fast)
                {
                    ForceDeleteDirectory(directory);
                }
                else
                {
                    Directory.Delete(directory, true);
                }
            }
            catch (Exception x)
            {
                // The failure goes to Debug output first; with silentFailure false, the same
                // exception object is then rethrown.
                Debug.WriteLine(App2.ResourceStrings.akgr());
                Debug.WriteLine(x.Message);
                if (false == silentFailure)
                    throw x;
            }
        }

        private static void ForceDeleteDirectory(string directory)
        {
            if (false == Directory.Exists(directory))
                return;

            DirectoryInfo root = new DirectoryInfo(directory);
            Stack<DirectoryInfo> stack = new Stack<DirectoryInfo>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                DirectoryInfo item = stack.Pop();
                // Clearing ReadOnly, Archive and Hidden lets the contents be deleted, since
                // FileInfo.Delete refuses read-only files; for example, ReadOnly | Hidden |
                // Directory becomes just Directory.
                item.Attributes &= ~FileAttributes.ReadOnly & ~FileAttributes.Archive & ~FileAttributes.Hidden;

                DirectoryInfo[] subdirs = item.GetDirectories();
                foreach (DirectoryInfo subitem in subdirs)
                {
                    stack.Push(subitem);
                }
                // Files are deleted as each directory is popped, leaving only empty folders, which
                // the final recursive Delete on the root removes.
                FileInfo[] fileInfos = item.GetFiles();
                foreach (FileInfo subitem in fileInfos)
                {
                    subitem.Attributes &= ~FileAttributes.ReadOnly & ~FileAttributes.Archive & ~FileAttributes.Hidden;
                    subitem.Delete();
                }
            }
            root.Delete(true);
        }

        public static bool EnsureDirectory(string directory)
        {
            try
            {
                // A blank path counts as success with nothing created; CreateDirectory does
                // nothing when the folder already exists.
                if (App.Xml.TextHelper.IsNullOrBlank(directory))
                    return true;

                Directory.CreateDirectory(directory);
                return true;
            }
            catch
            {
                return false;
            }

        }

        public static bool TryCreateDirectory(string directory, bool moveError)
        {
            try
            {
                Directory.CreateDirectory(directory);
                // Success is confirmed by checking that the folder exists afterwards; any
                // exception gives false.
                return Directory.Exists(directory);
            }
            catch
            {
                return false;
            }
        }
        public static bool TryCreateWithRetry(string directory, bool moveError, int errorRetryCount)
        {
            bool success = false;
            // Makes errorRetryCount + 1 attempts, so 2 gives three tries, and calls
            // PumpEventsForSeconds(1) after each failure, including the last; a negative count
            // makes no attempt and returns false.
            for (int i = 0; i <= errorRetryCount; i++)
            {
                success = DirectoryHelper.TryCreateDirectory(directory, moveError);
                if (success)
                    break;
                App.Xml.ThreadHelper.PumpEventsForSeconds(1);
            }

            return success;
        }

        public static List<string> GetSubdirectories(string directory)
        {
            List<string> s = new List<string>();
            try
            {
                // Returns full paths of immediate children only; any error, such as a missing
                // folder, yields an empty list.
                string[] ss = Directory.GetDirectories(directory);
                s.AddRange(ss);
            }
            catch
            {
            }
            return s;
        }

        public static List<string> ListFiles(string directory, string filemask = "*", SearchOption searchScope = SearchOption.TopDirectoryOnly)
        {
            List<string> fileList = new List<string>();
            // A missing folder gives an empty list, but other errors from GetFiles propagate.
            if (false == Directory.Exists(directory))
                return fileList;

            fileList.AddRange(Directory.GetFiles(directory, filemask, searchScope));
            return fileList;
        }

        public static bool MoveDirectory(string folder, string newFolder)
        {
            try
            {
                // One trailing aiad() is stripped from each path so that otherwise equal paths
                // compare equal.
                if (newFolder.EndsWith(App2.ResourceStrings.aiad()))
                {
                    newFolder = newFolder.Substring(0, newFolder.Length - 1);
                }
                if (folder.EndsWith(App2.ResourceStrings.aiad()))
                {
                    folder = folder.Substring(0, folder.Length - 1);
                }
                if (folder == newFolder)
                {
                    return true;
                }
                // Paths that match only when case is ignored, such as "Data" and "data", refer to
                // one folder on a case-insensitive file system, so the rename goes through a
                // temporary sibling named from akgs(), the new folder's parent and a new Guid.
                if ((string.Compare(newFolder, folder, true) == 0) && (string.Compare(newFolder, folder, false) != 0))
                {
                    DirectoryInfo di = new DirectoryInfo(newFolder);
                    string tmpFolder = string.Format(App2.ResourceStrings.akgs(), di.Parent.FullName, Guid.NewGuid());
                    Directory.Move(folder, tmpFolder);
                    Directory.Move(tmpFolder, newFolder);
                }
                else
                {
                    Directory.Move(folder, newFolder);
                    // If the source still exists after the move, it is removed with a
                    // non-recursive Delete, which succeeds only on an empty folder; any exception
                    // is written to Debug and reported as false.
                    if ((Directory.Exists(newFolder)) && (Directory.Exists(folder)))
                    {
                        Directory.Delete(folder);
                    }
                }
            }
            catch (Exception x)
            {
                Debug.WriteLine(x);
                return false;
            }
            return true;
        }

        public static long GetDirectorySize(string path)
        {
            // A missing path measures 0 bytes.
            if (false == Directory.Exists(path))
                return 0;

            DirectoryInfo root = new DirectoryInfo(path);
            return MeasureSize(root);
        }

        //
        // Recursively check all files in all child directories
        //
        public static long MeasureSize(DirectoryInfo thisDir)
        {
            // Sums file lengths here and, recursively, in every subfolder; access errors are not
            // caught and propagate to the caller.
            long size = 0L;
            FileInfo[] filesInDir = thisDir.GetFiles();
            foreach (FileInfo thisFile in filesInDir)
            {
                size += thisFile.Length;
            }
            DirectoryInfo[] dirsInDir = thisDir.GetDirectories();
            foreach (DirectoryInfo thisSubDir in dirsInDir)
            {
                size += MeasureSize(thisSubDir);
            }
            return size;
        }
    }
}
