/*
 * Scrolls texture offsets on this object's renderer, or on a Projector when there is no renderer.
 * Start normalises directions and gives each materialAnimations entry the component's speed and
 * direction where its own are unset. Update then either moves every entry, adding direction ×
 * speed × deltaTime to its accumulated movement, or, with no entries, scrolls the main texture of
 * the single material.
 */
using UnityEngine;

[System.Serializable]
public class TextureAnimateOffset : MonoBehaviour{
	public Vector2 direction=Vector2.zero;
	public bool lockX=false;
	public bool lockY=false;
	public float speed=5;
	public OffsetAnimation[] materialAnimations;
	
	Projector projector;
	Renderer rend;
	Vector2 offset=Vector2.zero;
	string aTex;
	Material[] materials;
	
	public void Start () {
		// With no lock the direction becomes unit length; with a lock each axis is only clamped to
		// [-1,1], since locked axes are used directly as fixed offsets in Update.
		if(!lockX&&!lockY)
			direction=Vector3.Normalize(direction);
		else{
			direction.x=Mathf.Clamp(direction.x,-1,1);
			direction.y=Mathf.Clamp(direction.y,-1,1);
		}
		if(!this.renderer){
			if(this.GetComponent(typeof(Projector))!= null){
				projector=(Projector)this.GetComponent(typeof(Projector));
			}
		}else{
				materials=this.renderer.materials;
		}
		foreach(var m in materialAnimations){
			// Normalising a zero vector keeps it zero, so the zero test below still fires and the
			// entry inherits the component's direction.
			m.direction=Vector3.Normalize(m.direction);
			if(m.speed==0)
				m.speed=speed;
			if(m.direction==Vector2.zero)
				m.direction=direction;
		}
	}
	
	public void Update () {
		if(materialAnimations.Length>0){
			foreach(var ma in materialAnimations){
				ma.movement=ma.movement+(ma.direction*Time.deltaTime*ma.speed);
				var t=ma.texture;
				if(t==SLTex.Main)
					aTex="_MainTex";
				else if(t==SLTex.Alpha)
					aTex="_AlphaTex";
				else if(t==SLTex.Bump)
					aTex="_BumpMap";
				if(this.renderer){
					// Scale is pushed only when it changes; lastScale starts at one, so a default
					// scale of one is never written.
					if(ma.lastScale!=ma.scale){
						this.renderer.materials[ma.affectedMaterial].SetTextureScale(aTex,ma.scale);
						ma.lastScale=ma.scale;
					}
					this.renderer.materials[ma.affectedMaterial].SetTextureOffset(aTex, ma.offset+ma.movement);
					if(ma.subTexture!=string.Empty){
						this.renderer.materials[ma.affectedMaterial].SetTextureOffset(ma.subTexture, ma.offset+ma.movement);
					}
				}else if(projector){
					projector.material.SetTextureOffset(aTex, ma.offset+ma.movement);
					if(ma.lastScale!=ma.scale){
						projector.material.SetTextureScale(aTex,ma.scale);
						ma.lastScale=ma.scale;
					}
				}
			}
		}else{
			// A locked axis is reset to its direction value every frame, so it stays fixed while
			// the other axis scrolls.
			if(lockX)
				offset.x=direction.x;
			if(lockY)
				offset.y=direction.y;
			if(this.renderer){
				this.renderer.material.SetTextureOffset("_MainTex", offset);
			}else if(projector){
				projector.material.SetTextureOffset("_MainTex", offset);
			}
			offset+=direction*Time.deltaTime*speed;
		}
	}
}
