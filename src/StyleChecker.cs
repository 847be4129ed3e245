using UnityEngine;

public class StyleChecker : MonoBehaviour
{
    [SerializeField] private float slipAngleThreshold = 15f;
    [SerializeField] private float maxAngleThreshold = 45f;

    [SerializeField] private StyleAction[] styleActions;

    /// Calcula o ângulo de derrapagem: diferença entre
    /// a direção em que o carro aponta e a direção em que ele está se movendo.
    private float GetSlipAngle(Rigidbody2D rb)
    {
        // Speeds below about 0.32 units per second (squared 0.1) count as no slip, so tiny
        // velocities don't give jittery angles.
        if (rb.linearVelocity.sqrMagnitude < 0.1f)
            return 0f; // carro parado → nenhuma derrapagem

        Vector2 forward = transform.up; // Vector2 → forward
        Vector2 velocity = rb.linearVelocity.normalized;

        // The angle is unsigned, from 0 to 180, so drifting left or right counts the same.
        return Vector2.Angle(forward, velocity);
    }

    Rigidbody2D _rb;
    StyleMeter _styleMeter;

    private void Awake()
    {
        _rb = this.gameObject.GetComponent<Rigidbody2D>();
        _styleMeter = FindObjectOfType<StyleMeter>();
    }

    void Update()
    {
        float slipAngle = GetSlipAngle(_rb);

        // Both bounds are exclusive. For example, 30° scores and 50° does not. StyleMeter's
        // cooldown limits how often this actually scores.
        if (slipAngle > slipAngleThreshold && slipAngle < maxAngleThreshold)
        {
            _styleMeter.AddStyle(styleActions[0]);
        }

    }
}
