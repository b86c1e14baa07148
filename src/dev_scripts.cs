/*
 * Debug keys: Space returns the player to the origin, T spawns _object as a child of the player,
 * and Escape quits.
 */
using UnityEngine;

public class dev_scripts : MonoBehaviour
{
    [SerializeField] GameObject _player;
    [SerializeField] GameObject _object;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Space wins over T when both are pressed in the same frame.
            _player.transform.position = Vector3.zero;
        }
        else if (Input.GetKeyDown(KeyCode.T))
        {
            if (_object != null)
            {
                SpawnObject();
            }

        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
    void SpawnObject()
    {
        Instantiate(_object, _player.transform);
    }
}
