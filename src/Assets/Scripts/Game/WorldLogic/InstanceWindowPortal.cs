/*
 * Turns its object into a pointer trigger that raises "gui:instanceWindow" with the current scene
 * ID. This happens when the main player enters it more than one second after Start, or when it is
 * tapped while the player stands within its footprint.
 */
using UnityEngine;
using System ;

public class InstanceWindowPortal : MonoBehaviour
{
    private float m_timer;

    void Start()
    {
        m_timer = 0;
		gameObject.layer = MWLayers.PointerTrigger;
    }

    void Update()
    {
        m_timer += Time.deltaTime;
    }

	private void OnTriggerEnter(Collider other)
    {
		if (m_timer > 1f && other.GetComponent<Actor>() == Globals.Instance.PlayerManager.GetMainPlayer())
		{
			EventManager.Notify("gui:instanceWindow", Globals.Instance.SceneManager.SceneID);
		}
    }
	
	private void InputTouched(InputTouchInfo touch)
	{
		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer() ;
		Collider col = GetComponent<Collider>() ;
		
		Bounds bounds = col.bounds ;
		Vector3 vMin = bounds.min ;
		// Stretching the bounds 100 units down and up makes the containment test depend only on
		// the player's horizontal position.
		vMin.y -= 100 ;
		bounds.min = vMin ;
		Vector3 vMax = bounds.max ;
		vMax.y += 100 ;
		bounds.max = vMax ;
		
		if (bounds.Contains(actor.transform.position))
		{
			touch.m_block = true ;
			EventManager.Notify("gui:instanceWindow", Globals.Instance.SceneManager.SceneID);
		}
		else
		{
			touch.m_block = false ;
		}
	}
}
