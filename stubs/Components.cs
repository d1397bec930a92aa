// Stand-in for the Unity engine, not the engine: the rendering and UI components as plain data (no
// renderer draws them), the inspector's attributes and the console.
using System;
using System.Linq;

namespace UnityEngine {
    public class Camera : Behaviour {
        public float orthographicSize = 5;
        public Color backgroundColor;
        /// <summary>
        /// A fixed value in this stub, whereas Unity computes aspect from the camera's viewport
        /// size.
        /// </summary>
        public float aspect = 16 / 9f;

        /// <summary>
        /// The first enabled camera on an active object tagged MainCamera.
        /// </summary>
        public static Camera main =>
            Host.objects.Where(o => o.activeInHierarchy && o.CompareTag("MainCamera")).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Sprite : Object {
    }

    public class SpriteRenderer : Behaviour {
        public Sprite sprite;
    }

    public class TrailRenderer : Behaviour {
        public bool emitting;
    }

    public class CanvasGroup : Behaviour {
        public float alpha = 1;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute {
        /// <summary>
        /// The header text is ignored here, whereas in Unity the inspector draws it above the
        /// field.
        /// </summary>
        public HeaderAttribute(string header) {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute {
        public SpaceAttribute(float height) {
        }
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);

        /// <summary>
        /// Prints the same as Log in this stub, whereas Unity logs it as a warning.
        /// </summary>
        public static void LogWarning(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.Serialization {
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute {
        public FormerlySerializedAsAttribute(string oldName) {
        }
    }
}

namespace UnityEngine.Tilemaps {
    public class Tilemap : Behaviour {
    }
}

namespace UnityEngine.UI {
    public class Image : Behaviour {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour {
    }

    /// <summary>
    /// The value stays within minValue and maxValue, also when those change.
    /// </summary>
    public class Slider : Behaviour {
        float _value, _minValue, _maxValue = 1;
        public RectTransform fillRect;

        public float value {
            get => _value;
            set => _value = Mathf.Clamp(value, _minValue, _maxValue);
        }

        public float minValue {
            get => _minValue;
            set {
                _minValue = value;
                this.value = _value;
            }
        }

        public float maxValue {
            get => _maxValue;
            set {
                _maxValue = value;
                this.value = _value;
            }
        }
    }
}

namespace TMPro {
    public class TextMeshProUGUI : UnityEngine.Behaviour {
        public string text;
    }
}
