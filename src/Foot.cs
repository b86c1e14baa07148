/*
 * Positions a foot each LateUpdate, either at a point between two targets chosen by _mode or at a
 * ground point set through StickTo. The parent position cached in Update gates the move: beyond 5
 * units the foot releases its stick instead. Touching a Ground trigger plays that ground's step
 * sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class Foot : MonoBehaviour
{
    [SerializeField] private List<Transform> targets = new List<Transform>();
    [SerializeField, Range(0f, 1f)] private float _mode= 0;
    [SerializeField] p_mover body;
    [SerializeField] private Vector2 _stickPoint;
    private Vector2 _parentPos;
    private bool _stickEnabled;
    private Ground1 _ground;

    public bool GetStickStatus { get { return _stickEnabled; } }
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        _parentPos = transform.parent.position;
    }
    private void LateUpdate()
    {
        // Needs at least two targets; _mode 0.5 places the foot at their midpoint.
        if (!_stickEnabled)
            Follow(Vector2.Lerp(targets[0].position, targets[1].position, _mode));
        else
        {
            Follow(_stickPoint);
        }
    }
    public void StickTo(Vector2 point)
    {
        _stickPoint = point;
        _stickEnabled = true;
    }
    public void UnStick()
    {
        if (_stickEnabled)
            _stickEnabled = false;
    }
    private void Follow(Vector2 position)
    {
        // The foot moves only while the target is within 5 of its parent; otherwise it releases
        // its stick.
        if ((_parentPos - position).magnitude < 5)
            transform.position = position;
        else
        {
            UnStick();
        }

    }
    /// <summary>
    /// Shifts the blend rather than setting it and clamps it to 0–1, so a large negative value
    /// snaps it to 0.
    /// </summary>
    public void Mode(float value)
    {
        _mode += value;
        _mode = Mathf.Clamp01(_mode);
    }
    public float Mode()
    {
        return _mode;
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Ground"))
        {
            _ground = col.GetComponent<Ground1>();
            if (_ground != null)
                _ground.createEffect("step");
        }
    }
}
