/*
 * Controls the player on a 2D rigidbody. Update handles dashers, hazards, coyote time and the
 * choice of ground or water movement, while FixedUpdate applies walking force, damping, speed
 * limits and wind. Overlap circles against layer masks decide ground, walls, dashers, hazards and
 * water. A dash sets _dashTime, which turns off gravity and normal walking until it runs out, and
 * touching a dasher while dashing starts a launch that ignores input until a wall is hit. Death
 * respawns the player at the checkpoint, and the finish triggers save the level and hand over to
 * PauseFinishManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour {
    
    public static PlayerMovement Instance;

    [SerializeField]
    float speed = 8;
    [SerializeField]
    float jumpForce = 30;
    [SerializeField]
    float gravity = 10;
    /// <summary>
    /// This is the launch speed for a dasher, replaced by the speed of each Dashers component
    /// touched while dashing.
    /// </summary>
    float _dashSpeed = 10;
    float _waterMultiplier = 0.005f;
    /// <summary>
    /// True while an air jump is still available; grounded and coyote jumps refill it, and an air
    /// jump spends it.
    /// </summary>
    bool _doubleJump;
    /// <summary>
    /// Seconds until a dash is allowed again; each dash sets it to 1.5, and it counts down four
    /// times faster while grounded.
    /// </summary>
    float _dashCooldown;
    /// <summary>
    /// Seconds of dash left; while this is above 0, gravity is off and FixedUpdate skips walking,
    /// damping and wind.
    /// </summary>
    float _dashTime;
    float _coyoteTime;
    public Rigidbody2D _rigidbody2D {
        get;
        private set;
    }
    TrailRenderer _trail;
    [SerializeField]
    LayerMask groundLayer;
    [SerializeField]
    LayerMask deathLayer;
    [SerializeField]
    LayerMask dasher;
    [SerializeField]
    LayerMask water;
    bool _startedDeathSequence;
    /// <summary>
    /// Set during a dasher launch; Update then returns early and FixedUpdate only clamps, until
    /// TouchingWall ends the launch.
    /// </summary>
    bool _isDashering;
    [HideInInspector]
    public List<Collectable> collectedAfterCheck = new List<Collectable>();
    [HideInInspector]
    public List<Collectable> collectedBeforeCheck = new List<Collectable>();
    [HideInInspector]
    public List<Vector2> deathPositions = new List<Vector2>();

    void Awake() {
        // Without this, a scene reload after pausing would keep timeScale at 0.
        Time.timeScale = 1;
        Instance = this;
    }

    void Start() {
        _rigidbody2D = GetComponent<Rigidbody2D>();
        _trail = GetComponent<TrailRenderer>();
        _rigidbody2D.gravityScale = gravity;
        _trail.emitting = false;
        checkpoint = transform.position;
    }

    public Vector2 checkpoint;

    [HideInInspector]
    public bool freezeMovement;
    [HideInInspector]
    public bool startedMoving;

    void Update() {
        if (freezeMovement) {
            // Simulation stays off after the flag clears, until EnableMovement or the end of
            // OnDead turns it back on.
            _rigidbody2D.simulated = false;
            return;
        }
        if (_startedDeathSequence) {
            return;
        }
        if (IsInDasher()) {
            _trail.emitting = true;
            _isDashering = true;
            _rigidbody2D.gravityScale = 0;
            _dashTime = 0;
            _dashCooldown = 0;
            // Keeps the direction and sets the magnitude, so a velocity of (3, 4) with speed 10
            // becomes (6, 8), and a standstill stays at zero.
            _rigidbody2D.velocity = _rigidbody2D.velocity.normalized * _dashSpeed;
        }
        if (_isDashering) {
            if (TouchingWall()) {
                _trail.emitting = false;
                _isDashering = false;
            }
            // Gravity stays 0 during the launch, and GroundMovement restores it on the next ground
            // frame.
            return;
        }
        if (IsDead()) {
            foreach (Collectable c in collectedAfterCheck) {
                c.SetCollected(false);
            }
            collectedAfterCheck.Clear();
            _rigidbody2D.velocity = Vector2.zero;
            deathPositions.Add(transform.position);
            // StartCoroutine runs OnDead up to its wait at once, so the freeze and death flags are
            // already set when the movement code below still runs this frame.
            StartCoroutine(OnDead());
        }
        if (IsGrounded() && _rigidbody2D.velocity.y <= 0) {
            // Grounded and not rising keeps coyote time at 0.5 s; it then counts down once
            // airborne, and a jump from the ground spends it.
            _coyoteTime = 0.5f;
        } else {
            _coyoteTime -= Time.deltaTime;
        }
        if (!IsInWater()) {
            GroundMovement();
        } else {
            WaterMovement();
        }
    }

    int _horizontalInput;
    bool _isJumpPressed;

    /// <summary>
    /// Handles swimming with gravity off. Input adds 0.15 sideways or 0.2 vertically per frame up
    /// to ±speed, an axis with no input is scaled by 0.75, and every frame sinks the player by
    /// 0.05.
    /// </summary>
    void WaterMovement() {
        _rigidbody2D.gravityScale = 0;
        if (_dashTime > 0) {
            _trail.emitting = true;
            _dashTime -= Time.deltaTime;
            // The dash time is counted down twice per frame, so a 0.3 s water dash lasts about
            // 0.15 s.
            _dashTime -= Time.deltaTime;
        } else {
            _trail.emitting = false;
            _horizontalInput = (int)Input.GetAxisRaw("Horizontal");
            int vertical = (int)Input.GetAxisRaw("Vertical");

            if (_horizontalInput != 0) {
                _rigidbody2D.velocity = new Vector2(Mathf.Clamp(_rigidbody2D.velocity.x + _horizontalInput * 0.15f, -speed, speed), _rigidbody2D.velocity.y);
            }
            else {
                _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x * 0.75f, _rigidbody2D.velocity.y);
            }
            if (vertical != 0) {
                _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x, Mathf.Clamp(_rigidbody2D.velocity.y + vertical * 0.2f, -speed, speed));
            }
            else {
                _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x, _rigidbody2D.velocity.y * 0.75f);
            }
            _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x, _rigidbody2D.velocity.y - 0.05f);
            _dashCooldown -= IsGrounded(0.4f) ? Time.deltaTime * 4 : Time.deltaTime;
            // Unlike on land, any nonzero Jump axis dashes here, and both axes are clamped to ±30
            // after the velocity triples.
            if (Input.GetAxisRaw("Jump") != 0 && _dashCooldown <= 0) {
                _dashTime += 0.3f;
                _dashCooldown = 1.5f;
                _rigidbody2D.velocity *= 3;
                _rigidbody2D.velocity = new Vector2(Mathf.Clamp(_rigidbody2D.velocity.x, -30, 30), Mathf.Clamp(_rigidbody2D.velocity.y, -30, 30));
            }
        }
    }

    void GroundMovement() {
        _rigidbody2D.gravityScale = gravity;

        _horizontalInput = (int)Input.GetAxisRaw("Horizontal");

        if (!startedMoving) {
            if (_horizontalInput != 0 || Input.GetAxisRaw("Vertical") != 0) {
                startedMoving = true;
            }
        }

        // Jumps fire only on the frame Vertical first goes positive; _isJumpPressed blocks repeats
        // while the key is held.
        if (Input.GetAxisRaw("Vertical") > 0) {
            if (!_isJumpPressed) {
                if (Input.GetAxisRaw("Vertical") > 0) {
                    // Jumping in the last 0.2 s of a dash ends the dash, so 0.15 s left becomes 0,
                    // while with 0.25 s left the dash continues.
                    if (_dashTime > 0 && _dashTime < 0.2f) {
                        _dashTime = 0;
                    }
                }
                if (Input.GetAxisRaw("Vertical") > 0) {
                    // A jump needs ground, coyote time or a stored air jump. The first two refill
                    // the air jump, the third spends it, and all three set the y velocity to
                    // jumpForce.
                    if (IsGrounded() || _doubleJump || _coyoteTime > 0) {
                        if (IsGrounded()) {
                            _doubleJump = true;
                            _coyoteTime = 0;
                        } else {
                            if (!IsGrounded() && _coyoteTime > 0) {
                                _doubleJump = true;
                                _coyoteTime = 0;
                            } else {
                                _doubleJump = false;
                                _coyoteTime = 0;
                            }
                        }
                        _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x, jumpForce);
                    }
                }
            }
            _isJumpPressed = true;
        } else {
            _isJumpPressed = false;
        }
        if (_dashCooldown > 0) {
            _dashCooldown -= IsGrounded(0.4f) ? Time.deltaTime * 4 : Time.deltaTime;
        }
        if (_dashTime > 0) {
            _rigidbody2D.gravityScale = 0;
            _trail.emitting = true;
            _dashTime -= Time.deltaTime;
        } else {
            _rigidbody2D.gravityScale = gravity;
            _trail.emitting = false;
        }
        // Dashes while Jump is positive and the cooldown is over: the velocity triples, y is
        // clamped here and x is clamped by FixedUpdate.
        if (Input.GetAxisRaw("Jump") > 0 && _dashCooldown <= 0) {
            _dashTime += 0.3f;
            _dashCooldown = 1.5f;
            _rigidbody2D.velocity *= 3;
            _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x, Mathf.Clamp(_rigidbody2D.velocity.y, -30, 30));
        }
    }

    void FixedUpdate() {
        _rigidbody2D.velocity = new Vector2(Mathf.Clamp(_rigidbody2D.velocity.x, -30, 30), Mathf.Clamp(_rigidbody2D.velocity.y, -30, 30));
        if (_dashTime <= 0 && !_isDashering) {
            if (!IsInWater()) {
                if (_horizontalInput != 0) {
                    // The impulse, clamped to ±speed just after, drives walking; releasing the
                    // input scales x by 0.75 each physics step.
                    _rigidbody2D.AddForce(new Vector2(speed * _horizontalInput, 0), ForceMode2D.Impulse);
                } else {
                    _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x * 0.75f, _rigidbody2D.velocity.y);
                }
                _rigidbody2D.velocity = new Vector2(Mathf.Clamp(_rigidbody2D.velocity.x, -speed, speed), Mathf.Clamp(_rigidbody2D.velocity.y, -30, 50));
                if (Environment.instance != null) {
                    // Wind is added after the clamp, so it can push the player past ±speed.
                    _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x + Environment.instance.windDirection.x, _rigidbody2D.velocity.y + Environment.instance.windDirection.y);
                }
            }
        }
    }

    bool IsGrounded(float radius = 0.4f) {
        // Each child transform acts as a foot, so with no children the player is never grounded.
        foreach (Transform feet in transform) {
            Collider2D[] colliderHits = Physics2D.OverlapCircleAll(feet.position, radius, groundLayer);
            foreach (Collider2D c in colliderHits) {
                if (c.gameObject != gameObject) {
                    return true;
                }
            }
        }
        return false;
    }

    bool TouchingWall() {
        Collider2D[] colliderHits = Physics2D.OverlapCircleAll(transform.position, 0.6f, groundLayer);
        foreach (Collider2D c in colliderHits) {
            if (c.gameObject != gameObject) {
                return true;
            }
        }
        return false;
    }

    bool IsInDasher() {
        Collider2D[] colliderHits = Physics2D.OverlapCircleAll(transform.position, 0.4f, dasher);
        foreach (Collider2D c in colliderHits) {
            if (c.gameObject != gameObject) {
                // Only a touch made while dashing and not already launched counts; it plays
                // particles and takes the dasher's speed. Only the first collider that is not the
                // player is checked.
                if (_dashTime > 0 && !_isDashering) {
                    Particles.instance.PlayParticle(ParticleType.Dasher, transform.position);
                    Dashers dasher = c.gameObject.GetComponent<Dashers>();
                    if (dasher != null) {
                        _dashSpeed = dasher.speed;
                    }
                }
                return _dashTime > 0 && !_isDashering;
            }
        }
        return false;
    }

    bool IsDead() {
        Collider2D[] colliderHits = Physics2D.OverlapCircleAll(transform.position, 0.45f, deathLayer);
        foreach (Collider2D c in colliderHits) {
            if (c.gameObject != gameObject) {
                return true;
            }
        }
        if (gameObject.transform.position.y < -100) {
            return true;
        }
        return false;
    }

    bool IsInWater() {
        Collider2D[] colliderHits = Physics2D.OverlapCircleAll(transform.position, 0.45f, water);
        foreach (Collider2D c in colliderHits) {
            if (c.gameObject != gameObject) {
                return true;
            }
        }
        return false;
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.CompareTag("Finish")) {

            // Both finish tags save under the stored level index before calling Finish; they
            // differ only in the first SaveLevel argument.
            Level level = LevelLoader.instance.SaveLevel(false, false);
            SaveLoadSystem.instance.Save(PlayerPrefs.GetInt("level"), level);

            PauseFinishManager.instance.Finish();
        }
        if (other.gameObject.CompareTag("AltFinish")) {
            
            Level level = LevelLoader.instance.SaveLevel(true, false);
            SaveLoadSystem.instance.Save(PlayerPrefs.GetInt("level"), level);

            PauseFinishManager.instance.Finish();
        }
    }

    IEnumerator OnDead() {
        freezeMovement = true;
        _rigidbody2D.velocity = Vector2.zero;
        _rigidbody2D.simulated = false;
        _startedDeathSequence = true;
        GetComponent<SpriteRenderer>().enabled = false;
        Particles.instance.PlayParticle(ParticleType.Death, transform.position);
        // This wait uses scaled time. Afterwards the player respawns at the checkpoint and
        // startedMoving clears, so Timer stops until the next input.
        yield return new WaitForSeconds(1.43f);
        GetComponent<SpriteRenderer>().enabled = true;
        transform.position = checkpoint;
        _startedDeathSequence = false;
        _rigidbody2D.simulated = true;
        freezeMovement = false;
        startedMoving = false;
    }

    public void EnableMovement() {
        _rigidbody2D.simulated = true;
    }

    public void ResetDash() {
        _dashCooldown = 0;
    }

    public void ResetDoubleJump() {
        _doubleJump = true;
    }
}
