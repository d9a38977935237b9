// Stand-in for the host program's 3D library and its configuration: importing an element copies
// its file into the library folder that the entry path names. The host's paths are Windows paths,
// so a backslash separates names as well as a slash.
using System.IO;
using System.Runtime.InteropServices;

namespace torneTec.MotionDesk.Automation
{
    [Guid("C3A7D9E1-4B2F-4E6A-8D15-7F0B9C2E6A48")]
    public interface IMoLibraryManager
    {
        bool ImportElement(string file, string entryPath, string name, bool overwrite);
    }

    public class MoLibraryManager : IMoLibraryManager
    {
        /// <summary>
        /// Copies file into the entryPath folder, creating it, under name or, when name is empty,
        /// under the file's own name. False when the file is missing, or when the entry exists and
        /// overwrite is false.
        /// </summary>
        public bool ImportElement(string file, string entryPath, string name, bool overwrite)
        {
            if (!File.Exists(file))
            {
                return false;
            }
            string fileName = file.Substring(file.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            string entry = entryPath + "\\" + (string.IsNullOrEmpty(name) ? fileName : name);
            if (File.Exists(entry) && !overwrite)
            {
                return false;
            }
            Directory.CreateDirectory(entryPath);
            File.Copy(file, entry, true);
            return true;
        }
    }
}

namespace torneTec.LibraryConfigurationProvider
{
    using System;

    public class LibraryConfigurationProvider
    {
        /// <summary>
        /// The customer-objects folder of the 3D library under the host root.
        /// </summary>
        public string CustomerObjectsLocation
        {
            get { return Environment.GetEnvironmentVariable("TORNETEC_ROOT") + "\\MotionDesk\\Library\\CustomerObjects"; }
        }
    }
}
