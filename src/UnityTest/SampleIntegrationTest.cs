/*
 * Sample coroutine tests: setup waits half a second, then each marked test reports a pass for this
 * GameObject.
 */
using System.Collections;
using UnityEngine;

namespace UnityTest
{
	public class SampleIntegrationTest : MonoBehaviour
	{
		[CoroutineTestSetUp]
		public IEnumerator Setup()
		{
			yield return new WaitForSeconds(.5f);
		}
	
		[CoroutineTest(5)]
		public IEnumerator TestCoroutine()
		{
			yield return new WaitForSeconds(.5f);
			IntegrationTest.Pass(gameObject);
		}
		
		[CoroutineTest(5)]
		public void Test()
		{
			IntegrationTest.Pass(gameObject);
		}
	}
}
