/*
 * Turns the inspector-assigned circle collider into a trigger on the EnemyTrigger layer. It then
 * re-raises Unity's 2D trigger enter, exit and stay callbacks as events carrying that collider and
 * the other one.
 */
using UnityEngine;

public class EnemiesTrigger : MonoBehaviour {
 
	public CircleCollider2D collider2D;
	private Collider2D thisCollider;
	
	#region TriggerEnter

	public delegate void OnTriggerEnter(Collider2D me, Collider2D collider);
	public event OnTriggerEnter TriggerEnter;
	
	void OnTriggerEnter2D(Collider2D other) {
		// Raising is skipped when no handler is subscribed.
		if(TriggerEnter != null)
			TriggerEnter(thisCollider, other);
	}
	
	#endregion
	
	#region TriggerExit
	
	public delegate void OnTriggerExit(Collider2D me, Collider2D collider);
	public event OnTriggerExit TriggerExit;
	
	void OnTriggerExit2D(Collider2D other) {
		if(TriggerExit != null)
			TriggerExit(thisCollider, other);
	}
	
	#endregion
	
	#region TriggerStay
	
	public delegate void OnTriggerStay(Collider2D me, Collider2D collider);
	public event OnTriggerStay TriggerStay;
	
	void OnTriggerStay2D(Collider2D other) {
		if(TriggerStay != null)
			TriggerStay(thisCollider, other);
	}
	
	#endregion

	/// <summary>
	/// collider2D is used directly here, so it must be assigned before this object wakes.
	/// </summary>
	void Awake() {
		gameObject.layer = LayerMask.NameToLayer("EnemyTrigger");
		collider2D.isTrigger = true;
		thisCollider = collider2D;
	}
}
