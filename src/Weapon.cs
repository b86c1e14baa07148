using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(AudioSource))]
public class Weapon : MonoBehaviour
{
    [SerializeField] private int _damageType; //0 piercing, 1 cutting, 2 bludgening, 3 special
    [SerializeField] private float _power = 500;
    private Character _wielder;
    private AudioSource _sound;
    // Start is called before the first frame update
    void Awake()
    {
        _sound = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Body")
        {
            // Damage is of the weapon's own type and adds the wielder's power, so Wield must run
            // before any hit.
            col.GetComponentInParent<Character>().TakeDamage(_power + _wielder.PowerLevel, _damageType, (_power + _wielder.PowerLevel), col.ClosestPoint(transform.position));
        }
    }
    public void Wield(Character c)
    {
        _wielder = c;
    }
}
