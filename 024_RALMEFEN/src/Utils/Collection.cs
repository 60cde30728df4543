/*
 * Removes from a collection every element matching a predicate. Matches are gathered into a
 * separate list first, so the collection is not changed while it is being enumerated.
 */
using System.Collections.Generic;
using System;

namespace RALMEFEN.Utils
{
    public class Collection
    {
        public static void Remove<Value>(ICollection<Value> col, Predicate<Value> pred)
        {
            List<Value> remove = new List<Value>();
            foreach (Value v in col)
            {
                if (pred(v))
                {
                    remove.Add(v);
                }
            }
            foreach (Value v in remove)
            {
                col.Remove(v);
            }
        }
    }
}
