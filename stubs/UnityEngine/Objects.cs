// Stand-in for the Unity engine: objects, components and transforms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static T FindObjectOfType<T>() where T : Component
        {
            return Engine.Active<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.Active<T>().ToArray();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as GameObject) ?? ((Component)target).gameObject).kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        /// <summary>Scripts added while inactive get their Awake on activation.</summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
                foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().Where(s => !s.awoken).ToList())
                    script.Wake();
        }

        /// <summary>On an active object Awake runs at once, as in the engine.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeSelf && component is MonoBehaviour script)
                script.Wake();
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Checks only the object's own activeSelf, where Unity uses activeInHierarchy.
        /// </summary>
        public bool isActiveAndEnabled => gameObject != null && gameObject.activeSelf && enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Wake()
        {
            awoken = true;
            Engine.Send(this, "Awake");
        }
    }

    /// <summary>World positions only: a child does not move with its parent.</summary>
    public class Transform : Component
    {
        private Vector3 angles;
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>Degrees, kept within 0 to 360.</summary>
        public Vector3 eulerAngles
        {
            get => angles;
            set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        /// <summary>
        /// The same as eulerAngles in this stub, where Unity's is relative to the parent.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get => eulerAngles;
            set => eulerAngles = value;
        }

        public Vector3 forward
        {
            get
            {
                double yaw = angles.y * Math.PI / 180, pitch = angles.x * Math.PI / 180;
                return new Vector3((float)(Math.Sin(yaw) * Math.Cos(pitch)), (float)-Math.Sin(pitch),
                    (float)(Math.Cos(yaw) * Math.Cos(pitch)));
            }
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>A direct child by name, active or not.</summary>
        public Transform Find(string childName)
        {
            // Matches a single direct child's name only; Unity's Find also takes a path split by
            // "/".
            return children.FirstOrDefault(c => c.gameObject.name == childName);
        }

        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            if (d.sqrMagnitude == 0)
                return;
            double yaw = Math.Atan2(d.x, d.z), pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z));
            eulerAngles = new Vector3((float)(pitch * 180 / Math.PI), (float)(yaw * 180 / Math.PI), 0);
        }

        private static float Wrap(float degrees)
        {
            return (degrees % 360 + 360) % 360;
        }
    }

    public class RectTransform
    {
        public Vector2 sizeDelta;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Ignores the type: AddComponent here adds no required component, which Unity does.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
