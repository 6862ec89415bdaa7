using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Camera_Shake : MonoBehaviour
{
    public static Camera_Shake Instance;
    private Vector3 originalPos;

    private void Awake()
    {
        Instance = this;
        originalPos = transform.localPosition;
    }

    /// <summary>
    /// The offsets replace the position rather than adding to it, so the shake centres on local
    /// zero, and the position saved at Awake is put back when it ends, even after an overlapping
    /// shake.
    /// </summary>
    public IEnumerator Shake(float duration, float magnitude)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            float offsetX = Random.Range(-1f, 1f) * magnitude;
            // Vertical movement is held to 30% of the horizontal range, so the shake is mostly
            // sideways.
            float offsetY = Random.Range(-0.3f, 0.3f) * magnitude;

            transform.localPosition = new Vector3(offsetX, offsetY, 0f);
            elapsed += Time.deltaTime;

            yield return null;
        }

        transform.localPosition = originalPos;
    }
}
