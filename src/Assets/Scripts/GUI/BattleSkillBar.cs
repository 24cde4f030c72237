/*
 * Animates an energy bar toward a 0 to 1 fraction set through Energy, resizing both the fill
 * sprite and its effect sprite at up to 3 fractions per second.
 */
using UnityEngine;

public class BattleSkillBar : MonoBehaviour
{
	MWSprite energyfill;
	MWSprite fillfx;
	
	public static float MAX_ENERGYWIDTH = 330;
	// Use this for initialization
	void Awake () {
		energyfill = transform.Find("energyBar/fill").GetComponent<MWSprite>();
		fillfx = transform.Find("energyBar/fill/fx").GetComponent<MWSprite>();
		
		// The static width is overwritten with the fill's width from the scene, and that value is
		// shared by all instances.
		MAX_ENERGYWIDTH = energyfill.m_size.x;
		
		currentEnergy = -1;
	}
	
	// Update is called once per frame
	void Update () {
		if (targetEnergy != currentEnergy)
		{
			// For example, at 30 frames per second each step is 0.1, so going from empty to full
			// takes about 10 frames.
			currentEnergy = Mathf.MoveTowards(currentEnergy, targetEnergy, Time.deltaTime * 3);
			energyfill.m_size.x = MAX_ENERGYWIDTH * currentEnergy;
			fillfx.m_size = energyfill.m_size;
		}
	}
	
	float currentEnergy;
	float targetEnergy;
	
	public float Energy
	{
		set {
			float energy = Mathf.Clamp(value, 0.0f, 1.0f);
			targetEnergy = energy;
			// The shader's _Speed value rises with the target; for example, a target of 0.5 gives
			// 5.5.
			fillfx.renderer.material.SetFloat("_Speed", Mathf.Lerp(1, 10, targetEnergy));
		}
	}
}
