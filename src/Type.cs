/*
 * Eleven integer codes, 0 through 10, held as constants with no behavior; callers compare plain
 * ints against them.
 */
using UnityEngine;
using System;

[Serializable]
public class Type
{
	public const int NORMAL = 0;
	public const int BOTTOM = 1;
	public const int TOP = 2;
	public const int LEFT = 3;
	public const int RIGHT = 4;
	public const int HORIZONTAL_EXPAND = 5;
	public const int HORIZONTAL_NARROW = 6;
	public const int VERTICAL_EXPAND = 7;
	public const int VERTICAL_NARROW = 8;
	public const int LEFT_RIGHT = 9;
	public const int TOP_BOTTOM = 10;
}
