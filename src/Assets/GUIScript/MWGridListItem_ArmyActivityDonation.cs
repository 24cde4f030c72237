using UnityEngine;

/// <summary>
/// 捐赠信息item
/// </summary>
public class MWGridListItem_ArmyActivityDonation : MWGridListItem {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
