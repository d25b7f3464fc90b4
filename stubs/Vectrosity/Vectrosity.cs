// Plain stand-in for Vectrosity's line renderer: a VectorLine keeps its settings and points on a GameObject
// with a RectTransform, and Draw draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete, Points }
    public enum Joins { Fill, Weld, None }
    public enum EndCap { Front, Both, Mirror, Back, None }

    public class VectorLine
    {
        static readonly Dictionary<string, (EndCap type, Texture2D[] textures)> endCaps = new Dictionary<string, (EndCap, Texture2D[])>();

        public List<Vector2> points2;
        public Color color = Color.white;
        public float lineWidth;
        public Texture texture;
        public LineType lineType;
        public Joins joins;
        public float textureScale;
        public bool continuousTexture;
        public string endCap;
        public float maxWeldDistance;
        public int endPointsUpdate;
        public RectTransform rectTransform { get; }

        public VectorLine(string name, List<Vector2> points, Texture texture, float width, LineType lineType)
            : this(name, points, texture, width, lineType, Joins.None) { }

        public VectorLine(string name, List<Vector2> points, Texture texture, float width, LineType lineType, Joins joins)
        {
            points2 = points;
            this.texture = texture;
            lineWidth = width;
            this.lineType = lineType;
            this.joins = joins;
            var go = new GameObject(name, typeof(RectTransform));
            rectTransform = go.GetComponent<RectTransform>();
            go.AddComponent<VectorObject2D>().vectorLine = this;
        }

        public void SetCanvas(Canvas canvas) => rectTransform.SetParent(canvas.transform, false);

        /// <summary>The stand-in draws nothing.</summary>
        public void Draw() { }

        public static void SetEndCap(string name, EndCap capType, params Texture2D[] textures) => endCaps[name] = (capType, textures);
    }

    /// <summary>Links a line's GameObject back to its VectorLine.</summary>
    public class VectorObject2D : MonoBehaviour
    {
        public VectorLine vectorLine;
    }
}
