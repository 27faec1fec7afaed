// Stand-in for the PC program's Upgrader.exe, which is not part of this tree. UpgradeDetail.Start
// unzips the package to LiveUpdate and runs it; this one upgrades nothing: it only appends to
// upgrader-ran.txt beside itself when it ran, with which arguments, from which folder, and the
// files it was shipped with.
using System;
using System.IO;

class Upgrader
{
    static void Main(string[] args)
    {
        string here = AppDomain.CurrentDomain.BaseDirectory;
        File.AppendAllText(Path.Combine(here, "upgrader-ran.txt"),
            DateTime.Now.ToString("s") + " args=[" + string.Join(" ", args) + "] cwd=" + Environment.CurrentDirectory
            + " files=" + string.Join(",", Array.ConvertAll(Directory.GetFiles(here), f => Path.GetFileName(f))) + Environment.NewLine);
    }
}
