/*
 * Splits a path pattern at its last slash or backslash into a folder and a file pattern. It then
 * lazily enumerates the folder's matching files and subfolders, yielding the name and attributes
 * of each. Dispose has nothing to release.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Teltavan.File {
    // The entries of a folder that match "dir\pattern", without "." and ".."
    public class FindFile : IDisposable, IEnumerable<FindFile.Entry> {
        public class Entry { public FileAttributes Attributes; public string Name; }
        private string Dir, Pattern;
        public FindFile(string Pattern) {
            // Without a separator i is -1, so the folder part is empty and the whole text becomes
            // the pattern.
            int i = Pattern.LastIndexOfAny(new char[] { '\\', '/' });
            Dir = Pattern.Substring(0, i + 1);
            this.Pattern = Pattern.Substring(i + 1);
        }
        public void Dispose() { }
        public IEnumerator<Entry> GetEnumerator() {
            foreach (FileSystemInfo fi in new DirectoryInfo(Dir).EnumerateFileSystemInfos(Pattern)) {
                yield return new Entry { Attributes = fi.Attributes, Name = fi.Name };
            }
        }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
