/*
 * Holds one shared System.Random, seeded from the clock's tick count at startup and rebuilt
 * whenever Seed is set; Range returns a value from first inclusive to last exclusive.
 */
using System;

namespace Assets.Scripts.Match3
{
    public static class EcRandom
    {

        public static int Seed
        {
            get { return _seed; }
            set
            { 
                _seed = value;
                _localR = new Random(_seed);
            }
        }
        private static int _seed;


        private static Random _localR;
        
        static EcRandom()
        {
            Seed = (int) DateTime.Now.Ticks;
        }
        
        
        
        public static int Range(int first, int last)
        {
            var res = _localR.Next(first, last);

            return res;
        }   


    }
}
