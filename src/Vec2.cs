/*
 * A grid position as row R and column C. The Vector2 constructor maps y to the row and x to the
 * column, truncating toward zero. FastDistance returns the larger axis difference, so (1,2) and
 * (4,3) are 3 apart.
 */
using UnityEngine;

public class Vec2 {
	public int R, C;
	static int r, c;
	public Vec2() {
		R = 0;
		C = 0;
	}
	public Vec2(int r, int c) {
		this.R = r;
		this.C = c;
	}
	public Vec2(Vector2 vec) {
		R = (int)vec.y;
		C = (int)vec.x;
	}
	public Vec2(Vec2 vec) {
		R = vec.R;
		C = vec.C;
	}

	public static float FastDistance(Vec2 v1, Vec2 v2) {
		r = Mathf.Abs (v1.R - v2.R);
		c = Mathf.Abs (v1.C - v2.C);
		if (r > c)
			return r;
		return c;
	}

	public string Print() {
		string s = "(" + R + "," + C + ")";
		return s;
	}
}
