/*
 * Turns a mouse click or screen touch into world actions by raycasting from the main camera. It
 * receives OnMouseOrTouchDown messages such as those that TriggerOnMouseOrTouchInput sends to its
 * own GameObject. Pointer-trigger colliders are tested first and may consume the press or let it
 * fall through to the ground. Otherwise a hit on ground, an NPC or a teammate decides whether the
 * player walks, talks or selects. Ground moves spawn a short-lived click marker. A hold-to-steer
 * path (DoFreeMouse, FreeMouseMove, StopFreeMouse) draws a direction line while a touch is held.
 * The static bLockInput, shared by all instances, can switch off press handling entirely.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Passed to a collider's InputTouched handler. Because it is a class, the handler's changes are
/// visible to the caller afterwards. m_block defaults to true, so a handler that leaves it alone
/// consumes the press, and setting it to false lets the press reach the ground.
/// </summary>
public class InputTouchInfo
{
	public bool		m_block = true;
}

public class HandleInputMsg : MonoBehaviour
{
    private const float FreeMouseThreshold = 1f;

    private const float MovingLength = 10f;

    private Actor m_mainActor;

    /// <summary>
    /// Seconds a press must be held before DoFreeMouse switches to steering.
    /// </summary>
    float fFreeMouseTime = 1f;
    /// <summary>
    /// Countdown that is reset to zero whenever the steering direction turns by 3 degrees or more.
    /// </summary>
    float fFreeMouseC2SDeltaTime = 0.5f;
    bool bFreeMouseState;
    bool bDown;
    Vector3 v3FreeMouseDir = Vector3.zero;

    private FreeMouseLine freemouseLine;

    private Actor m_focusNpc;

    private Actor m_highlightActor;

    private float m_freeMouseTimer;

    private bool m_freeMouseMoving;

    private bool m_keyboardMove;

    private bool m_keyboardMoving;

    private bool m_movingFlg;

    private Vector3 m_currentFreeMouseDir = Vector3.forward;

    private Vector3 m_currentKeyboardMoveDir = Vector3.forward;

    private float m_movingTime = -1f;

    float m_angleChangeTime;
    bool m_angleChangeFlg;
    
    private Vector3 m_targetPos = Vector3.forward;

    struct TriggerBind
    {
        public KeyCode      m_key ;
        public UITrigger    m_trigger ;
    }
    private List<TriggerBind> m_triggers = new List<TriggerBind>();
    
    private void BindTrigger(KeyCode key, UITrigger trigger)
    {
        m_triggers.Add(new TriggerBind() { m_key = key, m_trigger = trigger }) ;
    }   
    

    /// <summary>
    /// Registers the keyboard shortcuts, each key paired with the UI trigger it stands for.
    /// </summary>
    void Awake()
    {
        BindTrigger(KeyCode.C, UITrigger.Character);
        BindTrigger(KeyCode.B, UITrigger.Bag);
        BindTrigger(KeyCode.F, UITrigger.Enhance);
        BindTrigger(KeyCode.T, UITrigger.Talent);
        BindTrigger(KeyCode.Q, UITrigger.Quest);
        BindTrigger(KeyCode.X, UITrigger.Stone);
        BindTrigger(KeyCode.R, UITrigger.Skill);
        BindTrigger(KeyCode.H, UITrigger.Pet);
        BindTrigger(KeyCode.E, UITrigger.KeYin);
        BindTrigger(KeyCode.V, UITrigger.Social);
        BindTrigger(KeyCode.G, UITrigger.JunTuan);
        BindTrigger(KeyCode.Z, UITrigger.Rest);
        BindTrigger(KeyCode.Space, UITrigger.NPCTalk);
	}

    void Start()
    {
        // The main actor is looked up among this object's children and handed to LocalLogic as the
        // main player.
        m_mainActor = GetComponentInChildren<Actor>();

        freemouseLine = gameObject.GetComponent<FreeMouseLine>();

        Globals.Instance.LocalLogic.SetMainPlayer(m_mainActor);
    }

    void Update()
    {
        if (Globals.ME == null)
        {
            return;
        }
    }

    public void WasdMoveTo(Vector3 pos)
    {
        // Forwards the move when no angle change is pending, or when one has been pending for more
        // than 0.5; in both cases the pending flag is then cleared.
        if ((m_angleChangeTime > 0.5f && m_angleChangeFlg)
            || !m_angleChangeFlg)
        {
            m_angleChangeFlg = false;
            Globals.Instance.LocalLogic.WasdMoveTo(pos);
        }
    }
    
    /// <summary>
    /// Static, so locking from anywhere blocks press handling on every instance.
    /// </summary>
    static bool bLockInput = false ;
    public static void LockInput(bool bLock)
    {
        bLockInput = bLock ;
    }

	void OnMouseOrTouchDown()
    {
        // A press is ignored while an IMGUI control holds the pointer, input is locked, the
        // pointer is over UI, or a cutscene runs.
        if (GUIUtility.hotControl != 0 || bLockInput)
            return ;

		if (UIManager.instance.DidAnyPointerHitUI())
		{
			return ;
		}
		
		if (Cutscene.ms_isRunning)
		{
			return ;
		}
		
        Vector3 pos = Vector3.zero;

            // The first touch takes priority over the mouse position whenever any finger is down.
            if (Input.touchCount > 0)
                pos = Input.GetTouch(0).position;
            else
                pos = Input.mousePosition;

        // Every accepted press clears the pending hyper NPC and stage targets.
        Globals.Instance.LocalLogic.m_hyperNpc = -1;
        Globals.Instance.LocalLogic.m_hyperStage = -1;
        Collider collider = null;
        // The first cast looks only at pointer triggers, so a trigger such as a portal wins over
        // the ground behind it.
        Vector3 destPoint = GetPlacementPoint(pos.x, pos.y, out collider, MWLayers.PointerTriggerMask);
        if (collider != null)
        {
            InputTouchInfo info = new InputTouchInfo() ;
            collider.SendMessage("InputTouched", info) ;
            
            if (!info.m_block)
            {
                // Fall-through cast against ground only; the player moves only if that cast also
                // hits something.
                destPoint = GetPlacementPoint(pos.x, pos.y, out collider, MWLayers.GroundMask);
                if (collider != null)
                {
                    Globals.Instance.LocalLogic.MoveTo(destPoint);

                        ShowClickCursor(destPoint);
                }
            }
            // Selection is cleared whenever a trigger was hit, whether or not it blocked the
            // press.
            Globals.Instance.GUIManagerMobile.MainUI.SetSelectedChar(null);
        }
        else
        {
            destPoint = GetPlacementPoint(pos.x, pos.y, out collider, MWLayers.GroundMask | MWLayers.NPCMask);
            // A press that hits neither ground nor an NPC does nothing; a hit there also hides the
            // enter-copy button first.
            if (!collider)
            {
                return;
            }
            GUIListener GUIListenerObj = FindObjectOfType(typeof(GUIListener)) as GUIListener;
            if (GUIListenerObj != null)
            {
                GUIListenerObj.ShowEnterCopyBtn(false);
            }

            if (collider.gameObject.layer == MWLayers.Ground)
            {
                Globals.Instance.LocalLogic.MoveTo(destPoint);

                ShowClickCursor(destPoint);
                Globals.Instance.GUIManagerMobile.MainUI.SetSelectedChar(null);
                Globals.Instance.GUIManagerMobile.MainUI.Dock.CloseDock();
            }
            else if (collider.gameObject.layer == MWLayers.NPC)
            {
                Actor actor = collider.gameObject.GetComponent<Actor>();
                // Invisible NPCs ignore the press.
                if (actor.Visible)
                {
                    Globals.Instance.LocalLogic.ClickTalkNpc(actor);

                    Globals.Instance.GUIManagerMobile.MainUI.SetSelectedChar(null);
                    Globals.Instance.GUIManagerMobile.MainUI.Dock.CloseDock();
                }
            }
            else if (collider.gameObject.layer == MWLayers.MainCharacter) // 队友
            {
                Actor actor = collider.gameObject.GetComponent<Actor>();
                // An actor with m_jobID below 10 that is not the local player becomes the
                // selection. Otherwise the player walks to that actor's position as if the ground
                // there had been clicked.
                if(actor.m_Property.m_jobID < 10 && !actor.IsMainPlayer)
                    Globals.Instance.GUIManagerMobile.MainUI.SetSelectedChar(actor);
                else
                {
                    Globals.Instance.LocalLogic.MoveTo(actor.transform.position);
                    ShowClickCursor(actor.transform.position);
                    Globals.Instance.GUIManagerMobile.MainUI.SetSelectedChar(null);
                    Globals.Instance.GUIManagerMobile.MainUI.Dock.CloseDock();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing while a BattleRecord plays. Otherwise it spawns the click prefab 0.05 above the
    /// hit point and gives it a predicate that counts down from 1 by the frame time. The predicate
    /// returns true once the remaining time drops below zero, which is about one second at any
    /// frame rate.
    /// </summary>
    private void ShowClickCursor(Vector3 pos)
    {
        if (BattleRecord.m_isPlaying)
        {
            return;
        }

        GameObject cursorPrefab = Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "Comm_Click", false);

        GameObject cursorInst = Instantiate(cursorPrefab) as GameObject;

        pos.y += 0.05f;

        cursorInst.transform.position = pos;

        AutoDestroyObject autoDestroy = cursorInst.AddComponent<AutoDestroyObject>();

        autoDestroy.m_data = 1f;
        autoDestroy.m_match = delegate(AutoDestroyObject o)
        {
            float dur = (float)autoDestroy.m_data;
            dur -= Time.deltaTime;

            if (dur < 0)
            {
                return true;
            }
            autoDestroy.m_data = dur;
            return false;
        };

    }

    void OnMouseOrTouchUp()
    {
        
    }

    /// <summary>
    /// Accumulates smoothDeltaTime until the hold reaches fFreeMouseTime, then calls FreeMouseMove
    /// every frame until StopFreeMouse clears bDown.
    /// </summary>
    IEnumerator DoFreeMouse()
    {
        bDown = true;

        float fDownTime = 0f;

        while (bDown)
        {
            if (fDownTime < fFreeMouseTime)
            {
                fDownTime += Time.smoothDeltaTime;
                yield return 0;
            }
            else
            {
                FreeMouseMove();
                yield return 0;
            }
        }
    }

    /// <summary>
    /// Steers only from touch 0. If the raycast misses, steering stops. Otherwise the normalized
    /// direction from the actor to the hit point replaces the stored direction when it differs by 3
    /// degrees or more.
    /// </summary>
    void FreeMouseMove()
    {
        bFreeMouseState = true;

        Vector3 pos = Vector3.zero;
        pos = Input.GetTouch(0).position;

        Collider collider = null;
        Vector3 destPoint = GetPlacementPoint(pos.x, pos.y, out collider, MWLayers.GroundMask | MWLayers.NPCMask|MWLayers.PointerTriggerMask);

        if (!collider)
        {
            StopFreeMouse();
            return;
        }

        Vector3 targetPoint = m_mainActor.transform.position;
        Vector3 newDir = destPoint - targetPoint;
        newDir.Normalize();
        if (Vector3.Angle(v3FreeMouseDir, newDir) >= 3.0f)
        {
            v3FreeMouseDir = newDir;
            fFreeMouseC2SDeltaTime = 0f;
        }

        if (fFreeMouseC2SDeltaTime <= 0f)
        {
        }
        else
            fFreeMouseC2SDeltaTime -= Time.smoothDeltaTime;

        // The line runs from 2 to 6 units along the direction, raised by 1. For example, with the
        // actor at the origin and direction (1,0,0), it runs from (2,1,0) to (6,1,0).
        Vector3 fm1 = targetPoint + newDir * 2;
        Vector3 fm2 = fm1 + newDir * 4;
        fm1.y++; fm2.y++;

        freemouseLine.RenderLine(fm1, fm2);
    }

    

    /// <summary>
    /// Ends a hold. If steering had begun, the actor is told to move to its own position, which
    /// stops it where it stands.
    /// </summary>
    void StopFreeMouse()
    {
        bDown = false;

        freemouseLine.ClearLine();
        StopCoroutine("DoFreeMouse");
        if (bFreeMouseState)
        {
            SendToServerMoveTo(m_mainActor.transform.position);

            m_mainActor.MoveTo(m_mainActor.transform.position, null);

            bFreeMouseState = false;
        }
    }

    void SendToServerMoveTo(Vector3 vPickPos)
    {
    }

    /// <summary>
    /// Shows the enter-copy button again, the counterpart of hiding it when a ground or NPC hit is
    /// handled.
    /// </summary>
    void MoveToTalkCallBack(bool bSuccess)
    {
        MWDebug.Log("talk to npc");

        GUIListener GUIListenerObj = FindObjectOfType(typeof(GUIListener)) as GUIListener;
        if (GUIListenerObj != null)
        {
            GUIListenerObj.ShowEnterCopyBtn(true);
        }
    }


    /// <summary>
    /// On a miss this returns Vector3.zero with a null collider, so callers must test the collider,
    /// not the point. The ray starts at the camera's position and uses the direction of the
    /// screen-point ray.
    /// </summary>
    Vector3 GetPlacementPoint(float x, float y, out Collider collider, int layerMask)
    {
        Vector3 pos = new Vector3(x, y, 0f);

        Ray ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.transform.position, ray.direction, out hit, Mathf.Infinity, layerMask))
        {
            collider = hit.collider;
            return hit.point;
        }
        collider = null;
        return Vector3.zero;
    }


    
}
