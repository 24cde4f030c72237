using UnityEngine;

// The base of the GUI pages and elements that are packed into the GUI bundles.
public class PackableStub : MonoBehaviour
{
}
