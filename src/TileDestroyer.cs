/*
 * Hides the tilemap cell under this object when play starts by making the tile fully transparent.
 * It needs a Tilemap on this object or a parent; without one it does nothing.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

/* 
===============================================================
                        ОПИСАНИЕ СКРИПТА

Скрывает плитку карты под объектом при запуске игры

===============================================================
*/

public class TileDestroyer : MonoBehaviour
{
    void Start()
    {
        Tilemap tilemap = GetComponentInParent<Tilemap>();

        if (tilemap != null)
        {
            Vector3Int cellPos = tilemap.WorldToCell(transform.position);
            // Clearing the flags removes any colour lock, so the following SetColor is not
            // ignored.
            tilemap.SetTileFlags(cellPos, TileFlags.None);
            // Only the alpha changes; the tile stays in the map, merely invisible.
            tilemap.SetColor(cellPos, new Color(1f, 1f, 1f, 0f));
        }
    }
}
