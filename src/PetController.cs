/*
 * Moves the pet through its AI component. GoToPosition waits the delay in scaled time before
 * handing the target to the AI, and StopMovement sends the AI to the pet's current position at
 * walking pace.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class PetController : MonoBehaviour
{
	private AI petAI;
	private NavMeshAgent petNavAgent;

	private void Awake()
	{
		petAI = GetComponent<AI>();
		petNavAgent = GetComponent<NavMeshAgent>();
	}

	public void GoToPosition(Vector3 position, float delay = 0f, bool run = true)
	{
		StartCoroutine(GoToPositionCo(position, delay, run));
	}

	public void StopMovement()
	{
		// Setting the target to where the pet already stands halts it.
		petAI.GoToPosition(transform.position, false);
	}

	private IEnumerator GoToPositionCo(Vector3 position, float delay, bool run)
	{
		yield return new WaitForSeconds(delay);

		petAI.GoToPosition(position, run);
	}
}
