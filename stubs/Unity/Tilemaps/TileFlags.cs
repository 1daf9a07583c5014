// Stand-in for Unity's TileFlags: the per-cell flags that Tilemap keeps.
using System;

namespace UnityEngine.Tilemaps
{
    [Flags]
    public enum TileFlags
    {
        None = 0,
        LockColor = 1
    }
}
