using UnityEngine;

/// <summary>
/// Steps through the frames of a tracks texture.
/// </summary>
public class AnimTextureUV : MonoBehaviour
{
	public int frames = 8;
	[System.NonSerialized]
	public int frame;
	
	private float position;
	
	public void runAnimation(int speed) {
		position += Time.deltaTime * speed;
		frame = (int) position % frames;
	}
	
	public void lastFrame() {
		frame = frames - 1;
	}
}
