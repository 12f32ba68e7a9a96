using System;
using System.Collections.Generic;
using System.Linq;

namespace Framework.Utils.Helpers
{
    /// <summary>
    /// Lookups over any collection (ObservableCollections, Dictionary.Values, selected dates).
    /// List&lt;T&gt; keeps its own Find(Predicate) when called as an instance method.
    /// </summary>
    public static class ICollectionExtension
    {
        /// <summary>The first item that matches, or default(T) (null) when none does.</summary>
        public static T Find<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return source.FirstOrDefault(predicate);
        }

        /// <summary>Every item that matches, in order; an empty list when none does.</summary>
        public static List<T> FindCollection<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return source.Where(predicate).ToList();
        }

        /// <summary>The items' text joined with the separator: { "a", "b" }.Join(",") gives "a,b".</summary>
        public static string Join<T>(this IEnumerable<T> source, string separator)
        {
            return string.Join(separator, source);
        }

        public static string Join<T, TResult>(this IEnumerable<T> source, string separator, Func<T, TResult> selector)
        {
            return string.Join(separator, source.Select(selector));
        }
    }
}
