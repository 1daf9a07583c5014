// Stand-in for Unity's Tilemap: no tiles drawn; cells of size 1 from its own position, each with a colour (white) and flags (LockColor).
using System;
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public class Tilemap : Component
    {
        private readonly Dictionary<Vector3Int, Color> m_Colors = new Dictionary<Vector3Int, Color>();
        private readonly Dictionary<Vector3Int, TileFlags> m_Flags = new Dictionary<Vector3Int, TileFlags>();

        public Vector3Int WorldToCell(Vector3 worldPosition)
        {
            Vector3 local = worldPosition - transform.position;
            return new Vector3Int((int)Math.Floor(local.x), (int)Math.Floor(local.y), (int)Math.Floor(local.z));
        }

        public void SetTileFlags(Vector3Int position, TileFlags flags)
        {
            m_Flags[position] = flags;
        }

        public TileFlags GetTileFlags(Vector3Int position)
        {
            return m_Flags.TryGetValue(position, out TileFlags flags) ? flags : TileFlags.LockColor;
        }

        // Ignored while the cell's flags include LockColor.
        public void SetColor(Vector3Int position, Color color)
        {
            if ((GetTileFlags(position) & TileFlags.LockColor) != 0)
            {
                return;
            }
            m_Colors[position] = color;
        }

        public Color GetColor(Vector3Int position)
        {
            return m_Colors.TryGetValue(position, out Color color) ? color : Color.white;
        }
    }
}
