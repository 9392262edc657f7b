using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System;
using UnityEngine;

/// <summary>
/// 두 표적 위치의 거리를 비교하는 비교자.
/// </summary>
public class DistanceComparer : IComparer<Vector3>
{
    public bool OrderByDescending { get; set; }
    public Vector3 targetPosition;
    /// <summary>
    /// A single shared instance: each GetInstance call overwrites its target and resets the order,
    /// so a comparer still in use is changed by the next call.
    /// </summary>
    private static readonly DistanceComparer instance = new DistanceComparer(Vector3.zero);

    public DistanceComparer(Vector3 targetPosition)
    {
        this.targetPosition = targetPosition;
        return;
    }

    /// <summary>
    /// 다른 위치와의 정규화 거리를 비교하는 제네릭 비교자의 인스턴스를 반환합니다.
    /// </summary>
    /// <param name="targetPosition">비교 거리 정규화를 위한 표적 위치.</param>
    /// <returns>제네릭 거리 비교자.</returns>
    public static DistanceComparer GetInstance(Vector3 targetPosition)
    {
        instance.targetPosition = targetPosition;
        instance.OrderByDescending = false;
        return instance;
    }

    /// <summary>
    /// Compares squared distances, which gives the same order as real distances without a square
    /// root. Descending order swaps the operands.
    /// </summary>
    int IComparer<Vector3>.Compare(Vector3 x, Vector3 y)
    {
        if (OrderByDescending == false)
        {
            float distance = (targetPosition - x).sqrMagnitude;
            return distance.CompareTo((targetPosition - y).sqrMagnitude);
        }
        else
        {
            float distance = (targetPosition - y).sqrMagnitude;
            return distance.CompareTo((targetPosition - x).sqrMagnitude);
        }
    }
}

/// <summary>
/// 제네릭 타입을 지정하여 정규화 비교자를 사용하게 하며,
/// 제네릭 타입이 가지지 않은 비교 표적 오브젝트 함수를 추가적으로 구현한 비교자.
/// </summary>
/// <typeparam name="T">비교 위치를 가진 제네릭 객체 타입.</typeparam>
public class DistanceComparer<T> : IComparer<T>
{
    public bool OrderByDescending { get; set; }
    public Vector3 targetPosition;
    public Func<T, Vector3> selector;

    /// <summary>
    /// One shared instance per T, with the same overwrite rule as the non-generic comparer. Its
    /// selector starts out null until GetInstance sets it.
    /// </summary>
    private static readonly DistanceComparer<T> instance = new DistanceComparer<T>(Vector3.zero, null);

    public DistanceComparer(Vector3 targetPosition, Func<T, Vector3> selector)
    {
        this.targetPosition = targetPosition;
        this.selector = selector;
    }

    public DistanceComparer(T targetObj, Func<T, Vector3> selector)
    {
        this.targetPosition = selector(targetObj);
        this.selector = selector;
    }

    /// <summary>
    /// 다른 위치와의 정규화 거리를 비교하는 제네릭 비교자의 인스턴스를 반환합니다.
    /// </summary>
    /// <typeparam name="T">비교 위치를 가진 제네릭 객체 타입.</typeparam>
    /// <param name="targetPosition">비교 거리 정규화를 위한 표적 위치.</param>
    /// <param name="selector">제네릭 타입에서 표적 오브젝트를 추출한 함수.</param>
    /// <returns>제네릭 거리 비교자.</returns>
    public static DistanceComparer<T> GetInstance(Vector3 targetPosition, Func<T, Vector3> selector)
    {
        instance.targetPosition = targetPosition;
        instance.selector = selector;
        instance.OrderByDescending = false;
        return instance;
    }

    /// <summary>
    /// 다른 위치와의 정규화 거리를 비교하는 제네릭 비교자의 인스턴스를 반환합니다.
    /// </summary>
    /// <typeparam name="T">비교 위치를 가진 제네릭 객체 타입.</typeparam>
    /// <param name="targetObject">비교 거리 정규화를 위한 표적 오브젝트.</param>
    /// <param name="selector">제네릭 타입에서 표적 오브젝트를 추출한 함수.</param>
    /// <returns>제네릭 거리 비교자.</returns>
    public static DistanceComparer<T> GetInstance(T targetObject, Func<T, Vector3> selector)
    {
        instance.targetPosition = selector(targetObject);
        instance.selector = selector;
        instance.OrderByDescending = false;
        return instance;
    }

    /// <summary>
    /// The selector runs on every comparison, so an expensive selector is called many times during
    /// a sort.
    /// </summary>
    int IComparer<T>.Compare(T x, T y)
    {
        if (OrderByDescending == false)
        {
            float distance = (targetPosition - selector(x)).sqrMagnitude;
            return distance.CompareTo((targetPosition - selector(y)).sqrMagnitude);
        }
        else
        {
            float distance = (targetPosition - selector(y)).sqrMagnitude;
            return distance.CompareTo((targetPosition - selector(x)).sqrMagnitude);
        }
    }
}
