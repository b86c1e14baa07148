using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MagicCircle : MonoBehaviour
{
    [SerializeField] List<Transform> smallCircles;
    [SerializeField] float _speed = 1f;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The main circle turns 15 degrees per second times speed, the small ones the same rate
        // the other way.
        transform.Rotate(Time.deltaTime * new Vector3(0, 0, 15) * _speed);
        foreach (Transform t in smallCircles)
        {
            t.Rotate(Time.deltaTime * new Vector3(0, 0, -15) * _speed);
        }
    }
}
