/*
 * Modulo whose result lies in [0, mod) for a positive mod, unlike %: Modulo(-1, 3) gives 2 where
 * -1 % 3 gives -1.
 */
using UnityEngine;

namespace Midavel
{
    public static class MathUtil
    {
        public static float Modulo(float value, float mod)
        {
            return ((value % mod) + mod) % mod;
        }
        
        public static int Modulo(int value, int mod)
        {
            return ((value % mod) + mod) % mod;
        }
    }
}
