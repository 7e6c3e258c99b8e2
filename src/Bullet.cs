/*
 * A fired projectile. InitBullet places it, turns it and pushes it once. On a collision it maps
 * the hit object's tag to a surface index, plays that surface's sound, spawns the matching impact
 * and effect, drops a pickup and destroys itself. Hitting a player instead offers the round
 * straight back as ammo. The isActive flag keeps collisions from being handled before InitBullet
 * or after the bullet is spent.
 */
using UnityEngine;
using NORRATRA.AudioManager;

public class Bullet : MonoBehaviour
{
    /// <summary>
    /// Indexed by surfaceIndex: 0 wood, 1 brick or edge, 2 glass. The same holds for impactFx, so
    /// both arrays need at least three entries in that order.
    /// </summary>
    public GameObject[] impactPrefabs;
    public GameObject[] impactFx; //small FX that get spawned when bullet hits something, does not emit sound
    public BulletPickup pickup;
    /// <summary>
    /// A short copy of the travel direction. It is handed to the pickup, which steps back along it
    /// when it lands overlapping a tile.
    /// </summary>
    private Vector3 dir;
    /// <summary>
    /// Player number of the shooter, forwarded to each impact's SoundWaveSpawner.
    /// </summary>
    public int source;

    private bool isActive;

    public void InitBullet(Vector3 spawnPos, Vector3 direction, int src)
    {
        source = src;
        // PlayerController passes a normalized direction, so dir is 0.15 units long.
        dir = direction * .15f;
        // A single push of 400 along the direction, with drag cleared so the bullet keeps its
        // speed.
        direction *= 400f;
        this.GetComponent<Rigidbody2D>().AddForce(direction);
        this.GetComponent<Rigidbody2D>().drag = 0f;

        this.transform.position = spawnPos;

        // Rotates about z so the sprite's up axis points along the flight; for example (1,0) gives
        // -90 degrees, facing right.
        float angle = -Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
        Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        this.transform.rotation = rotation;

        isActive = true;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(isActive)
        {
            // Stays -1 when no surface tag matches.
            int surfaceIndex = -1;
            if (collision.gameObject.tag == "Brick" || collision.gameObject.tag == "Edge")
            {
                AudioManager.Play(AudioClip_Enum.IMPACT_BRICK);
                surfaceIndex = 1;
            }
            else if (collision.gameObject.tag == "Wood")
            {
                AudioManager.Play(AudioClip_Enum.IMPACT_WOOD);
                surfaceIndex = 0;
            }
            else if (collision.gameObject.tag == "Glass")
            {
                AudioManager.Play(AudioClip_Enum.IMPACT_GLASS);
                surfaceIndex = 2; 
            }

            if(surfaceIndex != -1)
            {
                GameObject impact = Instantiate(impactPrefabs[surfaceIndex], transform.position, transform.rotation);
                // Tells the impact which player fired.
                impact.GetComponent<SoundWaveSpawner>().source = source;
                Instantiate(impactFx[surfaceIndex], transform.position, transform.rotation);

                BulletPickup newPickup = Instantiate(pickup, transform.position, transform.rotation);
                newPickup.InitPickup(dir);
                
                isActive = false;
                Destroy(this.gameObject);
            }    
            else
            {
                // Only players are handled among other objects; anything else leaves the bullet
                // flying and active.
                PlayerController pc = collision.gameObject.GetComponent<PlayerController>();
                if(pc)
                        {
                    // When the player is already full the round is not lost but dropped as a
                    // pickup.
                    if(!pc.PickedUpAmmo())
                    {
                        BulletPickup newPickup = Instantiate(pickup, transform.position, transform.rotation);
                        newPickup.InitPickup(dir);
                    }
                   
                    Destroy(this.gameObject);
                    isActive = false;
                }

                
            }
        } 

    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {   

    }



}
