/*
 * Destroys its GameObject once the jittered lifetime is used up. For example, life 1 and variation
 * 0.2 gives 0.8 to 1.2 seconds.
 */
using UnityEngine;

public class Temporary : MonoBehaviour
{
	public float variation;
	public float life = 1.0f;
	
	void Start ()
	{
		life += Random.Range(-variation, variation);
	}
	
	void Update ()
	{
		life -= Time.deltaTime;
		if(life <= 0.0f)
		{
			Destroy(gameObject);
		}
	}
}
