/*
 * Folds many values into one hash by keeping a 64-bit running total and narrowing it to 32 bits
 * only when read. Callers get a combiner from Start, call Add once per value in order, then read
 * CombinedHash or convert to int. Order matters, so the same values added in another order usually
 * give another hash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace VelraTro.Security.Internal
{
    internal struct HashCodeCombiner
    {
        private long _combinedHash64;

        /// <summary>
        /// Narrows through long.GetHashCode, which xors the high and low 32-bit halves.
        /// </summary>
        public int CombinedHash
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _combinedHash64.GetHashCode(); }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private HashCodeCombiner(Int64 seed)
        {
            _combinedHash64 = seed;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add(IEnumerable e)
        {
            // A null sequence adds 0, exactly as an empty one adds its count of 0, so both hash
            // alike.
            if (e == null)
            {
                Add(0);
            }
            else
            {
                int count = 0;
                foreach (object o in e)
                {
                    // Each element goes through the object overload, so nested sequences are
                    // hashed by their own GetHashCode, not walked.
                    Add(o);
                    count++;
                }
                Add(count);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static implicit operator Int32(HashCodeCombiner self)
        {
            return self.CombinedHash;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add(Int32 i)
        {
            // Shifting left by 5 and adding is multiplying by 33; from the seed 5381, adding 7
            // gives 177573 xor 7 = 177570, and overflow wraps silently.
            _combinedHash64 = ((_combinedHash64 << 5) + _combinedHash64) ^ i;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add(String s)
        {
            int hashCode = (s != null) ? s.GetHashCode() : 0;
            Add(hashCode);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add(Object o)
        {
            int hashCode = (o != null) ? o.GetHashCode() : 0;
            Add(hashCode);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add<TValue>(TValue value, IEqualityComparer<TValue> comparer)
        {
            // A null value adds 0 without touching the comparer, but any non-null value needs a
            // non-null comparer.
            int hashCode = (value != null) ? comparer.GetHashCode(value) : 0;
            Add(hashCode);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HashCodeCombiner Start()
        {
            // A default-constructed combiner starts from 0 instead of this seed, so only Start
            // gives the expected results.
            return new HashCodeCombiner(0x1505L);
        }
    }
}
