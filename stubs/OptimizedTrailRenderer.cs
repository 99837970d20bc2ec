// Stand-in for the trail renderer: an empty component base; no trail is drawn.
using UnityEngine;

public class OptimizedTrailRenderer : MonoBehaviour
{
}
