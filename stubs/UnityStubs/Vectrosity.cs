// Stand-in for the Vectrosity line library (not Vectrosity), written from the game's calls: a VectorLine
// keeps its points, colour, material and width; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Discrete, Continuous }

    public class VectorLine
    {
        /// <summary>The lines drawn and not yet destroyed.</summary>
        public static readonly List<VectorLine> drawnLines = new List<VectorLine>();

        public string name;
        public Vector3[] points3;
        public Color color = Color.white;
        public Material material;
        public float lineWidth;
        public LineType lineType = LineType.Discrete;
        public bool normals;

        public VectorLine(string name, Vector3[] points, Material material, float width)
        {
            this.name = name;
            points3 = points;
            this.material = material;
            lineWidth = width;
        }

        public VectorLine(string name, Vector3[] points, Color color, Material material, float width)
            : this(name, points, material, width) { this.color = color; }

        public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType)
            : this(name, points, color, material, width) { this.lineType = lineType; }

        public void AddNormals() { normals = true; }

        /// <summary>
        /// Fills the points with an ellipse around origin, in the plane facing upVector: a discrete line
        /// takes two points a segment, a continuous one a point a segment and the closing point.
        /// </summary>
        public void MakeEllipse(Vector3 origin, Vector3 upVector, float xRadius, float yRadius, int segments)
        {
            Quaternion facing = Quaternion.LookRotation(upVector, Vector3.up);
            Vector3 xAxis = facing * Vector3.right, yAxis = facing * Vector3.up;
            Func<int, Vector3> point = i =>
            {
                float angle = 2 * MathF.PI * i / segments;
                return origin + xAxis * (MathF.Cos(angle) * xRadius) + yAxis * (MathF.Sin(angle) * yRadius);
            };
            for (int i = 0; i < segments; i++)
            {
                if (lineType == LineType.Discrete) { points3[2 * i] = point(i); points3[2 * i + 1] = point(i + 1); }
                else { points3[i] = point(i); points3[i + 1] = point(i + 1); }
            }
        }

        public void Draw3DAuto() { if (!drawnLines.Contains(this)) drawnLines.Add(this); }

        public static void Destroy(ref VectorLine line)
        {
            drawnLines.Remove(line);
            line = null;
        }
    }
}
