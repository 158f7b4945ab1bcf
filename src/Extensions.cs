using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public static class Extensions {

	/// <summary>
	/// Find a child by name
	/// </summary>
	/// <param name="target">Transform.</param>
	/// <param name="name">Name.</param>
	public static Transform Search(this Transform target, string name)
	{
		// Matches when the name contains the search text, ignoring case, so a partial name can
		// hit; the first match in depth-first order wins.
		if ( target.name.IndexOf(name, StringComparison.CurrentCultureIgnoreCase) != -1 ) return target;
		for(int i = 0; i < target.childCount; ++i)
		{
			var result = Search(target.GetChild(i), name);
			if (result != null) return result;
		}
		return null;
	}

	/// <summary>
	/// Returns the next day of week from DateTime
	/// </summary>
	/// <returns>The day of the week.</returns>
	/// <param name="from">DateTime to be used as base date.</param>
	/// <param name="dayOfWeek">Day of the week.</param>
	public static DateTime Next(this DateTime from, DayOfWeek dayOfWeek) {
		int start = (int)from.DayOfWeek;
		int target = (int)dayOfWeek;
		if (target <= start) {
			target += 7;
		}
		return from.AddDays(target - start);
	}

	/// <summary>
	/// Shuffle a list object
	/// </summary>
	/// <param name="list">List.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static void Shuffle<T> (this IList<T> list)
	{
		// A new Random per call is seeded from the clock, so calls made very close together can
		// shuffle alike.
		System.Random rng = new System.Random();
		int n = list.Count;
		// Fisher-Yates shuffle: each position n takes a random element from 0..n, giving every
		// ordering equal odds.
		while (n > 1) {
			n--;
			int k = rng.Next(n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}

	/// <summary>
	/// Dictionary from json.
	/// </summary>
	/// <returns>The from json.</returns>
	/// <param name="str">String.</param>
	public static Dictionary<string, object> dictionaryFromJson(this string str) {
		// Nested JSON objects and arrays come back as Json.NET token objects, not as dictionaries
		// or lists.
		return JsonConvert.DeserializeObject<Dictionary<string, object>>(str);
	}
}
