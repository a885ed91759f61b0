// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems): components that keep what the
// scripts set. A Text builds one quad per character when its text changes and runs the mesh
// effects on its object over it (the renderer's part).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class PointerEventData
    {
        public Vector2 position;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        string _text = "";
        bool dirty;
        public int fontSize = 14;
        /// <summary>The vertices the renderer stand-in built for the current text.</summary>
        internal List<UIVertex> vertices = new List<UIVertex>();
        public string text { get { return _text; } set { if (_text != value) { _text = value ?? ""; dirty = true; } } }

        internal void Rebuild()
        {
            if (!dirty) return;
            dirty = false;
            var vh = new VertexHelper();
            for (int i = 0; i < _text.Length; i++)
            {
                // Each character gets a square quad fontSize wide, laid left to right with no font
                // metrics (three characters at size 14 start at x 0, 14 and 28), unlike Unity's
                // Text, which lays out glyphs from its font.
                float x = i * fontSize, s = fontSize;
                vh.AddQuad(new Vector3(x, 0), new Vector3(x, s), new Vector3(x + s, s), new Vector3(x + s, 0), color);
            }
            foreach (var effect in gameObject.components.OfType<BaseMeshEffect>()) effect.ModifyMesh(vh);
            vertices = vh.verts;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Returns the Image on this same object, unlike Unity's Selectable, whose image is its
        /// target graphic cast to Image.
        /// </summary>
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        [SerializeField] bool _isOn;   // serialized as Unity's m_IsOn, so a copy keeps its state
        public ToggleGroup group;
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                // Unlike Unity's Toggle, this raises no onValueChanged, and a group never keeps
                // one toggle on when the last one is turned off.
                _isOn = value;
                if (value && group != null)
                    foreach (var other in group.Toggles()) if (other != this) other._isOn = false;
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal IEnumerable<Toggle> Toggles() { return Engine.Behaviours<Toggle>().Concat(gameObject.GetComponentsInChildren<Toggle>(true)).Distinct().Where(t => t.group == this); }
        public IEnumerable<Toggle> ActiveToggles() { return Toggles().Where(t => t.isOn); }
    }

    public class Slider : Selectable
    {
        float _value;
        public float minValue = 0;
        public float maxValue = 1;
        /// <summary>
        /// Clamps only; Unity's Slider also rounds when wholeNumbers is set and raises
        /// onValueChanged.
        /// </summary>
        public float value { get { return _value; } set { _value = value < minValue ? minValue : value > maxValue ? maxValue : value; } }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class VertexHelper
    {
        internal readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount { get { return verts.Count; } }
        public int currentIndexCount { get { return indices.Count; } }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(indices.Select(i => verts[i]));
        }

        internal void AddQuad(Vector3 a, Vector3 b, Vector3 c, Vector3 d, Color32 color)
        {
            int start = verts.Count;
            foreach (var p in new[] { a, b, c, d }) verts.Add(new UIVertex { position = p, color = color });
            indices.AddRange(new[] { start, start + 1, start + 2, start + 2, start + 3, start });
        }
    }
}
