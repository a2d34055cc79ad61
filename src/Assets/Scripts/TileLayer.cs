/*
 * Component with no fields or methods, marked to run in edit mode as well as in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TileLayer : MonoBehaviour
{
}
