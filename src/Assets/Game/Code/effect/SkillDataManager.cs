/*
 * Caches SkillDataBase components by effect name, loading the prefab from the SkillPrefab bundle
 * on the first request for each name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillDataManager : MonoBehaviour
{
    public Dictionary<string, SkillDataBase> m_SkillDict;

    // Use this for initialization
    void Start()
    {
        // GetSkillData needs this to have run, since the dictionary is only created here.
        m_SkillDict = new Dictionary<string, SkillDataBase>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public SkillDataBase GetSkillData(string actionEffect)
    {
        SkillDataBase ret = null;
        if (string.IsNullOrEmpty(actionEffect))
            actionEffect = "blank"; // load a blank one

        if (!m_SkillDict.TryGetValue(actionEffect, out ret))
        {
            Debug.Log("skilldata Name:" + actionEffect);
			GameObject original = Globals.Instance.BundleManager.LoadResource<GameObject>("SkillPrefab", actionEffect, false);
            ret = original.GetComponent<SkillDataBase>();
            // Only found components are cached, so a prefab without one returns null and is loaded
            // again on every later request.
            if (ret)
                m_SkillDict.Add(actionEffect, ret);
        }

        return ret;
    }
}
