using UnityEngine;

/// <summary>
/// Every lifecycle method is empty, so this component has no behaviour.
/// </summary>
public class PetBaseScript : MonoBehaviour
{
    private void Awake()
    {
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }
    private void OnEnable()
    {

    }
    private void FixedUpdate()
    {

    }
    void Update()
    {
        
    }
    private void LateUpdate()
    {
    }
}
