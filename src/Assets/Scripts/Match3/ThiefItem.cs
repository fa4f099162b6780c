/*
 * Serializable spawn settings: a logic flag, a turn interval of 3, a first turn of 1 and a count
 * of 1 by default.
 */
using System;
namespace Assets.Scripts.Match3 {
    [Serializable]
    public class ThiefItem {
        public bool UseNewLogic;
        public int SpawnRateTurns = 3;
        public int SpawnFirstTurn = 1;
        public int SpawnCount = 1;
    }
}
