using UnityEngine;

public class DirectionalRotate : MonoBehaviour
{
    [SerializeField] private Transform t1;
    [SerializeField] private Transform t2;
    [SerializeField] private Rigidbody2D rb;
    private Vector2 dir;
    public Vector2 Dir { get { return dir; } }
    private Vector2 lastDirection;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Without a rigidbody the direction is from t1 to t2; with one it is the body's velocity.
        if (rb == null)
            dir = t2.position - t1.position;
        else
            dir = rb.velocity;
        // Rotation is only rewritten when the direction changes, leaving the last rotation when
        // motion stops.
        if(lastDirection != dir)
        transform.rotation = Quaternion.FromToRotation(Vector2.up, dir);
        lastDirection = dir;
    }
}
