/*
 * Registers itself with the time manager at start and ignores the event when it fires.
 */
using UnityEngine;

[AddComponentMenu("Tests/EventRegisterTest")]
public class EventRegisterTest : MonoBehaviour, IEvent {
	protected void Start() {
		TimeManager.RegisterEvent(32400, 0, this);
	}
	
	public void Trigger(int id) {
	}
}
