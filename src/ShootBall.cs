/*
 * Moves a fired ball. Each physics step it casts a capsule along the ball's velocity and, when
 * something is close, handles the hit: touching a "diamond" wins the game, a wall reflects the
 * ball, and a "ball" attaches it to the group. The first wall reflections keep the shot going; the
 * fifth one ends the shot, returns the ball through GameController and fades it out. Fading trail
 * sprites are left behind every second physics step.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class ShootBall : MonoBehaviour {




    public int type;
    public float angle;

    Vector2 oldVelocity;
    Vector2 currentVelocity;
    bool _drawLine = false;
    private Vector3 Pos;
    public bool shoot = false;
    public bool added = false;
    int wallHit = 0;
	List<GameObject> trailList;
	public GameObject shootBallTrail;
    /// <summary>
    /// Fixed-size contact buffer.
    /// </summary>
    ContactPoint2D[] contacts = new ContactPoint2D[100];

	int count = 0;

	public Vector2 CurrentVelocity
	{
		get
		{
			return currentVelocity;
		}

		set
		{
			currentVelocity = value;
		}
	}

	private void Start()
	{
		trailList = new List<GameObject>();
		count = 0;
	}
	/// <summary>
	/// Only runs while shoot is true. The velocity is passed as the cast direction and no distance
	/// is given, so the cast reaches as far as needed. A hit counts only when it is closer than 0.5
	/// units.
	/// </summary>
	void FixedUpdate()
	{
		if (shoot)
		{
			RaycastHit2D hit;
			Vector2 distanceBallMove = GetComponent<Rigidbody2D>().velocity;
			Vector2 origin = transform.position;
			Vector2 size = Vector2.one * GameController.Instance.Ball_diamter * 0.65f;
			CapsuleDirection2D direction = CapsuleDirection2D.Vertical;
			float angle = Vector2.SignedAngle(Vector2.up, CurrentVelocity);
			hit = Physics2D.CapsuleCast(origin, size, direction, angle, distanceBallMove);
			if (hit.collider != null)
			{
				if (hit.distance < 0.25f * 2)
				{
					OnRayHitBall(hit.collider, hit.normal);
				}
			}
			CreatTrail();
		}
	}

	/// <summary>
	/// The counter halves the spawn rate. Each trail copy gets a random scale between 1 and 2,
	/// fades over 3 seconds and then destroys itself.
	/// </summary>
	void CreatTrail()
	{
		count++;
		if (count >= 2)
		{
			count = 0;
			float _scale = Random.Range(0.5f, 1f);
			GameObject _trail = Instantiate(shootBallTrail);
			trailList.Add(_trail);
			_trail.transform.position = transform.position;
			_trail.transform.localScale = Vector2.one * 2 * _scale;
			_trail.GetComponent<SpriteRenderer>().DOFade(0, 3).OnComplete(() =>
			{
				Destroy(_trail);
			});
		}
	}

    public void OnRayHitBall(Collider2D collision, Vector2 normal)
    {
        // The velocity from before the hit is kept, because the torque added on attachment is
        // based on the incoming motion.
        oldVelocity = CurrentVelocity;
        CurrentVelocity = GetComponent<Rigidbody2D>().velocity;
        if (collision.gameObject.CompareTag("diamond"))
        {
            GameController.Instance.WinGame();
            Destroy(gameObject);
        }
        if (collision.gameObject.CompareTag("wall"))
        {
            // A mostly sideways normal (|x| > 0.5) flips the horizontal speed; otherwise the
            // vertical speed is flipped.
            if (normal.x > 0.5f || normal.x < -0.5f)
            {
                CurrentVelocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x * -1, GetComponent<Rigidbody2D>().velocity.y);
            }
            else
            {
                CurrentVelocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, GetComponent<Rigidbody2D>().velocity.y * -1);
            }
            GetComponent<Rigidbody2D>().velocity = CurrentVelocity;
            ApplicationModel.PlaySoundByName(SoundName.THUMP2);

            // Checked before the increment, so the shot ends on the fifth wall hit. The ball is
            // then thrown upward at no less than 15 with heavy gravity and destroyed after a
            // 1-second half-fade. Setting shoot to false stops the cast, so no further hits are
            // handled.
            if (wallHit >= 4)
            {
                shoot = false;
                GameController.Instance.unlockShoot();
                GameController.Instance.AddBallOnBallHitWall4(type);
                float _yV = Mathf.Max(CurrentVelocity.y, 15f);
                GetComponent<Rigidbody2D>().velocity = new Vector2(CurrentVelocity.x * 0.2f, _yV);
                GetComponent<Rigidbody2D>().gravityScale = 10;
                GetComponent<SpriteRenderer>().DOFade(0.5f, 1f).OnComplete(() =>
                {
                    Destroy(gameObject);
                });
            }
            wallHit++;

        }
        else if(collision.gameObject.CompareTag("ball"))
        {
            // The added flag makes sure the ball attaches only once, even if the cast hits the
            // group again.
            if (added)
            {
                return;
            }
            added = true;
            GetComponent<Rigidbody2D>().freezeRotation = true;

            transform.right = collision.gameObject.transform.right;
            gameObject.tag = "ball";
            GameController.Instance.addBallToGroup(gameObject);

            //implement physical part
            Vector3 r = transform.position - GameController.Instance.getCenterPos();
            GameController.Instance.AddCenterTorque(GetCenterAngularVelocityOnCollision(oldVelocity,r));

			Debug.Log("角速度 ：" + GetCenterAngularVelocityOnCollision(oldVelocity, r));
            float sAngle = Vector3.SignedAngle(normal, collision.gameObject.transform.right, Vector3.forward);

            Debug.Log("signed angle is :" + sAngle);

            // The signed angle between the hit normal and the struck ball's right axis picks the
            // side to attach on, in 60-degree bands. For example, 45 gives BOTTOMRIGHT, −100 gives
            // TOPLEFT, and anything beyond ±150 gives LEFT.
            if (sAngle >= 0)
            {
                if (sAngle < 30) 
                {
                    GameController.Instance.insertBall(collision.gameObject, gameObject, DIRECTION.RIGHT);
                }
                else if ( sAngle >= 30 && sAngle < 90)
                {
                    GameController.Instance.insertBall(collision.gameObject, gameObject, DIRECTION.BOTTOMRIGHT);
                }
                else if (sAngle >= 90 && sAngle < 150)
                {
                    GameController.Instance.insertBall(collision.gameObject, gameObject, DIRECTION.BOTTOMLEFT);
                }
                else if (sAngle >= 150)
                {
                    GameController.Instance.insertBall(collision.gameObject, gameObject, DIRECTION.LEFT);
                }
            }
            else
            {
               
                if (sAngle >= -30)
                {
                    GameController.Instance.insertBall(collision.gameObject, gameObject, DIRECTION.RIGHT);
                }
                else if (sAngle < -30 && sAngle >= -90)
                {
                    GameController.Instance.insertBall(collision.gameObject, gameObject, DIRECTION.TOPRIGHT);
                }
                else if (sAngle < -90 && sAngle >= -150)
                {
                    GameController.Instance.insertBall(collision.gameObject, gameObject, DIRECTION.TOPLEFT);
                }
                else if (sAngle < -150)
                {
                    GameController.Instance.insertBall(collision.gameObject, gameObject, DIRECTION.LEFT);
                }
            }
      
            
        }
		
    }
    /// <summary>
    /// 计算角速度
    /// </summary>
    float GetCenterAngularVelocityOnCollision(Vector2 shooterVelocity, Vector2 radius)
    {
        int levelSum = 0;
        int levels = 0;
        // Integer division: 12 balls give (12+18)/6 = 5.
        int totalLevels = (GameController.Instance.CurrentTotalNumOfBall + 18) /6;
        // Counts how many running sums 1, 2, 3… stay at or below totalLevels (5 gives sums 1 and
        // 3, so levels is 2). The result is only logged.
        for(int i = 1; i <= totalLevels; i++)
        {
            levelSum += i;
            if(levelSum > totalLevels)
            {
                break;
            }
            levels++;
        }
        Debug.Log($"radius : {radius.magnitude} levels : {levels}");
       
        float angularVelocity = ( radius.x * shooterVelocity.y - radius.y * shooterVelocity.x );

        if(totalLevels <= 5)
        {
            if (radius.magnitude - 2 * 2 < 0)
            {
                angularVelocity *= 2;
            }
            else
            {
                angularVelocity *= 0.5f;
            }
        }
        return angularVelocity * 0.5f * shooterVelocity.magnitude * 21.6f / (GameController.Instance.MomentOfInertia + 109.8f);
    }
   
}
