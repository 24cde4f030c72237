using UnityEngine;

public class PlayIconOfBtn : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Falls back to the "errorImg" animation when the named one does not exist.
    /// </summary>
    public void SetIcon(string iconName)
    {
        PackedSprite btn = transform.GetComponent<PackedSprite>();
        if (btn.GetAnim(iconName) == null)
        {
            btn.PlayAnim("errorImg");
            return;
        }
        btn.PlayAnim(iconName);
    }
}
