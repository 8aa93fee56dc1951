/*
 * Per-material texture scrolling settings that TextureAnimateOffset reads and updates each frame,
 * accumulating movement and caching lastScale; SLTex picks which texture slot moves.
 */
using UnityEngine;

[System.Serializable]
public enum SLTex{
	Main=0,
	Alpha=1,
	Bump=2
}
[System.Serializable]
public class OffsetAnimation{
	public Vector2 direction=Vector2.zero;
	public Vector2 offset=Vector2.zero;
	public Vector2 scale=Vector2.one;
	public bool lockX=false;
	public bool lockY=false;
	public float speed=0;
	public int affectedMaterial=0;
	public Vector2 movement=Vector2.zero;
	public Vector2 lastScale=Vector2.one;
	public SLTex texture=SLTex.Main;
	public string subTexture=string.Empty;
}
