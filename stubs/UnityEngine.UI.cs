// Stand-in for the Unity engine's UI, Events, SceneManagement and AI namespaces: only the members the game calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToList())
            {
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToList())
            {
                try
                {
                    call(arg0);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        private float current;

        public float minValue;
        public float maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>
        /// Clamped to [minValue, maxValue]; a change calls onValueChanged.
        /// </summary>
        public float value
        {
            get => current;
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped == current)
                    return;
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the next frame; a name with no registered scene is an error and loads nothing.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (!Engine.HasScene(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Engine.pendingScene = sceneName;
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.SceneName };
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
    }
}
