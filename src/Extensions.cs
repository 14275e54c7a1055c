/*
 * Extension helpers for JSON-to-dictionary parsing, next-weekday dates, case-insensitive transform
 * search and in-place list shuffling.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;
using Newtonsoft.Json;

public static class Extensions
{
    public static Dictionary<string, object> dictionaryFromJson(this string str)
    {
        return JsonConvert.DeserializeObject<Dictionary<string, object>>(str);
    }
    public static DateTime Next(this DateTime from, DayOfWeek dayOfWeek)
    {
        int start = (int)from.DayOfWeek;
        int target = (int)dayOfWeek;
        // A target on the same weekday moves a full week ahead: from a Monday, Next(Monday) adds 7
        // days and Next(Wednesday) adds 2.
        if (target <= start)
            target += 7;
        return from.AddDays(target - start);
    }

    public static Transform Search(this Transform target, string name)
    {
        // Matches a substring in depth-first order, checking this transform before its children,
        // and returns null when nothing matches.
        if (target.name.IndexOf(name, System.StringComparison.CurrentCultureIgnoreCase) != -1) return target;
        for (int i = 0; i < target.childCount; ++i)
        {
            var result = Search(target.GetChild(i), name);
            if (result != null) return result;
        }
        return null;
    }

    public static void Shuffle<T>(this IList<T> list)
    {
        // Fisher–Yates shuffle: each pass swaps position n with a random index from 0 to n
        // inclusive.
        System.Random rng = new System.Random();
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
