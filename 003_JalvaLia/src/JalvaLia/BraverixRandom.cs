/*
 * Generates pseudo-random numbers with a 32-bit linear congruential step, seed = seed * a + c
 * modulo 2^32, where the algorithm property picks the multiplier a and the increment c. Both
 * constructors select ALGORITHM_AnsiC, so a caller that wants other parameters sets algorithm
 * afterwards. Every public draw first advances seed once through nextSeed and then derives its
 * result from the new seed. Because seed is public, assigning it restarts the sequence, and the
 * same seed with the same algorithm gives the same numbers.
 */
using System;

namespace JalvaLia
{
    // 线性同余随机数生成器, 可选择多种常见算法的参数
    public class BraverixRandom
    {
        public const int ALGORITHM_NumericalRecipes = 10;
        public const int ALGORITHM_BorlandCplusplus = 20;
        public const int ALGORITHM_Glibc            = 30;
        public const int ALGORITHM_AnsiC            = 40;
        public const int ALGORITHM_Delphi           = 50;
        public const int ALGORITHM_VisualCplusplus  = 60;
        public const int ALGORITHM_AppleCarbonLib   = 70;

        public uint seed;

        // 线性同余算法的参数
        uint a;
        uint c;

        private int falgorithm = 0;

        /// <summary>
        /// 指定随机数的种子
        /// </summary>
        /// <param name="seed"></param>
        public BraverixRandom(uint seed)
        {
            this.seed = seed;
            algorithm = ALGORITHM_AnsiC;
        }

        /// <summary>
        /// 使用随机的种子
        /// </summary>
        public BraverixRandom()
        {
            Random random = new Random();
            seed = Convert.ToUInt32(random.Next());
            algorithm = ALGORITHM_AnsiC;
        }

        public int algorithm
        {
            get { return falgorithm; }
            set
            {
                // Unknown values fall back to the ANSI C parameters, but falgorithm still stores
                // the value given, so the getter returns that unknown value unchanged.
                switch (value)
                {
                    case ALGORITHM_NumericalRecipes:
                        a = 1664525; c = 1013904223; break;
                    case ALGORITHM_BorlandCplusplus:
                        a = 22695477; c = 1; break;
                    case ALGORITHM_Glibc:
                        a = 1103515245; c = 12345; break;
                    case ALGORITHM_AnsiC:
                        a = 1103515245; c = 12345; break;
                    case ALGORITHM_Delphi:
                        a = 134775813; c = 1; break;
                    case ALGORITHM_VisualCplusplus:
                        a = 214013; c = 2531011; break;
                    case ALGORITHM_AppleCarbonLib:
                        a = 16807; c = 0; break;
                    default:
                        a = 1103515245; c = 12345; break;    // ANSIC
                }
                falgorithm = value;
            }
        }

        public int next()
        {
            nextSeed();

            // Masking off the top bit keeps the result in 0..int.MaxValue, so Convert.ToInt32
            // cannot overflow.
            return Convert.ToInt32(seed & 0x7FFFFFFF); //  int是常常正数类型表现方式
        }

        public UInt32 nextUInt32()
        {
            nextSeed();

            return seed;
        }

        public int next(int minValue, int maxValue)
        {
            nextSeed();

            // Uses the upper 16 bits of the seed (0..65535) reduced modulo the range width; with
            // minValue 5, maxValue 10 and seed 0x00070000, 7 % 5 + 5 gives 7, and when maxValue >
            // minValue, maxValue itself is never returned.
            return Convert.ToInt32(((seed >> 16) % (maxValue - minValue)) + minValue);
        }
        public int next(int maxValue) { return next(0, maxValue); }

        public double nextDouble()
        {
            // Divides a 31-bit draw by 2^31, so the result lies in [0, 1).
            return (next() / (Convert.ToDouble(0x7FFFFFFF) + 1.0f));
        }

        /// <summary>
        /// value is a percentage with up to two decimals: 12.5 becomes 1250, so the call returns
        /// true when a draw from 0..9999 falls below 1250.
        /// </summary>
        public bool percent(double value) { return (next(0, 10000) < Math.Round(value * 100)); }

        private void nextSeed()
        {
            // Widening to UInt64 keeps the full product before the mask keeps its low 32 bits;
            // adding c then wraps modulo 2^32 under C#'s default unchecked arithmetic.
            seed = Convert.ToUInt32(Convert.ToUInt64(seed) * a & 0xFFFFFFFF);
            seed += c;
        }
    }
}
