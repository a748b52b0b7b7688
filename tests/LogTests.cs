using System;
using System.IO;
using Patch;
using Patch.Constants;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Patch.Tests
{
    public class LogTests
    {
        [Fact]
        public void PatchLogAppendsTimeStampedLinesAndSurvivesAnUnwritableLog()
        {
            string logFile = Path.GetTempFileName();
            string saved = Constant.LogFileLocation;
            try
            {
                Constant.LogFileLocation = logFile;
                PatchLog.Log("first line");
                PatchLog.Log("second line");
                string[] lines = File.ReadAllLines(logFile);
                Assert.Equal(2, lines.Length);
                Assert.EndsWith(": first line", lines[0]);
                Assert.EndsWith(": second line", lines[1]);

                Constant.LogFileLocation = Path.Combine(logFile + ".missing", "log.txt");
                PatchLog.Log("not written");
            }
            finally
            {
                Constant.LogFileLocation = saved;
                File.Delete(logFile);
            }
        }
    }
}
