using UnityEngine;

public class Fade : MonoBehaviour {
	
	public Texture2D fadeTexture;
	public float fadeSpeed = 0.5F;
	public float alpha = 1.0F;

	void OnGUI () 
	{
		// The check runs before subtracting, so the call that reaches zero still draws once.
		if(alpha <= 0 && fadeSpeed > 0) this.enabled = false; 
	    // Step per OnGUI call, e.g. 0.5 × 0.0167 s ≈ 0.0083 alpha; negative while fading out.
	    alpha -= Mathf.Clamp(fadeSpeed * Time.deltaTime, -1, 1);        
	    GUI.color = new Color (0, 0, 0, alpha);    
	    GUI.DrawTexture (new Rect (0, 0,Screen.width,Screen.height), fadeTexture);
	}
	
	public void FadeOut()
	{
		fadeSpeed *= -1;
		this.enabled = true;
	}
}
