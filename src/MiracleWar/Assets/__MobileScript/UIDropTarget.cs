/*
 * Receives drag-and-drop messages and hands each one to an assignable callback. A drop is marked
 * handled only when the event is DROP and the callback returns true.
 */
using UnityEngine;

[AddComponentMenu("M/GUI/UI Drop Target")]
public class UIDropTarget : MonoBehaviour
{
    public System.Func<EZDragDropParams, UIDropTarget, bool> m_dropCallback;
    public int m_index;

	void Start()
	{
	}

	void Update()
	{
	}

	void OnEZDragDrop( EZDragDropParams parms )
	{
		// Stays false when no callback is set, so the dragged object is then never marked handled.
		bool ret = false;

		if( m_dropCallback != null )
			ret = m_dropCallback( parms, this );

		//tell the object that it has been handled
		if( parms.evt == EZDragDropEvent.DROP && ret )
			parms.dragObj.DropHandled = true;
	}
}
