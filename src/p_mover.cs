/*
 * Drives an articulated player body from Input System messages: OnMove stores the stick and OnJump
 * spends one of up to two jumps. Update tracks the air state with a timer and eases the feet
 * blend, switching balance weights off in the air. FixedUpdate caps speed, places the head,
 * shrinks the collider in the air and regrows it on the ground, aims foot rays, and either runs or
 * stiffens the ballasts. Ground contact goes through GroundReset, which restores jumps and
 * balance. _inAir, _jumpsleft, _runTimer and _deltaForce are shared across these steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;


[RequireComponent(typeof(PlayerInput))]
public class p_mover : MonoBehaviour
{
    [SerializeField] Transform _head;
    [SerializeField] PlayerInput m_PlayerInput;
    [SerializeField] private float _force = 1f;
    Vector2 m_Move;
    [SerializeField] Transform _headTarget;
    [SerializeField] Rigidbody2D _rotateBody;
    [SerializeField] Rigidbody2D _moveBody;
    [SerializeField] private Rigidbody2D[] _ballasts = new Rigidbody2D[2];
    private float[] _ballastValues = new float[2];
    private bool _balanced = true;
    [SerializeField] DirectionalRotate direction;
    [SerializeField] Transform _walkWheel;
    private bool _feetInGround, _inAir;
    /// <summary>
    /// Two jumps are available on the ground; Awake sets 0, so no jump happens before the first
    /// ground contact.
    /// </summary>
    private int _jumpsleft = 2;
    private float _runTimer;
    private float _airTimer;
    private float _airTimeM = 1f;
    [SerializeField] private List<Foot> _footTargets = new List<Foot>();
    private RaycastHit2D[] _footRays = new RaycastHit2D[2];
    [SerializeField] private float _maxForce;
    [SerializeField] private float _minForce;
    private float _deltaForce;
    [SerializeField] private Rigidbody2D _plank;
    private GameObject _newFlip;
    private float _lastVector;
    private CapsuleCollider2D _bodyCollider;
    private float _originalColSize;
    /// <summary>
    /// _currentColSize starts at 0 and is the growing part of the collider height.
    /// </summary>
    private float _currentColSize;
    [SerializeField] private GameObject _airRollEffect;
    [SerializeField] private GameObject _jumpEffect;
    [SerializeField] private GameObject _jumpShockWave;

    public void OnMove(InputValue value)
    {
        m_Move = value.Get<Vector2>();
    }
    private void Awake()
    {
        // Force is recomputed each Update from the fixed time step, so jumps don't vary with the
        // frame rate; this only seeds it.
        _deltaForce = _force * Time.fixedDeltaTime;
        _inAir = true;
        _jumpsleft = 0;
        _bodyCollider = GetComponent<CapsuleCollider2D>();
        _originalColSize = _bodyCollider.size.y;
    }
    // Update is called once per frame
    void Update()
    {
        _deltaForce = _force * Time.fixedDeltaTime;
        if (m_Move.x == 0)
        {
            // With no horizontal input, the feet blend back toward their first target at 2 per
            // second and the run ramp restarts.
            ChangeFootTargets(-Time.deltaTime * 2);
            _runTimer = 0f;
        }
        if (_inAir)
        {
            // −1000 clamps every foot's blend to 0.
            ChangeFootTargets(-1000f);
            Balance(false);
            _lastVector = _moveBody.velocity.normalized.x;
        }

        // GroundReset stops this timer and leaving the ground restarts it, so 0.5 s off the ground
        // with no new ground contact marks the body airborne.
        if (_airTimer > .5)
            _inAir = true;

        // This runs after the airborne Balance(false), so a body moving slower than 0.5 in the air
        // ends the frame balanced.
        if (_moveBody.velocity.magnitude < .5)
            Balance(true);

        _airTimer += Time.deltaTime * _airTimeM;
    }
    private void FixedUpdate()
    {
        // _maxForce serves both as this speed cap and as ClampForce's limit.
        _moveBody.velocity = Vector2.ClampMagnitude(_moveBody.velocity, _maxForce);
        if (CalculateHeadOffSet().magnitude < 1000)
        {
            MoveHead();
        }
        if (_inAir)
        {
            if (_currentColSize != 0)
            {
                _currentColSize = 0f;
                // In the air the height drops once to 30% of the original, for example from 2 to
                // 0.6.
                _bodyCollider.size = new Vector2(_bodyCollider.size.x, _originalColSize * .3f + (_currentColSize * .7f));
            }
        }
        else
        {
            CastFootRay();
            if (_currentColSize < _originalColSize)
            {
                // Regrows at (1 + _runTimer) per second, with height 0.3 × original + 0.7 ×
                // current, and is full once current reaches the original.
                _currentColSize += Time.deltaTime + (Time.deltaTime * _runTimer);
                _bodyCollider.size = new Vector2(_bodyCollider.size.x, _originalColSize * .3f + (_currentColSize * .7f));
            }

            if (m_Move.x != 0)
            {
                // Runs only when the stick is near horizontal, with |y| under 0.5.
                if (m_Move.y < .5 && m_Move.y > -.5)
                    Run();
            }
            else if (_ballasts[1].drag < 50)
            {
                // Idle on the ground, ballasts from index 1 double their drag each step within
                // 1–50 until ballast 1 reaches 50: 3.9 gives 7.8, 15.6, 31.2, then 50.
                for (int b = 1; b < _ballasts.Length; b++)
                {
                    _ballasts[b].drag = Mathf.Clamp(_ballasts[b].drag * 2f, 1, 50);
                    _ballasts[b].angularDrag = Mathf.Clamp(_ballasts[b].angularDrag * 2f, 1, 50);
                }
            }
        }
    }
    private void LateUpdate()
    {
        // Keeps the latest air-roll effect at this object's position.
        if (_newFlip != null)
            _newFlip.transform.position = transform.position;
    }
    void MoveHead()
    {
        // The head leans 0.7 units toward the stick.
        _head.position = _headTarget.position + new Vector3(m_Move.x, m_Move.y) * .7f;
    }
    public void OnJump(InputValue value)
    {
        if (_jumpsleft > 0)
            Jump();
    }
    private Vector2 CalculateHeadOffSet()
    {
        return (_head.position - _headTarget.position);
    }
    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.CompareTag("Ground"))
        {
            GroundReset();
        }
    }
    private void OnCollisionExit2D(Collision2D col)
    {
        if (col.collider.tag == "Ground")
        {
            _airTimeM = 1;
        }
    }
    public void GroundReset()
    {
        _inAir = false;
        _airTimeM = 0;
        _airTimer = 0;
        _jumpsleft = 2;
        Balance(true);
    }
    /// <summary>
    /// A blend past 0.5 releases a foot, so it follows its blended target again.
    /// </summary>
    private void ChangeFootTargets(float value)
    {
        foreach (Foot t in _footTargets)
        {
            t.Mode(value);
            if (t.Mode() > .5f)
                t.UnStick();
        }
    }
    private void CastFootRay()
    {
        for (int i = 0; i < _footRays.Length; i++)
        {
            // The aim mixes the body's up x and the last travel direction, times 3.
            float direction = (_rotateBody.transform.TransformDirection((Vector2.up)).x + _lastVector) * 3f;
            float lengthOfRay = 5f;

            int layerMask = 1 << 6;


            // Ray i leans direction × (1 − 1.2i) and down 5, in the rotating body's frame:
            // direction 3 gives (3, −5) and (−0.6, −5). Hits on layer 6 stick foot i, so
            // _footTargets needs as many entries as there are rays.
            RaycastHit2D hit = Physics2D.Raycast(_moveBody.position, _rotateBody.transform.TransformDirection(direction - (i * direction * 1.2f), -5, 0), lengthOfRay, layerMask);

            if (hit)
            {
                _footRays[i] = hit;
                _footTargets[i].StickTo(_footRays[i].point);
            }
        }
    }
    void Run()
    {
        // The loop bound is _footRays.Length, so only ballast 1 of the two is loosened.
        for (int b = 1; b < _footRays.Length; b++)
        {
            if (_ballasts[b].drag > 4 || _ballasts[b].angularDrag > 4)
            {
                // Drag over 4 drops to 3.9 and is then quartered each step, so 50 becomes 0.975 on
                // the first run step.
                _ballasts[b].drag = 3.9f;
                _ballasts[b].angularDrag = 3.9f;
            }
            _ballasts[b].drag /= 4;
            _ballasts[b].angularDrag /= 4;
        }


        // The run ramp climbs at 1 per second up to 4 and scales both wheel spin and push.
        if (_runTimer > 4f)
            _runTimer = 4f;
        else
            _runTimer += Time.deltaTime;

        // Wheel spin per frame goes through ClampForce, so even slight input turns it at least
        // _minForce × 3 × _deltaForce degrees.
        float rotation = _walkWheel.rotation.eulerAngles.z - ClampForce(Time.deltaTime * (m_Move.x * 600) * _runTimer) * 3 * _deltaForce;
        _walkWheel.eulerAngles = new Vector3(0, 0, rotation);
        ChangeFootTargets(Time.deltaTime);
        // The move body and the plank get the same push while the rotating body stays under
        // _maxForce.
        if (_rotateBody.velocity.magnitude < _maxForce)
        {
            _moveBody.AddForce(new Vector2(m_Move.x, 0) * _deltaForce * 100 * _runTimer);
            _plank.AddForce(new Vector2(m_Move.x, 0) * _deltaForce * 100 * _runTimer);
        }
        _lastVector = _moveBody.velocity.normalized.x;
        Debug.Log("I'm running.");
    }
    void Jump()
    {
        Balance(false);
        Vector2 fixDir, jump;
        if (!_inAir)
        {
            RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up, 2f);
            Instantiate(_jumpEffect, hit.point, _moveBody.transform.rotation);
        }
        Instantiate(_jumpShockWave, transform.position, _rotateBody.transform.rotation);


        // Upright with the stick pushed right, fixDir is (2, 1) normalized, about (0.894, 0.447).
        fixDir = new Vector2((transform.TransformDirection(Vector2.up).x) / 2 + (m_Move.x * 2), 1).normalized;
        jump = fixDir * 100 * _deltaForce;
        _inAir = true;
        if (_jumpsleft == 1)
        {
            // Only the second jump, made with one jump left, rolls.
            AirRoll(fixDir);
        }
        jump = new Vector2(ClampForce(jump.x), ClampForce(jump.y));
        // The vertical jump force is kept upward.
        if (jump.y < 0)
            jump.y = -jump.y;
        // Multiplying by _jumpsleft doubles the first jump's push relative to the second.
        _moveBody.AddForce(Vector2.up + jump * _jumpsleft, ForceMode2D.Impulse);
        _jumpsleft--;
        Debug.Log("I Jump!");
    }
    void AirRoll(Vector2 defaultDir)
    {
        _newFlip = Instantiate(_airRollEffect, _moveBody.transform);
        float torque = 0;
        if (m_Move.x != 0)
        {
            // Roll torque follows the stick, or the jump's x when there is no input; a negative
            // torque mirrors the effect and is applied negated.
            torque = ClampForce((m_Move.x) * 300 * _deltaForce);
        }
        else
        {
            torque = ClampForce((defaultDir.x) * 300 * _deltaForce);
        }
        if (torque < 0)
        {
            _newFlip.transform.localScale = new Vector2(_newFlip.transform.localScale.x, -_newFlip.transform.localScale.y);
        }
        _rotateBody.AddTorque(-torque, ForceMode2D.Impulse);
        // The roll also pushes along the stick direction.
        _moveBody.AddForce(m_Move.normalized * 50 * _deltaForce, ForceMode2D.Impulse);

    }
    void Balance(bool value)
    {
        // Leaving balance always unsticks the feet; simulation of the plank and ballasts toggles
        // only when the value changes.
        if (!value)
        {
            foreach (Foot t in _footTargets)
            {
                t.UnStick();
            }
        }
        if (value != _balanced)
        {
            _plank.simulated = value;

            for (int b = 0; b < _ballasts.Length; b++)
            {
                _ballasts[b].simulated = value;
            }
            _balanced = value;
        }
    }
    /// <summary>
    /// Keeps a nonzero force's size between _minForce and _maxForce and passes zero through: with
    /// limits 2 and 10, 0.5 gives 2 and −15 gives −10.
    /// </summary>
    float ClampForce(float force)
    {
        if (force < -_maxForce)
        {
            return -_maxForce;
        }
        else if (force > _maxForce)
        {

            return _maxForce;
        }
        else if (force < 0 && force > -_minForce)
        {

            return -_minForce;
        }
        else if (force > 0 && force < _minForce)
        {

            return _minForce;
        }

        return force;
    }
}
