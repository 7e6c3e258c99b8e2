/*
 * A dropped round that a player collects by touching it, and that is removed only if the player
 * had room. When it enters a tile's trigger, it moves back by the bullet's short direction.
 */
using UnityEngine;

public class BulletPickup : MonoBehaviour
{
    Vector3 dir;
    public void InitPickup(Vector3 bulletDir)
    {
        this.dir = bulletDir;
    }

 private void OnTriggerEnter2D(Collider2D collision)
    {
        PlayerController pc = collision.GetComponent<PlayerController>();
        if (pc)
        {
            if (pc.PickedUpAmmo())
            {
                Destroy(this.gameObject);
            }
        }

        TileType ts = collision.GetComponent<TileType>();
        if (ts)
        {
            this.transform.position -= dir;
        }

    }
}
