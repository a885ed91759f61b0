// Stand-in for the Vectrosity line-drawing plug-in: a line keeps its points and sits as an object
// under its mask; Draw only counts what would be drawn (no rendering).
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete, Points }
    public enum Joins { Fill, Weld, None }
    public enum EndCap { Front, Both, Mirror, Back, None }

    public class VectorLine
    {
        static readonly HashSet<string> endCaps = new HashSet<string>();
        public List<Vector2> points2;
        public List<Vector3> points3;
        public string name;
        public Texture texture;
        public float lineWidth;
        public LineType lineType;
        public Joins joins;
        public Transform drawTransform;
        public GameObject rectTransformObject { get; private set; }
        public int drawnPoints { get; private set; }
        string _endCap;

        public VectorLine(string name, List<Vector2> points, Texture texture, float width, LineType lineType, Joins joins)
        {
            this.name = name; points2 = points; this.texture = texture; lineWidth = width; this.lineType = lineType; this.joins = joins;
            rectTransformObject = new GameObject(name);
        }
        public VectorLine(string name, List<Vector3> points, Texture texture, float width, LineType lineType, Joins joins)
        {
            this.name = name; points3 = points; this.texture = texture; lineWidth = width; this.lineType = lineType; this.joins = joins;
            rectTransformObject = new GameObject(name);
        }

        /// <summary>
        /// capType and textures are ignored and only the name is recorded, so the endCap setter can
        /// tell registered names apart. Vectrosity keeps the textures and cap type to draw the
        /// caps.
        /// </summary>
        public static void SetEndCap(string name, EndCap capType, params Texture2D[] textures) { endCaps.Add(name); }

        public string endCap
        {
            get { return _endCap; }
            set { _endCap = endCaps.Contains(value) ? value : null; }
        }

        /// <summary>The line's object becomes the mask's last child.</summary>
        public void SetMask(GameObject mask) { rectTransformObject.transform.SetParent(mask.transform, false); }

        public void Draw() { drawnPoints = points2 != null ? points2.Count : points3.Count; }
    }
}
