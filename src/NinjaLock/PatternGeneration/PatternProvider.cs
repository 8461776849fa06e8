/*
 * Picks a random packed board from a Unity resource of 4-byte codes and tests whether a route over
 * the grid solves it. CheckPath turns cell numbers into x/y points and walks them in order through
 * checkPathPoint, which applies each unit's rule and updates the route's shogun, ninja and shield
 * state. checkPath then compares the kill counts with the board's totals.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace NinjaLock.PatternGeneration {
    public static class PatternProvider {
        public static Pattern GetPatternFromFile(string filepath) {
            TextAsset patternFile = Resources.Load<TextAsset>(filepath);
            using (MemoryStream ms = new MemoryStream(patternFile.bytes)) {
                long fileLength = ms.Length;
                if (fileLength % 4 != 0 || fileLength > int.MaxValue) {
                    throw new Exception("Invalid file size.");
                }

                // The resource must hold a whole number of 4-byte codes. Range's int upper bound
                // is exclusive, so a 40-byte file gives a slot from 0 to 9, read from byte offset
                // slot*4.
                int randomSpot = UnityEngine.Random.Range(0, (int) fileLength / 4);
                int patternCode = 0;
                using (BinaryReader br = new BinaryReader(ms)) {
                    ms.Seek(randomSpot * 4, SeekOrigin.Begin);
                    patternCode = br.ReadInt32();
                }
                return new Pattern(patternCode);
            }
        }

        /// <summary>
        /// pathIndices are cell numbers 0–8 in visiting order, at most nine because the point
        /// arrays hold nine; index 5 becomes x 2, y 1.
        /// </summary>
        public static bool CheckPath(Pattern pattern, List<int> pathIndices, out int invalidUnitIndex) {
            Path path = new Path() { Length = pathIndices.Count };
            path.InitPathLists();

            int index = 0;
            foreach (int pathIndex in pathIndices) {
                int x = pathIndex % 3;
                int y = pathIndex / 3;
                path.PathListX[index] = x;
                path.PathListY[index] = y;
                path.VisitedMask |= getNodeMask(x, y);
                index++;
            }

            return checkPath(pattern, path, out invalidUnitIndex);
        }

        private static bool checkPath(Pattern pattern, Path path, out int invalidUnitIndex) {
            path.ShogunsKilled = 0;
            path.NinjasKilled = 0;
            path.GotShield = false;

            // On failure invalidUnitIndex is the position in the route, not the cell number; it
            // stays 0 when every point passes but the totals don't match.
            invalidUnitIndex = 0;
            for (int i = 0; i < path.Length; i++) {
                if (!checkPathPoint(pattern, path, i)) {
                    invalidUnitIndex = i;
                    return false;
                }
            }

            // Every shogun on the board must be visited. Ninjas are all-or-none: with two on the
            // board, a route over 0 or 2 of them passes and a route over 1 fails.
            bool allShogunsKilled = path.ShogunsKilled == pattern.ShogunsTotal;
            bool allNinjasKilled = path.NinjasKilled == 0 || path.NinjasKilled == pattern.NinjasTotal;
            return allShogunsKilled && allNinjasKilled;
        }

        private static bool checkPathPoint(Pattern pattern, Path path, int index) {
            UnitType currentUnitType = getUnitAtIndex(pattern, path, index);
            switch (currentUnitType) {
                case UnitType.Shogun:
                    // A shogun fails when the point just before it is also a shogun; otherwise it
                    // counts as killed.
                    bool previousShogunFree = index == 0 || getUnitAtIndex(pattern, path, index - 1) != UnitType.Shogun;
                    if (previousShogunFree) {
                        path.ShogunsKilled++;
                    }
                    return previousShogunFree;
                // An archer passes only after a shield cell earlier in the route.
                case UnitType.Archer:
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
                    // A samurai can't start the route and must be entered with both x and y
                    // changing, so (0,0) to (1,1) passes and (0,0) to (1,0) fails.
                    return path.PathListX[index] != path.PathListX[index - 1] && path.PathListY[index] != path.PathListY[index - 1];
                case UnitType.Ninja:
                    path.NinjasKilled++;
                    return true;
                default:
                    // Any other unit value, such as None, throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static UnitType getUnitAtIndex(Pattern pattern, Path path, int index) {
            int unitX = path.PathListX[index];
            int unitY = path.PathListY[index];
            return pattern.Units[unitY * 3 + unitX];
        }
        
        /// <summary>
        /// Bit y*3+x marks a cell, so (2,1) gives 1&lt;&lt;5 = 32.
        /// </summary>
        private static int getNodeMask(int x, int y) {
            return 1 << (y * 3 + x);
        }
    }
}
