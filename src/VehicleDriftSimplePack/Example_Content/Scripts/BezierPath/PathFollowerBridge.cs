/*
 * Holds one public speed value that the example program prints in its reports.
 */
using System;
using UnityEngine;

[Serializable]
public class PathFollowerBridge : MonoBehaviour
{
	public float speed;
}
