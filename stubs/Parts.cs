// Stand-in for the Unity engine, so that the game's scripts run outside it: animator, sound,
// sprite, text, input actions and scenes, each doing only what the scripts ask of it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public AnimatorStateInfo(string name, float normalizedTime) { this.name = name; this.normalizedTime = normalizedTime; }
        public string name { get; }
        public float normalizedTime { get; }
    }

    // Parameters are kept as set; a state's normalized time grows by 1 a second from its Play.
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private string _state = "";
        private float _since = Time.time;

        public IReadOnlyDictionary<string, object> values => _values;
        public void SetBool(string name, bool value) => _values[name] = value;
        public void SetFloat(string name, float value) => _values[name] = value;
        public bool GetBool(string name) => _values.TryGetValue(name, out object v) && (bool)v;
        public float GetFloat(string name) => _values.TryGetValue(name, out object v) ? (float)v : 0;
        public void Play(string state)
        {
            _state = state;
            _since = Time.time;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo(_state, Time.time - _since);
        public bool IsInTransition(int layer) => false;
    }

    // Every clip lasts one second.
    public class AudioSource : Behaviour
    {
        private float _playedAt = float.NegativeInfinity;
        public void Play() => _playedAt = Time.time;
        public bool isPlaying => Time.time - _playedAt < 1;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        private readonly object _value;
        public InputValue(object value) { _value = value; }
        public T Get<T>() => (T)_value;
    }

    // Sends an action as Send Messages does: On<Action> to each script of its object.
    public class PlayerInput : Behaviour
    {
        public void Send(string action, object value = null) => Engine.Send(gameObject, "On" + action, new InputValue(value));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(int buildIndex) { this.buildIndex = buildIndex; }
        public int buildIndex { get; }
    }

    // LoadScene takes effect at the end of the frame (Engine.Frame).
    public static class SceneManager
    {
        internal static int active = -1, pending = -1;
        public static void LoadScene(int buildIndex) => pending = buildIndex;
        public static Scene GetActiveScene() => new Scene(active);
    }
}
