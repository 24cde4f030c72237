// Stand-in for the Unity image effect DepthOfField34: a camera component that is enabled or not.
using UnityEngine;

public class DepthOfField34 : MonoBehaviour
{
}
