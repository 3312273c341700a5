/*
 * Holds the user's search and delete options and stores them per user and per assembly in isolated
 * storage with DataContractSerializer. Save replaces the stored file and Load reads it back,
 * falling back to a fresh default instance when the file is absent or cannot be read. Protected
 * lists folder names that the duplicate search skips while recursing into subdirectories.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;

namespace ImageComparerLib
{
    [Serializable()]
    public class Settings
    {
        private static string filename = "setttings.bin";
        /// <summary>
        /// Each entry is matched exactly and case-sensitively against a folder's own name, not its
        /// full path, which is why both "Windows" and "WINDOWS" appear; a folder with one of these
        /// names is skipped at any depth.
        /// </summary>
        public readonly static string[] Protected = new string[] { "Windows", "WINDOWS", "Boot", "System Volume Information", "$RECYCLE.BIN", "Program Files", "Program Files (x86)", "ProgramData", "Recovery", "MSOCache", "PerfLogs" };

        public bool IncludeSubDirectories
        {
            get;
            set;
        }

        public ImageFilter ImageFilter
        {
            get;
            set;
        }
        /// <summary>
        /// Determine if the comparision should be at pixel level instead of shape matching
        /// </summary>
        public bool IsFullIdentical
        {
            get;
            set;
        }

        /// <summary>
        /// If sending duplicate images to recycle bin instead of deleting
        /// </summary>
        public bool IsRecycleDelete
        {
            get;
            set;
        }
        
        /// <summary>
        /// If confirm before delete
        /// </summary>
        public bool IsConfirmDelete
        {
            get;
            set;
        }

        public List<string> Folders
        {
            get;
            set;
        }
        /// <summary>
        /// Defaults send deleted files to the recycle bin and search subdirectories, while
        /// IsFullIdentical and IsConfirmDelete start false and Folders starts empty.
        /// </summary>
        public Settings()
        {
            this.ImageFilter = new ImageFilter();
            IsRecycleDelete = true;
            IncludeSubDirectories = true;
            this.Folders = new List<string>();
        }
        public static void Save(Settings savemodel)
        {
            // Every exception is swallowed, so the caller gets no sign of failure; if writing
            // fails after the old file was deleted, the next Load returns defaults.
            try
            {
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    if (isoStore.FileExists(filename))
                    {
                        isoStore.DeleteFile(filename);
                    }
                    using (IsolatedStorageFileStream isoStream = isoStore.CreateFile(filename))
                    {
                        // Only instance data is written; the static filename and Protected values
                        // are not part of the stored file.
                        DataContractSerializer serializer = new DataContractSerializer(typeof(Settings));
                        serializer.WriteObject(isoStream, savemodel);
                    }
                }
            }
            catch { }
        }

        public static Settings Load()
        {
            try
            {
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    if (isoStore.FileExists(filename))
                    {
                        using (IsolatedStorageFileStream isoStream = isoStore.OpenFile(filename, System.IO.FileMode.Open))
                        {
                            DataContractSerializer serializer = new DataContractSerializer(typeof(Settings));
                            // DataContractSerializer does not run the constructor, so a value
                            // missing from the stored data keeps its type default instead of the
                            // constructor default.
                            return (Settings)serializer.ReadObject(isoStream);
                        }
                    }
                    else
                    {
                        return new Settings();
                    }
                }
            }
            catch
            {
                // Unreadable or incompatible stored data yields the same defaults as a first run.
                return new Settings();
            }
        }

    }
}
