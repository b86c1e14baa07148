/*
 * Plays a one-shot visual and sound effect, then removes its object. Start plays the animation
 * named by _anim, or hides the sprite when _anim is the text "null". Once the layer 0 animation
 * finishes, Update hides the sprite and destroys the object after _lifeSpan seconds, provided the
 * sound has stopped.
 */
using UnityEngine;

public class Effect : MonoBehaviour
{
    [SerializeField] private string _anim;
    [SerializeField] private int _lifeSpan;
    private AudioSource _sound;
    private Animator _animator;
    private SpriteRenderer _spriteRenderer;
    private float _timer = 0f;

    private void Awake()
    {
    }
    // Start is called before the first frame update
    void Start()
    {
        _animator = GetComponent<Animator>();
        _sound = GetComponent<AudioSource>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        if (_anim != "null")
        {
            _animator.Play(_anim);
        }
        else
        {
            _spriteRenderer.color = new Color(0, 0, 0,0);
        }
        _sound.Play();
    }

    // Update is called once per frame
    void Update()
    {
        _timer += Time.deltaTime;
        if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f && !_animator.IsInTransition(0))
        {
            _spriteRenderer.color = new Color(0, 0, 0, 0);
            if(_timer>_lifeSpan && !_sound.isPlaying)
            {
                Destroy(gameObject);
            }
        }
    }
}
