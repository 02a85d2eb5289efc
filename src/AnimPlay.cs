/*
 * Starts every assigned particle system (with its children), animation and audio source each time
 * the object is enabled, skipping empty slots so arrays can be partly filled.
 */
using UnityEngine;
[AddComponentMenu("FENVEVEX/公用函数/动画特效激活播放 AnimPlay")]
public class AnimPlay: MonoBehaviour 
{

	public ParticleSystem[] particals; //特效
	public Animation[] animations; //动画
	public AudioSource[] audios; //声音

	void OnEnable()   
	{	
		for (int i = 0; i < particals.Length; i++) 
		{	
			if(particals[i]!=null)
			{particals[i].Play(true);}
		}

		for (int i = 0; i < animations.Length; i++) 
		{
			if(animations[i]!=null)
			{animations[i].Play();}
		}

		for (int i = 0; i < audios.Length; i++) 
		{	
			if(audios[i]!=null)
			{audios[i].Play();}
		}		
	}
}
