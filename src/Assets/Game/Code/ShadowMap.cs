/*
 * Gives the view a simple real-time shadow map. Awake sets up a hidden orthographic camera that
 * draws into one shared render texture, and adds a ShadowReceiver to the renderers under the
 * TegraShadow objects. Each frame, Update moves the camera to follow the camera focus, renders the
 * DynamicLighting layer, and publishes the shadow view-projection matrix that receivers read.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShadowMap : MonoBehaviour {
	public static Matrix4x4 m_matShadowViewProj;
	public static RenderTexture m_rt;
	public static Shader m_shader;
	// Use this for initialization
	void Awake () {

		if ( m_rt == null )
		{
			// The texture is static and only made once, so every ShadowMap instance draws into the
			// same 1024x512 target, with no depth buffer.
			m_rt = new RenderTexture(1024, 512, 0, RenderTextureFormat.Default);
		}
		
		gameObject.AddComponent<Camera>();
		camera.isOrthoGraphic = true;
		camera.targetTexture = m_rt;
		camera.clearFlags = CameraClearFlags.Color;
		camera.near = 1;
		camera.far = 100;
		// Only objects on the DynamicLighting layer are drawn into the map.
		camera.cullingMask = 1 << LayerMask.NameToLayer("DynamicLighting");
		camera.backgroundColor = new Color(0,0,0,0);
		camera.aspect = 16f / 9f;
		camera.orthographicSize = 10;
		// The camera is kept disabled so Unity never renders it on its own; Update renders it
		// explicitly with RenderWithShader.
		camera.enabled = false;
		
		transform.rotation =Quaternion.Euler(56, 315, 330);
		m_shader = Shader.Find("M/ShadowMap");
	
		List<GameObject> list = new List<GameObject>();
		GameObject go = GameObject.Find("/TegraShadow");
		if ( go != null )
		{
			list.Add(go);
		}
		go = GameObject.Find("/AssetTegra/TegraShadow");
		if ( go != null )
		{
			list.Add(go);
		}
		
		// setup shadow reciver
		foreach (GameObject item in list)
		{
			Renderer[] rends = item.GetComponentsInChildren<Renderer>();
			foreach ( Renderer r in rends)
			{
				// Particle renderers and renderers using the M/Terrain Mesh shader get no
				// receiver.
				if ( r.GetComponent<ParticleSystem>() != null )
					continue;
				
				if ( r.material.shader.name == "M/Terrain Mesh" )
					continue;

				r.gameObject.AddComponent(typeof(ShadowReceiver));
			}
		}
	}
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
		Vector3 focusPos = Globals.Instance.CameraController.Focus.transform.position;
		Vector3 diff = transform.rotation * new Vector3(0,0,1);
		// The camera is placed 20 units back along its view direction from the focus, which keeps
		// the focus inside the near 1 to far 100 range.
		Vector3 newpos = focusPos - diff * 20;
		transform.position = newpos;
		camera.RenderWithShader(m_shader, "RenderType");	
	
		Matrix4x4 matView = camera.worldToCameraMatrix;
		Matrix4x4 matProj = camera.projectionMatrix;
		m_matShadowViewProj = matView;
		// Projection times view, so a world point is first moved into camera space and then
		// projected; receivers append their own local-to-world matrix.
		m_matShadowViewProj = matProj * m_matShadowViewProj;
		
	}
}
