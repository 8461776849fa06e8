/*
 * Six unit kinds plus None; the integer order indexes PatternLock mappings and Help's unit blocks.
 */
using UnityEngine;

namespace NinjaLock.PatternGeneration {
	public enum UnitType {
		Shogun, Archer, Shield, Peasant, Samurai, Ninja, None
	}

}
