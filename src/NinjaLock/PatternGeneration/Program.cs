/*
 * Command-line generator that writes, for each of four unit sets, a file of packed board codes
 * that only a few long routes solve. It first builds every route over the 3×3 grid by depth-first
 * extension to neighbouring cells and keeps routes of five or more points. It then tests each
 * possible board over the unit set against those routes with the same unit rules as the runtime
 * checker. Qualifying codes are buffered in PatternCodes and appended to the file in batches, and
 * ten random boards are read back as a sample. Paths and LongPaths are static and are built once
 * for all four sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;

namespace NinjaLock.PatternGeneration {
    internal class Program {
        private static readonly List<Path> Paths = new List<Path>();
        private static readonly List<int> PatternCodes = new List<int>();
        private static readonly List<int> PatternHistogram = new List<int>();
        private static readonly Random random = new Random();
        private static List<Path> LongPaths;

        private static void Main(string[] args) {
            foreach (List<UnitType> unitSet in new List<List<UnitType>>() {
                new List<UnitType>() {UnitType.Shogun, UnitType.Peasant},
                new List<UnitType>() {UnitType.Shogun, UnitType.Peasant, UnitType.Samurai},
                new List<UnitType>() {UnitType.Shogun, UnitType.Peasant, UnitType.Samurai, UnitType.Ninja},
                new List<UnitType>() {UnitType.Shogun, UnitType.Peasant, UnitType.Samurai, UnitType.Ninja, UnitType.Archer, UnitType.Shield}
            }) {
                // The name joins the first and last letter of each unit name, so Shogun and
                // Peasant give patternsSnPt.bytes.
                string filepath = "patterns" + unitSet.Aggregate(string.Empty, (acc, u) => acc + u.ToString()[0] + u.ToString()[u.ToString().Length - 1]) + ".bytes";
                Console.WriteLine("Initiating pattern generation for " + filepath);
                // The file is removed first because every dump appends to whatever file is already
                // there.
                File.Delete(filepath);
                generatePatternsFile(filepath, unitSet);
                Console.WriteLine("Finished generating " + filepath + ". Example patterns:");
                for (int i = 0; i < 10; i++) {
                    Pattern p = getPatternFromFile(filepath);
                    Console.WriteLine("Pattern: " + p.Units.Aggregate(string.Empty, (s, unit) => s + unit));
                }
            }   
        }

        private static Pattern getPatternFromFile(string filepath) {
            using (FileStream stream = File.OpenRead(filepath)) {
                long fileLength = stream.Length;
                if (fileLength % 4 != 0 || fileLength > int.MaxValue) {
                    throw new Exception("Invalid file size.");
                }

                // Next's upper bound is exclusive, so the slot is a whole code index. An empty
                // file passes the size check, gets slot 0, and ReadInt32 then throws at end of
                // stream.
                int randomSpot = random.Next(0, (int) fileLength / 4);
                int patternCode = 0;
                using (BinaryReader br = new BinaryReader(stream)) {
                    stream.Seek(randomSpot * 4, SeekOrigin.Begin);
                    patternCode = br.ReadInt32();
                }
                return new Pattern(patternCode);       
            }
        }


        private static void generatePatternsFile(string filename, IEnumerable<UnitType> unitSet) {
            Stopwatch s = new Stopwatch();

            // Routes depend only on the grid, so later unit sets reuse the ones built on the first
            // call.
            if (Paths.Count == 0) {
                s.Start();
                generatePaths();
                LongPaths = Paths.Where(p => p.Length >= 5).ToList();
                s.Stop();
                Console.WriteLine("Generated " + LongPaths.Count + " long paths in " + s.ElapsedMilliseconds + " ms.");
            }
            else {
                Console.WriteLine("Paths are already generated.");
            }
            
            s.Reset();
            s.Start();
           
            int checkCount = 0;
            foreach (Pattern pattern in Pattern.GetAllPossiblePatterns(unitSet)) {
                // A board is kept when 1 to 19 long routes solve it and it holds at least two
                // shoguns. Each check resets the shared Path's counters first, so earlier boards
                // leave nothing behind.
                int successfulPathCount = LongPaths.Count(path => checkPath(pattern, path));
                if (successfulPathCount > 0 && successfulPathCount < 20 && pattern.ShogunsTotal > 1) {
                    PatternCodes.Add(pattern.GetCode());
                }
                checkCount++;

                if (checkCount % 10000 == 0) {
                    TimeSpan time = TimeSpan.FromMilliseconds(s.ElapsedMilliseconds);
                    Console.WriteLine("Checked " + checkCount + " patterns." + "Saved " + PatternCodes.Count + " patterns.");
                    Console.WriteLine("Current running time: " + (int) time.TotalMinutes + " minutes " + time.Seconds + " seconds.");
                    // The buffer is empty when nothing was saved since the start or the last dump.
                    if (PatternCodes.Count > 0) {
                        Pattern lastPattern = new Pattern(PatternCodes.Last());
                        Console.WriteLine("Last saved pattern: " + lastPattern.Units.Aggregate(string.Empty, (text, unit) => text + unit));
                        // First finds a route because every saved code had at least one solving
                        // route.
                        displayPath(LongPaths.First(p => checkPath(lastPattern, p)));
                    }
                }
                if (checkCount % 100000 == 0) {          
                    dumpPatternsToFile(filename);
                }
            }
            // The final dump writes whatever is left after the last 100,000-check batch.
            dumpPatternsToFile(filename);
            s.Stop();
            Console.WriteLine("Finished in " + s.ElapsedMilliseconds + " ms.");
            Console.WriteLine("Checked " + checkCount + " patterns. ");
        }

        private static void dumpPatternsToFile(string filename) {
            Stopwatch writeStopwatch = new Stopwatch();
            Console.WriteLine("Dumping progress to file...");
            writeStopwatch.Start();
            // OpenWrite doesn't truncate, so seeking to the end appends this batch after earlier
            // ones. Each code is written as 4 little-endian bytes, matching the 4-byte slots the
            // readers seek to.
            FileStream stream = File.OpenWrite(filename);
            stream.Seek(0, SeekOrigin.End);
            using (BinaryWriter bw = new BinaryWriter(stream)) {
                foreach (int code in PatternCodes) {
                    bw.Write(code);
                }
            }
            int writeSize = PatternCodes.Count;
            // Clearing the buffer makes the next dump write only codes found since this one.
            PatternCodes.Clear();
            stream.Close();
            writeStopwatch.Stop();
            Console.WriteLine("Finished writing " + writeSize + " patterns in " + writeStopwatch.ElapsedMilliseconds + " ms.");
        }

        /// <summary>
        /// Starts one route at each of the nine cells, with i as x and j as y, and lets
        /// propagatePath record it and all its extensions.
        /// </summary>
        private static void generatePaths() {
            Paths.Clear();
            for (int i = 0; i <= 2; i++) {
                for (int j = 0; j <= 2; j++) {
                    Path p = new Path() {
                        Length = 1,
                        VisitedMask = getNodeMask(i, j)
                    };
                    p.InitPathLists();
                    p.PathListX[0] = i;
                    p.PathListY[0] = j;
                    propagatePath(p);
                }
            }
        }

        /// <summary>
        /// Depth-first: records the route as it stands, so every prefix ends up in Paths, then
        /// extends a fresh copy to each cell shouldVisit allows. A route can't revisit a cell, so
        /// it stops at nine points, which the nine-slot arrays hold.
        /// </summary>
        private static void propagatePath(Path path) {
            Paths.Add(path);
            for (int i = 0; i <= 2; i++) {
                for (int j = 0; j <= 2; j++) {
                    if (shouldVisit(path, i, j)) {
                        Path newPath = path.Copy();
                        newPath.Length++;
                        newPath.VisitedMask |= getNodeMask(i, j);
                        newPath.PathListX[newPath.Length - 1] = i;
                        newPath.PathListY[newPath.Length - 1] = j;
                        propagatePath(newPath);
                    }
                }
            }
        }

        /// <summary>
        /// A cell qualifies when its bit is clear and it differs from the last point by at most one
        /// in x and in y, diagonals included; a route starting at (0,0) can first go only to (1,0),
        /// (0,1) or (1,1). The last point is always excluded because its own bit is set.
        /// </summary>
        private static bool shouldVisit(Path path, int x, int y) {
            int lastX = path.PathListX[path.Length - 1];
            int lastY = path.PathListY[path.Length - 1];
            return (path.VisitedMask & getNodeMask(x, y)) == 0 && Math.Abs(lastX - x) <= 1 && Math.Abs(lastY - y) <= 1;
        }

        /// <summary>
        /// Prints, for a two-point route, " (0,0) -&gt; (1,1) -&gt; ]".
        /// </summary>
        private static void displayPath(Path path) {
            string pathString = string.Empty;
            for (int i = 0; i < path.Length; i++) {
                int offsetX = path.PathListX[i];
                int offsetY = path.PathListY[i];
                pathString += " (" + offsetX + "," + offsetY + ") ->";
            }
            Console.WriteLine(pathString + " ]");
        }

        /// <summary>
        /// Applies the runtime checker's rules without reporting which point failed: every point
        /// must pass, every shogun must be visited, and ninjas are all-or-none.
        /// </summary>
        private static bool checkPath(Pattern pattern, Path path) {
            path.ShogunsKilled = 0;
            path.NinjasKilled = 0;
            path.GotShield = false;
            for (int i = 0; i < path.Length; i++) {
                if (!checkPathPoint(pattern, path, i)) {
                    return false;
                }
            }
            bool allShogunsKilled = path.ShogunsKilled == pattern.ShogunsTotal;
            bool allNinjasKilled = path.NinjasKilled == 0 || path.NinjasKilled == pattern.NinjasTotal;
            return allShogunsKilled && allNinjasKilled;
        }

        private static bool checkPathPoint(Pattern pattern, Path path, int index) {
            UnitType currentUnitType = getUnitAtIndex(pattern, path, index);
            switch (currentUnitType) {
                case UnitType.Shogun:
                    // Two shoguns in a row fail the route at the second one.
                    bool previousShogunFree = index == 0 || getUnitAtIndex(pattern, path, index - 1) != UnitType.Shogun;
                    if (previousShogunFree) {
                        path.ShogunsKilled++;
                    }
                    return previousShogunFree;
                case UnitType.Archer:
                    // An archer needs a shield visited earlier in the route.
                    return path.GotShield;
                case UnitType.Shield:
                    path.GotShield = true;
                    return true;
                case UnitType.Peasant:
                    return true;
                case UnitType.Samurai:
                    if (index == 0) {
                        return false;
                    }
                    // A samurai needs a step that changes both x and y; on generated routes, which
                    // only move to neighbours, that means a diagonal move.
                    return path.PathListX[index] != path.PathListX[index - 1] && path.PathListY[index] != path.PathListY[index - 1];
                case UnitType.Ninja:
                    path.NinjasKilled++;
                    return true;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static UnitType getUnitAtIndex(Pattern pattern, Path path, int index) {
            int unitX = path.PathListX[index];
            int unitY = path.PathListY[index];
            // Cells are row-major, so x 2, y 1 is Units[5].
            return pattern.Units[unitY * 3 + unitX];
        }
        
        private static int getNodeMask(int x, int y) {
            return 1 << (y * 3 + x);
        }
    }
}
