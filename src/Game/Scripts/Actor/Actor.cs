/*
 * Drives one character in the scene by gathering its sibling components in Awake and forwarding
 * movement, damage, death, rest and skill calls to them. Models and weapons come from bundles;
 * when a bundle is missing, the actor requests it and a coroutine polls every 0.1 s, then repeats
 * the attach. AttachModel moves anything hanging on the standard sockets onto the new model, and
 * NotifyModelAttach rebuilds the socket cache and re-parents the quest sign and head icon. An
 * optional pet actor follows the owner, dies with it and shares forced moves, while a nested
 * publisher raises "dead" and "destroy" events.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ixtador;

/// <summary>
/// Only these two components are guaranteed; the others fetched in Awake come from GetComponent and
/// are null when the object lacks them.
/// </summary>
[RequireComponent(typeof(PropertyManager))]
[RequireComponent(typeof(SkillSystem))]
public class Actor : MonoBehaviour {
    [HideInInspector]
    public SkillSystem m_SkillSystem;
    
    public PropertyManager m_Property;
    public MyAnimController m_animController;
    public EffectSystem m_effectSystem;
    public Transform m_Transform;
    public MyCharacterController m_MyChraacterController;
    public BuffManager m_buffManager;

    public bool m_IsDead;
    public bool m_battleMode;
    
    /// <summary>
    /// Socket names cached by RefreshSockets; AttachModel detaches and re-attaches the children of
    /// these sockets so effects and signs survive a model swap.
    /// </summary>
    public static readonly string[] StandardSocketNames = { "Fx-Feet", "Fx-Mid", "Fx-Top", "SK_LHand", "SK_RHand" };
    /// <summary>
    /// Cache from socket name to object, filled lazily by GetSocket and rebuilt by RefreshSockets;
    /// it has to be rebuilt or cleared whenever m_ModelObject changes, or lookups keep returning
    /// objects from the old model.
    /// </summary>
    private Dictionary<string, GameObject> m_sockets = new Dictionary<string, GameObject>();
    
    private ProgressBar m_ProgressBar;
    
    // PB挂载点
    private GameObject m_pbAttached;

    /// <summary>
    /// The loaded character model, parented under this actor; socket searches run inside it when it
    /// exists.
    /// </summary>
    private GameObject m_ModelObject;

    /// <summary>
    /// Set only after a successful load in AttachModel or by the preview path, so a failed load
    /// leaves it unchanged and the retry is not skipped by the same-name check.
    /// </summary>
    private string m_modelName;

    /// <summary>
    /// True while the shown model came from a failed load; weapons and rest animations wait until a
    /// real model replaces it.
    /// </summary>
    private bool m_ModelBlankUse;

    /// <summary>
    /// When set, Rest and StopRest change only the flag and skip the rest animations.
    /// </summary>
    public bool m_MonsterModelUse;

    // 模型加载完成
    private bool m_modelLoadOk;
    
    // 宠物相关参数
    public int m_petId;
    public Actor Pet {
        get {
            return m_pet;
        }
    }

    // 武器相关参数
    private GameObject m_LeftWeapon;
    private GameObject m_RightWeapon;
    private string m_leftWeaponName;
    private string m_rightWeaponName;
    /// <summary>
    /// Set by AttachWeapon and the preview path; AttachWeaponToModel does nothing while it is
    /// false.
    /// </summary>
    private bool m_HasWeapon;

    private GameObject m_questSign;

    private GameObject m_headIcon;

    private ActorNotifier m_notifier;

    /// <summary>
    /// Starts false, so the Visible = true assignment in Awake actually enables every child
    /// renderer.
    /// </summary>
    private bool m_visible;
    
    /// <summary>
    /// Publishes "destroy" so subscribers can drop their references to this actor.
    /// </summary>
    void OnDestroy() {
        m_notifier.NotifyDestroy();
    }

    /// <summary>
    /// Forgets the pet id and reference and leaves the rest state.
    /// </summary>
    public void OnSystemReset(object[] objs) {
        m_petId = -1;
        m_pet = null;
        StopRest();
    }
    
    void Awake() {
        m_SkillSystem = GetComponent<SkillSystem>();
        m_Property = GetComponent<PropertyManager>();
        m_animController = GetComponent<MyAnimController>();
        m_effectSystem = GetComponent<EffectSystem>();
        m_Transform = GetComponent<Transform>();
        m_MyChraacterController = GetComponent<MyCharacterController>();
        m_ProgressBar = GetComponent<ProgressBar>();
        m_buffManager = GetComponent<BuffManager>();

        m_ModelObject = null;
        m_ModelBlankUse = false;
        m_MonsterModelUse = false;
        m_petId = -1;
        m_LeftWeapon = null;
        m_RightWeapon = null;
        m_HasWeapon = false;
        m_notifier = new ActorNotifier(this);

        // Goes through the property setter, which toggles the renderers because m_visible is still
        // false here.
        Visible = true;
        m_modelLoadOk = false;
        m_previewModelWaiting = true;
        m_previewCallback = null;
        m_isDummy = false;
    }
    
    void Start() {
    }
    
    void Update() {
        // The top socket may appear only after the model loads, so the lookup repeats each frame
        // until an "Fx-Top" child exists.
        if (m_pbAttached == null) {
            m_pbAttached = FindChild("Fx-Top");
        }
    }

    public bool Visible {
        get {
            return m_visible;
        }
        
        set {
            // Only a real change walks the renderers; assigning the current value again does
            // nothing.
            if (value != m_visible) {
                Renderer[] rs = GetComponentsInChildren<Renderer>();
                foreach (Renderer r in rs) {
                    r.enabled = value;
                }
                m_visible = value;
            }
        }
    }
    
    // 更新血量
    void UpdateProgressBar(float fX, float fY, float fProgress) {
        m_ProgressBar.fX = fX;
        m_ProgressBar.fY = fY;
        m_ProgressBar.Progress = fProgress;
    }

    /// <summary>
    /// Pets are allocated under the negated owner id; for example, an owner with iId 1200 gets a
    /// pet id of -1200.
    /// </summary>
    public int GetPetGlobalID() {
        return -m_Property.iId;
    }
    
    // 伤害之类的效果
    public void DoDamage(BattleDamage bd) {
        int dmg = bd.m_damage;
        Debug.Log("DoDamage:" + m_Property.iId.ToString() + " " + dmg.ToString() + "hp:" + m_Property.m_battlePro.health);
        
        // Death is attempted only on the transition from positive to non-positive health. For
        // example, health 30 taking 50 drops to -20 and calls TryDeath once, while a further hit
        // at -20 does not call it again. TryDeath still requires the server death flag.
        bool bWasAlive = m_Property.m_battlePro.health > 0;
        m_Property.m_battlePro.health -= dmg;
        if (bWasAlive && m_Property.m_battlePro.health <= 0) {
            TryDeath();
        }

        // Fires for every hit, lethal or not, after health has changed.
        EventManager.Notify("battle:damage", this, bd);
    }

    public void DoHitEffect(BattleDamage bd) {
        // Effects play at the actor's own origin with no rotation offset; the hit's buffs are
        // added even when no hit data is found.
        HitDatabase hd = HitDatabase.GetHitData(bd.m_hitEffect);
        if (hd) {
            foreach (var effect in hd.m_hitParticle) {
                m_effectSystem.PlayParticleEffect(effect, Vector3.zero, Quaternion.identity);
            }

            foreach (var model in hd.m_hitModel) {
                m_effectSystem.PlayModelEffect(model, Vector3.zero, Quaternion.identity);
            }
        }

        foreach (var bb in bd.m_battleBuffs) {
            m_buffManager.AddBuff(bb.buffid, bb.count);
        }
    }

    bool m_highlight;

    public bool Highlight {
        get {
            return m_highlight;
        }
        
        set {
            // Reading material gives this renderer its own material instance, and only the first
            // skinned mesh renderer among the children is changed. Switching off always restores
            // "Diffuse" with white, whatever was there before.
            if (m_highlight != value) {
                m_highlight = value;
                SkinnedMeshRenderer smr = GetComponentInChildren<SkinnedMeshRenderer>();
                if (smr != null) {
                    if (value) {
                        smr.material.shader = Shader.Find("M/HighlightChar");
                        smr.material.color = new Color(0.2f, 1.0f, 0.0f);
                        smr.material.SetFloat("P", 0.83f);
                    } else {
                        smr.material.shader = Shader.Find("Diffuse");
                        smr.material.color = Color.white;
                    }
                }
            }
        }
    }

    // 领取奖励
    public void ReceiveReward(RewardData rd) {

    }


    /// <summary>
    /// A pet dies together with its owner.
    /// </summary>
    public void TryDeath() {
        if (IsDeath()) {
            OnDeath();
            if (m_pet != null) {
                m_pet.OnDeath();
            }
        }
    }

    /// <summary>
    /// Local health alone does not kill: the server death flag must also be set, and a pet counts
    /// as dead on that flag even with health left. A null battle property block means never dead,
    /// which also lets MoveTo and FollowActor proceed.
    /// </summary>
    public bool IsDeath() {
        if (m_Property.m_battlePro != null)  {
            if (m_Property.m_battlePro.health <= 0 || m_Property.playerType == PlayerManager.PlayerType.PET) {
                if (m_Property.m_battlePro.m_serverDead) {
                    return true;
                }
            }
        }

        return false;
    }

    // 死亡相关
    public void OnDeath() {
        MWDebug.Log(this.ToString() + ":OnDeath");
        m_animController.PlayDeathAnim();
        m_buffManager.ClearAll();
        m_IsDead = true;
        m_notifier.NotifyDead();
    }

    /// <summary>
    /// Clears the dead and battle flags, resets animation and refills health to maximum; this
    /// assumes m_battlePro is not null.
    /// </summary>
    public void OnReset() {
        m_IsDead = false;
        m_battleMode = false;
        m_animController.Reset();
        m_Property.m_battlePro.m_serverDead = false;
        m_Property.m_battlePro.health = m_Property.maxHealth;
    }

    //--weapons
    public void TakeOffWeapon() {
        // Does nothing without weapons. Both slots are emptied first, so each Equip call passes
        // null and only clears its hand socket.
        if (!m_HasWeapon) {
            return;
        }

        m_HasWeapon = false;
        m_LeftWeapon = null;
        m_RightWeapon = null;
        Equip(m_LeftWeapon, "SK_LHand", true);
        Equip(m_LeftWeapon, "SK_RHand", true);
    }

    /// <summary>
    /// Puts the current weapon objects on the hand sockets, clearing whatever was there, then
    /// passes the model to the preview handler so it sees the armed model.
    /// </summary>
    private void AttachWeaponToModel() {
        if (!m_HasWeapon)
            return;
        Equip(m_LeftWeapon, "SK_LHand", true);
        Equip(m_RightWeapon, "SK_RHand", true);
        CreatePreviewModel(m_ModelObject);
    }
    
    /// <summary>
    /// Returns three entries in fixed order (model, left weapon, right weapon); any of them may be
    /// null.
    /// </summary>
    public List<string> GetOldModelAndWeapon() {
        List<string> ret = new List<string>();
        ret.Add(m_modelName);
        ret.Add(m_leftWeaponName);
        ret.Add(m_rightWeaponName);
        return ret;
    }
    
    /// <summary>
    /// Weapons whose bundles are present are instantiated at once; missing ones are queued in
    /// left-then-right order for loading.
    /// </summary>
    public void AttachWeapon(string leftWeapon, string rightWeapon) {
        m_leftWeaponName = leftWeapon;
        m_rightWeaponName = rightWeapon;
        bool bHasLeft = !string.IsNullOrEmpty(leftWeapon);
        bool bHasRight = !string.IsNullOrEmpty(rightWeapon);
        BundleManager bundleMgr = Globals.Instance.BundleManager;
        
        m_HasWeapon = true;
        List<string> weapons = new List<string>();
        bool bNeedLeftLoad = false;
        bool bNeedRightLoad = false;
        if (bHasLeft) {
            if (bundleMgr.CheckBundleExist(leftWeapon)) {
                m_LeftWeapon = (GameObject)Instantiate(bundleMgr.LoadWeapon(leftWeapon));
            } else {
                weapons.Add(leftWeapon);
                bNeedLeftLoad = true;
            }
        } else
            m_LeftWeapon = null;

        if (bHasRight) {
            if (bundleMgr.CheckBundleExist(rightWeapon)) {
                m_RightWeapon = (GameObject)Instantiate(bundleMgr.LoadWeapon(rightWeapon));
            } else {
                weapons.Add(rightWeapon);
                bNeedRightLoad = true;
            }
        }
        else
            m_RightWeapon = null;
        
        // With neither name given, both slots are null and nothing more happens here.
        if (!bHasLeft && !bHasRight) {
            return;
        }

        // Attaching now needs both weapon objects ready and a real model. Otherwise the wait
        // coroutine runs; with an empty list it succeeds on its first check after 0.1 s.
        if (!m_ModelBlankUse && weapons.Count == 0) { //模型已经加载完
            AttachWeaponToModel();
        } else {

            bundleMgr.LoadCharacterBundles(weapons);
            StartCoroutine(DoWaitWeapon(weapons, bNeedLeftLoad, bNeedRightLoad));
        }
    }
    
    /// <summary>
    /// Polls every 0.1 s until every queued bundle exists. Because the list holds the left name
    /// first, the counter maps entries back to sides: if only the right weapon was missing, the
    /// list is [right], bLeft is false, and the right weapon reads index 0. With a placeholder
    /// model the weapons are only created, and the later successful AttachModel attaches them.
    /// </summary>
    IEnumerator DoWaitWeapon(List<string> weapons, bool bLeft, bool bRight) {
        BundleManager bundelMgr = Globals.Instance.BundleManager;

        while (true) {
            yield return new WaitForSeconds(0.1f);
            bool bSucc = true;
            foreach (string s in weapons) {
                if (!bundelMgr.CheckBundleExist(s)) {
                    bSucc = false;
                    break;
                }
            }
            
            if (bSucc) {
                int cnt = 0;
                if (bLeft)
                    m_LeftWeapon = (GameObject)Instantiate(bundelMgr.LoadWeapon(weapons[cnt ++]));
                if (bRight)
                    m_RightWeapon = (GameObject)Instantiate(bundelMgr.LoadWeapon(weapons[cnt ++]));
                
                if (!m_ModelBlankUse) {
                    AttachWeaponToModel();
                }
                yield break;
            }
        }        
    }
    //--weapons
    
    // 列出模型对应的所有资源
    public List<string> GetModelBundle(string modelName) {
        List<string> res = new List<string>();
        // The animation bundle is "anim_" plus everything before the last underscore, so
        // "knight_02" gives "anim_knight". A name with no underscore makes LastIndexOf return -1,
        // and Substring then throws. DoWaitModel relies on this order: animation first, model
        // second.
        string anim = "anim_" + modelName.Substring(0, modelName.LastIndexOf('_'));
        res.Add(anim);
        res.Add(modelName);
        
        return res;
    }
    
    //--model
    public void AttachModel(string modelName) {
        // A name that is already loaded returns at once. The name is stored only on success, so a
        // failed load can be retried with the same name.
        if (m_modelName == modelName)
            return;
        bool bSucc = false;

        Debug.Log("AttachModel:" + modelName);
        List<string> res = GetModelBundle(modelName);        
        
        // Something is instantiated even when loading fails; bSucc says whether it is the
        // requested model.
        GameObject prepareModel = (GameObject)Instantiate(Globals.Instance.BundleManager.LoadCharacter(res, out bSucc));
        
        if (m_ModelObject) {
            if (bSucc) {
                //先把top上的物体都取出来，拿到新人身上去
                Dictionary<string, List<GameObject>> childs = new Dictionary<string, List<GameObject>>();
                Dictionary<GameObject, Vector3> oldPos = new Dictionary<GameObject, Vector3>();
                Dictionary<GameObject, Quaternion> oldRot = new Dictionary<GameObject, Quaternion>();
                Dictionary<GameObject, Vector3> oldScale = new Dictionary<GameObject, Vector3>();
                // Each standard socket's children are unparented and their local position,
                // rotation and scale saved, otherwise destroying the old model would take them
                // with it.
                foreach (string s in StandardSocketNames)
                {
                    GameObject socket = GetSocket(s);
                    if (socket != null) {
                        List<GameObject> childList = new List<GameObject>();
                        for (int i = 0; i < socket.transform.childCount; i++) {
                            GameObject child = socket.transform.GetChild(i).gameObject;
                            childList.Add(child);
                            oldPos[child] = child.transform.localPosition;
                            oldRot[child] = child.transform.localRotation;
                            oldScale[child] = child.transform.localScale;
                        }
                        if (childList.Count > 0) {
                            foreach (GameObject child in childList) {
                                child.transform.parent = null;
                            }
                            childs.Add(s, childList);
                        }
                    }
                }
                
                // Unparenting removes the old model from the hierarchy at once, because Destroy
                // only takes effect at the end of the frame; the socket search below would
                // otherwise still find it.
                m_ModelObject.transform.parent = null;
                Destroy(m_ModelObject);
                
                //放上新模型
                m_ModelObject = prepareModel;
                //更换预览模型
                CreatePreviewModel(m_ModelObject);
                SetParentTransform(prepareModel);
                
                // Must run before the children are put back, because it rebuilds the socket cache
                // against the new model and so makes GetSocket below return the new sockets.
                NotifyModelAttach();
                //放回去
                foreach (string s in childs.Keys) {
                    GameObject socket = GetSocket(s);
                    if (socket != null) {
                        List<GameObject> childList = childs[s];
                        foreach (GameObject child in childList) {
                            child.transform.parent = socket.transform;
                            child.transform.localPosition = Vector3.zero;
                            child.transform.localRotation = Quaternion.identity;
                            child.transform.localScale = Vector3.one;
                            child.transform.localPosition = oldPos[child];
                            child.transform.localRotation = oldRot[child];
                            child.transform.localScale = oldScale[child];
                        }
                    }
                }
                m_modelName = modelName;
            } else {
                // On a failed swap the old model stays and the prepared object is discarded; the
                // blank flag is cleared because the visible model is still a real one.
                Destroy(prepareModel);
            }
            m_ModelBlankUse = false;
        } else {
            // With no previous model, the prepared object is used even if loading failed so the
            // actor shows something, and m_ModelBlankUse marks it as a placeholder.
            m_ModelObject = prepareModel;
            //更换预览模型
            CreatePreviewModel(m_ModelObject);
            SetParentTransform(prepareModel);
            NotifyModelAttach();
            if (bSucc)
                m_modelName = modelName;
            m_ModelBlankUse = !bSucc;
        }

        // Only missing bundles are requested; the coroutine then calls AttachModel again with the
        // same name.
        if (!bSucc) {
            MWDebug.Log("fail to load model" + modelName);
            List<string> bundles = new List<string>();
            foreach (string s in res) {
                if (!Globals.Instance.BundleManager.CheckBundleExist(s)) {
                    bundles.Add(s);
                }
            }
            Globals.Instance.BundleManager.LoadCharacterBundles(bundles);
            StartCoroutine(DoWaitModel(res));
        }

        // Weapons attach only to a real model; with a placeholder they wait for the retry.
        if (!m_ModelBlankUse) {
            AttachWeaponToModel();
        }
    }
    
    /// <summary>
    /// Polls every 0.1 s until both the animation and model bundles exist, then calls AttachModel
    /// once with res[1], the model name.
    /// </summary>
    IEnumerator DoWaitModel(List<string> res) {
        string anim = res[0];
        string model = res[1];
        while (true) {
            yield return new WaitForSeconds(0.1f);

            if (Globals.Instance.BundleManager.CheckBundleExist(anim) && Globals.Instance.BundleManager.CheckBundleExist(model)) {
                AttachModel(model);
                yield break;
            }
        }
    }

    /// <summary>
    /// Runs after every model change. The quest sign and head icon move onto the new top socket,
    /// and rest state recorded on the main properties is replayed now that animations can play.
    /// </summary>
    private void NotifyModelAttach() {
        m_animController.ModelAttach();
        m_MyChraacterController.ModelAttach();
        RefreshSockets();
        if (m_questSign != null) {
            m_questSign.transform.parent = GetSocket("Fx-Top").transform;
        }

        if (m_headIcon != null) {
            m_headIcon.transform.parent = GetSocket("Fx-Top").transform;
        }
        
        m_modelLoadOk = true;

        if (m_Property.m_mainPro != null && m_Property.m_mainPro.m_isRest) {
            Rest();
        }

        // On Tegra builds the shadow child is removed from the model.
        if (GameDefine.IsTegraVersion) {
            GameObject shadow = FindChild("Pr_Shadow_01");
            if (shadow != null) {
                Destroy(shadow);
            }
        }

    }

    /// <summary>
    /// Parents the model under the actor at zero local position and identity rotation, leaving the
    /// instantiated scale untouched.
    /// </summary>
    void SetParentTransform(GameObject obj) {
        obj.transform.parent = m_Transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
    }

    //--model
    
    public static GameObject FindChildInObject(GameObject parent, string name) {
        // Transform.Find with a plain name checks only the direct children; failing that, each
        // child subtree is searched depth-first in order, and the first match wins.
        Transform ret = parent.transform.Find(name);
        if (ret != null)
            return ret.gameObject;
        for (int i = 0; i < parent.transform.childCount; i++) {
            GameObject child = FindChildInObject(parent.transform.GetChild(i).gameObject, name);
            if (child != null)
                return child;
        }
        return null;
    }

    /// <summary>
    /// Searches the whole actor hierarchy, model included.
    /// </summary>
    public GameObject FindChild(string name) {
        return FindChildInObject(gameObject, name);
    }

    // Delegate when using SkillRunner functionality, it will attach a Runner to
    // this Actor.
    public void StartSkill(SkillDataBase data, Actor[] targets, SkillData skillData, SkillSystem.OnSkillCallback callback) {
        // All running skills share one static "RunningSkills" child, created on first use. Each
        // skill gets its own child named after the skill data object, and the runner from
        // CreateRunner is given its data, targets and callback after creation.
        GameObject go = FindChild("RunningSkills");
        if (!go)
        {
            go = new GameObject("RunningSkills");
            go.isStatic = true;
            go.transform.parent = transform;
        }
        GameObject obj = new GameObject(data.gameObject.name);
        obj.isStatic = true;
	    obj.transform.parent = go.transform;
	    
	    SkillRunner runner = data.CreateRunner(obj);
	    runner.m_data = data;
	    runner.m_skill = skillData;
	    runner.m_actor = this;
	    runner.m_targets = targets;
	    runner.m_callback = callback;
    }
    
    /// <summary>
    /// Checks the cache first. On a miss it searches the model, or the actor itself when there is
    /// no model, and caches only a hit, so a missing socket is searched for again on every call.
    /// </summary>
    public GameObject GetSocket(string name) {
        GameObject socket = null;
        m_sockets.TryGetValue(name, out socket);
        if (socket == null) {
            socket = GetSocket(m_ModelObject != null ? m_ModelObject : gameObject, name);
            if (socket != null) {
                m_sockets[name] = socket;
            }
        }
        return socket;
    }

    /// <summary>
    /// Rebuilds the cache from the standard names found anywhere under the actor; names not found
    /// are left out and fetched lazily by GetSocket later.
    /// </summary>
    public void RefreshSockets() {
        foreach(var p in m_sockets) {
            DestroyImmediate(p.Value.gameObject);
        }
        m_sockets.Clear();
        
        foreach (var name in StandardSocketNames) {
            var obj = FindChild(name);
            if (obj != null)
                m_sockets.Add(name, obj);
        }
    }


    public static GameObject GetSocket(GameObject root, string name) {
        GameObject socket = FindChildInObject(root, name);

        return socket;
    }
    
    /// <summary>
    /// Forced moves are passed on to the pet so it stays with its owner, and unlike MoveTo they are
    /// not blocked by death.
    /// </summary>
    public void ForceMoveTo(Vector3 pos) {
        m_MyChraacterController.ForceMoveTo(pos);
        if (Pet != null) {
            Pet.ForceMoveTo(pos);
        }
    }
    
    // 停止移动
    public void StopMove() {
        m_MyChraacterController.StopMove();
    }

    /// <summary>
    /// Each MoveTo overload and FollowActor is ignored while IsDeath is true, and the callback is
    /// then never handed on.
    /// </summary>
    public void MoveTo(Vector3[] route, MyCharacterController.OnReachDest callback) {
        if (IsDeath()) {
            return;
        }
        m_MyChraacterController.MoveTo(route, callback);
    }

    public void MoveTo(Vector3 pos, MyCharacterController.OnReachDest callback) {
        if (IsDeath()) {
            return;
        }
        m_MyChraacterController.MoveTo(pos, callback);
    }

    public void MoveTo(Actor target, float distance, MyCharacterController.OnReachDest callback) {
        if (IsDeath()) {
            return;
        }
        m_MyChraacterController.MoveTo(target, distance, callback);
    }

    public void FollowActor(Actor target, float distance) {
        if (IsDeath()) {
            return;
        }
        m_MyChraacterController.FollowActor(target, distance);
    }

    //把物体放在角色的某个挂点上
    public void Equip(GameObject obj, string socketName, bool removeCurrent) {
        // A missing socket only logs an error. With removeCurrent, every existing child except obj
        // is destroyed immediately, so a null obj just clears the socket.
        GameObject socket = GetSocket(socketName);
        if (socket == null) {
            MWDebug.LogError("Can't find socket: " + socketName);
            return;
        }
        
        if (removeCurrent) {
            GameObject[] oldChildren = new GameObject[socket.transform.childCount];
            for(int i = 0; i < oldChildren.Length; i++)
                oldChildren[i] = socket.transform.GetChild(i).gameObject;
            foreach (GameObject child in oldChildren)
                if (child != obj)
                    DestroyImmediate(child);
        }

        if (obj) {
            Vector3 pos = obj.transform.position;
            Vector3 localScale = obj.transform.localScale;
            Quaternion rot = obj.transform.rotation;
            
            obj.transform.parent = socket.transform;
            obj.transform.localPosition = pos;
            obj.transform.localRotation = rot;
            obj.transform.localScale = localScale;
        }
    }

    // 速度相关
    public float MoveSpeed {
        // Reads and writes the character controller's run speed; CreatePet copies it to the pet.
        get {
            return m_MyChraacterController.m_runSpeed;
        }
        set {
            m_MyChraacterController.m_runSpeed = value;
        }
    }

    public string ActorSize
    {
        get
        {
            // Always "S".
            return "S";
        }
    }
    /// <summary>
    /// The same name as the current sign returns unchanged, and any other name replaces it. A
    /// non-empty name loads the sign from the "Comm" bundle onto the top socket and hides the head
    /// icon, while an empty or null name only removes the sign and shows the icon again.
    /// </summary>
    public void SetTaskSign(string s)
    {
        if (m_questSign != null) {
            if (m_questSign.name != s) {
                Destroy(m_questSign);
                m_questSign = null;
            }
            else {
                return;
            }

        }

        if (!string.IsNullOrEmpty(s)) {
            GameObject obj = Globals.Instance.BundleManager.LoadResource("Comm", s, false, typeof(GameObject)) as GameObject;
            obj = MonoBehaviour.Instantiate(obj) as GameObject;
            obj.transform.parent = GetSocket("Fx-Top").transform;
            obj.transform.localPosition = Vector3.zero;
            // Renamed to the resource name so the same-name check above can compare against it.
            obj.name = s;
            m_questSign = obj;

            ShowHeadIcon(false);
        }
        else {
            ShowHeadIcon(true);
        }

    }

    /// <summary>
    /// Switches the icon and its children with SetActiveRecursively; does nothing without an icon.
    /// </summary>
    private void ShowHeadIcon(bool show) {
        if (m_headIcon != null) {
            m_headIcon.gameObject.SetActiveRecursively(show);
        }
    }

    /// <summary>
    /// Follows the same replace-or-keep rule as SetTaskSign, keyed on the object's name.
    /// </summary>
    public void SetHeadIcon(string s) {
        if (m_headIcon != null) {
            if (m_headIcon.name == s)
                return;
            Destroy(m_headIcon);
            m_headIcon = null;
        }

        if (!string.IsNullOrEmpty(s)) {
            GameObject obj = Globals.Instance.BundleManager.LoadResource("Comm", s, false, typeof(GameObject)) as GameObject;
            obj = MonoBehaviour.Instantiate(obj) as GameObject;
            obj.transform.parent = GetSocket("Fx-Top").transform;
            obj.transform.localPosition = Vector3.zero;
            obj.name = s;
            m_headIcon = obj;
        }
    }

    private bool m_previewModelWaiting;
    Action<GameObject> m_previewCallback;
    // 替换显示的3D模型
    public void CreateNewModelForPreview(Action<GameObject> callback) {
        m_previewCallback = callback;
        m_Property.m_mainPro.SetEquipAppearance(true);
    }

    //新模型 Equipment界面使用
    public void AttachPreivewModelAndWeapon(string modelName, string leftWeapon, string rightWeapon) {
        
        // The names are stored first so that GetOldModelAndWeapon reports the preview choice.
        m_leftWeaponName = leftWeapon;
        m_rightWeaponName = rightWeapon;
        m_modelName = modelName;        
        List<string> res = GetModelBundle(modelName);
        BundleManager bundleMgr = Globals.Instance.BundleManager;
        m_previewModelWaiting = false;
        
        List<string> bundles = new List<string>();
        bool bSucc = false;
        
        foreach (string s in res) {
            if (!bundleMgr.CheckBundleExist(s)) {
                bundles.Add(s);
            }
        }
        if (!string.IsNullOrEmpty(leftWeapon) && !bundleMgr.CheckBundleExist(leftWeapon)) {
            bundles.Add(leftWeapon);
        }
        if (!string.IsNullOrEmpty(rightWeapon) && !bundleMgr.CheckBundleExist(rightWeapon)) {
            bundles.Add(rightWeapon);
        }
        
        // When every bundle is present, the weapons and model are instantiated and the socket
        // cache is cleared so sockets are found in the new model. Weapons are attached before the
        // callback receives the model, and the new model is not parented under the actor here.
        if (bundles.Count == 0) { //如果全部资源都已经加载好了
            m_LeftWeapon = null;
            m_RightWeapon = null;
            if (!string.IsNullOrEmpty(leftWeapon)) {
                m_LeftWeapon = (GameObject)Instantiate(bundleMgr.LoadWeapon(leftWeapon));
            }
            if (!string.IsNullOrEmpty(rightWeapon)) {
                m_RightWeapon = (GameObject)Instantiate(bundleMgr.LoadWeapon(rightWeapon));
            }
            m_ModelObject = (GameObject)Instantiate(bundleMgr.LoadCharacter(res, out bSucc));
            m_sockets.Clear();
            m_HasWeapon = true;
            AttachWeaponToModel();
            m_previewCallback(m_ModelObject);

        } else {
            // Requests the missing bundles; the coroutine calls this method again once all of them
            // exist.
            bundleMgr.LoadCharacterBundles(bundles);
            StartCoroutine(DoWaitNewModelPreview(modelName, leftWeapon, rightWeapon, bundles));
        }
    }
    
    /// <summary>
    /// Checks before its first wait, so bundles that are already present resume at once; after that
    /// it re-checks every 0.1 s.
    /// </summary>
    IEnumerator DoWaitNewModelPreview(string modelName, string leftWeapon, string rightWeapon, List<string> needBundles) {
        BundleManager bundelMgr = Globals.Instance.BundleManager;
        
        while (true) {
            bool bSucc = true;
            foreach (string s in needBundles) {
                if (!bundelMgr.CheckBundleExist(s)) {
                    bSucc = false;
                    break;
                }
            }
            
            if (bSucc) {
                AttachPreivewModelAndWeapon(modelName, leftWeapon, rightWeapon);
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }        
    }

    Func<GameObject, GameObject> m_previewModelChanged;
    /// <summary>
    /// Stores the handler and fires it immediately with the current model; AttachModel and
    /// AttachWeaponToModel fire it again after model or weapon changes. Its return value is
    /// ignored.
    /// </summary>
    public void CreateModelForPreview(Func<GameObject, GameObject> updateCallback) {
        m_previewModelChanged = updateCallback;
        CreatePreviewModel(m_ModelObject);
    }

    private void CreatePreviewModel(GameObject model) {
        if (m_previewModelChanged != null) {
            m_previewModelChanged(model);
        }
    }

    Actor m_pet = null;

    public void CreatePet() {

        // A pet is created only with a positive pet id and when none exists yet.
        if (m_petId > 0 && Pet == null) {
            // For other players outside battle, pets are skipped in town when the owner's VIP
            // level does not allow showing them, and in boss scenes.
            if (!m_Property.IsMainPlayer() && !m_battleMode) {
                if (SceneManager.isTown(Globals.Instance.SceneManager.SceneID) && !Globals.Instance.VIPUpgradeTable.CheckCanPetShow(m_Property.vipLevel)) {
                    return;
                }

                if (SceneManager.isBossScene(Globals.Instance.SceneManager.SceneID)) {
                    return;
                }
            }

            Actor p = null;
            if (m_battleMode) {
                p = Globals.Instance.PlayerManager.AllocBattlePlayer(PlayerManager.PlayerType.PET, GetPetGlobalID());
            }
            else {
                p = Globals.Instance.PlayerManager.AllocPlayer(PlayerManager.PlayerType.PET, GetPetGlobalID());
            }
            // The pet takes the owner's speed, the other-character layer, its table data and
            // model. It starts at the owner's position and gets a PetController pointing back to
            // the owner.
            p.MoveSpeed = MoveSpeed;
            p.gameObject.layer = MWLayers.OtherCharacter;
            PetData pd = Globals.Instance.PetTable.GetPet(m_petId);
            pd.SetPetData(p.m_Property);
            p.AttachModel(pd.m_modelName);
            p.ForceMoveTo(transform.position);
            PetController pc = p.gameObject.AddComponent<PetController>();
            pc.m_owner = this;
            m_pet = p;
        }
    }

    /// <summary>
    /// The flag is kept on the main properties even when the animation cannot play, so
    /// NotifyModelAttach can start it once a real model loads.
    /// </summary>
    public void Rest() {
        if (m_Property.m_mainPro != null) {
            m_Property.m_mainPro.m_isRest = true;
        }

        if (m_modelLoadOk && !m_ModelBlankUse && !m_MonsterModelUse) {
            m_animController.PlayRestAnim();
        }
    }

    public void StopRest() {
        if (m_Property.m_mainPro != null) {
            m_Property.m_mainPro.m_isRest = false;
        }

        if (m_modelLoadOk && !m_ModelBlankUse && !m_MonsterModelUse) {
            m_animController.StopRestAnim();
        }
    }

    /// <summary>
    /// Only these three job ids count as bosses.
    /// </summary>
    public static bool IsBossID(int id) {
        switch (id) {
            case 49001:
            case 49002:
            case 49003:
                return true;
            default:
                return false;
        }
    }

    public bool IsBoss {
        get {
            return IsBossID(m_Property.m_jobID);
        }
    }

    public bool m_isDummy;

    /// <summary>
    /// Sphere-casts straight down from pos with the controller's radius, and succeeds only if the
    /// first hit is on the ground layer. The stand position is the hit point raised by the
    /// controller height, so a hit at y 2.0 with height 1.8 gives y 3.8; on failure standPos stays
    /// pos.
    /// </summary>
    public bool TestStandAt(Vector3 pos, out Vector3 standPos) {
        standPos = pos;
        RaycastHit hit;
        if (!Physics.SphereCast(pos, m_MyChraacterController.m_controller.radius, Vector3.down, out hit, 100000, MWLayers.GroundMask | MWLayers.DefaultMask)) {
            return false;
        }
        if (hit.collider.gameObject.layer == MWLayers.Ground) {
            standPos = hit.point;
            standPos.y += m_MyChraacterController.m_controller.height;
            return true;
        } else {
            return false;
        }
    }

    public bool IsMainPlayer {
        get {
            // Compares against the global main-player reference.
            return this == Globals.ME;
        }
    }

    public bool IsNPC {
        get {
            return SD.IsNPC(m_Property.iId);
        }
    }

    /// <summary>
    /// Publishes under the name "actor"; NotifyDead and NotifyDestroy send "dead" and "destroy"
    /// with the actor as the payload.
    /// </summary>
    class ActorNotifier : EventManager.Publisher {
        private Actor m_actor;

        public ActorNotifier(Actor a) {
            m_actor = a;
        }

        public override string Name {
            get {
                return "actor";
            }
        }

        public void NotifyDead() {
            Notify("dead", m_actor);
        }

        public void NotifyDestroy() {
            Notify("destroy", m_actor);
        }
    }
}
