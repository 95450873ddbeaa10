using UnityEngine;

/// <summary>On every ball of the core: touching a wall while the game runs loses it.</summary>
public class CenterBallController : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        GameController game = GameController.Instance;
        if (collision.gameObject.CompareTag("wall") && game != null && !game.gameOver && !game.resurecting)
        {
            game.FailGame(gameObject);
        }
    }
}
