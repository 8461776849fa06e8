// Stands in for the Unity engine: sprites, sound, the camera, 2D physics and the immediate-mode GUI.
// Nothing is drawn or played: what the game draws and plays is recorded for the example to print.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Material : Object {
    }

    public class AudioClip : Object {
    }

    public class SpriteRenderer : Component {
        public Color color = new Color(1, 1, 1, 1);
        public Material material;
    }

    public class AudioSource : Component {
        public static readonly List<string> played = new List<string>();

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
            played.Add(clip.name);
        }
    }

    public class Camera : Component {
        public static Camera main { get; } = new Camera();

        /// <summary>
        /// Screen and world coordinates are the same here.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            return position;
        }
    }

    /// <summary>
    /// A box of the given size centred on its object's position.
    /// </summary>
    public class BoxCollider2D : Component {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D {
        public Transform transform;

        public static implicit operator bool(RaycastHit2D hit) {
            return hit.transform != null;
        }
    }

    public static class Physics2D {
        /// <summary>
        /// Hits the first active object whose box collider holds the origin; the direction is not
        /// used, as the game only casts at a point.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
            foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>()) {
                Vector3 centre = box.transform.position;
                if (Math.Abs(origin.x - centre.x) <= box.size.x / 2 && Math.Abs(origin.y - centre.y) <= box.size.y / 2) {
                    return new RaycastHit2D { transform = box.transform };
                }
            }
            return new RaycastHit2D();
        }
    }

    public static class Screen {
        public static int width = 800;
        public static int height = 600;
    }

    public enum TextAnchor {
        UpperLeft
    }

    public class GUIStyleState {
        public Color textColor;
    }

    public class GUIStyle {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI {
        public static readonly List<string> labels = new List<string>();

        public static void Label(Rect position, string text, GUIStyle style) {
            labels.Add(text);
        }
    }
}
