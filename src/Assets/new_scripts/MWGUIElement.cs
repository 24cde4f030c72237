/*
 * Abstract base for GUI elements that holds a render camera and the EZScreenPlacement found in
 * Start. Start then calls SetCamera, which calls CalcWorldUnitsPerScreenPixel. That method sets
 * m_worldUnitsPerScreenPixel to 1. OnReposition runs the same calculation and then the overridable
 * CalcSize. Visible reads and writes renderer.enabled, so it relies on the object having a
 * renderer.
 */
using UnityEngine;

[ExecuteInEditMode]
public abstract class MWGUIElement : PackableStub, IUseCamera
{
    public Camera m_renderCamera;
	protected EZScreenPlacement m_screenPlacer;
	protected float m_worldUnitsPerScreenPixel;

	protected bool m_awake;

	protected virtual void Awake()
	{
		m_awake = true;
	}

	// Use this for initialization
	protected virtual void Start()
	{
		m_screenPlacer = gameObject.GetComponent<EZScreenPlacement>();
		SetCamera();
	}

	// Update is called once per frame
	private void Update()
	{

	}

	private void CalcWorldUnitsPerScreenPixel()
	{
        m_worldUnitsPerScreenPixel = 1;
	}


	public void SetCamera()
	{
		SetCamera(m_renderCamera);
	}

	public void SetCamera(Camera c)
	{
		CalcWorldUnitsPerScreenPixel();
	}

	public virtual void CalcSize() { }

	public Camera RenderCamera
	{
		get { return m_renderCamera; }
		set { m_renderCamera = value; }
	}

    public virtual bool Visible
	{
		get { return renderer.enabled; }
		set { renderer.enabled = value; }
	}
	
	public virtual void OnReposition()
	{
		CalcWorldUnitsPerScreenPixel();
		CalcSize();
	}	
	
}
