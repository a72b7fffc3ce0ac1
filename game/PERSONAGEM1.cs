/*
 * Drives an automatic cursor demo: Start claims one of six colours, spawns a soul in that colour
 * and records the cursor's screen position, then Update, once the level has run for two seconds
 * and transition is 1, calls Auto every frame. Auto is a state machine that picks a free box
 * tagged "Caixas", glides the cursor to it, possesses it, pushes and jumps it, then releases it.
 * Box names act as claim markers that every instance reads and writes. Static fields (UsedColors,
 * timerPulo, pulou, puloTuto, target) are shared by all instances. MoveAlvo and PuloFalso make the
 * static target box move and jump from input.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class PERSONAGEM1 : MonoBehaviour {

	#region all region
	[HideInInspector]
	public Vector2 ScreenTargetPosition;
	[HideInInspector]
	public Vector2 POSauto;
	public int tutorialScene = 1;
	public bool soul3D = true;
	[HideInInspector]
	public int tutoState;
	int delayTuto = 1;
	public int autoState;
	int newColor;
	[System.NonSerialized]
	public static Transform tutoTarget;
	Transform autoTarget;
	GameObject[] autoTargArray;
	[System.NonSerialized]
	public static bool puloTuto;
	[HideInInspector]
	public bool automatic;
	[HideInInspector]
	public Color autoColor;
	public Texture2D tex;
	public Texture2D presstocontinue;
	public Texture2D inlogo;
	[System.NonSerialized]
	public static Transform target;
	[HideInInspector]
	public string targetName = string.Empty;
	[HideInInspector]
	public int transition = -1;
	[HideInInspector]
	public float timerTransition;
	[System.NonSerialized]
	public static float timerPulo;
	public float timerReset;
	public bool onTarget;
	[System.NonSerialized]
	public static bool pulou;
	[System.NonSerialized]
	public static bool[] UsedColors = new bool[6];
	[System.NonSerialized]
	public static Vector2 POSinit = new Vector2(-100f, Screen.height * 0.5f);
	[System.NonSerialized]
	public static bool restartFade;
	[HideInInspector]
	public bool moverTela;
	public float speed = 3f;
	[HideInInspector]
	public float tmpMass;
	[HideInInspector]
	public Color tmpColor;
	public Transform part;
	public Transform partOut;
	public Transform soul;
	Transform liveSoul;
	[HideInInspector]
	public float val;
	[HideInInspector]
	public int dir;
	[HideInInspector]
	public float timeSpace = 0.3f;
	#endregion
#region Cursor
	/// <summary>
	/// Clears every slot for all instances at once, since the array is static.
	/// </summary>
	public virtual void Reset () {
		UsedColors = new bool[6];
	}

	/// <summary>
	/// The souls go away with the menu, so the next visit has all the colours free.
	/// </summary>
	public virtual void OnDestroy () {
		Reset();
	}

	/// <summary>
	/// Runs as a coroutine, so everything below happens 0.1 s after the object starts; the cursor
	/// begins one texture height above the object's screen position.
	/// </summary>
	public virtual IEnumerator Start () {
		yield return new WaitForSeconds(0.1f);
		pulou = false;
		automatic = true;
		ScreenTargetPosition.x   = Camera.main.WorldToScreenPoint(transform.position).x;
		ScreenTargetPosition.y   = Camera.main.WorldToScreenPoint(transform.position).y + tex.height;
		transition = 1;
		if(automatic){
			autoColor = Color.black;
			
			// Each pass draws a slot from 0 to 5; a taken slot leaves autoColor black, so another
			// draw follows. Adding white can push channels past 1: red + white*0.1 gives (1.1,
			// 0.1, 0.1, 1.1), which is why alpha is forced back to 1.
			while(autoColor == Color.black){
				int i = UnityEngine.Random.Range(0,6);
				if(i == 0){
					if(!UsedColors[0]){
					autoColor = (Color.red + Color.white * 0.1f);
					autoColor.a = 1;
					UsedColors[0] = true;}
				}else if(i == 1){
					if(!UsedColors[1]){
					autoColor = (Color.green - Color.white * 0.1f);
					autoColor.a = 1;
					UsedColors[1] = true;}
				}else if(i == 2){
					if(!UsedColors[2]){
					autoColor = (Color.blue + Color.white * 0.1f);
					autoColor.a = 1;
					UsedColors[2] = true;}
				}else if(i == 3){
					if(!UsedColors[3]){
					autoColor = (Color.yellow - Color.white * 0.1f);
					autoColor.a = 1;
					UsedColors[3] = true;}
				}else if(i == 4){
					if(!UsedColors[4]){
					autoColor = Color.magenta;
					autoColor.a = 1;
					UsedColors[4] = true;}
				}else if(i == 5){
					if(!UsedColors[5]){
					autoColor = new Color(0.8f,50f/255f,0);
					autoColor.a = 1;
					UsedColors[5] = true;}
				}
			}
			// The box list is captured once here; boxes created later are never chosen.
			autoTargArray = GameObject.FindGameObjectsWithTag("Caixas");
			if(soul3D){
				liveSoul = Instantiate(soul, new Vector3(50, 13, -10), Quaternion.Euler(0,330,0));
				((MeshRenderer)liveSoul.GetComponentInChildren(typeof(MeshRenderer))).materials[0].color    = autoColor;
				liveSoul.transform.Find("P_Alma").GetComponent<Renderer>().materials[0].color = autoColor;
			}
		}
	}
#endregion
#region Update
	public virtual void Update () {
		// Each instance adds to the shared timer every frame, so with two cursors it advances
		// twice as fast as real time.
		timerPulo += Time.deltaTime;
		if(Time.timeSinceLevelLoad > 2){
			if(transition == 1){
				if(!automatic){
					ManualUpdate();
				}else{
					Auto();
				}
			}
		}
	}
#endregion
#region Manual Ctrl
    public virtual void ManualUpdate(){

    }
#endregion
#region Tutorial
    public virtual void Auto(){
		// States: 0 wait delayTuto (1 s), 1 choose a box, 2 glide to it, 3 possess it, 4 wait, 5
		// push then jump, 6 push then release, 7 wait then free the box. The soul is placed after
		// the switch on every call.
		switch(autoState){
			case 0:
				timerTransition += Time.deltaTime;
				if(timerTransition >= delayTuto){
					autoState = 1;
					timerTransition = 0;
				}
				break;
			case 1:
				int ra = UnityEngine.Random.Range(0,autoTargArray.Length);
				// Only boxes named exactly "CAIXA" can be chosen. The " A" suffix marks a box as
				// taken, and "CAIXA U" marks a box that was just left; another box is drawn next
				// frame.
				if(autoTargArray[ra].transform.name != "CAIXA")
					break;
					
				autoTarget = autoTargArray[ra].transform;
				// "CAIXA A" stops this and other cursors from choosing the same box.
				autoTarget.name += " A";
				POSauto = ScreenTargetPosition;
				autoState = 2;
				timerTransition = 0;
				// The farther the box, the smaller the factor: 500 px gives 1 - 0.35 = 0.65,
				// clamped to 0.6; 1000 px or more gives 0.3. The glide then lasts
				// 1/(0.4*timeSpace), about 4.2 s at 0.6 and 8.3 s at 0.3.
				timeSpace = 1 - (ScreenTargetPosition - new Vector2(Camera.main.WorldToScreenPoint(autoTarget.position).x, Camera.main.WorldToScreenPoint(autoTarget.position).y + tex.height)).magnitude * 0.0007f;
				timeSpace = Mathf.Clamp(timeSpace, 0.3f, 0.6f);
				break;
			case 2:
				timerTransition += Time.deltaTime * 0.4f;
				// The end point is recomputed every frame, 15 px left of the box and 0.75 texture
				// heights above it, so the glide follows a moving box; SmoothStep clamps t at 1.
				ScreenTargetPosition = new Vector2(Mathf.SmoothStep(POSauto.x, Camera.main.WorldToScreenPoint(autoTarget.position).x - 15, timerTransition * timeSpace), Mathf.SmoothStep(POSauto.y, Camera.main.WorldToScreenPoint(autoTarget.position).y + tex.height * 0.75f, timerTransition * timeSpace));
				if((ScreenTargetPosition - new Vector2(Camera.main.WorldToScreenPoint(autoTarget.position).x - 15, Camera.main.WorldToScreenPoint(autoTarget.position).y + tex.height * 0.75f)).magnitude < 6.5f){
					autoState = 3;
					timerTransition = 0;
				}
				break;
			case 3:
				// Swaps the box's _Diffuse and _DetailMask textures; state 6 swaps them back, so
				// the two must stay paired.
				Texture swap = autoTarget.GetComponent<Renderer>().materials[0].GetTexture("_Diffuse");
				autoTarget.GetComponent<Renderer>().materials[0].SetTexture("_Diffuse", autoTarget.GetComponent<Renderer>().materials[0].GetTexture("_DetailMask"));
				autoTarget.GetComponent<Renderer>().materials[0].SetTexture("_DetailMask", swap);
				autoTarget.GetComponent<Renderer>().materials[0].SetColor("_CrossColor", Color.white);
				autoTarget.GetComponent<Rigidbody>().mass = 50;
				Instantiate(part).SetParent(autoTarget, false);
				onTarget = true;
				autoState = 4;
				// Range(-1,2) yields -1, 0 or 1, and 0 is redrawn. Because the force uses -dir, a
				// box in the right 20% of the screen gets dir 1 and is pushed left, and one in the
				// left 20% is pushed right.
				do{dir = UnityEngine.Random.Range(-1,2);}while(dir == 0);
				if(Camera.main.WorldToScreenPoint(autoTarget.position).x > Screen.width * 0.8f)
				dir = 1;
				if(Camera.main.WorldToScreenPoint(autoTarget.position).x < Screen.width * 0.2f)
				dir = -1;
				dir *= 5000;
				break;
			case 4:
				timerTransition += Time.deltaTime;
				if(timerTransition > delayTuto){
					timerTransition = 0;
					autoState = 5;
				}
				break;
			case 5:
				timerTransition += Time.deltaTime;
				// With dt 0.016, speed 3 and dir 5000, the force is -0.8*0.016*3*5000 = -192 on x.
				autoTarget.GetComponent<Rigidbody>().AddForce(new Vector3  (-0.8f * Time.deltaTime * speed * dir, 0, 0));
				float velX = Mathf.Clamp(autoTarget.GetComponent<Rigidbody>().velocity.x, -8, 8);
				Vector3 velPX = autoTarget.GetComponent<Rigidbody>().velocity;
				velPX.x = velX;
				autoTarget.GetComponent<Rigidbody>().velocity = velPX;
				if(timerTransition > delayTuto){
					PlayAudio("Pular").transform.position = autoTarget.position;
					puloTuto = true;
					// A box already rising faster than 2 gains 5 more; otherwise its vertical
					// speed is set to exactly 5.
					if(autoTarget.GetComponent<Rigidbody>().velocity.y > 2){
						float velPY = autoTarget.GetComponent<Rigidbody>().velocity.y + 5;
						Vector3 velY = autoTarget.GetComponent<Rigidbody>().velocity;
						velY.y = velPY;
						autoTarget.GetComponent<Rigidbody>().velocity = velY;
					}else{
						Vector3 velY = autoTarget.GetComponent<Rigidbody>().velocity;
						velY.y = 5;
						autoTarget.GetComponent<Rigidbody>().velocity = velY;
					}
					timerTransition = 0;
					autoState = 6;
				}
				break;
			case 6:
				timerTransition += Time.deltaTime;
				autoTarget.GetComponent<Rigidbody>().AddForce(new Vector3  (-0.8f * Time.deltaTime * speed * dir, 0, 0));
				velX = Mathf.Clamp(autoTarget.GetComponent<Rigidbody>().velocity.x, -8, 8);
				velPX = autoTarget.GetComponent<Rigidbody>().velocity;
				velPX.x = velX;
				autoTarget.GetComponent<Rigidbody>().velocity = velPX;
				if(timerTransition > delayTuto){
					// Undoes state 3: textures back, cross colour black, mass back to 10, and the
					// cursor snaps to one texture height above the box.
					swap = autoTarget.GetComponent<Renderer>().materials[0].GetTexture("_DetailMask");
					autoTarget.GetComponent<Renderer>().materials[0].SetTexture("_DetailMask", autoTarget.GetComponent<Renderer>().materials[0].GetTexture("_Diffuse"));
					autoTarget.GetComponent<Renderer>().materials[0].SetTexture("_Diffuse", swap);
					autoTarget.GetComponent<Renderer>().materials[0].SetColor("_CrossColor", Color.black);
					Instantiate(partOut).SetParent(autoTarget, false);
					autoTarget.GetComponent<Rigidbody>().mass = 10;
					POSauto.x  = Camera.main.WorldToScreenPoint(autoTarget.position).x;
					POSauto.y  = Camera.main.WorldToScreenPoint(autoTarget.position).y + tex.height;
					ScreenTargetPosition = POSauto;
					puloTuto = false;
					onTarget = false;
					autoState = 7;
					timerTransition = 0;
				}
				break;
			case 7:
				timerTransition += Time.deltaTime;
				if(timerTransition > delayTuto){
					autoState = 0;
					timerTransition = 0;
					// "CAIXA U" keeps state 1 from picking this box for 5 s, after which ResetName
					// restores "CAIXA".
					autoTarget.name =  "CAIXA U";
					StartCoroutine(ResetName(autoTarget,"CAIXA",5));
					autoTarget = null;
				}
				break;
		}
		if(soul3D){
			// The soul follows the cursor unless it is on a box; in that case it sits on the box
			// with its particles and quad hidden.
			if(!onTarget || transition == 3 || (transition == 2 && target == null)){
				ParticleSystem.EmissionModule almaEm = liveSoul.transform.Find("P_Alma").GetComponent<ParticleSystem>().emission;
				if(!almaEm.enabled)
				Invoke("ResetTrails",0.01f);
				// The cursor is placed 3 units in front of the camera, then lowered by 1 world
				// unit.
				liveSoul.position = Camera.main.ScreenToWorldPoint(new Vector3(ScreenTargetPosition.x,ScreenTargetPosition.y,3));
				float velPY = liveSoul.position.y - 1;
				Vector3 velY = liveSoul.position;
				velY.y = velPY;
				liveSoul.position = velY;
				liveSoul.transform.Find("Quad").GetComponent<Renderer>().enabled = true;
			}else{
				if(onTarget)
				liveSoul.position = autoTarget.position;
				ParticleSystem.EmissionModule almaEm = liveSoul.transform.Find("P_Alma").GetComponent<ParticleSystem>().emission;
				almaEm.enabled = false;
				liveSoul.transform.Find("Quad").GetComponent<Renderer>().enabled = false;
			}
		}
    }
	/// <summary>
	/// Restores the name after tm seconds, making the box choosable again.
	/// </summary>
	public virtual IEnumerator ResetName(Transform t,string n, float tm){
		yield return new WaitForSeconds(tm);
		t.name = n;
	}
	public virtual void ResetTrails(){
		ParticleSystem.EmissionModule almaEm = liveSoul.transform.Find("P_Alma").GetComponent<ParticleSystem>().emission;
		almaEm.enabled = true;
	}
#endregion
#region Playsound
	/// <summary>
	/// Spawns the prefab loaded from Resources for a sound key; any other key returns null. The
	/// shown callers pass only "Pular".
	/// </summary>
	public virtual GameObject PlayAudio(string name) {
		switch(name){
			case "Entrar":
				return Instantiate(Resources.Load("Cursor Entra Caixa")) as GameObject;
			case "Sair":
				return Instantiate(Resources.Load("Cursor Sai Caixa")) as GameObject;
			case "Pular":
				return Instantiate(Resources.Load("Caixa Pulo")) as GameObject;

			}
		return null;
	}
#endregion
	public virtual void OnGUI () {

    }
#region Target Position
    /// <summary>
    /// Moves the static target box from input: horizontal force, x speed clamped to ±3, and a jump
    /// on a positive axis 3 when vertical speed is between -10 and 10, no jump is pending, scale x
    /// is under 4 and more than 2 s have passed since the last jump.
    /// </summary>
    public virtual void MoveAlvo(){//Launch the box
			target.GetComponent<Rigidbody>().AddForce(new Vector3  ( Input.GetAxis("Horizontal_Depricated") * Time.deltaTime * speed * 70f, 0, 0));
			float velX = Mathf.Clamp(target.GetComponent<Rigidbody>().velocity.x, -3, 3);
			Vector3 velPX = target.GetComponent<Rigidbody>().velocity;
			velPX.x = velX;
			target.GetComponent<Rigidbody>().velocity = velPX;
			if(Input.GetAxis("Joy1 Axis 3") > 0){
				if(target.GetComponent<Rigidbody>().velocity.y < 10){
					if(target.GetComponent<Rigidbody>().velocity.y > -10){
						if(!pulou){
							if(target.localScale.x < 4){
								if(timerPulo > 2){
									pulou = true;
									timerPulo = 0;
									PlayAudio("Pular").transform.position = target.position;
									if(target.GetComponent<Rigidbody>().velocity.y > 2){
										float velPY = target.GetComponent<Rigidbody>().velocity.y + 5;
										Vector3 velY = target.GetComponent<Rigidbody>().velocity;
										velY.y = velPY;
										target.GetComponent<Rigidbody>().velocity = velY;
									}else{
										Vector3 velY = target.GetComponent<Rigidbody>().velocity;
										velY.y = 5;
										target.GetComponent<Rigidbody>().velocity = velY;
									}
								}
							}
						}
					}
				}
			}
		}
	/// <summary>
	/// Once at least 0.1 s has passed since the last jump, this re-arms jumping and sets timerPulo
	/// to 2, so the next Update's increment passes MoveAlvo's "&gt; 2" check at once. A call sooner
	/// than 0.1 s after a jump leaves the jump pending.
	/// </summary>
	public static void PuloFalso(){
		if(puloTuto)
		puloTuto = false;
		if(timerPulo >= 0.1f){
			if(pulou)
			pulou = false;
			timerPulo = 2;
		}
	}
	#endregion
 }
