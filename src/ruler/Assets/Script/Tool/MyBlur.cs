/*
 * A base for camera image effects that turns itself off on hardware without image effect or render
 * texture support, and builds materials for effect shaders. MyBlur uses it to blur the camera
 * image in two shader passes through a smaller temporary texture.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof (Camera))]
public class MyImageEffectBase : MonoBehaviour {

	protected void Start() {
		if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures) {
			enabled = false;
			return;
		}
	}

	protected Material CheckShaderAndCreateMaterial (Shader shader, Material material) {
		if (shader == null || !shader.isSupported)
			return null;

		// An existing material is reused only if it was built from the same shader. Otherwise a
		// new material is made with DontSave, so it is not saved with the scene.
		if (material && material.shader == shader)
            return material;
                
		material = new Material(shader);
		material.hideFlags = HideFlags.DontSave;
		return material;
	}
}

public class MyBlur : MyImageEffectBase {
    public Shader blurShader;
    private Material mBlurMaterial = null;
    public Material material {
        get {
            mBlurMaterial = CheckShaderAndCreateMaterial(blurShader, mBlurMaterial);
            return mBlurMaterial;
        }
    }

    [Range(1, 8)]
    public int downSample = 2;

    RenderTexture mBuffer;

    void OnRenderImage (RenderTexture src, RenderTexture dest) {
        if (material != null) {
            // For example, 1920x1080 with downSample 2 gives a 960x540 buffer; bilinear filtering
            // smooths both the shrink and the enlarge.
            mBuffer = RenderTexture.GetTemporary(src.width / downSample, src.height / downSample, 0);
            mBuffer.filterMode = FilterMode.Bilinear;
            Graphics.Blit(src, mBuffer, material, 0);
            Graphics.Blit(mBuffer, dest, material, 1);
            RenderTexture.ReleaseTemporary(mBuffer);
        } else {
            // Without a usable shader, the image is copied through unchanged.
            Graphics.Blit(src, dest);
        }
    }
}
