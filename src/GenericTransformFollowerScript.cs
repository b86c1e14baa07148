using UnityEngine;

public class GenericTransformFollowerScript : MonoBehaviour
{
    [SerializeField] private Transform target;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    void LateUpdate()
    {
        // Copies position in LateUpdate so it follows the target after that frame's movement.
        transform.position = target.position;
    }
}
