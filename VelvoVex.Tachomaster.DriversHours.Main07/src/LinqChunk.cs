using System;
using System.Collections.Generic;
using System.Linq;

namespace LinqChunk
{
    /// <summary>
    /// Splits a sequence into runs of neighbouring items that share a key (ActivityDay groups
    /// sub-activities by RestConvertedFromPOA). A key seen again later starts a new run.
    /// </summary>
    public static class LinqChunkExtensions
    {
        public static IEnumerable<IGrouping<TKey, TSource>> ChunkBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var comparer = EqualityComparer<TKey>.Default;
            var run = new List<TSource>();
            TKey key = default;
            foreach (var item in source)
            {
                var k = keySelector(item);
                if (run.Count > 0 && !comparer.Equals(k, key))
                {
                    yield return run.GroupBy(_ => key).First();
                    run = new List<TSource>();
                }
                key = k;
                run.Add(item);
            }
            if (run.Count > 0)
                yield return run.GroupBy(_ => key).First();
        }
    }
}
