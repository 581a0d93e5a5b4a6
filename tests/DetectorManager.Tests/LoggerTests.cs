/*
 * Checks that Logger.Instance appends lines to a daily file named Log_yyyy-MM-dd.txt in a folder
 * named RATManager, under a culture whose dates contain '/'.
 */
using DetectorManager.Model;
using System;
using System.Globalization;
using System.IO;
using Xunit;

namespace DetectorManager.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void LineIsAppendedToTheDaysFileWhateverTheCulture()
        {
            // en-US writes short dates with '/', which must not reach the file name.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            // The GUID makes the line unique, so Contains cannot match a line left by an earlier
            // run in the same day's file.
            var line = "Test " + Guid.NewGuid();

            Logger.Instance.LogInformation(line);

            Assert.EndsWith("Log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt", Logger.Instance.LogFilePath);
            Assert.Equal("RATManager", Path.GetFileName(Logger.Instance.LogFileDirectory));
            Assert.Contains(": " + line, File.ReadAllText(Logger.Instance.LogFilePath));
        }
    }
}
