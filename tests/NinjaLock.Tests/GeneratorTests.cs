using System.Collections.Generic;
using System.IO;
using Path = System.IO.Path;
using System.Linq;
using System.Reflection;
using NinjaLock.PatternGeneration;
using Xunit;

public class GeneratorTests {
    private static int[] Codes(byte[] bytes) {
        return Enumerable.Range(0, bytes.Length / 4).Select(i => System.BitConverter.ToInt32(bytes, i * 4)).ToArray();
    }

    [Fact]
    public void GeneratesTheShippedBoardsThatTheGameDeals() {
        string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "patternsSnPt.bytes");
        typeof(Pattern).Assembly.GetType("NinjaLock.PatternGeneration.Program")
            .GetMethod("generatePatternsFile", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { file, new List<UnitType> { UnitType.Shogun, UnitType.Peasant } });

        byte[] shipped = File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Resources", "patternsSnPt.bytes"));
        Assert.Equal(shipped, File.ReadAllBytes(file));
        Assert.Contains(PatternProvider.GetPatternFromFile("patternsSnPt").GetCode(), Codes(shipped));
    }
}
