using System;
using System.Collections.Generic;
using System.Linq;
using NinjaLock.PatternGeneration;
using Xunit;

public class BoardRulesTests {
    /// <summary>
    /// A board from nine letters, row by row: S Shogun, A Archer, D Shield, P Peasant, M Samurai,
    /// N Ninja.
    /// </summary>
    internal static Pattern Board(string letters) {
        return new Pattern(letters.Replace(" ", "").Select(letter => (UnitType) "SADPMN".IndexOf(letter)).ToList());
    }

    [Theory]
    [InlineData("SSP PPP PPP", new[] { 0, 1 }, false, 1)]          // a Shogun straight after another
    [InlineData("SPS PPP PPP", new[] { 0, 1, 2 }, true, 0)]         // every Shogun killed
    [InlineData("SPS PPP PPP", new[] { 0, 1, 4 }, false, 0)]        // a Shogun left alive
    [InlineData("SAS PPP PPP", new[] { 0, 1, 2 }, false, 1)]        // an Archer without a Shield
    [InlineData("SAS DPP PPP", new[] { 3, 0, 1, 2 }, true, 0)]      // an Archer after a Shield
    [InlineData("MSP SPP PPP", new[] { 0, 1, 3 }, false, 0)]        // a Samurai first
    [InlineData("SMS PPP PPP", new[] { 0, 1, 2 }, false, 1)]        // a Samurai entered straight
    [InlineData("SPS PMP PPP", new[] { 0, 4, 2 }, true, 0)]         // a Samurai entered diagonally
    [InlineData("SNS PPP PPN", new[] { 0, 4, 2 }, true, 0)]         // no Ninja
    [InlineData("SNS PPP PPN", new[] { 0, 1, 2 }, false, 0)]        // some of the Ninjas
    [InlineData("SNS PPP PPN", new[] { 0, 1, 2, 5, 8 }, true, 0)]   // all the Ninjas
    public void CheckPathAppliesEachUnitRule(string board, int[] path, bool wins, int invalidUnitIndex) {
        Assert.Equal(wins, PatternProvider.CheckPath(Board(board), path.ToList(), out int invalid));
        Assert.Equal(invalidUnitIndex, invalid);
    }

    [Fact]
    public void PatternCodeRoundTrips() {
        Pattern board = Board("SAD PMN NSP");
        Pattern decoded = new Pattern(board.GetCode());
        Assert.Equal(board.Units, decoded.Units);
        Assert.Equal(2, decoded.ShogunsTotal);
        Assert.Equal(2, decoded.NinjasTotal);
    }

    [Fact]
    public void TransitionsAndLinesGoOnlyToNeighbours() {
        PatternLock patternLock = new PatternLock();
        // LineType by step: row dy + 1 (up, same, down), column dx + 1 (left, same, right).
        LineType[,] directions = {
            { LineType.LEFT_TOP, LineType.TOP, LineType.RIGHT_TOP },
            { LineType.LEFT, LineType.NONE, LineType.RIGHT },
            { LineType.LEFT_BOTTOM, LineType.BOTTOM, LineType.RIGHT_BOTTOM }
        };
        for (int from = 0; from < 9; from++) {
            for (int to = 0; to < 9; to++) {
                int dx = to % 3 - from % 3, dy = to / 3 - from / 3;
                bool neighbour = from != to && Math.Abs(dx) <= 1 && Math.Abs(dy) <= 1;
                // The centre neighbours every cell, and its documented rule lets it accept itself.
                Assert.Equal(neighbour || from == 4, patternLock.validPatternTransition(from, to));
                Assert.Equal(neighbour ? directions[dy + 1, dx + 1] : LineType.NONE, patternLock.getLine(from, to));
            }
        }
    }
}
