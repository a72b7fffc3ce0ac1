/*
 * Drives the "_DecalTex" slot on the renderer's first material, either as a sphere decal that
 * zooms in or as a strip that slides along one axis, picked from the object's z rotation. Start
 * applies a resting texture, offset and scale. Animate is called from outside with a progress
 * value to move them, and TurnOff puts the resting values back. NoTexture clears the decal and
 * disables the component. Cube mode splits z into four 90-degree quadrants around 0, 90, 180 and
 * 270, each with its own texture and UV orientation.
 */
using UnityEngine;

[System.Serializable]
public class DecalMaterialAnimation : MonoBehaviour {
	
	/// <summary>
	/// Textures assigned to _DecalTex: SphereTex in sphere mode, and VerticalTex or HorizontalTex
	/// in cube mode, depending on the z quadrant.
	/// </summary>
	public Texture2D SphereTex;
	public Texture2D VerticalTex;
	public Texture2D HorizontalTex;
	
	/// <summary>
	/// Every method checks this first; when true, the z rotation is ignored and only the sphere
	/// values apply.
	/// </summary>
	public bool SphereAnimation = true;
	/// <summary>
	/// Resting sphere values that Start applies and TurnOff restores; Animate overwrites them from
	/// its time argument.
	/// </summary>
	private float ScaleSphere = 30.3f; 
	private float OffsetSphere = -14.85f; 
	
	private float ScaleCube = 1; 
	private float OffsetCube = 1; 
	
	/// <summary>
	/// Animate stores the base angle of the quadrant it used here: 0, 90, 180 or 270.
	/// </summary>
	private int LastRotation = -1;
	
	public void Start () {
		if(SphereAnimation){
			// The renderer's materials property gives this renderer its own material instances, so
			// the shared material asset is left unchanged. Offset and scale are equal on both
			// axes, so the decal keeps its proportions.
			GetComponent<Renderer>().materials[0].SetTexture("_DecalTex", SphereTex);
			GetComponent<Renderer>().materials[0].SetTextureOffset("_DecalTex", new Vector2(OffsetSphere,OffsetSphere));
			GetComponent<Renderer>().materials[0].SetTextureScale("_DecalTex", new Vector2(ScaleSphere,ScaleSphere));
		}
		else{
			// eulerAngles.z lies in [0, 360) and the four ranges below do not overlap, so exactly
			// one branch runs even though they are separate ifs. Animate and TurnOff use the same
			// split.
			if(transform.rotation.eulerAngles.z >= 315 || transform.rotation.eulerAngles.z < 45){
				// Unity maps UVs as uv * scale + offset, so scale -1 with offset 2 sends 0..1 to
				// 2..1. That is the same tile as scale 1 with offset 1 (1..2), but mirrored. The 0
				// and 90 quadrants use the mirrored form, and the 180 and 270 quadrants use the
				// plain one.
				ScaleCube = -1;
				OffsetCube = 2;
				
				GetComponent<Renderer>().materials[0].SetTexture("_DecalTex", VerticalTex);
				GetComponent<Renderer>().materials[0].SetTextureOffset("_DecalTex", new Vector2(0,OffsetCube));
				GetComponent<Renderer>().materials[0].SetTextureScale("_DecalTex", new Vector2(1,ScaleCube));

			}if(transform.rotation.eulerAngles.z >= 45 && transform.rotation.eulerAngles.z < 135){
				ScaleCube = -1;
				OffsetCube = 2;
				
				GetComponent<Renderer>().materials[0].SetTexture("_DecalTex", HorizontalTex);
				GetComponent<Renderer>().materials[0].SetTextureOffset("_DecalTex", new Vector2(OffsetCube,0));
				GetComponent<Renderer>().materials[0].SetTextureScale("_DecalTex", new Vector2(ScaleCube,1));

			}if(transform.rotation.eulerAngles.z >= 135 && transform.rotation.eulerAngles.z < 225){
				ScaleCube = 1;
				OffsetCube = 1;
				
				GetComponent<Renderer>().materials[0].SetTexture("_DecalTex", VerticalTex);
				GetComponent<Renderer>().materials[0].SetTextureOffset("_DecalTex", new Vector2(0,OffsetCube));
				GetComponent<Renderer>().materials[0].SetTextureScale("_DecalTex", new Vector2(1,ScaleCube));

			}if(transform.rotation.eulerAngles.z >= 225 && transform.rotation.eulerAngles.z < 315){
				ScaleCube = 1;
				OffsetCube = 1;
				
				GetComponent<Renderer>().materials[0].SetTexture("_DecalTex", HorizontalTex);
				GetComponent<Renderer>().materials[0].SetTextureOffset("_DecalTex", new Vector2(OffsetCube,0));
				GetComponent<Renderer>().materials[0].SetTextureScale("_DecalTex", new Vector2(ScaleCube,1));

			}
			
		}
		
	}
	
