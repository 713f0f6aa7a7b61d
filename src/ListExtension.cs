using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This extension is there to add stuff to handling of the list...
/// </summary>
public static class ListExtension 
{
    /// <summary>
    /// Shuffles the list
    /// </summary>
    /// <param name="list">List.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static void Shuffle<T>(this IList<T> list) 
    {
        int n = list.Count;    
        // Fisher–Yates: k falls in 0..n because the int Range excludes its max, so an element may
        // stay in place. Lists of 0 or 1 items are left unchanged.
        while (n > 1) 
        {            
            n--;            
            int k = UnityEngine.Random.Range(0, n + 1);            
            T value = list[k];            
            list[k] = list[n];            
            list[n] = value;        
        }    
    }

    public static T RandomElement<T>(this IList<T> list)
    {
        // An empty list has no element 0, so indexing it throws.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
