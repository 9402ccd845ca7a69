/*
 * On Start, makes the object's UISprite pixel perfect, or its UITexture only when there is no
 * UISprite.
 */
using UnityEngine;

public class PixelPerfectUISprite : MonoBehaviour
{	
	public PixelPerfectUISprite() {
	}
	
	private void Start()
	{
		UISprite temp = GetComponent<UISprite>();
		
		if(temp)
			temp.MakePixelPerfect();
				
		else
		{
			UITexture temp2 = GetComponent<UITexture>();
			
			if(temp2)
				temp2.MakePixelPerfect();
		}
	}
}
