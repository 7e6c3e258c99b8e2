/*
 * Drives one expanding wave once Fire is called. Each frame it grows, fades during the later part
 * of its life, and destroys itself when its lifetime runs out. Triggers with Brick, Wood, Edge or
 * Glass age it faster. A separate broadcaster reports Player contacts, which deal damage once per
 * wave, scaled by the wave's age.
 */
using UnityEngine;

public class WaveProjectile : MonoBehaviour
{
    [SerializeField]
    ColliderBroadcaster broadcaster;

    float spdMultiplier;
    float sizeMultiplier;
    float totalLifeTime;

    bool isFired = false;
    float lifeTime = 0;

    [SerializeField]
    SpriteRenderer spriteRenderer;
    Rigidbody2D rb;

    Color baseColor;
    Vector3 baseScale;

    bool canDmg = true;
    public int source { get; set; }

    Vector2 oldVelocity;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        baseColor = spriteRenderer.color;
        baseScale = transform.localScale;

        broadcaster.OnTriggerEnter2DListener += OnHitMaterial;
    }

    private void OnDestroy()
    {
        broadcaster.OnTriggerEnter2DListener -= OnHitMaterial;
    }

    void Update()
    {
        if (isFired)
        {
            // Growth is linear; with baseScale 1 and sizeMultiplier 2, the scale reaches 3 after
            // one second.
            transform.localScale += baseScale * sizeMultiplier * Time.deltaTime;

            if (lifeTime > totalLifeTime * 0.3f)
            {

                // Past 30% of its life, alpha is 1 minus the elapsed fraction with a floor of
                // 0.15; at 60% of its life, alpha is 0.4.
                spriteRenderer.color = new Color(baseColor.r, baseColor.g, baseColor.b,
                Mathf.Max(0.15f, 1 - lifeTime / totalLifeTime));
            }

            lifeTime += Time.deltaTime;

            if (lifeTime >= totalLifeTime)
            {
                Destroy(gameObject);
            }
        }
    }

    private void FixedUpdate()
    {
        oldVelocity = rb.velocity;
    }

    private void OnTriggerEnter2D(Collider2D _col)
    {
        if (CheckHitMaterial(_col))
        {
            // Each material contact costs a quarter of the total lifetime, so four contacts end a
            // fresh wave.
            lifeTime += 0.25f * totalLifeTime;
        }
    }

    bool CheckHitMaterial(Collision2D _col)
    {
        return (_col.gameObject.CompareTag("Brick") ||
        _col.gameObject.CompareTag("Wood") ||
        _col.gameObject.CompareTag("Edge") ||
        _col.gameObject.CompareTag("Glass")
        );

    }

    bool CheckHitMaterial(Collider2D _col)
    {
        return (_col.CompareTag("Brick") ||
        _col.CompareTag("Wood") ||
        _col.CompareTag("Edge") ||
        _col.CompareTag("Glass")
        );

    }

    void OnHitMaterial(Collider2D _col)
    {
        if (_col.CompareTag("Player") && canDmg)
        {
            canDmg = false;
            // Damage is twice the elapsed fraction, with a minimum of 0.5: a fresh wave deals 0.5
            // and a half-spent wave deals 1.
            _col.gameObject.GetComponent<PlayerController>().GotHit(2 * Mathf.Max(0.25f, lifeTime / totalLifeTime), transform.position, source);
        }
    }



    /// <summary>
    /// Fire needs rb, which Awake sets. The wave moves along its local up axis, which the rotation
    /// applied in InitProjectile sets.
    /// </summary>
    public void Fire(float _spdMultiplier, float _sizeMultiplier, float _totalLifeTime)
    {
        spdMultiplier = _spdMultiplier;
        sizeMultiplier = _sizeMultiplier;
        totalLifeTime = _totalLifeTime;

        rb.velocity = transform.up * spdMultiplier;

        isFired = true;
    }
}
