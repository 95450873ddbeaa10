// Stand-in for LeanTween's LeanTweenType: the eases the game names, plus linear, LeanTween's default.
public enum LeanTweenType { linear, easeOutCubic, easeOutExpo }
