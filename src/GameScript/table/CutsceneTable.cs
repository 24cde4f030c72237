/*
 * Builds cutscenes from CutsceneConfig rows. Each row is one event, and rows that share an id are
 * gathered into one CutsceneData in asset order. The event class for a row is found by reflection
 * from the name of its func value, and that class needs a public constructor taking the row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

public class CutsceneTable : MonoBehaviour
{
	private Dictionary<int, CutsceneData> m_cutsceneItems = new Dictionary<int, CutsceneData>();

    public CutsceneTable() { }
    private static Type[] ms_constructorParameterTypes = new Type[] { typeof(ixtador.CutsceneConfig) };

    private void Awake() { }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// With createOnMissed false, an unknown id yields null. With createOnMissed true, a new empty
	/// cutscene is stored and returned.
	/// </summary>
	private CutsceneData GetCutscene(int id, bool createOnMissed)
	{
		CutsceneData cs = null;
		if(!m_cutsceneItems.TryGetValue(id, out cs) && createOnMissed)
		{
			cs = new CutsceneData();
			m_cutsceneItems.Add(id, cs);
		}
		return cs;
	}

	public void InitData()
	{
		TextAsset text = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "CutsceneConfig.protodata", false);
		ProtoData<ixtador.CutsceneConfig> table = new ProtoData<ixtador.CutsceneConfig>(text.bytes);
		for(int i = 0; i < table.Count; ++i)
		{
			ixtador.CutsceneConfig csc = table[i];
			CutsceneData cs = GetCutscene(csc.id, true);
			CutsceneEvent evt = CreateEvent(csc);
			cs.m_events.Add(evt);
		}
	}

    private CutsceneEvent CreateEvent(ixtador.CutsceneConfig evt)
    {
        // Drops the first three characters of the enum name and looks up the class named
        // CutsceneEvent_ plus the remainder. Type.GetType with an unqualified name searches only
        // the calling assembly and mscorlib. A name shorter than three characters makes Substring
        // throw.
        string realType = evt.func.ToString().Substring(3);
        Type type = Type.GetType("CutsceneEvent_" + realType);
        if (type != null)
        {
            ConstructorInfo constructor = type.GetConstructor(ms_constructorParameterTypes);
            if(constructor != null)
            {
                return constructor.Invoke(new object[]{evt}) as CutsceneEvent;
            }
            else
            {
                Debug.LogWarning("can not find constructor for type: " + type.ToString());
            }
        }
        else
        {
            Debug.LogWarning("invalid event type: " + realType);
        }
        // When the type or its constructor is missing, a warning is logged and null is returned.
        return null;
    }

    public CutsceneData GetCutscene(int id)
	{
		return GetCutscene(id, false);
	}
}