	/// <summary>
	/// SmoothStep clamps time to 0..1, so values past either end hold the start or end pose.
	/// </summary>
	public void Animate (float time, int changeSide) {
		if(SphereAnimation){
			// Sphere example: time 0 gives scale 30.0 and offset -14.5, time 0.5 gives 15.15 and
			// -7.075, and time 1 gives 0.3 and 0.35.
			ScaleSphere = 30.3f - Mathf.SmoothStep(.3f, 30, time); 
			OffsetSphere = Mathf.SmoothStep(0, 14.85f, time) - 14.5f; 
			
			GetComponent<Renderer>().materials[0].SetTextureOffset("_DecalTex", new Vector2(OffsetSphere,OffsetSphere));
			GetComponent<Renderer>().materials[0].SetTextureScale("_DecalTex", new Vector2(ScaleSphere,ScaleSphere));
		}
		else{
			// The texture is set again on every call, so a rotation that changed since Start
			// switches between VerticalTex and HorizontalTex mid-animation.
			if(transform.rotation.eulerAngles.z >= 315 || transform.rotation.eulerAngles.z < 45){
				// The offset slides from 2 at time 0 to 0.5 at time 1 under the mirrored scale.
				// The 180 and 270 branches subtract 1 more and slide from 1 to -0.5, so every
				// quadrant moves the tile by 1.5 from its resting offset.
				OffsetCube = 2 - Mathf.SmoothStep(0, 1.5f, time); 
				ScaleCube = -1;
				GetComponent<Renderer>().materials[0].SetTexture("_DecalTex", VerticalTex);
				LastRotation = 0;
				GetComponent<Renderer>().materials[0].SetTextureScale("_DecalTex", new Vector2(1,ScaleCube));
				GetComponent<Renderer>().materials[0].SetTextureOffset("_DecalTex", new Vector2(0,OffsetCube));

			}if(transform.rotation.eulerAngles.z >= 45 && transform.rotation.eulerAngles.z < 135){
				OffsetCube = 2 - Mathf.SmoothStep(0, 1.5f, time); 
				ScaleCube = -1;
				GetComponent<Renderer>().materials[0].SetTexture("_DecalTex", HorizontalTex);
				LastRotation = 90;
				GetComponent<Renderer>().materials[0].SetTextureScale("_DecalTex", new Vector2(ScaleCube,1));
				GetComponent<Renderer>().materials[0].SetTextureOffset("_DecalTex", new Vector2(OffsetCube,0));

			}if(transform.rotation.eulerAngles.z >= 135 && transform.rotation.eulerAngles.z < 225){
				OffsetCube = 2 - Mathf.SmoothStep(0, 1.5f, time) - 1; 
				ScaleCube = 1;
				GetComponent<Renderer>().materials[0].SetTexture("_DecalTex", VerticalTex);
				LastRotation = 180;
				GetComponent<Renderer>().materials[0].SetTextureScale("_DecalTex", new Vector2(1,ScaleCube));
				GetComponent<Renderer>().materials[0].SetTextureOffset("_DecalTex", new Vector2(0,OffsetCube));

			}if(transform.rotation.eulerAngles.z >= 225 && transform.rotation.eulerAngles.z < 315){
				OffsetCube = 2 - Mathf.SmoothStep(0, 1.5f, time) - 1; 
				ScaleCube = 1;
				GetComponent<Renderer>().materials[0].SetTexture("_DecalTex", HorizontalTex);
				LastRotation = 270;
				GetComponent<Renderer>().materials[0].SetTextureScale("_DecalTex", new Vector2(ScaleCube,1));
				GetComponent<Renderer>().materials[0].SetTextureOffset("_DecalTex", new Vector2(OffsetCube,0));

			}
		}
	}
	
