/*
 * A trigger that tells an entering Funeralgoer's funeral, if it has one, that it saw a zombie.
 */
using UnityEngine;


[AddComponentMenu("Enemies/Funeralgoer Detector")]
public class FuneralgoerDetector :MonoBehaviour
{
	protected void OnTriggerEnter(Collider other)
	{
		Funeralgoer funeralgoer = (Funeralgoer)other.GetComponent(typeof(Funeralgoer));
		
		if(funeralgoer && funeralgoer.funeral)
			funeralgoer.funeral.SawZombie();
	}
}
