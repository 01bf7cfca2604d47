/*
 * Pairs an executable's file name with the relative build folder that ProgramsDirectory uses only
 * in a development tree.
 */
namespace Fenrevel.RennoVex.Files
{
    public sealed class FenrevelApplication
    {
        public FenrevelApplication(string exeName, string debugPath)
        {
            ExeName = exeName;
            DebugPath = debugPath;
        }

        public string ExeName { get; }
        public string DebugPath { get; }
    }
}
