/*
 * Turns pointer events on this object into movement deltas for m_touchMoveDelegate. OnInput is the
 * only handler: a press starts tracking, and a release or release-off ends it. Each drag event
 * while tracking passes the pointer's input delta to the delegate. The object returns itself from
 * GetControl and reports that it never takes focus. It answers false when asked whether it is
 * draggable or dragging, so it acts as a plain input surface rather than a drag-drop item.
 */
using System;  
using UnityEngine;

public class TouchPad : MonoBehaviour, IUIObject, IEZDragDrop {

	private BoxCollider m_collider;
	/// <summary>
	/// True between a press and the following release on this control. Drag events arriving outside
	/// that span are ignored.
	/// </summary>
	private bool m_isDraging;
	private Vector3 m_lastDragPos;

	/// <summary>
	/// Receives the pointer's input delta for each tracked drag event. It may be left null, in
	/// which case drags are dropped.
	/// </summary>
	public Action<Vector3> m_touchMoveDelegate;

	void Awake() {
		m_collider = GetComponent<BoxCollider>();
		m_isDraging = false;
	}
	
	void Start () {
	
	}

	void Update() {
	
	}


	#region IUIObject member

	public bool controlIsEnabled {
		get {
			throw new NotImplementedException();
		}
		set {
			throw new NotImplementedException();
		}
	}

	public bool DetargetOnDisable {
		get {
			throw new NotImplementedException();
		}
		set {
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Whatever point was hit, this object itself is the control that receives the input.
	/// </summary>
	public IUIObject GetControl(ref POINTER_INFO ptr) {
		return this;
	}

	public IUIContainer Container {
		get {
			throw new NotImplementedException();
		}
		set {
			throw new NotImplementedException();
		}
	}

	public bool RequestContainership(IUIContainer cont) {
		throw new NotImplementedException();
	}

	public bool GotFocus() {
		return false;
	}

	/// <summary>
	/// Event types other than press, release, release-off and drag leave the tracking state
	/// unchanged.
	/// </summary>
	public void OnInput(POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			m_isDraging = true;
		} else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
			m_isDraging = false;
		} else if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG && m_isDraging) {
			if (m_touchMoveDelegate != null) {
				m_touchMoveDelegate(ptr.inputDelta);
			}
		}
	}

	public void SetInputDelegate(EZInputDelegate del) {
		throw new NotImplementedException();
	}

	public void AddInputDelegate(EZInputDelegate del) {
		throw new NotImplementedException();
	}

	public void RemoveInputDelegate(EZInputDelegate del) {
		throw new NotImplementedException();
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del) {
		throw new NotImplementedException();
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del) {
		throw new NotImplementedException();
	}

	public void RemoveValueChangedDelegate(EZValueChangedDelegate del) {
		throw new NotImplementedException();
	}

	public object Data {
		get {
			throw new NotImplementedException();
		}
		set {
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Reports false so the object is not treated as a drag-drop item.
	/// </summary>
	public bool IsDraggable {
		get {
			return false;
		}
		set {
			throw new NotImplementedException();
		}
	}

	public LayerMask DropMask {
		get {
			throw new NotImplementedException();
		}
		set {
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Reports false; the drag state is held in m_isDraging instead.
	/// </summary>
	public bool IsDragging {
		get {
			return false;
		}
		set {
			throw new NotImplementedException();
		}
	}

	public GameObject DropTarget {
		get {
			throw new NotImplementedException();
		}
		set {
			throw new NotImplementedException();
		}
	}

	public bool DropHandled {
		get {
			throw new NotImplementedException();
		}
		set {
			throw new NotImplementedException();
		}
	}

	public float DragOffset {
		get {
			throw new NotImplementedException();
		}
		set {
			throw new NotImplementedException();
		}
	}

	public EZAnimation.EASING_TYPE CancelDragEasing {
		get {
			throw new NotImplementedException();
		}
		set {
			throw new NotImplementedException();
		}
	}

	public float CancelDragDuration {
		get {
			throw new NotImplementedException();
		}
		set {
			throw new NotImplementedException();
		}
	}

	public void DragUpdatePosition(POINTER_INFO ptr) {
		throw new NotImplementedException();
	}

	public void CancelDrag() {
		throw new NotImplementedException();
	}

	public void OnEZDragDrop_Internal(EZDragDropParams parms) {
		throw new NotImplementedException();
	}

	public void AddDragDropDelegate(EZDragDropDelegate del) {
		throw new NotImplementedException();
	}

	public void RemoveDragDropDelegate(EZDragDropDelegate del) {
		throw new NotImplementedException();
	}

	public void SetDragDropDelegate(EZDragDropDelegate del) {
		throw new NotImplementedException();
	}

	public void SetDragDropInternalDelegate(EZDragDropHelper.DragDrop_InternalDelegate del) {
		throw new NotImplementedException();
	}

	public void AddDragDropInternalDelegate(EZDragDropHelper.DragDrop_InternalDelegate del) {
		throw new NotImplementedException();
	}

	public void RemoveDragDropInternalDelegate(EZDragDropHelper.DragDrop_InternalDelegate del) {
		throw new NotImplementedException();
	}

	public EZDragDropHelper.DragDrop_InternalDelegate GetDragDropInternalDelegate() {
		throw new NotImplementedException();
	}


	#endregion

	#region IUIObject 属性的显式接口实现
	/// <summary>
	/// Explicit IUIObject members that hand back the MonoBehaviour's own gameObject, transform and
	/// name.
	/// </summary>
	GameObject IUIObject.gameObject
	{
		get { return base.gameObject; }
	}

	Transform IUIObject.transform
	{
		get { return base.transform; }
	}

	string IUIObject.name
	{
		get { return base.name; }
	}

	#endregion

}
