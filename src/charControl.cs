/*
 * Receives PlayerInput messages and forwards them to charBaseBehaviour: horizontal movement only,
 * and jumps only while grounded.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(PlayerInput))]
[RequireComponent(typeof(Animator))]
public class charControl : MonoBehaviour
{
    [SerializeField] private charBaseBehaviour _char;



    public void OnMove(InputValue value)
    {
        // Vertical input is dropped, so y stays 0.
        _char.MoveVector = new Vector2(value.Get<Vector2>().x, 0);
    }
    public void OnJump()
    {
        if (!_char.IsInAir)
        {
            _char.Jump();
        }
    }
}
