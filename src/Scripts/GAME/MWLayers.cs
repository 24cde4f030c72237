using UnityEngine;

// The layers of the game's objects, and their masks for rays and cameras.
public static class MWLayers
{
    public const int Default = 0;
    public const int GUI = 8;
    public const int InvisibleGUI = 9;
    public const int DummyGUI = 10;
    public const int Ground = 13;
    public const int NPC = 14;
    public const int MainCharacter = 15;
    public const int OtherCharacter = 16;
    public const int Monster = 17;
    public const int PointerTrigger = 18;

    public const int DefaultMask = 1 << Default;
    public const int GUIMask = 1 << GUI;
    public const int InvisibleGUIMask = 1 << InvisibleGUI;
    public const int GUI3DViewMask = 1 << 11;      // the layer of the 3D views in pages
    public const int DebugMask = 1 << 12;          // the layer of the debug display
    public const int GroundMask = 1 << Ground;
    public const int NPCMask = 1 << NPC;
    public const int PointerTriggerMask = 1 << PointerTrigger;

    public static void SetLayerRecursively(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }
}
