// Stands in for the Unity engine: the UI components and the running scene.
using System.Collections.Generic;

namespace UnityEngine.UI {
    public class Text : Component {
        public string text = string.Empty;
        public Color color;
    }

    public class Button : Component {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement {
    /// <summary>
    /// The running scene: its objects without a parent, in the order they joined it.
    /// </summary>
    public static class SceneManager {
        public static readonly List<GameObject> rootObjects = new List<GameObject>();
    }
}
