using UnityEngine;
using UnityEngine.UI;

public class HintAnimation : MonoBehaviour
{
    private Image _image;

    private void Start()
    {
        _image = GetComponent<Image>();
    }

    /// <summary>
    /// Pulses between scale 1 and 1.2 while the marker shows; once it is cleared it rests at 1.
    /// </summary>
    private void Update()
    {
        float scale = _image.sprite != null ? 1 + Mathf.PingPong(Time.time, 0.2f) : 1;
        transform.localScale = new Vector2(scale, scale);
    }
}
