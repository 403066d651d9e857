/*
 * Hands out random items from added pools of strings, colors and ints, rerolling so a pool never
 * gives the same index twice in a row when it holds more than one item.
 */
using System.Collections.Generic;
using UnityEngine;

public class Randomizer {
	List<string> strings = new List<string>();
	List<Color> colors = new List<Color>();
	List<int> ints = new List<int>();
	int lastString = -1;
	int lastColor = -1;
	int lastInt = -1;
	int lastInRange = int.MinValue;

	public void AddString(string s) { strings.Add(s); }
	public void AddStrings(string[] s) { strings.AddRange(s); }
	public void AddColor(Color c) { colors.Add(c); }
	public void AddColors(Color[] c) { colors.AddRange(c); }

	public void AddInts(int min, int max) {
		// max is exclusive: AddInts(1, 4) adds 1, 2 and 3.
		for (int i = min; i < max; i++) {
			ints.Add(i);
		}
	}

	public string RandomString() { return strings[Pick(strings.Count, ref lastString)]; }
	public Color RandomColor() { return colors[Pick(colors.Count, ref lastColor)]; }
	public int RandomInt() { return ints[Pick(ints.Count, ref lastInt)]; }

	public int RandomIntInRange(int min, int max, bool allowRepeat) {
		int value;
		do {
			value = Random.Range(min, max);
		} while (!allowRepeat && max - min > 1 && value == lastInRange);
		lastInRange = value;
		return value;
	}

	static int Pick(int count, ref int last) {
		int i;
		do {
			i = Random.Range(0, count);
		} while (count > 1 && i == last);
		last = i;
		return i;
	}
}
