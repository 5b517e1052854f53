/*
 * Runs the Example program under mono on the sample report and data, writing into a fresh
 * temporary folder. It passes when the program exits with 0, prints the PNG path of each of the
 * three custom items, and the chart image has a white pixel at (1, 1).
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Xunit;

public class ExampleTests
{
    [Fact]
    public void TheExampleRendersEachCustomItemOfTheReportToAPng()
    {
        string here = Path.GetDirectoryName(typeof(ExampleTests).Assembly.Location);
        // Four levels up from the test assembly's folder lies the example folder.
        string example = Path.GetFullPath(Path.Combine(here, "..", "..", "..", "..", "example"));
        string outDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        var start = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"",
            Path.Combine(here, "Example.exe"), Path.Combine(example, "report.rdl"), Path.Combine(example, "data.xml"), outDir))
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        };
        using (var process = Process.Start(start))
        {
            // The output is read to its end before WaitForExit, so the program never blocks on a
            // full pipe.
            string printed = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            Assert.Equal(0, process.ExitCode);
            foreach (var name in new[] { "SalesChart", "AmountGauge", "Formula" })
                Assert.Contains(Path.Combine(outDir, name + ".png"), printed);
        }
        using (var chart = new Bitmap(Path.Combine(outDir, "SalesChart.png")))
            Assert.Equal(Color.White.ToArgb(), chart.GetPixel(1, 1).ToArgb());
        // Reached only when every assertion passed; a failed run leaves the folder in place.
        Directory.Delete(outDir, true);
    }
}
