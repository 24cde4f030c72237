/*
 * Draws a horizontal bar with immediate-mode GUI at fX,fY. A background texture fills the full
 * width. Over it, a foreground texture is drawn, shortened to the progress fraction and tinted by
 * sampling a colour strip at that fraction.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    public enum ProgressBarType
    {
        HP,
        MP,
        CP,
    }

    public ProgressBarType pbType;
	public Texture foregroundTexture;
	public Texture backgroundTexture;
	public Texture2D damageTexture;

	[HideInInspector]
    public bool rightSide;
	/// <summary>
	/// Screen position of the bar in GUI coordinates, set from outside since it is hidden in the
	/// inspector.
	/// </summary>
	[HideInInspector]
    public float fX, fY;

    public float fWidth = 70;	// width of bar
	public float fHeight = 10;		// height of bar
	
	private float fProgress = 1f;	// 0 - 1

    public float Progress
    {
        get { return fProgress; }
        set { fProgress = value; }
    }

	
	// Use this for initialization
	void Start ()
	{
	}

	void OnGUI()
	{
		// Out-of-range values set earlier are clamped here, so drawing always uses 0 to 1.
		if (fProgress < 0)
			fProgress = 0;
		if (fProgress > 1)
			fProgress = 1;
        Rect r = new Rect(fX, fY, fWidth, fHeight);
		GUI.DrawTexture(r, backgroundTexture);
		// For example, width 70 at progress 0.5 gives a 35-pixel foreground.
		r.width *= fProgress;
		// The tint comes from damageTexture at u = progress, halfway up, so the colour follows the
		// strip's gradient.
		GUI.color = damageTexture.GetPixelBilinear(fProgress, 0.5f);
		GUI.DrawTexture(r, foregroundTexture);
		// Resetting the colour keeps later GUI drawing from taking on the tint.
		GUI.color = Color.white;
	}
}
