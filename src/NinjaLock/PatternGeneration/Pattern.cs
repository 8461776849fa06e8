/*
 * Models a 3×3 board of units in Units, indexed by cell number, and keeps the shogun and ninja
 * counts alongside. A board can be decoded from a packed int of nine 3-bit fields, built from a
 * unit list, or enumerated exhaustively over a chosen set of unit types. Enumeration is lazy and
 * reads the static unitDictionary that GetAllPossiblePatterns sets, so that list stays in use
 * until the sequence is fully consumed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NinjaLock.PatternGeneration {
    public class Pattern {
        public List<UnitType> Units = new List<UnitType>(9);
        public int ShogunsTotal;
        public int NinjasTotal;
        private static List<UnitType> unitDictionary = new List<UnitType>();
        private static readonly List<UnitType> fullUnitDictionary = new List<UnitType>() {
            UnitType.Shogun,
            UnitType.Archer,
            UnitType.Shield,
            UnitType.Peasant,
            UnitType.Samurai,
            UnitType.Ninja
        };

        /// <summary>
        /// Reads cell 0 from the lowest three bits, cell 1 from the next three, and so on up to
        /// cell 8. Each 3-bit value indexes fullUnitDictionary, so a field of 2 gives Shield. The
        /// totals are counted while decoding.
        /// </summary>
        public Pattern(int patternCode) {
            for (int index = 0; index <= 8; index++) {
                UnitType unitType = fullUnitDictionary[patternCode & 0b111];
                Units.Add(unitType);
                if (unitType == UnitType.Shogun) {
                    ShogunsTotal++;
                }
                if (unitType == UnitType.Ninja) {
                    NinjasTotal++;
                }
                patternCode >>= 3;
            }
        }

        public Pattern(List<UnitType> units) {
            Reset(units);
        }

        public void Reset(List<UnitType> units) {
            Units = units;
            ShogunsTotal = units.Count(u => u == UnitType.Shogun);
            NinjasTotal = units.Count(u => u == UnitType.Ninja);
        }

        /// <summary>
        /// Packs cell 8 first and shifts it up, so cell 0 ends in the lowest three bits; each field
        /// holds the unit's enum value cast to int.
        /// </summary>
        public int GetCode() {
            int code = 0;
            for (int index = 8; index >= 0; index--) {
                code <<= 3;
                code |= (int) Units[index];
            }
            return code;
        }

        public static IEnumerable<UnitType> GetUnitSet(UnitType maxUnit) {
            return fullUnitDictionary.Where(unitType => unitType <= maxUnit);
        }

        /// <summary>
        /// Yields unitSet.Count to the ninth power boards, so 2 types give 512 and 6 give
        /// 10,077,696. Each yielded list is copied because varyUnit keeps overwriting one shared
        /// list.
        /// </summary>
        public static IEnumerable<Pattern> GetAllPossiblePatterns(IEnumerable<UnitType> unitSet) {
            unitDictionary = unitSet.ToList();
            return varyUnit(Enumerable.Repeat(UnitType.None, 9).ToList(), 8).Select(units => new Pattern(units.ToList()));
        }

        /// <summary>
        /// Fills cells from patternIndex down to 0, cycling cell 0 fastest and cell 8 slowest.
        /// Every cell is overwritten before a yield, so the None placeholders never appear. An
        /// empty unit set yields nothing.
        /// </summary>
        private static IEnumerable<List<UnitType>> varyUnit(List<UnitType> units, int patternIndex) {
            foreach (UnitType unit in unitDictionary) {
                units[patternIndex] = unit;
                if (patternIndex > 0) {
                    foreach (List<UnitType> variedUnits in varyUnit(units, patternIndex - 1)) {
                        yield return variedUnits;
                    }
                }
                else {
                    yield return units;
                }
            }
        }
    }
}
