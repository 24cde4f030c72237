/*
 * Runs the character-creation page: the player picks one of the numbered jobs, gets or types a
 * name, previews a rotatable 3D model of the job with its weapon, and sends a create-character
 * request. Awake sets the page layout, loads the surname and given-name lists once into static
 * arrays, wires the buttons and touch pad, and subscribes to network and GUI events. Picking a job
 * restarts a coroutine that loads the needed bundles, polls until they exist, then builds the
 * model and attaches weapons to hand sockets. When the "net:login_end" event arrives the page
 * unsubscribes and destroys itself. Meanwhile Start's coroutine logs clicks to PlayerDataCollector
 * and flushes them about once a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ixtador;

// 人物创建界面
public class BuildCharMobile : MWGUIPageMobile
{
    /// <summary>
    /// Set true in Awake and back to false in OnDestroy, so it is true exactly while a page
    /// instance exists.
    /// </summary>
    public static bool m_isBuilding = false;

    /// <summary>
    /// Set true in Awake; nothing in this class resets it.
    /// </summary>
    public static bool m_built = false;

    public MWTextField m_input;

    public UIButton m_btnRnd;

    public UIButton m_btnOk;

    public UIButton[] m_btnSelect;

    public MWSuperLabel m_txtInfo;

    public PackedSprite m_frame;

    public PackedSprite m_inputBg;

    public TouchPad m_touchPad;
    /// <summary>
    /// 名
    /// </summary>
    private static string[] m_ming;

    /// <summary>
    /// 姓
    /// </summary>
    private static string[] m_xing;

    /// <summary>
    /// Starts at 0, which no select button uses, so the first SetJobId(1) call in Awake gets past
    /// its same-id guard.
    /// </summary>
    private int m_currentJobId;

    private ISubscriber m_subNetError;

    private ISubscriber m_subLoginEnd;

    private ISubscriber m_subBtnClick;

    /// <summary>
    /// Current Y rotation of the preview model in degrees, kept in the range 0 to 360 by the touch
    /// handler.
    /// </summary>
    private float m_currentRot = 0f;

    private GameObject m_currentModel;

    private GameObject m_leftWeapon;

    private GameObject m_rightWeapon;

    /// <summary>
    /// Handle of the running DoSetModel coroutine, kept so SetModel can stop an older load before
    /// starting a new one.
    /// </summary>
    private IEnumerator m_setModelRoutine;

    protected override void Awake()
    {
        // Set before base.Awake, so the flag is already true while the base page initialises.
        m_isBuilding = true;
        base.Awake();
        transform.localPosition = new Vector3(0, 0, MWGUIManagerMobile.m_guiz_BuildChar);
        m_frame.transform.localPosition = new Vector3(MWGUIManagerMobile.ScreenHalfSize.x - m_frame.width, MWGUIManagerMobile.ScreenHalfSize.y, 0);
        //input bg
        Vector3 pos = m_inputBg.transform.localPosition;
        // Places the input background 5 units above the bottom edge of the screen, measured from
        // the centre.
        pos.y = -MWGUIManagerMobile.ScreenHalfSize.y + m_inputBg.height + 5;
        m_inputBg.transform.localPosition = pos;
        //清空
        m_txtInfo.Text = string.Empty;
        m_input.Text = "";


        m_built = true;
        //读取表原始内容，解析出名字用的数据
        if (m_ming == null)
        {
            // The split arrays are static, so they are parsed once and shared by later pages;
            // commas separate the entries and empty pieces are dropped.
            m_ming = Globals.Instance.GUIManagerMobile.m_ming.text.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        }
        if (m_xing == null)
        {
            m_xing = Globals.Instance.GUIManagerMobile.m_xing.text.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        //创建角色
        m_btnOk.SetValueChangedDelegate(delegate(IUIObject obj)
        {
            // A blank or whitespace-only name does nothing, and no message is shown.
            if (m_input.Text.Trim() == string.Empty)
            {
                return;
            }
            string nName = Globals.Instance.SensitiveWordTable.GetWord(m_input.Text);
            // Both the character check and the sensitive-word check run on the GetWord result;
            // either failing shows the invalid-name box and sends nothing.
            if (m_input.m_textLabel.HasInvalidChar(nName) || !Globals.Instance.SensitiveWordTable.CheckUserNameValid(nName))
            {
                Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "无效的用户名", MessageBoxMobile.ButtonType.OK);
                return;
            }

            // check name length
            if (!CheckUserNameTooLong(nName))
            {
                Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "用户名过长", MessageBoxMobile.ButtonType.OK);
                return;
            }

            // While an earlier create request is still waiting for the server, further presses are
            // ignored and only a no-display hint is added.
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_CreateChar))
            {
                ErrorHint.AddNoDisplay();
                return;
            }
            Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_CreateChar);
            // The request sends the raw input text rather than nName, and the job id cast to
            // JobType.
            NetSender.Instance.SendCreateChar(m_input.Text, (JobType)m_currentJobId);
            Debug.Log("create char: " + m_input.Text);
        });



        m_subNetError = EventManager.Subscribe("net:error");
        m_subNetError.Handler = delegate(object[] args)
        {
            int id = (int)args[0];
            // Only error id -1201 is handled, and it is only logged; every other error id is
            // ignored here.
            if (id == -1201)
            {
                Debug.Log("player name already exist");
            }
        };

        m_btnRnd.SetValueChangedDelegate(delegate(IUIObject obj)
        {
            m_input.Text = GetRndName();
        });

        for (int i = 0; i < m_btnSelect.Length; i++)
        {
            // Copied into a fresh local on each pass so that each delegate captures its own value:
            // button i selects job i + 1.
            int id = i + 1;
            m_btnSelect[i].SetValueChangedDelegate(delegate(IUIObject o)
            {
                SetJobId(id);
            });
        }
        // Makes job 1 the default and loads its model on page open.
        SetJobId(1);

        m_subLoginEnd = EventManager.Subscribe("net:login_end");
        m_subLoginEnd.Handler = OnLoginEnd;
        m_subBtnClick = EventManager.Subscribe("gui:button_click");
        // OnBtnClick casts args[0] to UIButton, so every "gui:button_click" publisher must pass
        // the button first.
        m_subBtnClick.Handler = OnBtnClick;

        // GetRndName indexes both arrays with Random.Range(0, Length); if either list parsed to
        // empty, Range(0, 0) returns 0 and the indexing throws.
        m_input.Text = GetRndName();

        // on moving
        m_touchPad.m_touchMoveDelegate = delegate(Vector3 delta)
        {
            if (m_currentModel != null)
            {
                // Horizontal drag turns the model, scaled by frame time. For example, rotation 10,
                // delta.x 20 and deltaTime 0.02 give 10 - 20 = -10, which Repeat wraps to 350.
                m_currentRot -= delta.x * 50.0f * Time.deltaTime;
                m_currentRot = Mathf.Repeat(m_currentRot, 360.0f);
                m_currentModel.transform.localRotation = Quaternion.Euler(0, m_currentRot, 0);
            }
        };
    }



    /// <summary>
    /// Returns true when the name fits the length limits. Characters below 256 count in num1 and
    /// all others in num2.
    /// </summary>
    private bool CheckUserNameTooLong(string s)
    {
        int num1 = 0;
        int num2 = 0;
        foreach (var c in s)
        {
            if (c < 256) //256以下为ANSI字符，包括英文字母、数字等
            {
                ++num1;
            }
            else
            {
                ++num2;
            }
        }

        // With any character at or above 256 the whole name is limited to 6 characters; a name
        // made only of characters below 256 may have up to 9. For example, "ab" plus 2 such
        // characters gives 2 + 2 = 4, which passes; 4 plus 3 gives 7, which fails; 10 characters
        // below 256 fail the num1 check.
        if (num2 > 0)
        {
            num2 += num1;
        }

        if (num2 > 6)
        {
            return false;
        }

        if (num1 > 9)
        {
            return false;
        }

        return true;
    }
    
    protected override void Start()
    {
        base.Start();
        // DoDataCollect loops forever and stops only when this object is destroyed.
        StartCoroutine(DoDataCollect());
    }

    string GetRndName()
    {
        string xing = m_xing[Random.Range(0, m_xing.Length)];
        string ming = m_ming[Random.Range(0, m_ming.Length)];
        return xing + ming;
    }


    void OnBtnClick(object[] args)
    {
        UIButton btn = (UIButton)args[0];
        PlayerDataCollector.Instance.AddClickGUI(Input.mousePosition, btn);
    }

    void OnLoginEnd(object[] args)
    {
        m_subLoginEnd.Unsubscribe();
        m_subNetError.Unsubscribe();
        m_subBtnClick.Unsubscribe();
        PlayerDataCollector.Instance.AddGameState("buildchar_ok", true);
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (m_subBtnClick != null)
        {
            m_subBtnClick.Unsubscribe();
        }
        if (m_subNetError != null)
        {
            m_subNetError.Unsubscribe();
        }
        if (m_subLoginEnd != null)
        {
            m_subLoginEnd.Unsubscribe();
        }
        m_isBuilding = false;
    }

    void SetJobId(int id)
    {
    	// Re-selecting the current job does nothing, so the model is not reloaded.
    	if(m_currentJobId == id)
    	{
    		return;
    	}
    	
        m_currentJobId = id;
        string weaponLeft = string.Empty;
        string weaponRight = string.Empty;

        CharacterData cData = Globals.Instance.CharacterTable.GetCharacter(id);

        // Jobs 1 to 4 each get one weapon, on the right hand for job 1 and on the left for the
        // others; any other id gets no weapon.
        switch (m_currentJobId)
        {
            case 1:
                weaponRight = "TitanR01";
                break;
            case 2:

                weaponLeft = "fashi01";
                break;
            case 3:
                weaponLeft = "shuangshoufu01";
                break;
            case 4:
                weaponLeft = "gongjian01";
                break;
        }

        // Assumes GetCharacter returns data for every id that reaches here; a null result would
        // throw on this line.
        m_txtInfo.Text = MultiLang.Format("`c4`{0} \n`c1`{1}", cData.m_jobName, cData.m_jobDesc);

        // The second format argument is the number 3 with two-digit padding, so "03" is appended
        // to the table's model name.
        string modelName = string.Format("{0}{1:00}",cData.m_modelName, 3);

        SetModel(modelName, weaponLeft, weaponRight);

        // The selected job's button is disabled and all the others are set back to normal, so the
        // current job can't be pressed again.
        for (int i = 0; i < m_btnSelect.Length; ++i)
        {
            if (m_currentJobId == i + 1)
            {
                m_btnSelect[i].SetControlState( UIButton.CONTROL_STATE.DISABLED);
            }
            else
            {
                m_btnSelect[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
            }
        }

    }

    void SetModel(string modelName, string leftWeapon, string rightWeapon)
    {
        if (m_setModelRoutine != null)
        {
            // Stopping the older load means that, after quick switching, only the most recently
            // selected model is ever built.
            StopCoroutine(m_setModelRoutine);
        }
        m_setModelRoutine = DoSetModel(modelName, leftWeapon, rightWeapon);
        StartCoroutine(m_setModelRoutine);
    }

    IEnumerator DoSetModel(string modelName, string leftWeapon, string rightWeapon)
    {
        // The previous model and weapons are destroyed before any loading starts, so the preview
        // stays empty while bundles load.
        if (m_currentModel != null)
        {
            GameObject.Destroy(m_currentModel);
            m_currentModel = null;
        }

        if (m_leftWeapon != null)
        {
            GameObject.Destroy(m_leftWeapon);
            m_leftWeapon = null;
        }

        if (m_rightWeapon != null)
        {
            GameObject.Destroy(m_rightWeapon);
            m_rightWeapon = null;
        }

        Debug.Log("SetModel: " + modelName);

        List<string> modelBundle = new List<string>();
        // The animation bundle name is "anim_" plus everything before the last underscore, e.g.
        // "abc_x03" gives "anim_abc". The model name must contain an underscore, because
        // Substring(0, -1) throws.
        string anim = "anim_" + modelName.Substring(0, modelName.LastIndexOf('_'));
        modelBundle.Add(anim);
        modelBundle.Add(modelName);
        if (!string.IsNullOrEmpty(leftWeapon))
        {
            modelBundle.Add(leftWeapon);
        }
        if (!string.IsNullOrEmpty(rightWeapon))
        {
            modelBundle.Add(rightWeapon);
        }

        Globals.Instance.BundleManager.LoadCharacterBundles(modelBundle);
        // Polls every 0.1 s until every requested bundle exists; there is no timeout, so the
        // coroutine waits for as long as a bundle is missing.
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            bool isOk = true;
            foreach (string bundleName in modelBundle)
            {
                if (!Globals.Instance.BundleManager.CheckBundleExist(bundleName))
                {
                    isOk = false;
                    break;
                }
            }
            if (isOk)
            {
                break;
            }
        }

        bool bSuccess = false;
        // LoadCharacter receives the whole bundle list and reports success through its out
        // parameter.
        GameObject obj = (GameObject)Instantiate(Globals.Instance.BundleManager.LoadCharacter(modelBundle, out bSuccess));
        if(!bSuccess && obj != null)
        {
            Destroy(obj);
        }
        m_currentModel = obj;

        // The preview model is placed at a fixed world position.
        m_currentModel.transform.position = new Vector3(53, 4, 0);
        if (!string.IsNullOrEmpty(leftWeapon))
        {
            m_leftWeapon = (GameObject)Instantiate(Globals.Instance.BundleManager.LoadWeapon(leftWeapon));
            // Passing true clears whatever is already attached to the socket before the new weapon
            // is parented.
            Equip(m_leftWeapon, "SK_LHand", true);
        }
        if (!string.IsNullOrEmpty(rightWeapon))
        {
            m_rightWeapon = (GameObject)Instantiate(Globals.Instance.BundleManager.LoadWeapon(rightWeapon));
            Equip(m_rightWeapon, "SK_RHand", true);
        }
        Animation animation = m_currentModel.GetComponent<Animation>();
        // The model must have an Animation component that contains a clip named "idle3".
        animation.Play("idle3");
    }

    /// <summary>
    /// Parents obj to the socket named socketName anywhere under the current model, and logs an
    /// error and returns if the socket is missing.
    /// </summary>
    private void Equip(GameObject obj, string socketName, bool removeCurrent)
    {
        GameObject target = GetSocket(m_currentModel, socketName);
        if (target == null)
        {
            MWDebug.LogError("Can't find socket: " + socketName);
            return;
        }
        if (removeCurrent)
        {
            // The children are gathered into an array first, because each DestroyImmediate removes
            // a child at once and would shift the indices of a live loop.
            var children = new GameObject[target.transform.childCount];
            for (int i = 0; i < children.Length; ++i)
            {
                children[i] = target.transform.GetChild(i).gameObject;
            }
            foreach (var child in children)
            {
                DestroyImmediate(child);
            }
        }

        if (obj)
        {
            // The object's world position and rotation and its local scale are read before
            // reparenting and then written back as local values, so the prefab's own placement
            // becomes its offset from the socket.
            Vector3 pos = obj.transform.position;
            Vector3 scale = obj.transform.localScale;
            Quaternion rot = obj.transform.rotation;

            obj.transform.parent = target.transform;
            obj.transform.localPosition = pos;
            obj.transform.localRotation = rot;
            obj.transform.localScale = scale;
        }
    }

    public static GameObject GetSocket(GameObject root, string name)
    {
        GameObject socket = FindChildInObject(root, name);
        return socket;
    }

    /// <summary>
    /// Depth-first search by name: it checks the direct children through Transform.Find first, then
    /// recurses into each child in order, and returns null when no match exists.
    /// </summary>
    public static GameObject FindChildInObject(GameObject parent, string name)
    {

        Transform xx = parent.transform.Find(name);
        if (xx != null)
        {
            return xx.gameObject;
        }
        for (int i = 0; i < parent.transform.childCount; ++i)
        {
            GameObject ret = FindChildInObject(parent.transform.GetChild(i).gameObject, name);
            if (ret != null)
            {
                return ret;
            }
        }
        return null;
    }

    IEnumerator DoDataCollect()
    {
        float timer = 0f;
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                PlayerDataCollector.Instance.AddClick(Input.mousePosition);
            }

            timer += Time.deltaTime;
            // The timer is reset to 0 rather than reduced by one second, so sends happen slightly
            // more than one second apart.
            if (timer > 1f)
            {
                timer = 0f;
                PlayerDataCollector.Instance.CheckAndSendData();
            }    

            yield return null;
        }
    }

}
