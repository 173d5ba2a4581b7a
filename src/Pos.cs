/*
 * Snaps x/z floats to an integer grid cell and hashes cells.
 */
using UnityEngine;

public struct Pos {
    public int X, Y;

    public Pos(float x, float z) {
        X = Mathf.RoundToInt(x);
        Y = Mathf.RoundToInt(z);
    }

    public Vector3 GetPos() {
        return new Vector3(X, 0, Y);
    }

    public override int GetHashCode() {
        return X.GetHashCode() ^ Y.GetHashCode() << 2;
    }

    /// <summary>
    /// Rounds, then packs x * 1000 + z: (2.4, 6.6) gives 2007; differs from GetHashCode.
    /// </summary>
    public static int GetHash(float x, float z) {
        return Mathf.RoundToInt(x) * 1000 + Mathf.RoundToInt(z);
    }
}
