using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the level in Start from a hard-coded grid. Each non-flat cell spawns a tile under
/// mapHolder, placed by column to the right and by row downward. Glass cells use their own prefab
/// and are kept in a list so that ResetGlass can respawn every pane later. Every other type uses
/// tilePrefab and is told its type through InitTile.
/// </summary>
public class MapGenerator : MonoBehaviour
{
    public enum TILE_TYPE { W, B, E, G, F } //W = Wood, B = Brick, E = Edge, G = Glass, F = Flat
    public Transform mapHolder;
    public TileType tilePrefab;
    [SerializeField] GameObject glassTile;
    private TILE_TYPE[,] level1;
    /// <summary>
    /// Spacing between tile centres, in mapHolder's local units.
    /// </summary>
    private float offset = 0.5f;

    //////////////////////////////////////////////////////
    //Glass
    List<GlassBehaviour> glassTileList = new List<GlassBehaviour>();

    ////////////////////////////////////////////////////////

    private TILE_TYPE W = TILE_TYPE.W,
        B = TILE_TYPE.B,
        E = TILE_TYPE.E,
        F = TILE_TYPE.F,
        G = TILE_TYPE.G;

    // Use this for initialization
    void Start()
    {
        // Twelve rows by 21 columns, with row 0 at the top; the outer ring is all brick. The
        // declared sizes must match the initializer or it will not compile.
        TILE_TYPE[,] level1 = new TILE_TYPE[12, 21]
         {
            { B, B, B, B, B, B, B, B, B, B, B, B, B, B, B, B, B, B, B, B, B },
            { B, F, F, F, F, F, B, F, F, B, B, F, F, F, F, F, F, F, F, F, B },
            { B, F, F, W, F, F, B, F, F, F, F, F, F, F, F, F, F, G, F, F, B },
            { B, F, W, W, F, F, B, B, F, F, F, F, F, W, W, W, W, F, F, F, B },
            { B, F, F, F, F, F, F, F, F, F, F, F, F, F, F, F, F, F, F, F, B },
            { B, F, G, F, F, F, F, F, F, G, F, F, F, F, G, F, F, F, F, F, B },
            { B, F, F, F, F, F, G, F, F, F, F, G, F, F, F, F, F, F, G, F, B },
            { B, F, F, F, F, F, F, F, F, F, F, F, F, F, F, F, F, F, F, F, B },
            { B, F, F, F, W, W, W, W, F, F, F, F, F, B, B, F, F, W, W, F, B },
            { B, F, F, G, F, F, F, F, F, F, F, F, F, F, B, F, F, W, F, F, B },
            { B, F, F, F, F, F, F, F, F, F, B, B, F, F, B, F, F, F, F, F, B },
            { B, B, B, B, B, B, B, B, B, B, B, B, B, B, B, B, B, B, B, B, B },

         };

        Generate(level1);

    }

    private void Generate(TILE_TYPE[,] map)
    {

        for (int row = 0; row < map.GetLength(0); row++)
        {
            for (int col = 0; col < map.GetLength(1); col++)
            {

                TILE_TYPE curr = map[row, col];

                // Flat cells spawn nothing, leaving open floor.
                if (curr == TILE_TYPE.F)
                    continue;
                GameObject newTile;

                if (curr == TILE_TYPE.G)
                {
                    // Passing false keeps the prefab's local transform, so the localPosition set
                    // below is relative to mapHolder.
                    newTile = Instantiate(glassTile, mapHolder, false);
                    glassTileList.Add(newTile.GetComponent<GlassBehaviour>());
                }
                else
                {
                    newTile = Instantiate(tilePrefab.gameObject, mapHolder, false);
                    newTile.GetComponent<TileType>().InitTile(curr);
                }

                // For example, the glass at row 2, column 17 lands at (8.5, -1.0, 0).
                Vector3 pos = new Vector3(offset * col, (-offset * row), 0);

                newTile.transform.localPosition = pos;

            }
        }

    }

    /// <summary>
    /// Calls SpawnGlass on every glass tile created by Generate. The list is empty until Start has
    /// run.
    /// </summary>
    public void ResetGlass()
    {

        foreach(GlassBehaviour tile in glassTileList)
        {
            tile.SpawnGlass();
        }
        

    }
}
