using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace ImageComparerLib
{
    public class DuplicateFinder
    {
        public ImageComparer comp;
        List<ResultImageModel> results;

        public DuplicateFinder()
        {
            this.comp = new ImageComparer();
            results = new List<ResultImageModel>();
        }
        /// <summary>
        /// Lazy recursive walk: files of a folder come before its subfolders. Unreadable folders
        /// are skipped, not reported.
        /// </summary>
        IEnumerable<FileInfo> FindFiles(DirectoryInfo dir, Settings settings)
        {
            IEnumerable<FileInfo> files = null;
            try
            {
                // Read-only, hidden and system files are excluded, along with any extension the
                // filter rejects.
                files = dir.GetFiles().
                    Where(n => !n.Attributes.HasFlag(FileAttributes.System) &&
                    !n.Attributes.HasFlag(FileAttributes.Hidden) &&
                    !n.Attributes.HasFlag(FileAttributes.ReadOnly) &&
                    settings.ImageFilter.IsValid(n.Extension));
            }
            catch { }
            // Null only when listing the folder failed; an empty folder yields nothing and still
            // continues into its subfolders.
            if (files == null)
                yield break;

            foreach (var f in files)
            {
                yield return f;
            }

            if (settings.IncludeSubDirectories)
            {
                IEnumerable<DirectoryInfo> folders = null;
                try
                {
                    // Protected names and system, temporary or hidden folders are not entered.
                    folders = dir.GetDirectories().
                        Where(n => !n.Attributes.HasFlag(FileAttributes.System) &&
                        !n.Attributes.HasFlag(FileAttributes.Temporary) &&
                        !n.Attributes.HasFlag(FileAttributes.Hidden) &&
                        (!Settings.Protected.Contains(n.Name)));
                }
                catch { }
                if (folders != null)
                {
                    foreach (var folder in folders)
                    {
                        foreach (var f in FindFiles(folder, settings))
                        {
                            yield return f;
                        }
                    }
                }
            }
        }

        IEnumerable<FileInfo> GetFiles(DirectoryInfo[] dirs, Settings settings)
        {
            for(int i=0;i< dirs.Count();i++)
            {
                foreach(var f in FindFiles(dirs[i], settings))
                {
                    yield return f;
                }
            }
        }

        /// <summary>
        /// A deffered execution process iterating over all image files found inside all the given directories 
        /// </summary>
        /// <param name="token">CancelllationToken which can be used to terminate this process</param>
        /// <param name="dirs">Directories to include in search</param>
        /// <param name="settings">Settings which determine results while comparing files</param>
        /// <returns></returns>
        public IEnumerable<ResultImageModel> Search(CancellationToken token, DirectoryInfo[] dirs, Settings settings)
        {
            // Reset runs on the first MoveNext, not when Search is called, because this is an
            // iterator.
            comp.Reset();
            comp.IsFullIdentical = settings.IsFullIdentical;
            //Get all files found in all the directories
            var files = GetFiles(dirs, settings);

            comp.watch.Reset();
            comp.watch.Start();
            // Each file is compared only as the caller enumerates, so comparison runs on the
            // enumerating thread and in folder order.
            var matchedimages = from n in files
                                select comp.Compare(n);

            try
            {
                foreach (var img in matchedimages)
                {
                    // Cancellation is checked after each compare; the throw, like a caller that
                    // stops enumerating early, still runs the Stop and Clear below.
                    token.ThrowIfCancellationRequested();
                    if (img != null)
                        yield return img;
                }
            }
            finally
            {
                comp.watch.Stop();
                comp.Clear();
            }
        }
    }

}
