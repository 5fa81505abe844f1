/*
 * Shrinks the object to nothing in Awake, then grows it evenly each frame to full size over half a
 * second and holds it there.
 */
using UnityEngine;

public class CheatAnimation : MonoBehaviour
{
    private const float GrowTime = 0.5f;    //seconds from nothing to full size
    private float _elapsed;

    private void Awake()
    {
        transform.localScale = new Vector2(0, 0);
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        float scale = Mathf.Min(_elapsed / GrowTime, 1);
        transform.localScale = new Vector2(scale, scale);
    }
}
