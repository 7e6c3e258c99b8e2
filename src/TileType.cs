using UnityEngine;

/// <summary>
/// A wall tile made by MapGenerator. The tag it gets here tells bullets and waves what they hit.
/// </summary>
public class TileType : MonoBehaviour
{
    public void InitTile(MapGenerator.TILE_TYPE type)
    {
        switch (type)
        {
            case MapGenerator.TILE_TYPE.W:
                gameObject.tag = Config.TAG_WOOD;
                break;
            case MapGenerator.TILE_TYPE.B:
                gameObject.tag = Config.TAG_BRICK;
                break;
            case MapGenerator.TILE_TYPE.E:
                gameObject.tag = Config.TAG_EDGE;
                break;
        }
    }
}
