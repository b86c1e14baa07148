/*
 * Tracks a fighter's health, a regenerating shell and a growing power level. Weapons in its list
 * get this character as their wielder in Start. TakeDamage queues incoming damage in _damageTaken,
 * and Update applies that queue through ReduceHealth only once _hitsTaken has drained to zero;
 * Update also regrows the shell and the power level. LateUpdate then draws the health,
 * pending-damage and shield bars and the power text from these same fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class Character : MonoBehaviour
{

    private float _maxPowerLevel = 5000f;
    private float gameTimer;
    [SerializeField] private float powerLevel = 800f;
    private float _damageTaken = 0f;
    private float _hitsTaken = 0f;
    [SerializeField] private float[] resist = new float[4];
    private bool _shellUp = false;
    [SerializeField] private int _shellCount = 4;
    [SerializeField] private float health = 1f;
    private Vector2 _forceVector;
    private Rigidbody2D _char;

    [SerializeField] p_mover body;
    [SerializeField] private float shell;
    [SerializeField] private Transform healthBar;
    [SerializeField] private Transform damageBar;
    [SerializeField] private Animator shieldBar;
    [SerializeField] private TMPro.TMP_Text powerlevelText;
    [SerializeField] private List<Weapon> weapons;

    public float PowerLevel
    {
        get { return powerLevel; }
    }
    /// <summary>
    /// Shield cap while the shell is up is 0.5 plus an eighth per shell count, so 4 gives 1.0 and 0
    /// gives 0.5; it is zero when the shell is down.
    /// </summary>
    private float GetShield()
    {
        if (_shellUp)
        {
            return (.5f + _shellCount / 8f);
        }
        return 0f;
    }

    private void Awake()
    {
        health = 1f;
        _shellUp = true;
        // The shell starts at the cap, which matters because Update's regrowth divides by its
        // square.
        shell = GetShield();
    }
    private void Start()
    {
        foreach (Weapon w in weapons)
            w.Wield(this);
    }
    private void OnEnable()
    {

    }
    private void TurnDownShield()
    {
        _shellUp = false;
    }
    private void BreakShell()
    {
        if (_shellCount > 0)
            _shellCount--;
    }

    private void FixedUpdate()
    {
    }
    private void Update()
    {
        gameTimer += Time.deltaTime;
        // Regrowth per second is 10 × power/max ÷ shell²: power 800 and shell 1 give 1.6, and a
        // smaller shell regrows faster; HealShell caps the result.
        HealShell((10f * (powerLevel / _maxPowerLevel) / (shell * shell)) * Time.deltaTime);
        GainPower(Time.deltaTime);
        health = Mathf.Clamp01(health);

        // Each typed hit adds 1 and this drains 10 per second, so queued damage lands 0.1 s after
        // the last hit, and a steady stream of hits keeps delaying it.
        if (_hitsTaken > 0)
            _hitsTaken -= Time.deltaTime * 10;
        if (_hitsTaken <= 0 && _damageTaken > 0)
        {
            ReduceHealth(_damageTaken);
            _damageTaken = 0;
        }

    }
    private void LateUpdate()
    {
        // Scale and offset keep the bar's left edge at −0.5, so health 0.6 spans −0.5 to 0.1.
        healthBar.localScale = new Vector3(health, 1);
        healthBar.localPosition = new Vector3(-0.5f + (health / 2), 0);
        // The damage bar width is pending damage relative to remaining health (none at zero
        // health), placed just left of the health bar's right edge.
        float pending = health > 0 ? _damageTaken / health : 0f;
        damageBar.localScale = new Vector3(pending, 1);
        damageBar.localPosition = new Vector3(-0.5f + health - (pending / 2), 0);
        shieldBar.SetFloat("shield", shell - 0.01f);
        // Power is shown rounded to a whole number.
        powerlevelText.text = powerLevel.ToString("####");
    }
    public void TakeDamage(float damage, int type, float atkpower, Vector2 point)
    {//type of damage: 0 piercing, 1 cutting, 2 bludgening, 3 special
        if (type < resist.Length && type > -1)
        {
            if (_shellUp)
            {
                // With the shell up, damage is scaled by the shield factor instead of causing a
                // push (×1.0 at 4 shells, ×0.5 at 0), then by 1 − resist, so resist 0.25 keeps
                // 75%.
                _damageTaken += (.5f + (_shellCount / 8f)) * (damage * (1 - resist[type]));
            }
            else
            {
                _damageTaken += damage * (1 - resist[type]);
                // The push direction points from the hit point to this character and accumulates
                // until PushCharacter applies and clears it.
                _forceVector += new Vector2(transform.position.x - point.x, transform.position.y - point.y);
            }
            _hitsTaken += 1;
        }
        else
        {
            // A type outside 0 to resist.Length − 1 skips resistance and the queue and hits health
            // at once.
            ReduceHealth(damage);
        }
        shell -= damage / 100000;
    }

    /// <summary>
    /// Restores health and shell through Awake and clears queued damage; powerLevel and _shellCount
    /// keep their values.
    /// </summary>
    public void ResetWarrior()
    {
        enabled = false;
        Debug.Log("Character: " + gameObject.name + " disabled temporarily.");
        Awake();
        _damageTaken = 0f;
        _hitsTaken = 0f;
        enabled = true;
        Debug.Log("Character: " + gameObject.name + " reset.");
    }
    /// <summary>
    /// Adds heal while the sum stays under the cap; otherwise it sets shell to the cap if the sum
    /// exceeds it. A negative heal or a sum exactly at the cap leaves shell unchanged. With cap 1
    /// and shell 0.9, heal 0.05 gives 0.95 and heal 0.2 gives 1.
    /// </summary>
    public void HealShell(float heal)
    {
        float shellTemp = heal + shell;

        if (heal >= 0 && shellTemp < GetShield())
        {

            shell += heal;
        }
        else if (shellTemp > GetShield())
        {
            shell = GetShield();
        }
    }
    /// <summary>
    /// Growth rises with game time and with the gap to the maximum: power 800 and shield 1 at 60 s
    /// give (0.84 + 0.25) × 1 = 1.09 per second.
    /// </summary>
    public void GainPower(float gain)
    {
        powerLevel += ((((_maxPowerLevel - powerLevel) / _maxPowerLevel) * GetShield() + .25f) * (gameTimer / 60f) * gain);
    }
    /// <summary>
    /// Health 1 hit by 0.2 leaves 0.8 and costs 0.25 × 0.2/0.8 = 6.25% of power.
    /// </summary>
    private void ReduceHealth(float amount)
    {
        health = Mathf.Clamp01(health - amount);
        // Power loss is relative to health left after the hit, so the same damage costs more power
        // at low health, up to all of it.
        powerLevel -= powerLevel * Mathf.Min(0.25f * (amount / health), 1f);
    }

    private void PushCharacter(Vector2 direction, float power)
    {
        _char.AddForce(_forceVector);
        _forceVector = Vector2.zero;
    }
}
