using UnityEngine;

/// <summary>
/// Tile that bobs, spins up and emits particles while its target is shown. subir means 0 idle, 1
/// spinning up, 2 steady spin, 3 spinning down.
/// </summary>
[System.Serializable]
public class HoverTargetEffect : MonoBehaviour {
	
	private PERSONAGEM perso;
	

	private AudioSource fbAudioDistancia;
	
	public Texture alternateTexture;
	private ParticleSystem pSystem;
	
	private int subir;
	private float timerSubir;
	
	public float firstPos;
	
	public string targName;
	
	private float finalPos = .2f; 	
	
	private float redux;
	
	
	public virtual void TargetName (string t){
		targName = t;
	}
	
	public virtual void ParticleSys (ParticleSystem ps){
		pSystem = ps;
	}
	
	public virtual void Start () {
		
		// Throws if no object named PERSONAGEM exists. The sound object is optional: a failed
		// lookup leaves fbAudioDistancia null, and every use checks for that.
		perso = GameObject.Find("PERSONAGEM").GetComponent<PERSONAGEM>();
		
		try{
		fbAudioDistancia  = GameObject.Find("Distancia Caixa Final Fase").GetComponent<AudioSource>();
		}catch(System.Exception){
		}
		
		//Altera a posição do mini-tile de Ação.
		Vector3 localPos = transform.localPosition;
		localPos.y += .2f;
		transform.localPosition = localPos;
		
		//Define a posição inicial do mini-tile para servir como ponto de partida 
		//do movimento de ida/volta.
		firstPos = transform.position.y;
		
		// firstPos is taken after the .2 lift, in world space. Unparenting keeps the world
		// position, and the parent no longer carries the tile.
		transform.parent = null;
	}
	
	public virtual void Update () {
		
		//Faz o volume do som diminuir conforme for se distanciando da caixa 
		//que faz a animação.
		
		//Tutorial da agência
		if((perso.tutoState > 3 && perso.tutoState < 7) || perso.tutoState > 30) {
			if(fbAudioDistancia){
				// Volume is .45 minus 0.05 per unit of distance, clamped: 3 units gives 0.30, 7 or
				// more gives 0.1.
				fbAudioDistancia.volume = .45f - Vector3.Distance(transform.position, PERSONAGEM.tutoTarget.position)*0.05f; 
                fbAudioDistancia.volume = Mathf.Clamp(fbAudioDistancia.volume, 0.1f, 0.45f);
			}
		//Mostrar alvo em Viagem/Viaja
		} else if(perso.onTarget && perso.targetName == targName && perso.transition < 2){
			if(fbAudioDistancia){
				fbAudioDistancia.volume = .45f - Vector3.Distance(transform.position, PERSONAGEM.target.position)*0.05f; 
                fbAudioDistancia.volume = Mathf.Clamp(fbAudioDistancia.volume, 0.1f, 0.45f);  
			}
		} else {
			// Fades at 0.2 per second, so from .45 it reaches zero after about 2.25 s.
			if(fbAudioDistancia) fbAudioDistancia.volume -= .2f * Time.deltaTime;
		}
		//Movimento de Ida e Volta do mini-tile.  
		float newPosition = firstPos + Mathf.PingPong(Time.time * .08f, finalPos);
		Vector3 pos = transform.position;
		pos.y = newPosition;
		transform.position = pos;
		
		//Animação de Subida e Descida do tile. A animação só ocorrerá se estiver mostrando o
		//alvo atual do passageiro.
		if((perso.tutoState > 3 && perso.tutoState < 7) || perso.tutoState > 30 || (perso.onTarget && perso.targetName == targName || (perso.transition >= 2 && perso.transition < 6))){
			
				
			// Textures are swapped only when entering (from 0 or 3) and leaving (from 1 or 2), so
			// the two textures stay paired. pSystem must be set through ParticleSys before this
			// runs.
			if(subir == 0 || subir == 3 ){
				//Usado para trocar o tile pelo Mostrar Alvo
				Texture holder = GetComponent<Renderer>().materials[0].mainTexture;
				GetComponent<Renderer>().materials[0].mainTexture = alternateTexture;
				alternateTexture = holder;
				
				//Ativa a particulas do mini-tiles.
				ParticleSystem.EmissionModule em;
				em = pSystem.emission;
				em.enabled = true;

				subir = 1;
			}
			
			if(subir == 1){ //Subida do mini-tile
				timerSubir += Time.deltaTime; 
				//Definição do valor de rotação da animação.
				float holder = transform.rotation.eulerAngles.z + timerSubir * Time.deltaTime * 10;
				Quaternion euler = transform.rotation;
				Vector3 angles = euler.eulerAngles;
				angles.z = holder;
				euler.eulerAngles = angles;
				transform.rotation = euler;
				
				timerSubir = Mathf.Clamp(timerSubir, 0, 5);
				// Reaching 5 lets the subir == 2 block run in this same frame.
				if(timerSubir == 5) subir = 2;
				
			}if(subir == 2){ //Efeito de Vibração do mini-tile.
				float holder = transform.rotation.eulerAngles.z + timerSubir * Time.deltaTime * 10;
				Quaternion euler = transform.rotation;
				Vector3 angles = euler.eulerAngles;
				angles.z = holder;
				euler.eulerAngles = angles;
				transform.rotation = euler;			
				
				
				if(PERSONAGEM.target){
					//Aumenta a quantidade de particulas de acordo com a distancia
					//do mini-tile do alvo
					ParticleSystem.EmissionModule em;
					em = pSystem.emission;
					ParticleSystem.MinMaxCurve rate = new ParticleSystem.MinMaxCurve();
					// Rate is 50 minus 4 per unit of distance, clamped to 5..40: 5 units gives 30.
					rate.constantMax = 10 + (40 - Vector3.Distance(transform.position, PERSONAGEM.target.position)*4);
					rate.constantMax = Mathf.Clamp(rate.constantMax, 5, 40);
					em.rate = rate;
				}
			}
		}else{//Animação de Descida do mini-tile.
			if(subir == 2 || subir == 1){
				//Usado para trocar o tile pelo Mostrar Alvo
				Texture holder = GetComponent<Renderer>().materials[0].mainTexture;
				GetComponent<Renderer>().materials[0].mainTexture = alternateTexture;
				alternateTexture = holder;
				
				//Desativa a particulas do mini-tiles.
				ParticleSystem.EmissionModule em;
				em = pSystem.emission;
				em.enabled = false;
								
				subir = 3;
			}
			
			if(subir == 3){ //Descida do mini-tile.
				timerSubir -= Time.deltaTime; 

				//Definição do valor de rotação da animação.
				float holder = transform.rotation.eulerAngles.z + timerSubir * Time.deltaTime * 10;
				Quaternion euler = transform.rotation;
				Vector3 angles = euler.eulerAngles;
				angles.z = holder;
				euler.eulerAngles = angles;
				transform.rotation = euler;
				
				timerSubir = Mathf.Clamp(timerSubir, 0, 5);
				if(timerSubir == 0) subir = 0;
			}	
		}	
	}

	/// <summary>Fade out sound</summary>
    /// <remarks>Sent whenever the MonoBehaviour is destroyed.</remarks>
	public virtual void OnDestroy () {
		// SendMessage expects a FadeOut receiver on the sound object.
		if(fbAudioDistancia) fbAudioDistancia.SendMessage("FadeOut");
		
		if(pSystem){
			   
			ParticleSystem.EmissionModule em;
			em = pSystem.emission;
			em.enabled = false;
		}
	}
	
}
