/*
 * Sizes a loading sprite against a 960x640 reference and destroys itself once the mobile loading
 * UI becomes visible.
 */
using UnityEngine;

public class loadingScreen : MonoBehaviour {

    public MWSimpleSprite m_spr;
    Vector2 ScreenSize;

    void Awake() {
        Vector2 standardSize = new Vector2(960, 640);
        float realRatio = (float)Screen.width / (float)Screen.height;
        //width : height
        if (realRatio >= (standardSize.x / standardSize.y)){
            ScreenSize = new Vector2(standardSize.y * Screen.width / Screen.height, standardSize.y);
        }
        else
        {
            ScreenSize = new Vector2(standardSize.x, standardSize.x * Screen.height / Screen.width);
        }

        m_spr.m_size.x = ScreenSize.x;
        // Sprite height is forced to 16:9 of the computed width, so 1137.8 gives 640.
        m_spr.m_size.y = m_spr.m_size.x * 9 / 16;

    }

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        if(LoadingUIMobile.Instance != null && LoadingUIMobile.Instance.Visible)
            Destroy(this.gameObject);
    }
}
