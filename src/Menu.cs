/*
 * Title screen where the text's alpha pulses, any key opens scene 1, and Escape quits.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    [SerializeField] private TMP_Text text;
    private Color tempColor;
    private float timer;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        tempColor=text.color;
        // Alpha swings between 0.25 and 0.75, completing one cycle every 2π seconds.
        tempColor.a = 0.5f + Mathf.Sin(timer)*0.25f;
        text.color=tempColor;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
            // Returning here keeps Escape from also loading the scene.
            return;
        }

        if(Input.anyKeyDown)
        {
            if (SceneManager.GetActiveScene().buildIndex != 1)
            {
                SceneManager.LoadScene(1);
            }
        }

    }
}
