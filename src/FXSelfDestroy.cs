/*
 * Adds up frame time and, once it passes destroyTime, returns this object to the particle manager
 * under its path key.
 */
using UnityEngine;

public class FXSelfDestroy : MonoBehaviour
{
	public string path;
	private float timer = 0;
	public float destroyTime = 5f;

	private void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		timer += Time.deltaTime;
		if(timer > destroyTime)
		{
			timer = 0;
			ParticleManager.Instance.RecycleParticle(path, gameObject);
		}
	}
}   // FxSelfDestroy
