/*
 * Before each render, copies the render queue of the bound widget's draw call onto this renderer's
 * own material instance, so the mesh sorts together with that widget.
 */
using UnityEngine;

public class BindRenderQueueToWidget : MonoBehaviour {
	public UIWidget bindTarget;
	
	private Renderer mRenderer;
	private Material mMate;
	private int mRenderQueue;
	
	void Start()
	{
		mRenderer = renderer;
		mMate = mRenderer.material;
	}

    void OnWillRenderObject()
	{
		if( bindTarget == null || bindTarget.drawCall == null || mRenderer == null || mMate == null )
		{
			return;
		}
		mRenderQueue = bindTarget.drawCall.renderQueue;
		mMate.renderQueue = mRenderQueue;
	}
}
