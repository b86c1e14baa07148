/*
 * Moves a physics-driven 2D character from the move vector and jump calls that charControl
 * supplies. FixedUpdate pushes the body, fades control in the air, brakes on the ground and pins
 * it to walls. LateUpdate turns the character after a held reverse input, feeds speeds and flags
 * to the animator and refreshes the speed texts. Collisions switch the shared inAir, walled and
 * canTurn flags, and _speedMultiplier links them: ground restores it to 1, air shrinks it each
 * step, and a wall zeroes it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Animator))]
public class charBaseBehaviour : MonoBehaviour
{
    [SerializeField] private charControl control;
    [SerializeField] private TextMeshProUGUI globalSpeedText;
    [SerializeField] private TextMeshProUGUI forwardSpeedText;
    [SerializeField] private Transform _model;
    [SerializeField] private WheelJoint2D _wheel;
    private Animator _animator;
    private Rigidbody2D rb;
    private float _currentTurnRate = 0;
    private float _stickTime = 0;
    private float _speed;
    private float maxSpeed = 47;
    private float _forwardSpeed, _verticalSpeed;
    private float _turnRate = 0.3f;

    private Vector2 _move, _jump;
    private int dir;
    private bool inAir, canTurn, walled = false, crouch = false;
    private float _speedMultiplier = 1;

    public bool IsInAir
    {
        get { return inAir; }
    }
    public Vector2 MoveVector
    {
        get { return _move; }
        set { _move = value; }
    }
    public bool Crouch
    {
        get { return crouch; }
        set { crouch = value; }
    }
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        inAir = true;
        walled = false;
        dir = 1;
        _animator = GetComponent<Animator>();
        _stickTime = 0;
        crouch = false;
    }

    // Update is called once per frame
    void Update()
    {
        // _speed is set here each frame but used by Move in FixedUpdate.
        _speed = 20 * _speedMultiplier;
        if (_move.x != 0)
            _animator.SetBool("running", true);
        else
            _animator.SetBool("running", false);

        // Each axis is clamped to ±47 on its own, so diagonal speed can reach about 66.5.
        float horSpeed = Mathf.Clamp(rb.velocity.x, -maxSpeed, maxSpeed);
        float verSpeed = Mathf.Clamp(rb.velocity.y, -maxSpeed, maxSpeed);
        rb.velocity = new Vector2(horSpeed, verSpeed);
    }
    private void FixedUpdate()
    {
        Move();
        // Air control fades by 15% per physics step, so after 10 steps the multiplier is about
        // 0.2.
        if (inAir)
            _speedMultiplier *= .85f;

        if (_move.x != 0)
        {
            // The clamp floors the hold time at 2, so the first held step jumps it from 0 to 2.
            _stickTime = Mathf.Clamp(_stickTime + Time.deltaTime, 2, 5);
            _animator.SetFloat("stickTime", Singleton.TurnToMetres(_stickTime));
        }
        else if (!inAir && _move.x == 0)
        {
            // Braking opposes horizontal velocity in proportion to it: at x speed 10 and a 0.02 s
            // step the force is −20.
            rb.AddForce(new Vector2(rb.velocity.x * 100 * -Time.deltaTime, 0));
        }
        if (walled)
        {
            // While walled, horizontal speed is zeroed and a small upward force of 0.9 is added.
            rb.AddForce(new Vector2(0, Vector2.up.y * 0.9f));
            rb.velocity = new Vector2(0, rb.velocity.y);
        }
        // The wheel's rotation is reset to the identity each step.
        _wheel.transform.localRotation = Quaternion.identity;
    }
    private void LateUpdate()
    {
        if (canTurn)
        {
            // Because charControl always sets y to 0, normalized x is exactly ±1 for any input.
            // Reverse input must be held for 0.3 s to flip, and after the flip the input matches
            // dir, so the counter resets.
            if (_move.normalized.x == -dir)
            {
                _currentTurnRate += Time.deltaTime;
                _stickTime = 0;
                if (_currentTurnRate >= _turnRate)
                {
                    Flip(-dir);
                }
            }
            else
            {
                _currentTurnRate = 0;
            }
        }


        _animator.SetBool("walled", walled);
        _animator.SetBool("inAir", inAir);
        _verticalSpeed = Singleton.TurnToMetres(rb.velocity.y);
        // Multiplying by dir makes forward speed positive when moving the way the model faces.
        _forwardSpeed = Singleton.TurnToMetres(rb.velocity.x * dir);
        _animator.SetFloat("verticalSpeed", _verticalSpeed);
        _animator.SetFloat("forwardSpeed", _forwardSpeed);
        if (walled == false && inAir == false)
            _speedMultiplier = 1;
        UpdateTexts();
    }

    private void Flip(int direction)
    {
        // Any value other than ±1 is treated as 1; the model is mirrored along its local y axis.
        if (direction != 1 && direction != -1)
            direction = 1;
        dir = direction;
        _model.localScale = new Vector3(1, direction, 1);
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only a landing from the air counts; while grounded, any new collision clears walled and
        // allows turning.
        if (inAir)
        {
            if (collision.collider.tag == "Ground" || collision.collider.tag == "Wall")
            {
                inAir = false;
                canTurn = true;
                if (collision.collider.tag == "Ground")
                {
                    _speedMultiplier = 1;
                }
                else if (collision.collider.tag == "Wall")
                {

                    // Turns to face away from a wall ahead; a wall at exactly the same x gives a
                    // zero sign and no flip.
                    if (new Vector2(collision.collider.transform.position.x - transform.position.x, 0).normalized.x == dir)
                    {
                        Flip(-dir);
                    }
                    Walled();

                }
            }
        }
        else
        {
            walled = false;
            canTurn = true;
        }
    }
    private void OnCollisionExit2D(Collision2D collision)
    {
        // Leaving the ground without a jump, as off a platform edge, is being in the air too.
        if (collision.collider.tag == "Ground")
            inAir = true;
    }
    private void Walled()
    {
        walled = true;
        _speedMultiplier = 0;
    }
    private void UpdateTexts()
    {
        float globalSpeed = Singleton.TurnToMetres(rb.velocity.magnitude);
        globalSpeedText.text = "Global Speed: " + globalSpeed.ToString("0.00") + " m/s";
        forwardSpeedText.text = "Forward Speed: " + _forwardSpeed.ToString("0.00") + " m/s";
    }
    public void Jump()
    {
        inAir = true;
        // Turning stays off until the next collision.
        canTurn = false;

        if (walled)
        {
            walled = false;
            // A wall jump kicks along dir, which the landing turned away from the wall, so dir −1
            // gives (−20, 20).
            _jump = new Vector2(dir * 20, 20);
        }
        else
        {
            // A ground jump carries the input plus a tenth of current speed: input 1 at x speed 30
            // gives x 8.
            _jump = new Vector2((_move.x * 5) + (rb.velocity.x / 10), 20);
        }

        rb.AddForce(_jump, ForceMode2D.Impulse);
    }
    public void Move()
    {
        // Input (1, 0) with multiplier 1 pushes 20 each physics step.
        rb.AddForce(_move * _speed);
    }
}
