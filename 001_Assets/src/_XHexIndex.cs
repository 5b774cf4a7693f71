using Prosper;
using UnityEngine;

/// <summary>
/// Converts between hex cells and positions on the board plane (y = 0): q runs along x, r runs
/// back along -z and is offset half a cell on x per row.
/// </summary>
public static class _XHexIndex
{
	/// <summary>
	/// Centre of the cell on the board plane; Zero is the origin and Right is one unit along x.
	/// </summary>
	public static Vector3 ToVector3(this HexIndex hex)
	{
		return new Vector3(hex.Q + hex.R * .5f, 0f, -hex.R * HexIndex.ROW_HEIGHT);
	}

	/// <summary>
	/// The cell whose centre is nearest to the point; y is ignored.
	/// </summary>
	public static HexIndex ToHexIndex(this Vector3 position)
	{
		float q = position.x + position.z * HexIndex.HALF_INV_ROW_HEIGHT;
		float r = -position.z * HexIndex.INV_ROW_HEIGHT;
		float s = -q - r;

		int rq = Mathf.RoundToInt(q);
		int rr = Mathf.RoundToInt(r);
		int rs = Mathf.RoundToInt(s);

		// Rounding each axis alone can leave q + r + s off zero; the axis that moved most is
		// rebuilt from the other two.
		float dq = Mathf.Abs(rq - q);
		float dr = Mathf.Abs(rr - r);
		float ds = Mathf.Abs(rs - s);
		if (dq > dr && dq > ds) rq = -rr - rs;
		else if (dr > ds) rr = -rq - rs;

		return new HexIndex(rq, rr);
	}
}
