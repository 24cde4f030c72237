/*
 * Draws floating text labels above game objects with immediate-mode GUI. AddElement queues a label
 * with the manager's lifetime. Each OnGUI pass projects the object's position to the screen, draws
 * the text, moves it up and counts down its lifetime.
 */
using UnityEngine;
using System.Collections;
using System.Security.Policy;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Per-label state: the anchor object, how far it has risen in pixels, its text, and its remaining
/// seconds.
/// </summary>
public class ElementProperty
{
    public GameObject go;
    public float fDeltaY = 0f;
    public string sInfo = "";
    public float fLivingTime = 2f;
}

public class PopupNumElementManager : MonoBehaviour {

		public GUIStyle myStyle;
		/// <summary>
		/// Created in Start, so AddElement must not be called before this component has started.
		/// </summary>
		private ArrayList m_vElements;
		public float	fLivingTime = 2f;
		public float	fUpSpeed = 1.0f;
		
		// Use this for initialization
		void Start () {
			m_vElements = new ArrayList();
		}
	
		void OnGUI()
		{
			for (int i = 0; i < m_vElements.Count; ++i)
			{
				ElementProperty pElement = m_vElements[i] as ElementProperty;
                // A destroyed anchor compares false. Its entry is skipped and does not age.
                if (pElement.go)
                {
                    if(pElement.fLivingTime <= 0)
                    {
                        m_vElements.RemoveAt(i);
                        // An expired entry is removed and the loop ends for this pass. Entries
                        // after it are drawn on the next OnGUI call.
                        break;
                    }
                    Vector3 targetPos = Camera.main.WorldToScreenPoint(pElement.go.transform.position);
                    // GUI y runs downward, so the screen y is flipped, and fDeltaY is subtracted
                    // to move the text up.
                    GUI.Label(
                        new Rect(targetPos.x, Screen.height - targetPos.y - pElement.fDeltaY, Screen.width, 50), pElement.sInfo, myStyle);
                    ((ElementProperty) m_vElements[i]).fDeltaY += fUpSpeed;
                    ((ElementProperty) m_vElements[i]).fLivingTime -= Time.deltaTime;
                }
			}
		}
		
		public void AddElement(GameObject go, string s)
		{
			ElementProperty element = new ElementProperty();
			element.go = go;
			element.sInfo = s;
			element.fLivingTime = fLivingTime;
			m_vElements.Add(element);
		}
}
