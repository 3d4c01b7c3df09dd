/*
 * An empty component; the scene adds it to the mainCam object.
 */
using System;
using UnityEngine;

[Serializable]
public class targetFov : MonoBehaviour
{
}
