/*
 * Checks that PatchLog.Log appends one line per call, each ending in ": " and the message. It also
 * checks that a log path in a missing folder does not make Log throw.
 */
using System.IO;
using Patch;
using Patch.Constants;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Patch.Tests
{
    public class LogTests : TempFolderTest
    {
        [Fact]
        public void PatchLogAppendsTimeStampedLinesAndSurvivesAnUnwritableLog()
        {
            PatchLog.Log("first line");
            PatchLog.Log("second line");
            string[] lines = File.ReadAllLines(Constant.LogFileLocation);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(": first line", lines[0]);
            Assert.EndsWith(": second line", lines[1]);

            // The folder "missing" is never created, so this write cannot succeed; the test passes
            // only if Log swallows the failure.
            Constant.LogFileLocation = Path.Combine(root, "missing", "log.txt");
            PatchLog.Log("not written");
        }
    }
}
