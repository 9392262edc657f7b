/*
 * Wraps System.Random built from a seed, so equal seeds replay the same sequence. The int range
 * truncates and excludes end: 0 to 10 gives 0 to 9.
 */
using System;

public class SeededRandom
{
    private Random random;

    public SeededRandom(int seed)
    {
        random = new Random(seed);
    }

    public float GetRange(float start, float end)
    {
        double val = random.NextDouble();
        return start + (float)val * (end - start);
    }

    public int GetRange(int start, int end)
    {
        double val = random.NextDouble();
        return start + (int)(val * (end - start));
    }

    public int GetNext(int range)
    {
        return random.Next(range);
    }

    public float GetValue()
    {
        return (float)random.NextDouble();
    }
}
