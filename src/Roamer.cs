using UnityEngine;

public class Roamer : MonoBehaviour
{
    public float Speed;    //canvas units per second

    private LevelManager _lm;
    private RectTransform _rt;
    private Vector2 _direction;
    private Vector2 _bounds;

    public void GetMainClass(LevelManager lm)
    {
        _lm = lm;
    }

    /// <summary>
    /// Starts at a random place inside the canvas, heading in a random direction. Positions are
    /// measured from the canvas centre, so the bounds are half the room left beside the picture.
    /// </summary>
    private void Start()
    {
        _rt = GetComponent<RectTransform>();
        var canvasSize = _lm.Canvas.GetComponent<RectTransform>().sizeDelta;
        _bounds = new Vector2((canvasSize.x - _rt.sizeDelta.x) / 2, (canvasSize.y - _rt.sizeDelta.y) / 2);
        _rt.anchoredPosition = new Vector2(Random.Range(-_bounds.x, _bounds.x), Random.Range(-_bounds.y, _bounds.y));
        _direction = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
    }

    /// <summary>
    /// Runs only while the home screen shows, since the roamers sit inside it. At an edge the
    /// picture turns back.
    /// </summary>
    private void Update()
    {
        var pos = _rt.anchoredPosition + _direction * (Speed * Time.deltaTime);
        if (Mathf.Abs(pos.x) > _bounds.x)
        {
            _direction.x = -_direction.x;
            pos.x = pos.x > 0 ? _bounds.x : -_bounds.x;
        }
        if (Mathf.Abs(pos.y) > _bounds.y)
        {
            _direction.y = -_direction.y;
            pos.y = pos.y > 0 ? _bounds.y : -_bounds.y;
        }
        _rt.anchoredPosition = pos;
    }
}
