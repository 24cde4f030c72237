// Stand-in for the Unity image effect AntialiasingAsPostEffect: a camera component that is enabled or not.
using UnityEngine;

public class AntialiasingAsPostEffect : MonoBehaviour
{
}
