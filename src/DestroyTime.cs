/*
 * Removes its GameObject between 5 and 7 seconds after Start, with a random delay for each
 * instance.
 */
using UnityEngine;

public class DestroyTime : MonoBehaviour {
    float _destroyTime = 5.0f;
    public virtual void Start() {
        _destroyTime += Time.time + Random.Range(0F, 2F);
    }
	
	// Update is called once per frame
	public virtual void Update () {
        if (Time.time >= _destroyTime)
            Destroy(transform.gameObject);
	}


}
