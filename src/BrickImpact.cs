/*
 * Spawns a ring of five sound-wave projectiles 0.1 seconds after the object starts. In normal play
 * it fires one round, waits twice the projectile lifetime so every wave has expired, then destroys
 * itself. In tutorial mode it repeats the round on that same period without end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BrickImpact : SoundWaveSpawner
{
    [SerializeField]
    private float interval;
    [SerializeField]
    private bool isTutorial = false;

    /// <summary>
    /// InitProjectile copies source into each projectile, so a source set during this 0.1 second
    /// wait is still picked up.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        OnImpact();
    }

    public override void OnImpact()
    {
        if (isTutorial)
        {
            StartCoroutine(TutorialRoutine());
        }
        else
        {
            StartCoroutine(ImpactRoutine());
        }
    }

    IEnumerator ImpactRoutine()
    {
        FireRound();
        yield return new WaitForSeconds(2 * projLifeTime);
        Destroy(gameObject);
    }

    IEnumerator TutorialRoutine()
    {
        while (true)
        {
            FireRound();
            yield return new WaitForSeconds(2 * projLifeTime);
        }
    }

    /// <summary>
    /// The angles step by 72 degrees to give five evenly spread directions; 360 points the same way
    /// as an unrotated projectile.
    /// </summary>
    void FireRound()
    {
        InitProjectile(72).Fire(projSpdMultipler, projScaleMultiplier, projLifeTime);
        InitProjectile(144).Fire(projSpdMultipler, projScaleMultiplier, projLifeTime);
        InitProjectile(216).Fire(projSpdMultipler, projScaleMultiplier, projLifeTime);
        InitProjectile(288).Fire(projSpdMultipler, projScaleMultiplier, projLifeTime);
        InitProjectile(360).Fire(projSpdMultipler, projScaleMultiplier, projLifeTime);
    }
}
