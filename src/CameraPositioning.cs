using System.Collections;
using UnityEngine;

/// <summary>
/// The camera starts where the scene puts it, on the menu. ToPlayingField moves it to the playing
/// field over moveTime, the 1.8 s that GameManager waits for it.
/// </summary>
public class CameraPositioning : MonoBehaviour
{
    public Vector3 playingFieldPosition;
    public float moveTime = 1.8f;

    public void ToPlayingField()
    {
        StartCoroutine(MoveRoutine(playingFieldPosition));
    }

    IEnumerator MoveRoutine(Vector3 target)
    {
        Vector3 from = transform.position;
        for (float t = 0; t < moveTime; t += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(from, target, t / moveTime);
            yield return null;
        }
        transform.position = target;
    }
}
