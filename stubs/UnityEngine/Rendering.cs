// Stand-in for the Unity engine's rendering pieces (Camera, Renderer, TrailRenderer, Material,
// Shader, textures, Graphics, GL, SystemInfo): they hold the state their callers set. It renders nothing.
using System;

namespace UnityEngine
{
    public enum FilterMode
    {
        Bilinear = 1,
    }

    public enum TextureFormat
    {
        RGB24 = 3,
    }

    public class Camera : Behaviour
    {
        public Matrix4x4 projectionMatrix { get; set; } = Matrix4x4.identity;

        public void ResetProjectionMatrix() { projectionMatrix = Matrix4x4.identity; }

        public void ResetWorldToCameraMatrix() { }

        // A plain projection: the point in the camera's frame, from the screen's centre.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            // Unlike Unity, this stub applies no projection matrix, field of view or perspective
            // divide, so a point one unit off the camera's axis lands one pixel from the screen's
            // centre.
            return new Vector3(Screen.width * 0.5f + local.x, Screen.height * 0.5f + local.y, local.z);
        }
    }

    public class Renderer : Component
    {
        Material mMaterial;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get
            {
                if (mMaterial == null)
                {
                    mMaterial = new Material((Shader)null) { name = name + " (Instance)" };
                }
                return mMaterial;
            }
            set { mMaterial = value; }
        }
    }

    public class TrailRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        public bool isSupported { get { return true; } }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; } = 2000;
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        /// <summary>
        /// Returns an empty array in this stub, unlike Unity, which returns the texture's pixels
        /// encoded as PNG bytes.
        /// </summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public class RenderTexture : Texture
    {
        RenderTexture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public FilterMode filterMode { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height); }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public static class GL
    {
        public static void SetRevertBackfacing(bool revertBackFaces) { }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects { get { return true; } }

        public static bool supportsRenderTextures { get { return true; } }
    }
}
