/*
 * Shows a health bar whose width is scaled against the width of the prefab it came from. Type must
 * be assigned first: it instantiates the self or other prefab under the child "hp" and records the
 * full width that Hp then scales.
 */
using UnityEngine;


public class ActorTopInfo : MonoBehaviour {
	public MWSprite m_selfHpPrefab;
	public MWSprite m_otherHpPrefab;

	private float m_fullSize;
	private MWSprite m_hp;

    private void Awake()
    {

    }
	// Use this for initialization
	private void Start () {
	
	}
	
	// Update is called once per frame
	private void Update () {
	
	}
	

	public float Hp{
		set{
			// Example: a full width of 100 with value 0.35 gives 35, and any value above 1 clamps
			// to 100.
			m_hp.m_size.x = Mathf.Clamp01(value) * m_fullSize;
		}
	}


	public HpType Type{
		set{
			
			// Only the first assignment creates a bar; later type changes are ignored.
			if(m_hp == null){
				switch(value){
				case HpType.Self:
					m_hp = (Instantiate(m_selfHpPrefab) as MWSprite);
					break;
				case HpType.Others:
					m_hp = (Instantiate(m_otherHpPrefab) as MWSprite);
					break;
				}
				m_hp.transform.parent = transform.Find("hp");
				m_hp.transform.localPosition = Vector3.zero;
				m_fullSize = m_hp.m_size.x;
			}

			
			
		}
	}

	public enum HpType {
		Self,
		Others,
	}
}
