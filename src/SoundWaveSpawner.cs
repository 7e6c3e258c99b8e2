/*
 * Base class for emitters that create WaveProjectile objects from a template and stamp each one
 * with a source id. Subclasses override OnImpact to decide when to fire and in which directions.
 */
using UnityEngine;


public class SoundWaveSpawner : MonoBehaviour
{
    [SerializeField]
    GameObject projectileTemplate;

    [SerializeField]
    protected float projSpdMultipler;
    [SerializeField]
    protected float projScaleMultiplier;
    [SerializeField]
    protected float projLifeTime;

    public int source { get; set; }

    [Header("SETTINGS")]
    [SerializeField]
    protected Vector3 baseScale = new Vector3(1, 1, 1);

    /// <summary>
    /// Each projectile is parented to the spawner, turned about Z by _rotation degrees, given
    /// baseScale, and has source copied in.
    /// </summary>
    protected WaveProjectile InitProjectile(float _rotation = 0)
    {
        var parent = Instantiate(projectileTemplate, transform);
        parent.transform.Rotate(new Vector3(0, 0, _rotation));
        parent.transform.localScale = baseScale;
        var proj = parent.GetComponent<WaveProjectile>();
        proj.source = source;

        return proj;
    }

    public virtual void OnImpact()
    {

    }
}
