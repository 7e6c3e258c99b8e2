/*
 * Fires four sound-wave projectiles at right angles 0.1 seconds after starting. It then destroys
 * itself once twice the projectile lifetime has passed, so every wave has expired first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WoodImpact : SoundWaveSpawner
{
    [SerializeField]
    private float interval;


    [SerializeField]
    private float rotationPerInterval;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        OnImpact();
    }

    public override void OnImpact()
    {
        StartCoroutine(ImpactRoutine());
    }

    IEnumerator ImpactRoutine()
    {

        FireRound(0);
        yield return new WaitForSeconds(2 * projLifeTime);
        Destroy(gameObject);
    }


    /// <summary>
    /// Offsets of 0, 90, 180 and 270 degrees are added to _rotation; with 0, relative to the
    /// spawner, the waves travel up, left, down and right.
    /// </summary>
    void FireRound(float _rotation)
    {
        InitProjectile(_rotation).Fire(projSpdMultipler, projScaleMultiplier, projLifeTime);
        InitProjectile(90 + _rotation).Fire(projSpdMultipler, projScaleMultiplier, projLifeTime);
        InitProjectile(180 + _rotation).Fire(projSpdMultipler, projScaleMultiplier, projLifeTime);
        InitProjectile(270 + _rotation).Fire(projSpdMultipler, projScaleMultiplier, projLifeTime);
    }
}
