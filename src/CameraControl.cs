/*
 * Moves the camera to a fixed point, then lets the player orbit a target. Until the three-second
 * move started by InitiateMove has finished, Update ignores all input. After that, the arrow axes
 * change yaw and height, and the scroll wheel changes distance. Each value is clamped, and the
 * camera is then placed behind the target at that yaw. On level 2 the minimum distance depends on
 * the yaw.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CameraControl : MonoBehaviour
{
	
	public Transform target;

	private float x;
	private float y;
	private float minDistance;
	private float maxDistance;
	private float currentDistance;
	private float xSpeed;
	private float ySpeed;
	private float scrollSpeed;
	private float minHeight;
	private float maxHeight;
	/// <summary>
	/// Stays false until InitiateMove's move completes, and it gates all orbit handling in Update.
	/// </summary>
	private bool animationFinished;
	private Vector3 pointB;
	private int currentLevelId;
	
	public void Start()
	{
		// Yaw starts from the camera's current heading rather than zero.
		x = transform.eulerAngles.y;

		minDistance = 0.9f;
		maxDistance = 2f;
		currentDistance = 1.5f;
		xSpeed = 50f;
		ySpeed = 0.5f;
		scrollSpeed = 0.5f;
		minHeight = -0.4f;
		maxHeight = 0.4f;
		pointB = new Vector3(-8.6f, 1.7f, 3.9f);

		currentLevelId = GlobalControl.globalLevelId;
	}
	
	public void Update()
	{
		if (animationFinished)
		{
			// With a full axis, xSpeed 50 and 60 fps, this gives 50*0.02*(1/60)*100, about 1.67
			// degrees per frame.
			x -= Input.GetAxis("Horizontal") * xSpeed * 0.02f * Time.deltaTime * 100;
			y += Input.GetAxis("Vertical") * ySpeed * 0.02f * Time.deltaTime * 100;
			currentDistance -= Input.GetAxis("Mouse ScrollWheel") * scrollSpeed * Time.deltaTime * 50;

			if (currentLevelId == 2)
			{
				// C# remainder keeps the sign of x, so angle lies between -360 and 360, and each
				// sign gets its own pair of boundaries.
				float angle = x % 360;

				if (angle > 0)
					minDistance = CalculateMinDistance(235f, 155f, angle);
				else
					minDistance = CalculateMinDistance(-125f, -195f, angle);	
			}

			// Clamping happens after minDistance is recomputed, so a changed minimum pushes the
			// camera out in the same frame.
			currentDistance = Mathf.Clamp(currentDistance, minDistance, maxDistance);
			y = Mathf.Clamp(y, minHeight, maxHeight);

			Quaternion rotation = Quaternion.Euler(0, x, 0);
			Vector3 position = rotation * new Vector3(0.0f, y, -currentDistance) + target.position;
		
			transform.rotation = rotation;
			transform.position = position;
		}
	}
	
	public IEnumerator InitiateMove()
	{
		Vector3 pointA = transform.position;

		yield return StartCoroutine(MoveObject(transform, pointA, pointB, 3f));

		animationFinished = true;
	}

	public IEnumerator MoveObject(Transform thisTransform, Vector3 startPos, Vector3 endPos, float time)
	{
		float i = 0.0f;
		// i reaches 1 after about time seconds; Vector3.Lerp clamps t, so overshooting on the last
		// step still lands exactly on endPos.
		float rate = 1.0f / time;
		while (i < 1.0f) {
			i += Time.deltaTime * rate;
			thisTransform.position = Vector3.Lerp(startPos, endPos, i);
			yield return null;
		}
	}

	/// <summary>
	/// Gives 1.25 for maxAngle to maxAngle+10, falling by 0.04 per degree; 0.85 to 1.25 for
	/// minAngle to minAngle+20; 1.25 between those windows; otherwise 0.85. For example, 240 with
	/// maxAngle 235 gives 1.25-5*0.04=1.05.
	/// </summary>
	public float CalculateMinDistance(float maxAngle, float minAngle, float angle)
	{
		if (!(angle >= maxAngle + 10 || angle <= maxAngle))
			return 1.25f - (angle - maxAngle) * 0.04f;
		else if (!(angle >= minAngle + 20 || angle <= minAngle))
			return (angle - minAngle) * 0.02f + 0.85f;
		else if (!(angle >= maxAngle || angle <= minAngle + 20))
			return 1.25f;
		else 
			return 0.85f;
	}
}
