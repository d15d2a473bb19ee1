// Stand-in for the plug-ins the scripts use (not their code), written from the callers in src: Vectrosity's
// VectorLine as a spline that can be measured and walked, cakeslice's Outline, the post-processing and image
// effect components as plain data, and the namespaces that some files name and use nothing from.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
        Discrete
    }

    public class VectorLine
    {
        public string name;
        public List<Vector3> points3;
        public float lineWidth;
        public LineType lineType;

        public VectorLine(string name, List<Vector3> points, float width, LineType lineType)
        {
            this.name = name;
            points3 = points;
            lineWidth = width;
            this.lineType = lineType;
        }

        // A Catmull-Rom spline through the points, in segments pieces.
        public void MakeSpline(Vector3[] splinePoints, int segments, bool loop = false)
        {
            points3.Clear();
            int spans = loop ? splinePoints.Length : splinePoints.Length - 1;
            for (int i = 0; i <= segments; i++)
            {
                float t = (float)i / segments * spans;
                int k = Mathf.Min((int)t, spans - 1);
                float u = t - k;
                Vector3 p0 = splinePoints[Index(k - 1, splinePoints.Length, loop)];
                Vector3 p1 = splinePoints[Index(k, splinePoints.Length, loop)];
                Vector3 p2 = splinePoints[Index(k + 1, splinePoints.Length, loop)];
                Vector3 p3 = splinePoints[Index(k + 2, splinePoints.Length, loop)];
                points3.Add(0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u)));
            }
        }

        private static int Index(int i, int count, bool loop)
        {
            return loop ? (i % count + count) % count : Mathf.Clamp(i, 0, count - 1);
        }

        public float GetLength()
        {
            float length = 0f;
            for (int i = 1; i < points3.Count; i++)
            {
                length += Vector3.Distance(points3[i - 1], points3[i]);
            }
            return length;
        }

        // The point at a distance along the line.
        public Vector3 GetPoint3D(float distance)
        {
            for (int i = 1; i < points3.Count; i++)
            {
                float d = Vector3.Distance(points3[i - 1], points3[i]);
                if (distance <= d && d > 0f)
                {
                    return Vector3.Lerp(points3[i - 1], points3[i], distance / d);
                }
                distance -= d;
            }
            return points3.Count > 0 ? points3[points3.Count - 1] : Vector3.zero;
        }

        /// <summary>
        /// Draws nothing here, while Vectrosity's Draw3D draws the line in the scene.
        /// </summary>
        public void Draw3D()
        {
        }
    }
}

namespace cakeslice
{
    public class Outline : MonoBehaviour
    {
        public int color;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessVolume : MonoBehaviour
    {
        public float weight = 1f;
    }

    public sealed class PostProcessLayer : MonoBehaviour
    {
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class ColorCorrectionCurves : MonoBehaviour
    {
        public float saturation = 1f;
        public AnimationCurve redChannel;
        public AnimationCurve greenChannel;
        public AnimationCurve blueChannel;

        public void Start()
        {
        }
    }
}

namespace DG
{
    internal static class Namespace
    {
    }
}

namespace DG.Tweening
{
    internal static class Namespace
    {
    }
}

namespace DigitalRubyShared
{
    internal static class Namespace
    {
    }
}

namespace SDK
{
    internal static class Namespace
    {
    }
}

namespace UI
{
    internal static class Namespace
    {
    }
}
