/*
 * Forwards this object's 2D trigger entries to handlers that other components subscribe, so they
 * can react to triggers on a collider they do not own.
 */
using System;
using UnityEngine;

public class ColliderBroadcaster : MonoBehaviour
{
    private static Action<Collider2D> cb;

    public Action<Collider2D> OnTriggerEnter2DListener = delegate (Collider2D _col) { };



    private void OnTriggerEnter2D(Collider2D _col)
    {
        if (OnTriggerEnter2DListener != null) OnTriggerEnter2DListener(_col);
    }


}
