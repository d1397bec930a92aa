/*
 * Works as a recharge orb: touching it while charged restores the player's dash and double jump,
 * after which it stays uncharged for the cooldown, with its sprite showing the state.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class ResetDashTrigger : MonoBehaviour
{
    [Space(5)]
    [Header("Variables")]
    [SerializeField] private float cooldown = 1f;

    [Header("Sprites")]
    [SerializeField] private Sprite chargedSprite;
    [SerializeField] private Sprite unchargedSprite;
    
    /// <summary>
    /// Seconds until recharge; it counts down every frame and keeps going below zero, so zero or
    /// less means ready. With cooldown 1, a touch sets it to 1 and the orb is charged again about a
    /// second later.
    /// </summary>
    private float _timer;
    
    private SpriteRenderer _spriteRenderer;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        _spriteRenderer.sprite = chargedSprite;
        // The orb starts charged.
        _timer = 0f;
    }

    private void Update()
    {
        _timer -= Time.deltaTime;
        if (_timer > 0f) _spriteRenderer.sprite = unchargedSprite;
        else _spriteRenderer.sprite = chargedSprite;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player") && _timer <= 0f)
        {
            PlayerMovement.Instance.ResetDash();
            PlayerMovement.Instance.ResetDoubleJump();
            _timer = cooldown;
            Particles.instance.PlayParticle(ParticleType.ResetDash, transform.position);
        }
    }
}
