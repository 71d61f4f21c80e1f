// Stand-ins for 2D Toolkit's sprite classes: they keep the state the code sets and reads.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}
