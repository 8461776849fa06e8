// Stands in for the Unity engine: objects, components and the transform hierarchy of the running scene.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public class Object {
        public string name;

        /// <summary>
        /// Copies a GameObject with its components' field values and its children into the running
        /// scene, moved so that the copy stands at position.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            GameObject source = (GameObject) original;
            Vector3 from = source.transform.position;
            GameObject copy = source.Copy(new Vector3(position.x - from.x, position.y - from.y, position.z - from.z));
            SceneManager.rootObjects.Add(copy);
            return copy;
        }

        /// <summary>
        /// Takes a GameObject and its children out of the running scene.
        /// </summary>
        public static void Destroy(Object obj) {
            Transform transform = ((GameObject) obj).transform;
            if (transform.parent != null) {
                transform.parent.children.Remove(transform);
            }
            else {
                SceneManager.rootObjects.Remove(transform.gameObject);
            }
        }

        /// <summary>
        /// The components of type T on the scene's active objects, parents before children.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object {
            List<T> found = new List<T>();
            void collect(Transform transform) {
                if (transform.gameObject.activeSelf) {
                    found.AddRange(transform.gameObject.components.OfType<T>());
                    transform.children.ForEach(collect);
                }
            }
            SceneManager.rootObjects.ForEach(root => collect(root.transform));
            return found.ToArray();
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => (Transform) components[0];

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        internal GameObject Copy(Vector3 offset) {
            GameObject copy = new GameObject(name) { activeSelf = activeSelf };
            Vector3 position = transform.position;
            copy.transform.position = new Vector3(position.x + offset.x, position.y + offset.y, position.z + offset.z);
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Skip(1)) {
                Component componentCopy = component.Clone();
                componentCopy.gameObject = copy;
                copy.components.Add(componentCopy);
            }
            foreach (Transform child in transform.children) {
                child.gameObject.Copy(offset).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone() {
            return (Component) MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component {
        /// <summary>
        /// Runs the coroutine through to its end, and each coroutine that it yields.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) {
            while (routine.MoveNext()) {
                if (routine.Current is IEnumerator inner) {
                    StartCoroutine(inner);
                }
            }
        }
    }

    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// Setting it moves the object under the new parent, after the children it has already.
        /// </summary>
        public Transform parent {
            get => parentTransform;
            set {
                if (parentTransform != null) {
                    parentTransform.children.Remove(this);
                }
                SceneManager.rootObjects.Remove(gameObject);
                parentTransform = value;
                value.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) {
            return children[index];
        }

        public Transform Find(string name) {
            return children.FirstOrDefault(child => child.gameObject.name == name);
        }
    }
}
