using UnityEngine;
using UnityEngine.UI;
using static Build;

// test scene: TestMovement with its object and button, TestOnMouthDown on a collider at the origin.
public static class TestScene
{
    public static void Build()
    {
        Cam();
        var canvas = Canvas();
        var tm = canvas.gameObject.AddComponent<TestMovement>();
        var go = Img("Go", canvas, 0, 300, 300, 300);
        Set(tm, ("go", go.gameObject));
        Btn("Move", canvas, tm.MoveOnClick, 0, -600, 300, 120, "MOVE");
        var target = Obj("Target", null, typeof(BoxCollider2D), typeof(TestOnMouthDown));
        target.GetComponent<BoxCollider2D>().size = new Vector2(2, 2);
    }
}
