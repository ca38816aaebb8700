/*
 * Moves its object up 2 units every frame and destroys it destroyInTime seconds after Start.
 */
using UnityEngine;

public class SelfDestroy : MonoBehaviour
{
    public float destroyInTime;

    void Start(){
		Destroy(gameObject, destroyInTime);
	}

	void Update(){
		Vector3 newPos = new Vector3(transform.position.x, transform.position.y+2f, 0f);
		transform.position = newPos;
	}
}
