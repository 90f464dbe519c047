/*
 * Random helpers built on one shared System.Random, which is reseeded from the clock's ticks each
 * time NewRandomGenerator runs. The Select overloads pick one item, one filtered item, or up to
 * count items, the last by shuffling a copy in SortList. Int, Float, Byte and Bool all draw from
 * the shared generator.
 */
using System;
using System.Collections.Generic;

public static class Randomizer
{
    /// <summary>
    /// Every draw uses this field. A reseed, such as the one in the filtered single Select,
    /// replaces it for all callers.
    /// </summary>
    public static System.Random globalRandomGenerator = NewRandomGenerator();

    public delegate bool Filter<T>(T obj);

    /// <summary>
    /// Returns default for an empty list. Otherwise each index is equally likely, because Int
    /// includes its upper bound.
    /// </summary>
    public static T Select<T>(this IList<T> container)
    {
        if (container.Count == 0)
        {
            return default(T);
        }

        return container[Int(0, container.Count - 1)];
    }

    /// <summary>
    /// For reference types, the first match is kept and each later match is returned at once with
    /// probability one half. With three matches the chances are 1/4, 1/2 and 1/4.
    /// </summary>
    public static T Select<T>(this IList<T> container, Filter<T> filter)
    {
        NewRandomGenerator();
        var selected = default(T);
        foreach (var i in container)
        {
            if (filter(i))
            {
                if (selected == null)
                {
                    selected = i;
                }
                else if (Bool() == true)
                {
                    return i;
                }
            }
        }
        return selected;
    }


    /// <summary>
    /// Shuffles the matches and keeps the first count of them. With fewer matches than count, all
    /// of them come back, shuffled.
    /// </summary>
    public static IEnumerable<T> Select<T>(this IList<T> container, int count, Filter<T> filter)
    {
        List<T> objetsToRandom = new List<T>();
        foreach (var i in container)
        {
            if (filter(i))
            {
                objetsToRandom.Add(i);
            }
        }
        objetsToRandom = SortList(objetsToRandom);
        if (count < objetsToRandom.Count)
        {
            objetsToRandom.RemoveRange(count, objetsToRandom.Count - count);
        }
        return objetsToRandom;
    }

    public static IEnumerable<T> Select<T>(this IList<T> container, int count)
    {
        List<T> objetsToRandom = new List<T>();
        for (int i = 0; i < container.Count; i++)
        {
            objetsToRandom.Add(container[i]);
        }
        objetsToRandom = SortList(objetsToRandom);
        if (count < objetsToRandom.Count)
        {
            objetsToRandom.RemoveRange(count, objetsToRandom.Count - count);
        }
        return objetsToRandom;
    }

    /// <summary>
    /// Draws items one at a time, without replacement, from a copy. This gives a uniformly shuffled
    /// list and leaves the input untouched.
    /// </summary>
    private static List<T> SortList<T>(IList<T> container)
    {
        List<T> sortedTempList = new List<T>();
        List<T> objetsToRandom = new List<T>(container);
        while (objetsToRandom.Count != 0)
        {
            int foundObjID = Int(0, objetsToRandom.Count - 1);
            sortedTempList.Add(objetsToRandom[foundObjID]);
            objetsToRandom.RemoveAt(foundObjID);
        }
        return sortedTempList;
    }

    private static T GetFirst<T>(IEnumerator<T> enumerator)
    {
        enumerator.MoveNext();
        return enumerator.Current;
    }

    public static System.Random NewRandomGenerator()
    {
        // Seeds from the low 32 bits of the tick count, so calls made before the clock value
        // changes get the same seed.
        globalRandomGenerator = new System.Random((int)System.DateTime.Now.Ticks);

        return globalRandomGenerator;
    }

    //////[min; max]
    public static int Int(int min, int max)
    {
        // Next excludes its upper bound, so max + 1 makes max reachable. With max at int.MaxValue
        // the sum overflows and Next throws.
        return globalRandomGenerator.Next(min, max + 1);
    }

    /// [min; max]
    public static float Float(float min, float max)
    {
        return (float)globalRandomGenerator.NextDouble() * (max - min) + min;
    }

    public static byte Byte(byte min, byte max)
    {
        // Here max is excluded, unlike in Int, so Byte(0, 10) gives 0 to 9.
        return (byte)globalRandomGenerator.Next(min, max);
    }

    public static bool Bool()
    {
        // Next(2) returns 0 or 1, so true and false are equally likely.
        return globalRandomGenerator.Next(2) > 0;
    }
}
