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
		// An object tagged "truck_main" must exist at Awake and carry a Rigidbody.
		Target = GameObject.FindWithTag("truck_main").transform;
		Truck = Target.GetComponent<Rigidbody>();
		cam = GetComponent<Camera>();
		startSize = cam.orthographicSize;
	}

	public void Update()
	{
		// Each axis is written through a copied Vector3, since transform.position returns a copy.
		float x = Target.position.x + Offset.x;
		Vector3 position = base.transform.position;
		float x2 = position.x = x;
		Vector3 vector = (base.transform.position = position);
		float y = Target.position.y + Offset.y;
		position = base.transform.position;
		float y2 = position.y = y;
		vector = (base.transform.position = position);
		float z = Target.position.z + Offset.z;
		position = base.transform.position;
		float z2 = position.z = z;
		vector = (base.transform.position = position);
		// Zoom changes only while forward speed is above 0.1 and below 10. At 4 the size eases
		// toward base plus 4, about 5% per frame at 60 fps.
		if (!(Truck.velocity.z >= 10f) && !(Truck.velocity.z <= 0.1f))
			cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, startSize + Truck.velocity.z, Time.deltaTime * 3f);
	}
}
