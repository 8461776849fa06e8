/*
 * Checks the board generator, which is reached by reflection because generatePatternsFile is a
 * non-public static method of NinjaLock.PatternGeneration.Program. A Shogun and Peasant run must
 * reproduce the shipped patternsSnPt.bytes byte for byte. A run without a Shogun must write an
 * empty file.
 */
using System.Collections.Generic;
using System.IO;
using Path = System.IO.Path;
using System.Linq;
using System.Reflection;
using NinjaLock.PatternGeneration;
using Xunit;

public class GeneratorTests {
    /// <summary>
    /// Reads consecutive 4-byte integers in machine byte order, one board code each, and drops
    /// bytes past a multiple of four. For example, 12 bytes give three codes.
    /// </summary>
    private static int[] Codes(byte[] bytes) {
        return Enumerable.Range(0, bytes.Length / 4).Select(i => System.BitConverter.ToInt32(bytes, i * 4)).ToArray();
    }

    private static void Generate(string file, List<UnitType> unitSet) {
        typeof(Pattern).Assembly.GetType("NinjaLock.PatternGeneration.Program")
            .GetMethod("generatePatternsFile", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { file, unitSet });
    }

    [Fact]
    public void GeneratesTheShippedBoardsThatTheGameDeals() {
        string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "patternsSnPt.bytes");
        Generate(file, new List<UnitType> { UnitType.Shogun, UnitType.Peasant });

        byte[] shipped = File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Resources", "patternsSnPt.bytes"));
        Assert.Equal(shipped, File.ReadAllBytes(file));
        // A board dealt from the shipped resource must be one of the file's codes.
        Assert.Contains(PatternProvider.GetPatternFromFile("patternsSnPt").GetCode(), Codes(shipped));
    }

    [Fact]
    public void GenerationGoesOnPastTenThousandChecksWithNoBoardSaved() {
        // Without a Shogun no board is kept, so the progress report at 10,000 checks has none to show.
        string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "patternsPtSiNa.bytes");
        Generate(file, new List<UnitType> { UnitType.Peasant, UnitType.Samurai, UnitType.Ninja });
        Assert.Empty(File.ReadAllBytes(file));
    }
}
