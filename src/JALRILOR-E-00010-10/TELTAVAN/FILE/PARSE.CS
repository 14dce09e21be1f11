using System;

namespace Teltavan.File {
    public static partial class Parse {
        // Reserved device names (upper case): no file name part may be one of them
        public static readonly string[] IllegalFileNames = "CON PRN AUX NUL COM1 COM2 COM3 COM4 COM5 COM6 COM7 COM8 COM9 LPT1 LPT2 LPT3 LPT4 LPT5 LPT6 LPT7 LPT8 LPT9".Split(' ');
        private static readonly char[] Seps = { '\\', '/' };

        // Length of the root of Path ("C:\", the "\\" of "\\server\share", "/" where the system roots paths so), 0 if none
        private static int RootLength(string Path) {
            if (Path.Length >= 3 && Path[1] == ':' && Path.IndexOfAny(Seps, 2, 1) == 2 && char.IsLetter(Path[0])) return 3;
            if (Path.StartsWith("\\\\") || Path.StartsWith("//")) return 2;
            return (Path.StartsWith("/") && System.IO.Path.DirectorySeparatorChar == '/') ? 1 : 0;
        }

        // Every part after the root is a valid file name, and the root is there if Rooted
        private static bool IsValid(string Path, bool Rooted) {
            int Root = RootLength(Path);
            if (Rooted && Root == 0) return false;
            foreach (string s in Path.Substring(Root).Split(Seps))
                if (!Str.IsValidFileName(s, 1, 255)) return false;
            return true;
        }

        public static bool CheckPathForRootName(ref string Path, bool IsDir, bool x) {
            if (IsDir) Path = Path.RemoveEndDirSepChar();
            return IsValid(Path, true);
        }

        // Path (a path or a file:/// address) becomes its directory without ending separator
        public static bool CheckPathForRootDirName(ref string Path, bool a, bool b, out string Name) {
            Uri u;
            if (Path.StartsWith("file:", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(Path, UriKind.Absolute, out u))
                Path = u.LocalPath;
            bool Ok = IsValid(Path, true);
            int i = Path.LastIndexOfAny(Seps);
            Name = Path.Substring(i + 1);
            if (Ok) Path = Path.Remove(i);
            return Ok;
        }

        // Path keeps its ending separator
        public static bool CheckAndSplitPath(string PathName, out string Path, out string Name, bool a, bool b, bool c, bool d) {
            int i = PathName.LastIndexOfAny(Seps) + 1;
            Path = PathName.Remove(i);
            Name = PathName.Substring(i);
            return IsValid(PathName, false);
        }

        public static bool CheckAndSplitName(string Name, out string Base, out string Ext) {
            Str.SplitFileName(Name, out Base, out Ext);
            return Str.IsValidFileName(Name, 1, 255);
        }

        public static bool CheckPathRooted(string Path) {
            return RootLength(Path) > 0;
        }
    }
}
