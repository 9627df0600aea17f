// Plain stand-in for the Es.InkPainter asset: a canvas that keeps the marks painted on it.
// It renders nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Es.InkPainter
{
    [Serializable]
    public class Brush
    {
        public Color Color { get; set; }
        public float Scale { get; set; }
        public float RotateAngle { get; set; }

        public Brush()
        {
        }
    }

    // One mark: where, in what colour, how large and turned how far.
    public class PaintMark
    {
        public Vector3 point;
        public Color color;
        public float scale;
        public float rotateAngle;
    }

    public class InkCanvas : MonoBehaviour
    {
        private readonly List<PaintMark> mMarks = new List<PaintMark>();

        public IReadOnlyList<PaintMark> marks
        {
            get { return mMarks; }
        }

        public bool Paint(Brush brush, RaycastHit hitInfo)
        {
            return Paint(brush, hitInfo.point);
        }

        public bool Paint(Brush brush, Vector3 worldPos)
        {
            mMarks.Add(new PaintMark { point = worldPos, color = brush.Color, scale = brush.Scale, rotateAngle = brush.RotateAngle });
            return true;
        }
    }
}
