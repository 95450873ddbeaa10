/*
 * Steers a ball that is being added to a central cluster. Each physics step it sweeps a capsule
 * along its velocity against the CenterBall layer. Once a hit lies within 0.6 units, it picks a
 * slot from the hit angle and hands itself to GameController. A diamond hit maps the angle to a
 * grid cell, while a ball hit maps it to a neighbour direction, after which the component removes
 * itself.
 */
using UnityEngine;

public class SupplementBall : MonoBehaviour
{
    /// <summary>
    /// Cached in Start and read by FixedUpdate for the sweep direction, so Start must run before
    /// the first physics step uses it.
    /// </summary>
    private Rigidbody2D rigidbody;
    // Start is called before the first frame update
    void Start()
    {
        rigidbody=GetComponent<Rigidbody2D>();
    }
     void FixedUpdate() 
    { 
        // The capsule is a Ball_diamter-sized square swept along the current velocity with
        // unlimited range, so the nearest CenterBall collider on the path is what gets reported.
        RaycastHit2D hit=Physics2D.CapsuleCast(transform.position,Vector2.one*GameController.Instance.Ball_diamter,CapsuleDirection2D.Vertical,0,rigidbody.velocity,Mathf.Infinity,LayerMask.GetMask("CenterBall"));
        // Acting only within 0.6 units lets the ball keep moving until contact is close; the last
        // argument is the unit direction from the centre object to this ball.
        if(hit.collider!=null&&hit.distance<0.6f)
        {OnRayHitBall(hit.collider,hit.normal,(transform.position-GameController.Instance.center.transform.position).normalized);}
    }
  /// <summary>
  /// Chooses the attachment target from a signed angle in degrees, between -180 and 180, measured
  /// about the Z axis.
  /// </summary>
  public void OnRayHitBall(Collider2D collision,Vector2 normal,Vector2 ballPos)
  {
   if(collision.gameObject.CompareTag("diamond"))
        {
            // Measured from the centre-to-ball direction to the diamond's right axis.
            float angle=Vector3.SignedAngle(ballPos,collision.gameObject.transform.right,Vector3.forward);
            transform.right=collision.gameObject.transform.right;
           if(angle>=0)
           {
            // Positive angles use a 15-degree first band and then 30-degree bands, each giving a
            // cell whose second coordinate is at or below centerLine; for example, 50 degrees
            // gives (21, centerLine-2).
            if(angle>=0f && angle<15)
           {GameController.Instance.SupplementBallToDiamond(gameObject,new Vector2(22,GameController.Instance.centerLine));}
           else if(angle>=15 && angle<45)
           {GameController.Instance.SupplementBallToDiamond(gameObject,new Vector2(22,GameController.Instance.centerLine-1));}
           else if(angle>=45 && angle<75)
           {GameController.Instance.SupplementBallToDiamond(gameObject,new Vector2(21,GameController.Instance.centerLine-2));}
           else if(angle>=75 && angle<105)
           {GameController.Instance.SupplementBallToDiamond(gameObject,new Vector2(20,GameController.Instance.centerLine-2));}
           else if(angle>=105 && angle<135)
           {GameController.Instance.SupplementBallToDiamond(gameObject,new Vector2(19,GameController.Instance.centerLine-2));}
           else if(angle>=135 && angle<165)
           {GameController.Instance.SupplementBallToDiamond(gameObject,new Vector2(19,GameController.Instance.centerLine-1));}
           else if(angle>=165)
           {GameController.Instance.SupplementBallToDiamond(gameObject,new Vector2(18,GameController.Instance.centerLine));}
           }
           else
           {
            // Mirrors the positive bands with offsets added to centerLine, so -50 degrees gives
            // (21, centerLine+2); an angle of exactly 0 took the positive branch but lands in the
            // same (22, centerLine) cell.
            if(angle>=-15&&angle<0f)
           {GameController.Instance.SupplementBallToDiamond(gameObject,new Vector2(22,GameController.Instance.centerLine));}
           else if(angle>=-45 && angle<-15)
           {GameController.Instance.SupplementBallToDiamond(gameObject,new Vector2(22,GameController.Instance.centerLine+1));}
           else if(angle>=-75 && angle<-45)
           {GameController.Instance.SupplementBallToDiamond(gameObject,new Vector2(21,GameController.Instance.centerLine+2));}
           else if(angle>=-105 && angle<-75)
           {GameController.Instance.SupplementBallToDiamond(gameObject,new Vector2(20,GameController.Instance.centerLine+2));}
           else if(angle>=-135 && angle<-105)
           {GameController.Instance.SupplementBallToDiamond(gameObject,new Vector2(19,GameController.Instance.centerLine+2));}
           else if(angle>=-165 && angle<-135)
           {GameController.Instance.SupplementBallToDiamond(gameObject,new Vector2(19,GameController.Instance.centerLine+1));}
           else if(angle<-165)
           {GameController.Instance.SupplementBallToDiamond(gameObject,new Vector2(18,GameController.Instance.centerLine));}
           }

        } 
         /////////////////////////tangent ball/////////////////////////
        else if(collision.gameObject.CompareTag("ball"))
        {
            // Stops spinning and copies the hit ball's orientation before this object is
            // registered beside it.
            GetComponent<Rigidbody2D>().freezeRotation=true;
            transform.right=collision.gameObject.transform.right;
            // Retagging makes later tag checks, like the one above, treat this object as a ball.
            gameObject.tag="ball";
            GetComponent<Rigidbody2D>().velocity=Vector2.one*0.2f;
            // Here the angle runs from the hit surface normal to the hit ball's right axis, so the
            // side that was struck decides the direction.
            float angle=Vector3.SignedAngle(normal,collision.gameObject.transform.right,Vector3.forward);
             if(angle>=0)
          {
          // Positive angles split into bands below 30, 30 to 90, 90 to 150, and the rest; for
          // example, 45 degrees gives BOTTOMRIGHT.
          if(angle<30)
          {GameController.Instance.SupplementBall(collision.gameObject,gameObject,DIRECTION.RIGHT);}
          else if(angle>=30 && angle<90) 
          {GameController.Instance.SupplementBall(collision.gameObject,gameObject,DIRECTION.BOTTOMRIGHT);}
          else if(angle>=90 && angle<150)
          {GameController.Instance.SupplementBall(collision.gameObject,gameObject,DIRECTION.BOTTOMLEFT);}
          else if(angle>=150)
          {GameController.Instance.SupplementBall(collision.gameObject,gameObject,DIRECTION.LEFT);}
          }
          else
          {
          // Boundary values fall toward the RIGHT side, so -30 gives RIGHT, -90 gives TOPRIGHT and
          // -150 gives TOPLEFT.
          if(angle>=-30)
          {GameController.Instance.SupplementBall(collision.gameObject,gameObject,DIRECTION.RIGHT);}
          else if(angle<-30 && angle>=-90) 
          {GameController.Instance.SupplementBall(collision.gameObject,gameObject,DIRECTION.TOPRIGHT);}
          else if(angle<-90 && angle>=-150)
          {GameController.Instance.SupplementBall(collision.gameObject,gameObject,DIRECTION.TOPLEFT);}
          else if(angle<-150)
          {GameController.Instance.SupplementBall(collision.gameObject,gameObject,DIRECTION.LEFT);}
          }
        // Removing only this component ends the per-step casting, while the GameObject stays in
        // play.
        Destroy(GetComponent<SupplementBall>());
        }
  }
}
