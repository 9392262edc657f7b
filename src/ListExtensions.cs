using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ListExtensions
{
    public static List<T> WhereToList<T>(this List<T> list, Func<T, bool> predicate)
    {
        return list.Where(predicate).ToList();
    }

    /// <summary>
    /// Filters with the predicate first, then keeps the items that are a TOut.
    /// </summary>
    public static List<TOut> WhereOfTypeToList<TIn, TOut>(this List<TIn> list, Func<TIn, bool> predicate)
    {
        return list.Where(predicate).OfType<TOut>().ToList();
    }

    /// <summary>
    /// Keeps the items that are a TOut first, then filters them with the predicate.
    /// </summary>
    public static List<TOut> OfTypeWhereToList<TIn, TOut>(this List<TIn> list, Func<TOut, bool> predicate)
    {
        return list.OfType<TOut>().Where(predicate).ToList();
    }

    /// <summary>
    /// Moves the item to newIndex; the items in between shift by one.
    /// </summary>
    public static void Move<T>(this List<T> list, T item, int newIndex)
    {
        list.Remove(item);
        list.Insert(newIndex, item);
    }

    /// <summary>
    /// Adds the item at the end, so the list works as a queue with Dequeue.
    /// </summary>
    public static void Enqueue<T>(this List<T> list, T item)
    {
        list.Add(item);
    }

    /// <summary>
    /// Removes and returns the first item.
    /// </summary>
    public static T Dequeue<T>(this List<T> list)
    {
        T item = list[0];
        list.RemoveAt(0);
        return item;
    }

    /// <summary>
    /// Adds the item at the end, so the list works as a stack with PopLast.
    /// </summary>
    public static void Push<T>(this List<T> list, T item)
    {
        list.Add(item);
    }

    /// <summary>
    /// Removes and returns the last item.
    /// </summary>
    public static T PopLast<T>(this List<T> list)
    {
        T item = list[list.Count - 1];
        list.RemoveAt(list.Count - 1);
        return item;
    }

    public static bool HasIndex<T>(this List<T> list, int index)
    {
        return index >= 0 && index < list.Count;
    }

    /// <summary>
    /// Like HasIndex, but only the first count items count, e.g. a count taken before items were
    /// added.
    /// </summary>
    public static bool HasIndex<T>(this List<T> list, int index, int count)
    {
        return index >= 0 && index < count && index < list.Count;
    }

    /// <summary>
    /// Replaces the item at index when HasIndex(index, count), otherwise adds it at the end.
    /// </summary>
    public static void SetOrAdd<T>(this List<T> list, T item, int index, int count)
    {
        if (list.HasIndex(index, count))
        {
            list[index] = item;
        }
        else
        {
            list.Add(item);
        }
    }

    /// <summary>
    /// Destroys each component, not its GameObject, and clears the list.
    /// </summary>
    public static void DestroyComponents<T>(this List<T> list, bool immediate) where T : Component
    {
        foreach (T component in list)
        {
            if (immediate)
            {
                UnityEngine.Object.DestroyImmediate(component);
            }
            else
            {
                UnityEngine.Object.Destroy(component);
            }
        }
        list.Clear();
    }

    /// <summary>
    /// Destroys the GameObject of each component and clears the list.
    /// </summary>
    public static void DestroyGameObjects<T>(this List<T> list) where T : Component
    {
        foreach (T component in list)
        {
            UnityEngine.Object.Destroy(component.gameObject);
        }
        list.Clear();
    }
}
