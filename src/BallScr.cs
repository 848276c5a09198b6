/*
 * Keeps a table ball's physics in check. Awake caches its rigidbody, collider, renderer and first
 * material, records the spawn position and reads the ball number from the object name. Start halts
 * the ball, and each physics step records its speed and stops it rising above the spawn height.
 */
using UnityEngine;

public partial class BallScr : MonoBehaviour {
	public BallStatus ballStatus;
	public BallInfo ballInfo;

	[HideInInspector]
	public Rigidbody rRigidbody;
	[HideInInspector]
	public SphereCollider sphereCollider;
	Vector3 startPos;
	[HideInInspector]
	public MeshRenderer rRenderer;
	[HideInInspector]
	public Material material;
	public float magnitude;

	void Awake()
	{
		rRigidbody = GetComponent<Rigidbody>();
		sphereCollider = GetComponent<SphereCollider>();
		rRenderer = GetComponent<MeshRenderer>();
		material = rRenderer.materials[0];
		startPos = transform.position;
		ballStatus = BallStatus.InTable;

		ballInfo = new BallInfo();
		ballInfo.ballNumber = int.Parse(gameObject.name);
	}

	void Start()
	{
		ForceStopMove();
	}

	void FixedUpdate()
	{
		magnitude = rRigidbody.velocity.magnitude;

		// to avoid ball jump when collide with each orther
		if (transform.position.y > startPos.y)
		{
			transform.position = new Vector3(transform.position.x, startPos.y, transform.position.z);
		}
	}
}
