/*
 * Each frame, keeps the camera at a fixed offset from the object tagged "truck_main" and eases its
 * orthographic size toward the starting size plus the truck's forward speed.
 */
using System;
using UnityEngine;

[Serializable]
public class Camera_suivie_plan : MonoBehaviour
{
	private Transform Target;

	public Vector3 Offset;

	private Rigidbody Truck;

	private Camera cam;

	private float startSize;

	public void Awake()
	{
		// An object with this tag must exist when Awake runs.
		Target = GameObject.FindWithTag("truck_main").transform;
		Truck = Target.GetComponent<Rigidbody>();
		cam = GetComponent<Camera>();
		startSize = cam.orthographicSize;
	}

	public void Update()
	{
		Vector3 position = transform.position;
		position.x = Target.position.x + Offset.x;
		transform.position = position;
		position = transform.position;
		position.y = Target.position.y + Offset.y;
		transform.position = position;
		position = transform.position;
		position.z = Target.position.z + Offset.z;
		transform.position = position;
		// Zoom changes only while forward speed is between 0.1 and 10. For example, at speed 4 the
		// size eases toward startSize + 4. Outside that range, the last size is kept.
		if (!(Truck.velocity.z >= 10f) && !(Truck.velocity.z <= 0.1f))
			cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, startSize + Truck.velocity.z, Time.deltaTime * 3f);
	}
}
