/*
 * Moves the player's boxer from on-screen buttons. Each LateUpdate reads the held buttons to
 * block, walk or stand and sets the Rigidbody2D velocity, and the public handlers forward attack,
 * block and push-attack presses to the Character on the same object, which LevelManager reads
 * through _character.
 */
using UnityEngine;

#region NPC/Player CLASS
// La classe Player gestisce la navigazione del nostro pg in scena

public class Player : MonoBehaviour
{
    public float maxVelocity = 250f;

    public float speed;

    private Rigidbody2D rigidbody;

    //Controls
    public PlayerButtons LeftButton;
    public PlayerButtons RightButton;
    public PlayerButtons A;
    public PlayerButtons B;
    public PlayerButtons C;

    private Vector2 velocity;
    public Character _character;


    void Start()
    {
        // Both components are looked up on this GameObject, so Player needs a Rigidbody2D and a
        // Character beside it.
        rigidbody = GetComponent<Rigidbody2D>();
        velocity = Vector2.zero;
        _character = GetComponent<Character>();
    }

    private void LateUpdate()
    {       
        // Gestisce collisione con pg avversario
        if (Mathf.Abs(rigidbody.velocity.x) > maxVelocity)
        {
            return;
        }

        // Blocking is checked before the knocked, blocking and charging exit, so a held B reaches
        // Block even then. Once blocking, movement is skipped.
        if (B.IsPressed && !_character.isPlayingAnimation)
        {
            Block();
        }

        if (_character.isKnocked || _character.isBlocking || _character.isCharging)
        {
            return;
        }
        if (RightButton.IsPressed)
        {
            // Speed builds up each frame the button is held. With speed 10 and fixedDeltaTime
            // 0.02, three frames give velocities of 1, 2 and 3, and the build-up resets only when
            // neither button is held.
            velocity.x += speed;
            rigidbody.velocity = velocity * Time.fixedDeltaTime * 5;
        }
        else if (LeftButton.IsPressed)
        {
            velocity.x -= speed;
            rigidbody.velocity = velocity * Time.fixedDeltaTime * 5; 
        }
        else
        {
            velocity.x = 0;
            if (!_character.isPlayingAnimation && !_character.isKnocked)
            {
                UpdateAnimation("standing", -1);
                _character.isWalking = false;
            }
            rigidbody.velocity = velocity * Time.fixedDeltaTime;
            return;
        }

        _character.isWalking = true;
        UpdateAnimation("walking", -1);
    }

    private void UpdateAnimation(string animationName, int playTimes)
    {
        _character.UpdateAnimation(animationName, playTimes);
    }

    public void Attack()
    {
        _character.Attack(true);
    }

    public void ReleaseAttack()
    {
        _character.Attack(false);
    }

    public void Block()
    {
        _character.Block(true);
    }

    public void ReleaseBlock()
    {
        _character.Block(false);
    }

    public void PushAttack()
    {
        _character.PushAttack(true);
    }

    public void ReleasePushAttack()
    {
        _character.PushAttack(false);
    }
}
#endregion
