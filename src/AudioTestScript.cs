/*
 * Drives a timed Wwise sound test on this GameObject. Start posts the engine event, and Update
 * then advances a shared timer that triggers a crash, later a drift, then a second crash before
 * the timer starts over.
 */
using UnityEngine;

public class AudioTestScript : MonoBehaviour
{
    [SerializeField] AK.Wwise.Event _akPlayBeer;
    [SerializeField] AK.Wwise.State _akSetBeerState;
    
    [SerializeField] AK.Wwise.Event _akPlayLoose;
    [SerializeField] AK.Wwise.Event _akPlayWin;
    [SerializeField] AK.Wwise.Event _akPlayMenuButton;
    [SerializeField] AK.Wwise.Event _akPlayEngine;
    [SerializeField] AK.Wwise.Event _akStopEngine;
    [SerializeField] AK.Wwise.Event _akPlayCrash;
    [SerializeField] AK.Wwise.Event _akPlayDrift;
    [SerializeField] AK.Wwise.Event _akStopDrift;

    public bool _hasCrashed;
    public bool _isDrifting;
    public float _timer;
    public float _timeToCrash = 5f;

    // Start is called before the first frame update
    void Start()
    {
        _akPlayEngine.Post(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        _timer += Time.deltaTime;
        Debug.Log(_timer);

        // With the default 5 s this fires on the first frame past 5 s. _hasCrashed is never
        // cleared, so it runs only once.
        if (_timer > _timeToCrash && !_hasCrashed)
        {
            _akStopEngine.Post(gameObject);
            _akPlayCrash.Post(gameObject);
            _hasCrashed = true;
        }

        // Drift starts past 8 s. _isDrifting stops the drift event from posting again every frame.
        if (_timer > _timeToCrash + 3f)
        {
            if (!_isDrifting)
            {
                _akPlayDrift.Post(gameObject);
                _isDrifting = true;
            }
            // Past 11 s the drift stops, a crash plays and the timer resets, so the
            // drift-and-crash cycle repeats about every 11 s.
            if (_timer > _timeToCrash + 6f)
            {
                _akStopDrift.Post(gameObject);
                _akPlayCrash.Post(gameObject);
                _isDrifting = false;
                _timer = 0f;
            }
        }
    }
}
