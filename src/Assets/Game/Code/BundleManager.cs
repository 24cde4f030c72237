/*
 * Serves resource requests at once. LoadResource reads text tables from disk, returns a scene
 * placeholder for a GameObject and a new empty instance for any other Object type. The bundle
 * methods only record names in a set, which CheckBundleExist and GetBundle read later. None of the
 * coroutines yields a value before ending.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

// Loads the game's resources from the data folder "Data/<bundle>/<name>" beside the program.
// Art (models, effects, sounds, animations) is not shipped: such a resource is a blank placeholder.
// Bundles and scenes load at once.
public class BundleManager : MonoBehaviour
{
    public enum LoadResultEnum
    {
        NOT_DONE,
        SUCCESS,
        FAIL,
    }

    public bool m_CommonBundleReady = false;

    private string m_dataFolder = Path.Combine(AppContext.BaseDirectory, "Data");
    private HashSet<string> m_loadedBundles = new HashSet<string>();
    private HashSet<string> m_usedScenes = new HashSet<string>();

    public T LoadResource<T>(string bundleName, string resName, bool unload = true) where T : UnityEngine.Object
    {
        return (T)LoadResource(bundleName, resName, unload, typeof(T));
    }

    public UnityEngine.Object LoadResource(string bundleName, string resName, bool unload, Type type)
    {
        // For bundle "table" and name "item.protodata", this gives the path
        // Data/table/item.protodata under the program's folder.
        string path = Path.Combine(m_dataFolder, bundleName, resName);
        if (type == typeof(TextAsset))
        {
            // A missing text file is logged and returns null, so a caller of the generic overload
            // gets null and no exception is thrown.
            if (!File.Exists(path))
            {
                Debug.LogError("no data file " + path);
                return null;
            }
            TextAsset asset = new TextAsset(File.ReadAllBytes(path));
            asset.name = resName;
            return asset;
        }
        if (type == typeof(GameObject))
        {
            return SceneGraph.Placeholder(resName);
        }
        // Any other type needs a public parameterless constructor, because
        // Activator.CreateInstance throws without one.
        UnityEngine.Object res = (UnityEngine.Object)Activator.CreateInstance(type);
        res.name = resName;
        return res;
    }

    public IEnumerator GetLoader(string bundleName, string resName, bool unload, Action<UnityEngine.Object> callback)
    {
        // The callback gets a GameObject placeholder whatever the resource is, and it runs on the
        // coroutine's first step.
        callback(LoadResource(bundleName, resName, unload, typeof(GameObject)));
        yield break;
    }

    public IEnumerator GetUILoader(string name, bool showLoading, Action callback)
    {
        yield break;
    }

    public IEnumerator DoPostInit(string sceneName)
    {
        // The flag is set when the coroutine is first stepped, not when DoPostInit is called.
        m_CommonBundleReady = true;
        yield break;
    }

    public bool LoadBundles(string[] names, bool isScene)
    {
        foreach (string name in names)
        {
            // The set ignores a name that is already there, and this method returns true in every
            // case.
            m_loadedBundles.Add(name);
        }
        return true;
    }

    public LoadResultEnum GetIsDone()
    {
        return LoadResultEnum.SUCCESS;
    }

    public string GetBundle(string name)
    {
        return m_loadedBundles.Contains(name) ? name : null;
    }

    public void AddUsedScene(string sceneName)
    {
        m_usedScenes.Add(sceneName);
    }

    public bool CheckBundleExist(string name)
    {
        return m_loadedBundles.Contains(name);
    }

    public void LoadCharacterBundles(List<string> names)
    {
        LoadBundles(names.ToArray(), false);
    }

    // res: the animation bundle, the model, then the weapons (Actor.GetModelBundle)
    public GameObject LoadCharacter(List<string> res, out bool bSucc)
    {
        // Succeeds only when both the animation bundle and the model were recorded by LoadBundles
        // or LoadCharacterBundles. The placeholder comes back either way, and res must hold at
        // least two entries.
        bSucc = CheckBundleExist(res[0]) && CheckBundleExist(res[1]);
        return SceneGraph.Placeholder(res[1]);
    }

    public GameObject LoadWeapon(string name)
    {
        return SceneGraph.Placeholder(name);
    }
}
