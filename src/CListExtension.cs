/*
 * Inserts an item into a list already sorted ascending, keeping it sorted.
 */
using System;
using System.Collections.Generic;

public static class CListExtension
{
    public static void AddSorted<T>(this List<T> @this, T item) where T : IComparable<T>, IEquatable<T> {
        if (@this.Count == 0) {
            @this.Add(item);
            return;
        }
        // Appends when the item is at or above the last element, and prepends when at or below the
        // first. Otherwise BinarySearch gives the complement of the insertion point: inserting 4
        // into [1,3,5] goes to index 2.
        if (@this[@this.Count-1].CompareTo(item) <= 0) {
            @this.Add(item);
            return;
        }
        if (@this[0].CompareTo(item) >= 0) {
            @this.Insert(0, item);
            return;
        }
        int index = @this.BinarySearch(item);
        if (index < 0)
            index = ~index;
        @this.Insert(index, item);
    }
}
