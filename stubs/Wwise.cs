// Stand-in for the Wwise integration: events and states write a line to standard output instead of
// playing or switching sound.
namespace AK.Wwise
{
    public class Event(string name)
    {
        public void Post(UnityEngine.GameObject gameObject) => UnityEngine.Debug.Log($"{name} posted on {gameObject.name}");
    }

    public class State(string name)
    {
        public void SetValue() => UnityEngine.Debug.Log($"{name} set");
    }
}
