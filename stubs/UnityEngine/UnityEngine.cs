// A plain stand-in for the Unity engine, which is not on these machines: only the members that the
// scripts in src/ call, and the player loop (Player) that the host drives in the engine's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine {
    public class Object {
        public string name;

        // Takes effect at the end of the frame.
        public static void Destroy(GameObject obj) => Player.destroyed.Add(obj);

        // Copies the object with its components and their field values; each copy's onClick is its own.
        public static GameObject Instantiate(GameObject original) {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.components = original.components.Select(component => {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is Button button) button.onClick = new Button.ButtonClickedEvent();
                return clone;
            }).ToList();
            copy.transform = (Transform)copy.components[0];
            return copy;
        }
    }

    // Every object here sits on the UI canvas, so each has a RectTransform.
    public class GameObject : Object {
        public bool activeSelf = true;
        public Transform transform;
        public List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<RectTransform>();
            Player.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Player.StartRoutine(this, routine);
        public static void print(object message) => Console.WriteLine(message);
    }

    // No rotation or scale: position is the parent's position plus localPosition.
    public class Transform : Component {
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 localScale;
        public Vector3 position => parent == null ? localPosition : parent.position + localPosition;
        public void Translate(Vector3 translation) => localPosition += translation;
    }

    public class RectTransform : Transform {
        public Rect rect;
    }

    public struct Rect {
        public float height;
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Vector2 {
        public float x, y;
        public static Vector2 right => new Vector2 { x = 1 };
        public static Vector2 down => new Vector2 { y = -1 };
        public static Vector2 operator *(Vector2 a, float d) => new Vector2 { x = a.x * d, y = a.y * d };
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public static class Time {
        public static float deltaTime;
    }

    public static class Random {
        static System.Random random = new System.Random();
        // The upper bound is excluded.
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public class WaitForSeconds {
        public float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Sprite : Object { }

    // There are no animations here to stop.
    public class Animator : Component {
        public void Stop() { }
    }

    // The speaker: a sound that plays prints a line naming its object.
    public class AudioSource : Component {
        public void Play() => Console.WriteLine("sound: " + gameObject.name);
    }

    // The player loop: each frame, Start once on each script before its first FixedUpdate or Update,
    // then FixedUpdate, Update, and the coroutines started before this frame; Destroy takes effect
    // at the frame's end. Only objects shown in the hierarchy update.
    public static class Player {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();

        class Routine {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float wait;
        }

        public static void Frame(float deltaTime) {
            Time.deltaTime = deltaTime;
            List<Routine> waiting = routines.ToList();
            StartScripts();
            List<MonoBehaviour> scripts = Scripts();
            foreach (MonoBehaviour script in scripts) Call(script, "FixedUpdate");
            foreach (MonoBehaviour script in scripts) Call(script, "Update");
            foreach (Routine routine in waiting) {
                if ((routine.wait -= deltaTime) <= 0) Step(routine);
            }
            objects.RemoveAll(destroyed.Contains);
            routines.RemoveAll(routine => destroyed.Contains(routine.owner.gameObject));
            destroyed.Clear();
            // Objects made during the frame are started before the next click can reach them.
            StartScripts();
        }

        static List<MonoBehaviour> Scripts() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void StartScripts() {
            foreach (MonoBehaviour script in Scripts().Where(s => !s.started)) {
                script.started = true;
                Call(script, "Start");
            }
        }

        static void Call(MonoBehaviour script, string method) {
            script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null);
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator steps) {
            Routine routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine) {
            if (routine.steps.MoveNext()) routine.wait = routine.steps.Current is WaitForSeconds w ? w.seconds : 0;
            else routines.Remove(routine);
        }
    }
}

namespace UnityEngine.UI {
    public class Button : Component {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent {
            Action listeners;
            public void AddListener(Action call) => listeners += call;
            public void RemoveListener(Action call) => listeners -= call;
            public void Invoke() => listeners?.Invoke();
        }
    }

    public class Text : Component {
        public string text;
    }

    public class Image : Component {
        public Sprite sprite;
        public Sprite overrideSprite;
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager { }
}
