/*
 * Spins the object about axis on top of initialRotation, advancing the angle by speed degrees per
 * second.
 */
using UnityEngine;

	public class RandomRotater : MonoBehaviour
	{
		private float t = 0.0f;

		public Vector3 initialRotation = new Vector3();
		public Vector3 axis = new Vector3(0, 0, 1);
		public float distance = 80f; 
		public float speed = 0.01f;

		void Update()
		{
			t += speed * Time.deltaTime;
			transform.localRotation = Quaternion.Euler(initialRotation) * Quaternion.AngleAxis(t, axis);
		}
	}
