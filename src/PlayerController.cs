/*
 * Holds one player's ammo, health, movement and firing. Each frame Update checks that player's
 * fire key, F for player 1 and Return for player 2. Before StartGame the key only reports the
 * player as ready to GameManager, and afterwards it fires. Movement reads an axis pair, adds
 * force, caps speed and turns the player toward its velocity. Bullets and pickups call
 * PickedUpAmmo, and damage arrives through GotHit, which reports a loss to GameManager. Start must
 * run before StartGame, since startingPos is set there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NORRATRA.AudioManager;

public class PlayerController : MonoBehaviour
{
    //GENERAL
    public int playerNum;
    public PlayerHud hud;

    //AMMO
    public int maxAmmo;
    /// <summary>
    /// Kept between 0 and maxAmmo; only StartGame, PickedUpAmmo and Fire change it.
    /// </summary>
    private int ammo;

    //MOVEMENT
    public float speed = 5;
    private Rigidbody2D rb;
    private float maxVelocity = 2.8f;

    // PLAYER HEALTH SYSTEM
    public float maxHealth;
    private float health;

    //STARTING POSITION
    private Vector3 startingPos;

    //ANIMATION
    Animator anim;

    //FIRING
    public Transform bulletSpawnLocation;
    /// <summary>
    /// Kept when the player stops, so shots go the way the player last moved.
    /// </summary>
    private Vector3 lastKnownDirection = Vector2.up; //reset to be pointing up
    public GameObject pickupFx;
    public Bullet bulletPrefab;

    //FX
    [Header("FX")]
    public GameObject hitEffectGO;
    public GameObject shootEffectGO;

    /// <summary>
    /// Dead zone for axis input.
    /// </summary>
    private const float EPSILON = .01f;


    public bool isPlaying = false;

    public void StartGame()
    {
        
        transform.position = startingPos;
        transform.localScale = new Vector3(.08f, .08f, 1f); //restore size due to super death
        ammo = maxAmmo;
        health = maxHealth;

        // Must come before the HUD updates, because PlayerHud ignores them until it has a target.
        hud.Attach(this);

        hud.UpdateAmmoHud(ammo);
        hud.UpdateHealthHud(health);

        isPlaying = true;
    }

    public void StopGame()
    {
        isPlaying = false;
    }

    public bool PickedUpAmmo()
    {
        // Returning false lets the caller leave the round on the floor as a pickup.
        if (ammo >= maxAmmo)
            return false;

        // Switching off then on restarts the effect even if it is still showing.
        pickupFx.SetActive(false);
        pickupFx.SetActive(true);
        AudioManager.Play(AudioClip_Enum.ITEM_PICKUP);
        ammo++;
        hud.UpdateAmmoHud(ammo);
        return true;
    }

    public void GotHit(float damage, Vector3 _origin, int src = -1)
    {

        // -1 means no other player is credited, so the hit counts as self-inflicted.
        if (src == -1)
            src = playerNum;


        health -= damage;
        // For example, 30 health out of 100 gives a bar fill of 0.3.
        float fill = health / maxHealth;
        hud.UpdateHealthHud(fill);

        // Aims the hit effect at the origin at the player's own depth, then negates all of its
        // Euler angles.
        hitEffectGO.transform.LookAt(new Vector3(_origin.x, _origin.y, this.transform.position.z));
        hitEffectGO.transform.eulerAngles *= -1;
        hitEffectGO.SetActive(false);
        hitEffectGO.SetActive(true);

        AudioManager.Play(AudioClip_Enum.PLAYER_HIT);
        // Health of exactly zero does not end the game; only dropping below it does.
        if (health < 0f)
        {
            GameManager.Instance.LoseGame(playerNum, src);
        }

    }

    void Fire()
    {
        // Before a round starts, the fire key doubles as the ready signal.
        if (isPlaying == false)
        {
            GameManager.Instance.PlayerReady(playerNum);
        }
        else if (ammo > 0)
        {
            ammo--;
            Bullet bullet = Instantiate(bulletPrefab);
            // The direction is normalized so the bullet's launch force does not depend on how fast
            // the player was moving.
            bullet.InitBullet(bulletSpawnLocation.position, lastKnownDirection.normalized, playerNum);
            hud.UpdateAmmoHud(ammo);
            shootEffectGO.SetActive(false);
            shootEffectGO.SetActive(true);
            AudioManager.Play(AudioClip_Enum.PLAYER_FIRE);

            //TRIGGER ANIMATION
            anim.SetTrigger("shoot");
        }
        else
        {
            AudioManager.Play(AudioClip_Enum.NO_AMMO);
            hud.FlashEmptyAmmo();
        }
    }



    // Start is called before the first frame update
    void Start()
    {
        rb = this.GetComponent<Rigidbody2D>();
        anim = this.GetComponent<Animator>();


        // Player 1 starts where it was placed in the scene; other players start at a fixed point.
        startingPos = playerNum == 1 ? this.transform.position : new Vector3(4.54f, -2.23f, 0);

    }

    // Update is called once per frame
    void Update()
    {
        if (playerNum == 1)
        {
            if (Input.GetKeyDown(KeyCode.F))
            {
                Fire();
            }
        }
        else if (playerNum == 2)
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                Fire();
            }
        }

        // The fire key is checked above this gate so the ready signal still works between rounds.
        if (!isPlaying)
            return;

        float x = 0;
        float y = 0;
        if (playerNum == 1)
        {
            x = Input.GetAxis("Horizontal2");
            y = Input.GetAxis("Vertical2");
        }
        else if (playerNum == 2)
        {
            x = Input.GetAxis("Horizontal");
            y = Input.GetAxis("Vertical");
        }

        // Inside the dead zone no force is added, so physics carries the player on and the
        // rotation stays as it was.
        if (Mathf.Abs(x) < EPSILON && Mathf.Abs(y) < EPSILON)
        {

        }
        else
        {
            //ADD MOVEMENT VECTOR
            Vector3 movementVector = new Vector3(0, 0, 0);
            movementVector.x += x * speed;
            movementVector.y += y * speed;
            rb.AddForce(movementVector);

            //SET MAX SPEED CAP
            if (rb.velocity.magnitude > maxVelocity)
            {
                Vector2 cap = rb.velocity.normalized;
                cap *= maxVelocity;
                rb.velocity = cap;
            }

            //SET ROTATION OF PLAYER TO FACE MOVEMENT VECTOR
            if (rb.velocity != Vector2.zero)
            {
                lastKnownDirection = rb.velocity;
            }

            float angle = -Mathf.Atan2(lastKnownDirection.x, lastKnownDirection.y) * Mathf.Rad2Deg;
            Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, angle));
            transform.rotation = rotation;

        }



    }

    /// <summary>
    /// Pushes the player right with growing forces of 40, 50, 60 and 70, 0.05 s apart. After about
    /// 0.2 s it stops the player and returns it to startingPos facing straight up.
    /// </summary>
    public void SimulateMoveOutOfScreen()
    {
        StartCoroutine(SimulationInProgress());
    }

    IEnumerator SimulationInProgress()
    {
        rb.AddForce(Vector2.right * 40);
        lastKnownDirection = Vector2.right;

        // get the current angle
        float angle = -Mathf.Atan2(lastKnownDirection.x, lastKnownDirection.y) * Mathf.Rad2Deg;
        Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        transform.rotation = rotation;

        yield return new WaitForSeconds(.05f);
        rb.AddForce(Vector2.right * 50);
        yield return new WaitForSeconds(.05f);
        rb.AddForce(Vector2.right * 60);
        yield return new WaitForSeconds(.05f);
        rb.AddForce(Vector2.right * 70);
        yield return new WaitForSeconds(.05f);

        // Velocity is cleared before teleporting so no motion carries over to the start point.
        rb.velocity = Vector3.zero;
        transform.position = startingPos;
        transform.rotation = Quaternion.identity;
        
    }

    /// <summary>
    /// Clears only linear velocity; input in a later frame adds force again while isPlaying is
    /// true.
    /// </summary>
    public void StopAllMovement()
    {
        rb.velocity = Vector2.zero;
    }
    
}
