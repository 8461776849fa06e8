/*
 * Holds one route over a 3×3 grid as parallel x and y arrays of up to nine points, plus a
 * visited-cell bitmask and counters that route checks fill in.
 */
using System.Linq;

namespace NinjaLock.PatternGeneration {
    public class Path {
        public int VisitedMask;
        public int Length;
        public int[] PathListX;
        public int[] PathListY;
        public int ShogunsKilled;
        public int NinjasKilled; 
        public bool GotShield;

        public Path() { }

        public void InitPathLists() {
            PathListX = new int[9];
            PathListY = new int[9];
        }

        /// <summary>
        /// Clones the point arrays so that extended branches don't overwrite each other; the
        /// counters and the shield flag are left at their defaults because checks reset them.
        /// </summary>
        public Path Copy() {
            return new Path {
                VisitedMask = VisitedMask,
                Length = Length,
                PathListX = PathListX.ToArray(),
                PathListY = PathListY.ToArray()
            };
        }
    }
}
