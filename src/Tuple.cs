using System;

//Declare what would be:   (int, string[]) myTuple = (1, new[] { "A", "B" });
//Instead: var myTuple = Tuple.New(1, new[] { "A", "B" });
public class Tuple<T1, T2>
{
    /// <summary>
    /// Set only in the constructor, so a pair never changes once created.
    /// </summary>
    public T1 First { get; private set; }
    public T2 Second { get; private set; }

    /// <summary>
    /// Internal, so code in other assemblies creates pairs through Tuple.New, which infers both
    /// type arguments.
    /// </summary>
    internal Tuple(T1 first, T2 second)
    {
        First = first;
        Second = second;
    }
}

public static class Tuple
{
    public static Tuple<T1, T2> New<T1, T2>(T1 first, T2 second)
    {
        var tuple = new Tuple<T1, T2>(first, second);
        return tuple;
    }
}
