using UnityEngine;

public class WalkerScript : MonoBehaviour
{
    [SerializeField] private Foot _foot;
    private Vector2 _parentPos;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        _parentPos = transform.parent.position;
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Ground"))
        {
            // The ray runs from the parent through this object; 64 is the layer 6 mask.
            RaycastHit2D hit = Physics2D.Raycast(_parentPos, new Vector2(transform.position.x, transform.position.y) - _parentPos, Mathf.Infinity , 64);
            if(hit)
            {
                _foot.StickTo(hit.point);
            }
        }
    }
    private void OnTriggerExit2D(Collider2D col)
    {
    }
}
