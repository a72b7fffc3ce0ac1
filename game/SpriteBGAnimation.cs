/*
 * Cross-fades through imagens on two child GUITextures. After tempoImagem seconds, first fades out
 * over tempoTransicao seconds. first then takes second's texture at full alpha, and second loads
 * the next image, wrapping to the start.
 */
using UnityEngine;

[System.Serializable]
public class SpriteBGAnimation : MonoBehaviour {
	
	public Texture2D[] imagens = new Texture2D[1];
	public float tempoImagem = 5;
	public float tempoTransicao = 1;
	
	private int contador;
	
	private GUITexture first;
	private GUITexture second;
	
	private float alfaTransicao = 1;
	
	private float tmpImagem;
	
	public void Start () {
		// Needs two child GUITextures and at least two images, sorted before the first two are
		// shown; contador holds the index that second shows.
		OrganizarArray(imagens);
		first = GetComponentsInChildren<GUITexture>()[0];
		second = GetComponentsInChildren<GUITexture>()[1];
		
		first.texture = imagens[0];
		second.texture = imagens[1];
		contador = 1;
		
		tmpImagem = Time.time + tempoImagem;
		
	}

	/// <summary>
	/// Sorts in place by swapping each later smaller entry into slot i, giving ascending order by
	/// the number in each name.
	/// </summary>
	public void OrganizarArray(Texture2D[] array ){
		int tam = array.Length;
		int i = 0;
		int j = 0;
		Texture2D temp = null;
		for(i =0; i<tam; i++){
			for(j = i; j < tam; j++){
				// Reads the number between the first "(" and the next ")", so "bg (3)" gives 3; a
				// name without that pattern throws.
				if(int.Parse(array[j].name.Split("("[0])[1].Split(")"[0])[0]) < int.Parse(array[i].name.Split("("[0])[1].Split(")"[0])[0])){
					temp = array[i];
					array[i] = array[j];
					array[j] = temp;
				}
			}
		}
	}

	public void Update () {
			if(tmpImagem < Time.time){
	        	// Alpha drops by deltaTime / tempoTransicao each frame, so with tempoTransicao 1
	        	// it reaches 0 after about a second.
	        	alfaTransicao -= (Time.deltaTime/tempoTransicao);
	        	Color corholder = first.color;
	        	corholder.a = alfaTransicao; 
	        	first.color = corholder;
			
	        	if(alfaTransicao <= 0){
	        		contador++;
	        		first.texture = second.texture;
	        		alfaTransicao = 1;
			
					tmpImagem = Time.time + tempoImagem;
			
					corholder = first.color;
	        		corholder.a = alfaTransicao;
	        		first.color = corholder;
	        		
	        		// With three images, contador runs 1, 2, 0, 1, so second always holds the next
	        		// image after first.
	        		if(contador > imagens.Length - 1) contador = 0;
	        		second.texture = imagens[contador];
	        	}
			}
	}
}
