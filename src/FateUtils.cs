/*
 * Turns a hex colour string into a Color. A leading '#' or '0x' is dropped, 6 digits are read as
 * RGB with full alpha and 8 as RGBA, and anything else gives white.
 */
using System.Globalization;
using UnityEngine;

public static class FateUtils {
	public static Color HexToColor(string hex) {
		hex = (hex ?? "").Trim().TrimStart('#');
		if (hex.StartsWith("0x") || hex.StartsWith("0X"))
			hex = hex.Substring(2);
		uint v;
		if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
			return Color.white;
		if (hex.Length == 6)
			v = (v << 8) | 0xff;
		return new Color((v >> 24) / 255f, ((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f);
	}
}
