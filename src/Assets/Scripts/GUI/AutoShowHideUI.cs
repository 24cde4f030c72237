/*
 * Hides every renderer under m_target until the pointer moves over this object's box collider, and
 * hides them again when the pointer moves off. The class takes part in UI input as an IUIObject:
 * GetControl hands back this object, and OnInput sets m_visible on MOVE and MOVE_OFF events. The
 * renderers are changed only when that value differs from the one applied last.
 */
using System;
using UnityEngine;

/// <summary>
/// Turn off target's renderers if mouse move out of collider. 
/// </summary>
[RequireComponent(typeof(UnityEngine.BoxCollider))]
public class AutoShowHideUI : MonoBehaviour, IUIObject, IEZDragDrop
{
	/// <summary>
	/// This is the root whose renderers, its own included, are toggled. When it is null, input
	/// still updates m_visible, but nothing is shown or hidden.
	/// </summary>
	public GameObject		m_target;
	
	/// <summary>
	/// The object starts hidden regardless of how the renderers are set in the scene.
	/// </summary>
	void Awake()
	{
		m_visible = false;
		if (m_target != null)
		{
			var renderers = m_target.GetComponentsInChildren<Renderer>();
			foreach (var r in renderers)
			{
				r.enabled = m_visible;
			}
		}		
	}
	
	private bool m_visible;
	/// <summary>
	/// This is the state last applied to the renderers. It starts false to match the hidden state
	/// Awake sets, so the first MOVE counts as a change.
	/// </summary>
	private bool m_visibleOld;

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
	
	#region IUIObject implementation
	public bool controlIsEnabled
	{
		get
		{
			throw new System.NotImplementedException();
		}
		set
		{
			throw new System.NotImplementedException();
		}
	}
	
	public bool DetargetOnDisable
	{
		get
		{
			throw new System.NotImplementedException();
		}
		set
		{
			throw new System.NotImplementedException();
		}
	}
	
	/// <summary>
	/// Returning this makes the object itself the control that receives pointer input through
	/// OnInput.
	/// </summary>
	public IUIObject GetControl (ref POINTER_INFO ptr)
	{
		return this;
	}
	
	public IUIContainer Container
	{
		get
		{
			throw new System.NotImplementedException();
		}
		set
		{
			throw new System.NotImplementedException();
		}
	}
	
	/// <summary>
	/// These members hide the MonoBehaviour ones with new, and each returns the same value as the
	/// base member.
	/// </summary>
	public new GameObject gameObject
	{
		get { return base.gameObject; }
	}
	
	public new Transform transform
	{
		get { return base.transform; }
	}
	
	public new string name
	{
		get { return base.name; }
	}
	
	public bool RequestContainership (IUIContainer cont)
	{
		return false;
	}
	
	public  bool GotFocus ()
	{
		return false;
	}
	
	/// <summary>
	/// Event types other than MOVE and MOVE_OFF leave m_visible unchanged; for example, a press
	/// keeps the current visibility.
	/// </summary>
	public  void OnInput (POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE)
		{
			m_visible = true;
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF)
		{
			m_visible = false;
		}
		
		// The renderers are walked only when visibility flips, so repeated MOVE events over the
		// collider cost one comparison each.
		if (m_visibleOld != m_visible)
		{
			m_visibleOld = m_visible;
			if (m_target != null)
			{
				// The renderers are fetched on every change rather than cached, so children added
				// after Awake are still covered.
				var renderers = m_target.GetComponentsInChildren<Renderer>();
				foreach (var r in renderers)
				{
					r.enabled = m_visible;
				}
			}
		}
		
	}
	
	public  void SetInputDelegate (EZInputDelegate del)
	{
		throw new System.NotImplementedException();
	}
	
	public  void AddInputDelegate (EZInputDelegate del)
	{
		throw new System.NotImplementedException();
	}
	
	public  void RemoveInputDelegate (EZInputDelegate del)
	{
		throw new System.NotImplementedException();
	}
	
	public  void SetValueChangedDelegate (EZValueChangedDelegate del)
	{
		throw new System.NotImplementedException();
	}
	
	public  void AddValueChangedDelegate (EZValueChangedDelegate del)
	{
		throw new System.NotImplementedException();
	}
	
	public  void RemoveValueChangedDelegate (EZValueChangedDelegate del)
	{
		throw new System.NotImplementedException();
	}
	
	public object Data
	{
		get
		{
			throw new System.NotImplementedException();
		}
		set
		{
			throw new System.NotImplementedException();
		}
	}
	
	/// <summary>
	/// Always reports false, so this object claims it cannot be dragged and is not dragging.
	/// </summary>
	public bool IsDraggable
	{
		get
		{
			return false;
		}
		set
		{
			throw new System.NotImplementedException();
		}
	}
	
	public LayerMask DropMask
	{
		get
		{
			throw new System.NotImplementedException();
		}
		set
		{
			throw new System.NotImplementedException();
		}
	}
	
	public bool IsDragging
	{
		get
		{
			return false;
		}
		set
		{
			throw new System.NotImplementedException();
		}
	}
	
	public GameObject DropTarget
	{
		get
		{
			throw new System.NotImplementedException();
		}
		set
		{
			throw new System.NotImplementedException();
		}
	}
	
	public bool DropHandled
	{
		get
		{
			throw new System.NotImplementedException();
		}
		set
		{
			throw new System.NotImplementedException();
		}
	}
	
	public float DragOffset
	{
		get
		{
			throw new System.NotImplementedException();
		}
		set
		{
			throw new System.NotImplementedException();
		}
	}
	
	public EZAnimation.EASING_TYPE CancelDragEasing
	{
		get
		{
			throw new System.NotImplementedException();
		}
		set
		{
			throw new System.NotImplementedException();
		}
	}
	
	public float CancelDragDuration
	{
		get
		{
			throw new System.NotImplementedException();
		}
		set
		{
			throw new System.NotImplementedException();
		}
	}
	
	public void DragUpdatePosition (POINTER_INFO ptr)
	{
		throw new System.NotImplementedException();
	}
	
	public void CancelDrag ()
	{
		throw new System.NotImplementedException();
	}
	
	public void OnEZDragDrop_Internal (EZDragDropParams parms)
	{
		throw new System.NotImplementedException();
	}
	
	public void AddDragDropDelegate (EZDragDropDelegate del)
	{
		throw new System.NotImplementedException();
	}
	
	public void RemoveDragDropDelegate (EZDragDropDelegate del)
	{
		throw new System.NotImplementedException();
	}
	
	public void SetDragDropDelegate (EZDragDropDelegate del)
	{
		throw new System.NotImplementedException();
	}
	
	public void SetDragDropInternalDelegate (EZDragDropHelper.DragDrop_InternalDelegate del)
	{
		throw new System.NotImplementedException();
	}
	
	public void AddDragDropInternalDelegate (EZDragDropHelper.DragDrop_InternalDelegate del)
	{
		throw new System.NotImplementedException();
	}
	
	public void RemoveDragDropInternalDelegate (EZDragDropHelper.DragDrop_InternalDelegate del)
	{
		throw new System.NotImplementedException();
	}
	
	public EZDragDropHelper.DragDrop_InternalDelegate GetDragDropInternalDelegate ()
	{
		throw new System.NotImplementedException();
	}
	#endregion
}