	/// <summary>
	/// Puts the Start offsets and scales back.
	/// </summary>
	public void TurnOff () {
		// Sphere mode only resets offset and scale and keeps whatever texture is set; cube mode
		// also reassigns the texture for the current rotation.
		if(SphereAnimation){
			ScaleSphere = 30.3f;
			OffsetSphere = -14.85f;
			
			GetComponent<Renderer>().materials[0].SetTextureOffset("_DecalTex", new Vector2(OffsetSphere,OffsetSphere));
			GetComponent<Renderer>().materials[0].SetTextureScale("_DecalTex", new Vector2(ScaleSphere,ScaleSphere));
		}
		else{
			if(transform.rotation.eulerAngles.z >= 315 || transform.rotation.eulerAngles.z < 45){
				ScaleCube = -1;
				OffsetCube = 2;
				
				GetComponent<Renderer>().materials[0].SetTexture("_DecalTex", VerticalTex);
				GetComponent<Renderer>().materials[0].SetTextureOffset("_DecalTex", new Vector2(0,OffsetCube));
				GetComponent<Renderer>().materials[0].SetTextureScale("_DecalTex", new Vector2(1,ScaleCube));

			}if(transform.rotation.eulerAngles.z >= 45 && transform.rotation.eulerAngles.z < 135){
				ScaleCube = -1;
				OffsetCube = 2;
				
				GetComponent<Renderer>().materials[0].SetTexture("_DecalTex", HorizontalTex);
				GetComponent<Renderer>().materials[0].SetTextureOffset("_DecalTex", new Vector2(OffsetCube,0));
				GetComponent<Renderer>().materials[0].SetTextureScale("_DecalTex", new Vector2(ScaleCube,1));

			}if(transform.rotation.eulerAngles.z >= 135 && transform.rotation.eulerAngles.z < 225){
				ScaleCube = 1;
				OffsetCube = 1;
				
				GetComponent<Renderer>().materials[0].SetTexture("_DecalTex", VerticalTex);
				GetComponent<Renderer>().materials[0].SetTextureOffset("_DecalTex", new Vector2(0,OffsetCube));
				GetComponent<Renderer>().materials[0].SetTextureScale("_DecalTex", new Vector2(1,ScaleCube));

			}if(transform.rotation.eulerAngles.z >= 225 && transform.rotation.eulerAngles.z < 315){
				ScaleCube = 1;
				OffsetCube = 1;
				
				GetComponent<Renderer>().materials[0].SetTexture("_DecalTex", HorizontalTex);
				GetComponent<Renderer>().materials[0].SetTextureOffset("_DecalTex", new Vector2(OffsetCube,0));
				GetComponent<Renderer>().materials[0].SetTextureScale("_DecalTex", new Vector2(ScaleCube,1));

			}
			
		}
		
	}
	
	/// <summary>
	/// Animate and TurnOff are public and can still be called afterwards, since disabling only
	/// stops Unity's own callbacks; in cube mode they set a texture again.
	/// </summary>
	public void NoTexture () {
		GetComponent<Renderer>().materials[0].SetTexture("_DecalTex", null);
		this.enabled = false;
	}
	
	

}
