/*
 * Integration test object that waits half a second after starting, then reports a pass.
 */
using System.Collections;
using UnityEngine;

namespace UnityTest
{
	public class SampleGOIntegrationTest : MonoBehaviour
	{
		IEnumerator Start ()
		{
			yield return new WaitForSeconds(.5f);
			IntegrationTest.Pass(gameObject);
		}
	}
}
