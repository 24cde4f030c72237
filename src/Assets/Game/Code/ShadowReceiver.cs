/*
 * On Tegra builds, switches each material on this renderer to a shadow-receiving shader, and
 * before each render passes ShadowMap's texture and a local-to-shadow matrix to it.
 */
using UnityEngine;
using System.Collections;

public class ShadowReceiver : MonoBehaviour {
	Camera shadow_cam;
	static Shader m_shader;
	static Shader m_shaderAlpha;
	void Awake () {
		
		if ( !GameDefine.IsTegraVersion )
			return;

		if ( m_shader == null )
		{
			m_shader = Shader.Find("M/ShadowReciever");
			m_shaderAlpha = Shader.Find("M/ShadowReciever_Alpha");			
		}
		
		foreach (Material mat in renderer.materials) 
		{
			// Materials tagged for the Transparent queue get the alpha variant of the shader.
			if ( mat.GetTag("Queue", false) == "Transparent" )
			{
				mat.shader = m_shaderAlpha;
			}
			else
			{
				mat.shader = m_shader;
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		
	}

	public void OnWillRenderObject()
	{
		if ( !GameDefine.IsTegraVersion )
			return;

		Matrix4x4 matLTW = renderer.localToWorldMatrix;
		// Maps this object's local vertices straight into the shadow camera's clip space.
		Matrix4x4 matShadowMap = ShadowMap.m_matShadowViewProj * matLTW;
		
		foreach (Material mat in renderer.materials) {
			mat.SetTexture("_ShadowMap", ShadowMap.m_rt);
			mat.SetMatrix("_LocalToShadowMatrix", matShadowMap);
		}
	}
}
