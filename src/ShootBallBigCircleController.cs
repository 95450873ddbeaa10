using UnityEngine;
using DG.Tweening;
/// <summary>
/// Attaches a fired ball when its child collider stops touching an object tagged "onCollisionBall".
/// It halts the parent ball, picks the attach side from the parent ShootBall's stored angle using
/// the same 60-degree bands as ShootBall, and hands both objects to GameController. It then turns
/// itself off and removes the ShootBall component.
/// </summary>
public class ShootBallBigCircleController : MonoBehaviour {

	private ShootBall myShootBall;
	private GameObject shootBall;
	/// <summary>
	/// Caches the parent and its ShootBall each time this is enabled, so it expects to sit directly
	/// under a ShootBall object.
	/// </summary>
	private void OnEnable()
	{
		shootBall = transform.parent.gameObject;
		myShootBall = shootBall.GetComponent<ShootBall>();
	}

	private void OnCollisionExit2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "onCollisionBall")
		{
			// Zero velocity plus kinematic mode stops the ball from drifting while it is inserted
			// into the group.
			shootBall.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			shootBall.GetComponent<Rigidbody2D>().isKinematic = true;
			float sAngle = myShootBall.angle;
			// Marking the ball as added also blocks ShootBall's own attach path.
			myShootBall.added = true;
			collision.gameObject.tag = "ball";

			Debug.Log("OnCollisionExit2D.if...");
			if (sAngle >= 0)
			{
				if (sAngle < 30)
				{
					GameController.Instance.insertBall(collision.gameObject, shootBall, DIRECTION.RIGHT);
				}
				else if (sAngle >= 30 && sAngle < 90)
				{
					GameController.Instance.insertBall(collision.gameObject, shootBall, DIRECTION.BOTTOMRIGHT);
				}
				else if (sAngle >= 90 && sAngle < 150)
				{
					GameController.Instance.insertBall(collision.gameObject, shootBall, DIRECTION.BOTTOMLEFT);
				}
				else if (sAngle >= 150)
				{
					GameController.Instance.insertBall(collision.gameObject, shootBall, DIRECTION.LEFT);
				}
			}
			else
			{
				if (sAngle >= -30)
				{
					GameController.Instance.insertBall(collision.gameObject, shootBall, DIRECTION.RIGHT);
				}
				else if (sAngle < -30 && sAngle >= -90)
				{
					GameController.Instance.insertBall(collision.gameObject, shootBall, DIRECTION.TOPRIGHT);
				}
				else if (sAngle < -90 && sAngle >= -150)
				{
					GameController.Instance.insertBall(collision.gameObject, shootBall, DIRECTION.TOPLEFT);
				}
				else if (sAngle < -150)
				{
					GameController.Instance.insertBall(collision.gameObject, shootBall, DIRECTION.LEFT);
				}
			}
			// Removes only the ShootBall component, not the ball, so the attached ball stays in
			// the group without its shot logic.
			gameObject.SetActive(false);
			Destroy(myShootBall);

		}
    }
}
