using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The in-process tests that touch the engine stand-in's one static world (or the game's statics) run one at a time.
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection
{
}

// The Globals object holding the data tables as the first scene builds it (without the managers and the login
// page), with a BundleManager to find; each table has read its rows once.
public static class TableWorld
{
    /// <summary>
    /// Reads the game's own private table list, so the tests build the same tables in the same
    /// order.
    /// </summary>
    public static readonly Type[] Tables = (Type[])typeof(PreStart).GetField("TABLES", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    static Globals ms_globals;
    static readonly List<string> ms_failures = new List<string>();

    // Tables whose InitData threw, with the error.
    public static List<string> Failures { get { Build(); return ms_failures; } }

    public static Globals Globals { get { Build(); return ms_globals; } }

    public static T Table<T>() where T : Component
    {
        return Globals.GetComponent<T>();
    }

    static void Build()
    {
        // Built once per process; later calls reuse the same Globals.
        if (ms_globals != null)
        {
            return;
        }
        new GameObject("Bundles").AddComponent<BundleManager>();
        GameObject go = new GameObject("Globals");
        // While the object is inactive, no component's Awake runs until every table and child
        // object is in place.
        go.SetActive(false);
        go.AddComponent<Globals>();
        foreach (Type table in Tables)
        {
            go.AddComponent(table);
        }
        foreach (string child in new[] { "SceneManager", "PlayerManager", "GUI", "Debug" })
        {
            new GameObject(child).transform.parent = go.transform;
        }
        go.transform.Find("Debug").gameObject.AddComponent<MWDebug>();
        go.SetActive(true);
        ms_globals = go.GetComponent<Globals>();

        // Each table's rows are read after activation. A failing table is recorded, not thrown, so
        // the others still load.
        foreach (Type table in Tables)
        {
            try
            {
                // Type.EmptyTypes selects the parameterless InitData overload.
                table.GetMethod("InitData", Type.EmptyTypes).Invoke(go.GetComponent(table), null);
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps the table's own exception, so its inner one is the error kept.
                ms_failures.Add(table.Name + ": " + e.InnerException);
            }
        }
    }
}
