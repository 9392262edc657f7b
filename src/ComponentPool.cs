using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses instances of a prefab. Pooled items are inactive; Next activates the item it hands out
/// and Add deactivates the item it takes back.
/// </summary>
public class ComponentPool<T> where T : Component
{
    private readonly Stack<T> items = new Stack<T>();
    private readonly T prefab;
    private readonly Func<T, T> create;
    private readonly Action<T> acquire;
    private readonly Action<T> reset;

    /// <summary>
    /// Creates initialCount items up front.
    /// </summary>
    public ComponentPool(T prefab, int initialCount, Func<T, T> create, Action<T> acquire) : this(prefab, create, acquire, null)
    {
        for (int i = 0; i < initialCount; i++)
        {
            Add(create(prefab));
        }
    }

    /// <summary>
    /// create makes a new item from the prefab, acquire runs on each item Next hands out and reset
    /// on each item Add takes back. acquire and reset may be null.
    /// </summary>
    public ComponentPool(T prefab, Func<T, T> create, Action<T> acquire, Action<T> reset)
    {
        this.prefab = prefab;
        this.create = create;
        this.acquire = acquire;
        this.reset = reset;
    }

    /// <summary>
    /// Takes a pooled item, or creates one when the pool is empty. acquire runs before the item
    /// is activated.
    /// </summary>
    public T Next()
    {
        T item = items.Count > 0 ? items.Pop() : create(prefab);
        acquire?.Invoke(item);
        item.gameObject.SetActive(true);
        return item;
    }

    /// <summary>
    /// Returns the item to the pool. reset runs before the item is deactivated.
    /// </summary>
    public void Add(T item)
    {
        reset?.Invoke(item);
        item.gameObject.SetActive(false);
        items.Push(item);
    }
}
