using UnityEngine;

public class Ground1 : MonoBehaviour
{
    private AudioSource m_step;
    // Start is called before the first frame update
    void Start()
    {
        m_step = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void createEffect(string type)
    {
        // Only "step" plays the sound; other types are ignored.
        if (type == "step")
            m_step.Play();
    }
}
