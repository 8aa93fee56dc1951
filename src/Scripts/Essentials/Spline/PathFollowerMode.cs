/*
 * Three serializable path-follower modes, stored as the values 0 to 2.
 */
using UnityEngine;
using System;

[System.Serializable]
public enum PathFollowerMode{
	Default=0,
	Clamp=1,
	TicTac=2
}
