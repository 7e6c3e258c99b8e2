/*
 * Controls a glass tile that shatters when struck by a Bullet or an object tagged Wave, becoming a
 * hole by disabling its collider and hiding its sprite. A separate broadcaster reports triggers
 * over the hole. A Player entering it while it is a hole stops moving, shrinks and spins, then
 * loses the game. After a random delay drawn from spawnInterval, the glass is restored.
 */
using System.Collections;
using System.Collections.Generic;
using NORRATRA.AudioManager;
using UnityEngine;

public class GlassBehaviour : MonoBehaviour
{
    [SerializeField]
    Animator anim;
    [SerializeField]
    ColliderBroadcaster holeBroadcaster;

    [Header("SETTING")]
    [SerializeField]
    Vector2 spawnInterval;

    Collider2D col;
    Rigidbody2D rb;
    SpriteRenderer sRenderer;
    public bool isHole { get; set; }

    void Start()
    {
        // The handler is added here and removed in OnDestroy, so the broadcaster keeps no handler
        // pointing at a destroyed tile.
        holeBroadcaster.OnTriggerEnter2DListener += OnDropInHole;
        col = GetComponent<Collider2D>();
        rb = GetComponent<Rigidbody2D>();
        sRenderer = GetComponent<SpriteRenderer>();
    }


    private void OnDestroy()
    {
        holeBroadcaster.OnTriggerEnter2DListener -= OnDropInHole;
    }

    void OnCollisionEnter2D(Collision2D _col)
    {
        if (_col.gameObject.GetComponent<Bullet>() != null || _col.gameObject.CompareTag("Wave"))
        {
            OnBreakGlass();
        }
    }


    void OnDropInHole(Collider2D _col)
    {
        if (_col.CompareTag("Player") && isHole)
        {
            StartCoroutine(PlayerDrop(_col.gameObject));
        }
    }

    IEnumerator PlayerDrop(GameObject _obj)
    {
        AudioManager.Play(AudioClip_Enum.PLAYER_FALLING);
        var player = _obj.GetComponent<PlayerController>();
        player.isPlaying = false;
        player.StopAllMovement();


        // The scale shrinks by 0.25 per second, so from scale 1 the fall lasts about 4 seconds
        // before LoseGame runs.
        while (_obj.transform.localScale.x >= 0.01f)
        {
            _obj.transform.localScale -= Vector3.one * 0.25f * Time.deltaTime;
            _obj.transform.Rotate(new Vector3(0, 0, -1) * 900 * Time.deltaTime);
            yield return null;
        }

        GameManager.Instance.LoseGame(player.playerNum, player.playerNum);
    }

    void OnBreakGlass()
    {
        col.enabled = false;
        sRenderer.enabled = false;
        isHole = true;
        StartCoroutine(SpawnGlassRoutine());
    }

    IEnumerator SpawnGlassRoutine()
    {
        // The float overload picks a value between x and y; for example, (3, 6) gives a delay of 3
        // to 6 seconds.
        yield return new WaitForSeconds(Random.Range(spawnInterval.x, spawnInterval.y));
        SpawnGlass();
    }

    public void SpawnGlass()
    {
        if (isHole)
        {
            col.enabled = true;
            sRenderer.enabled = true;
            isHole = false;
        }
    }
}
