// Stand-in for the 7-Zip command-line packer (7za.exe), written from its one caller (FirmwareUpdateInfoServiceBase):
// "e <package> -o<folder> <names> -r -y" extracts, without their folders, the entries of those names from any folder
// of the package into the folder, overwriting; through SharpCompress. Exit code 2 (7-Zip's fatal error) on a failure.
using System;
using System.Linq;
using SharpCompress.Archives;
using SharpCompress.Common;

internal static class Program
{
    private static int Main(string[] args)
    {
        try
        {
            var names = args.Skip(2).Where(a => !a.StartsWith("-")).ToList();
            using (var package = ArchiveFactory.Open(args[1]))
            {
                foreach (var entry in package.Entries.Where(e => !e.IsDirectory && names.Contains(e.Key.Split('/', '\\').Last(), StringComparer.OrdinalIgnoreCase)))
                {
                    entry.WriteToDirectory(args.Single(a => a.StartsWith("-o")).Substring(2), new ExtractionOptions { ExtractFullPath = false, Overwrite = true });
                }
            }

            return 0;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex.Message);
            return 2;
        }
    }
}
